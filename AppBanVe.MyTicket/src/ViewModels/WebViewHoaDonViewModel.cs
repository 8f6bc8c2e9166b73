/*
 * Takes a page address and title from the "url" and "tieude" navigation parameters, exposes them
 * as bindable Url and TieuDe, and offers GoBackCommand to return to the previous page.
 */
using System;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using Prism.Services;
using Infra.Common.DTO;
using AppBanVe.Common.Dto;
using Prism.Events;
using Infra.Common.Events;
using AppBanVe.Common.Events;
using AppBanVe.Common.Models;
using AppBanVe.Common.Helpers;
using Infra.Common.Services;
using Infra.Common.Form.Services;
using AppBanVe.CheckOut.Services;
using Prism.Ioc;
using Infra.Common.Form.Helpers;

namespace AppBanVe.MyTicket.ViewModels
{
    public class WebViewHoaDonViewModel : BaseViewModel
    {

        #region properties

        private string _tieuDe;
        private string _url;


        #endregion
        #region public

        public WebViewHoaDonViewModel(INavigationService navigationService)
          : base(navigationService)
        {
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);


        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);            
            // Writes the backing fields directly and skips the setters, so the change events for
            // both properties are raised by hand below.
            _url = parameters.GetValue<string>("url");
            _tieuDe = parameters.GetValue<string>("tieude");

            RaisePropertyChanged("Url");
            RaisePropertyChanged("TieuDe");
        }
        #endregion



        #region binding properties


        public string TieuDe
        {
            get { return _tieuDe; }
            set
            {
                // SetProperty assigns the field and raises the change event only when the value
                // differs.
                SetProperty(ref _tieuDe, value, () =>
                {
                    RaisePropertyChanged("TieuDe");
                });
            }
        }

        public string Url
        {
            get { return _url; }
            set
            {
                SetProperty(ref _url, value, () =>
                {
                    RaisePropertyChanged("Url");
                });
            }
        }

        public DelegateCommand GoBackCommand { get; }

        #endregion


        #region private methods

        /// <summary>
        /// async void because DelegateCommand takes a plain Action, so the command cannot be
        /// awaited.
        /// </summary>
        private async void OnBackCommandExecuted()
        {
            await _navigationService.GoBackAsync();
        }
        #endregion
    }
}
