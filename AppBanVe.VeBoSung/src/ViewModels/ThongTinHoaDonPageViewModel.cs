/*
 * Shows an invoice handed over by the previous page and sends the user's choice back. OK returns
 * the invoice with "isok" true, Cancel returns only "isok" false, and plain back returns no
 * parameters. All three navigation commands share the _task guard, so repeated taps do nothing
 * until the current GoBackAsync finishes. The invoice is read from the parameters only on a fresh
 * navigation to this page.
 */
using AppBanVe.VeBoSung.Dto;
using AppBanVe.VeBoSung.Models;
using AppBanVe.VeBoSung.Services;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace AppBanVe.VeBoSung.ViewModels
{
    public class ThongTinHoaDonPageViewModel : ChildBaseViewModel
    {
        
        private IVeBoSungService _veBoSungServices;
        private InvoiceMasterInfo _hoaDon;

        public ThongTinHoaDonPageViewModel(INavigationService navigationService, IVeBoSungService veBoSungService , IEventAggregator eventAggregator, IPageDialogService pageDialogService)
          : base(navigationService, eventAggregator, pageDialogService)
        {
            this._eventAggregator = eventAggregator;
            this._veBoSungServices = veBoSungService;
            this._pageDialogService = pageDialogService;
            
            _hoaDon = new InvoiceMasterInfo();
            
            this.GoBackCommand = new DelegateCommand(new Action(this.OnBackCommandExecuted));
 
            this.GoBackCommand = new DelegateCommand(new Action(this.OnBackCommandExecuted));

            this.TapOkCommand = new DelegateCommand(new Action(this.OnTapOkCommandExecuted));
            this.TapCancelCommand = new DelegateCommand(new Action(this.OnTapCancelCommandExecuted));
        }


        private Task _task { get; set; }

        public InvoiceMasterInfo HoaDon
        {
            get
            {
                return _hoaDon;
            }
            set
            {
                this.SetProperty<InvoiceMasterInfo>(ref _hoaDon, value, (Action)(() =>
                {
                    this.RaisePropertyChanged(nameof(HoaDon));
                }), nameof(HoaDon));
            }
        }
        
        public DelegateCommand GoBackCommand { get; }
        private void OnBackCommandExecuted()
        {
            // A pending GoBackAsync from any of the three commands blocks this one.
            if (_task == null || (_task != null && _task.IsCompleted))
                _task = _navigationService.GoBackAsync();
        }

        public DelegateCommand TapCancelCommand { get; }
        private void OnTapCancelCommandExecuted()
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                NavigationParameters parameters = new NavigationParameters();
                // Callers read "isok" to tell a cancel from a confirm; no "hoadon" is sent here.
                parameters.Add("isok", false);
                _task = this._navigationService.GoBackAsync(parameters);
            }
        }

        public DelegateCommand TapOkCommand { get; }
        private void OnTapOkCommandExecuted()
        {
            if (_task == null || (_task != null && _task.IsCompleted))
            {
                NavigationParameters parameters = new NavigationParameters();
                // Sends the current _hoaDon, which is the one received on arrival unless HoaDon
                // has been set since.
                parameters.Add("hoadon", _hoaDon);
                parameters.Add("isok", true);
                _task = this._navigationService.GoBackAsync(parameters);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            var mode = parameters.GetNavigationMode();
            // Limited to NavigationMode.New, so returning to this page from another one does not
            // reload HoaDon from that return's parameters.
            if (mode == NavigationMode.New)
            {
                // Assigns the field directly and then raises HoaDon so bindings refresh, bypassing
                // the setter.
                _hoaDon = parameters.GetValue<InvoiceMasterInfo>("hoadon");
                RaisePropertyChanged(nameof(HoaDon));
            }
           
        }

    }
}
