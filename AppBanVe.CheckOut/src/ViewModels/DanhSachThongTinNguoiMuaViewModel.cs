/*
 * Runs the screen that lists saved ticket buyers and sets which one is the current buyer for a
 * sale. A BookingPerson arrives under "nguoidatve". Picking, editing and deleting copy field
 * values into that same instance rather than replacing it, then call RaiseObjChange so its
 * bindings refresh. The list is loaded from ICheckOutDataService's cache on first arrival. Adds
 * and edits go through the "ThongTinNguoiMuaChiTiet" page; when that page returns with an
 * "isupdate" flag, this view model applies the result and then goes back one more step itself.
 * Apart from clearing its IsActive flags, the passenger list is only handed on to the detail page.
 */
using AppBanVe.Common.Models;
using AppBanVe.Report.Views;
using AppBanVe.CheckOut.Services;
using AppBanVe.CheckOut.Views;
using ThongTinHanhKhach = AppBanVe.Common.Models.ThongTinHanhKhach;
using FFImageLoading;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using NavigationMode = Prism.Navigation.NavigationMode;
using Xamarin.Forms;

namespace AppBanVe.CheckOut.ViewModels
{
    public class DanhSachThongTinNguoiMuaViewModel : BaseViewModel
    {
        IPageDialogService _pageDialogService;
        ICheckOutDataService _dataService;
        /// <summary>
        /// Reassigned only on first arrival, from "nguoidatve"; after that it is only mutated, so
        /// any holder of that instance sees each change.
        /// </summary>
        private BookingPerson _nguoiDatVe;
        public BookingPerson NguoiDatVe
        {
            get { return _nguoiDatVe; }
            set { SetProperty(ref _nguoiDatVe, value, onChanged: () => RaisePropertyChanged(nameof(NguoiDatVe))); }
        }
        private ObservableCollection<BookingPerson> _dsNguoiBanVe;
        public ObservableCollection<BookingPerson> DSNguoiBanVe
        {
            get { return _dsNguoiBanVe; }
            set { SetProperty(ref _dsNguoiBanVe, value, onChanged: () => RaisePropertyChanged(nameof(DSNguoiBanVe))); }
        }

        /// <summary>
        /// Edit-mode flag. TextSelectUpdate is computed from it and raises no change notice, so the
        /// toggle has to raise TextSelectUpdate itself.
        /// </summary>
        private bool _isSelectUpdate { get; set; }
        public string TextSelectUpdate=> _isSelectUpdate ? "Bỏ sửa" : "Sửa";


        public DelegateCommand GoBackCommand { get; }
        public DelegateCommand<object> TapLichSuNguoiDatVeCommand { get; }
        public DelegateCommand TapChonUpdateNguoiDatVeCommand { get; }
        public DelegateCommand TapThemNguoiDatVeCommand { get; }
        public DelegateCommand<object> TapUpdateNguoiDatVeCommand { get; }
        public DelegateCommand<object> TapDeleteNguoiDatVeCommand { get; }
        /// <summary>
        /// Passenger list received on first arrival and passed by reference to the detail page on
        /// add and update.
        /// </summary>
        private ObservableCollection<ThongTinHanhKhach> _dsNguoiDiTau;
        public DanhSachThongTinNguoiMuaViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            ICheckOutDataService dataService) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _dataService = dataService;
            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            TapLichSuNguoiDatVeCommand = new DelegateCommand<object>(OnTapLichSuNguoiDatVeCommandExecuted);
            TapUpdateNguoiDatVeCommand = new DelegateCommand<object>(OnTapUpdateNguoiDatVeCommandExecuted);
            TapThemNguoiDatVeCommand = new DelegateCommand(OnTapThemNguoiDatVeCommandExecuted);
            TapChonUpdateNguoiDatVeCommand = new DelegateCommand(OnTapChonUpdateNguoiDatVeCommandExecuted);
            TapDeleteNguoiDatVeCommand = new DelegateCommand<object>(OnTapDeleteNguoiDatVeCommandExecuted);
            _dsNguoiDiTau = new ObservableCollection<ThongTinHanhKhach>();
            _dsNguoiBanVe = new ObservableCollection<BookingPerson>();
            _nguoiDatVe = new BookingPerson();
            _isSelectUpdate = false;
        }

        /// <summary>
        /// A New arrival loads and highlights the list. A Back arrival carrying "isupdate" applies
        /// the detail page's result. A Back arrival without that key does nothing.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _dsNguoiDiTau = parameters.GetValue<ObservableCollection<ThongTinHanhKhach>>("dsnguoiditau");
                // The side-effecting Select runs only because ToList forces the lazy query. Each
                // active passenger is deactivated and its background color re-raised.
                _dsNguoiDiTau.Where(x=>x.IsActive == true).Select(c => { c.IsActive = false; c.RaisePropertyChange(nameof(ThongTinHanhKhach.BackGroundColor)); return c; }).ToList();

                _nguoiDatVe = parameters.GetValue<BookingPerson>("nguoidatve");
                _dsNguoiBanVe = _dataService.getListNguoiDatVeCache();
                // Hides every edit icon, so the list opens outside edit mode.
                _dsNguoiBanVe.Where(x => x.IsShowIconUpdate == true).Select(c => { c.IsShowIconUpdate = false; c.RaisePropertyChange(nameof(BookingPerson.IsShowIconUpdate)); return c; }).ToList();

                if (_dsNguoiBanVe.Count > 0)
                {
                    foreach(BookingPerson item in _dsNguoiBanVe)
                    {
                        // The highlight matches on SoGiayTo, not Id. An entry whose SoGiayTo
                        // equals the buyer's becomes active and all others inactive.
                        // BackGroundColor is raised for each entry so its highlight repaints.
                        if (_nguoiDatVe.SoGiayTo == item.SoGiayTo)
                        {
                            item.IsActive = true;
                        }
                        else
                        {
                            item.IsActive = false;
                        }
                        item.RaisePropertyChange(nameof(BookingPerson.BackGroundColor));
                    }                   
                }
                RaisePropertyChanged(nameof(DSNguoiBanVe));
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back && parameters.TryGetValue("isupdate", out bool isupdate))
            {
                // True means an existing entry was edited. False means the detail page was opened
                // by the add command with the current buyer itself.
                if (isupdate is true)
                {
                    // The entry is found by the current buyer's Id. If none matches, nothing
                    // changes, but the page still navigates back below.
                    var nguoiDatVeUpdate = _dsNguoiBanVe.Where(x => x.Id == _nguoiDatVe.Id).FirstOrDefault();
                    if (nguoiDatVeUpdate != null)
                    {
                        // Moving the entry brings the edited buyer to the top, e.g. list [A, B, C]
                        // with the buyer's Id equal to C gives index 2, and the list becomes [C,
                        // A, B].
                        int currentIndex = _dsNguoiBanVe.IndexOf(nguoiDatVeUpdate);
                        // view update
                        _dsNguoiBanVe.Move(currentIndex, 0);
                        _nguoiDatVe.Id = nguoiDatVeUpdate.Id;
                        _nguoiDatVe.HoTen = nguoiDatVeUpdate.HoTen;
                        _nguoiDatVe.SoGiayTo = nguoiDatVeUpdate.SoGiayTo;
                        _nguoiDatVe.Mobile = nguoiDatVeUpdate.Mobile;
                        _nguoiDatVe.Email = nguoiDatVeUpdate.Email;
                        _nguoiDatVe.RaiseObjChange();
                    }
                }
                else
                {
                    // An entry counts as already present only if all four fields match. A buyer
                    // with the same SoGiayTo but a different Mobile is therefore added as a new
                    // entry.
                    var nguoiDatVeHasExist = _dsNguoiBanVe.Where(x => 
                                                    x.SoGiayTo == _nguoiDatVe.SoGiayTo
                                                    && x.HoTen == _nguoiDatVe.HoTen
                                                    && x.Email == _nguoiDatVe.Email
                                                    && x.Mobile == _nguoiDatVe.Mobile)
                                        .FirstOrDefault();
                    if (nguoiDatVeHasExist == null)
                    {
                        // The fresh Guid is set on the buyer before the copy, so the buyer and the
                        // new entry share one Id. Later Id lookups, such as the update branch,
                        // then find that entry.
                        _nguoiDatVe.Id = Guid.NewGuid().ToString();
                        // A copy of _nguoiDatVe is added, so later copies into _nguoiDatVe
                        // leave this list entry as it is.
                        _dsNguoiBanVe.Add(new BookingPerson
                        {
                            Id = _nguoiDatVe.Id,
                            HoTen = _nguoiDatVe.HoTen,
                            SoGiayTo = _nguoiDatVe.SoGiayTo,
                            Mobile = _nguoiDatVe.Mobile,
                            Email = _nguoiDatVe.Email
                        });
                    }
                }
                // After applying the result, this page leaves as well, so the user returns to the
                // page that opened the list.
                await _navigationService.GoBackAsync();
            }
        }

        async void OnBackCommandExecuted()
        {
            await _navigationService.GoBackAsync();
        }

        async void OnTapLichSuNguoiDatVeCommandExecuted(object obj)
        {
            if (obj is BookingPerson nguoiDatVe)
            {
                // Clears the previous highlight first, so only the tapped entry ends up active.
                _dsNguoiBanVe.Where(x => x.IsActive == true).Select(c => { c.IsActive = false; c.RaisePropertyChange(nameof(BookingPerson.BackGroundColor)); return c; }).ToList();

                // Id is copied too, so the sale updates the chosen entry and no other.
                _nguoiDatVe.Id = nguoiDatVe.Id;
                _nguoiDatVe.HoTen = nguoiDatVe.HoTen;
                _nguoiDatVe.SoGiayTo= nguoiDatVe.SoGiayTo;
                _nguoiDatVe.Email = nguoiDatVe.Email;
                _nguoiDatVe.Mobile = nguoiDatVe.Mobile;

                // The tapped entry is marked active after its values are copied, and the repaint
                // is raised for it alone.
                nguoiDatVe.IsActive = true;
                nguoiDatVe.RaisePropertyChange(nameof(BookingPerson.BackGroundColor));

                _nguoiDatVe.RaiseObjChange();

                await _navigationService.GoBackAsync();
            }
        }

        public void OnTapChonUpdateNguoiDatVeCommandExecuted()
        {
            // Each tap flips the mode. From false, every entry shows its edit icon and the label
            // becomes "Bỏ sửa"; the next tap hides the icons and restores "Sửa".
            _isSelectUpdate = !_isSelectUpdate;
            if( _isSelectUpdate == true)
            {
                _dsNguoiBanVe.Select(c => { c.IsShowIconUpdate = true; c.RaisePropertyChange(nameof(BookingPerson.IsShowIconUpdate)); return c; }).ToList();
            }
            else
            {
                _dsNguoiBanVe.Select(c => { c.IsShowIconUpdate = false; c.RaisePropertyChange(nameof(BookingPerson.IsShowIconUpdate)); return c; }).ToList();
            }
            RaisePropertyChanged(nameof(DSNguoiBanVe));
            RaisePropertyChanged(nameof(TextSelectUpdate));
        }

        async void OnTapThemNguoiDatVeCommandExecuted()
        {
            // The current buyer itself is sent with isupdate false. On return, the Back branch
            // deduplicates it and may add it to the list.
            var parameters = new NavigationParameters
            {
                {"nguoidatve", _nguoiDatVe },
                { "isupdate", false},
                { "dsnguoiditau", _dsNguoiDiTau }
            };
            await _navigationService.NavigateAsync("ThongTinNguoiMuaChiTiet", parameters);
        }

        async void OnTapUpdateNguoiDatVeCommandExecuted(object obj)
        {
            // A tapped list entry is sent with isupdate true. If obj is not a BookingPerson, null
            // is sent as "nguoidatve".
            var nguoiDatVeUpdate = obj as BookingPerson;
            var parameters = new NavigationParameters
            {
                {"nguoidatve", nguoiDatVeUpdate },
                { "isupdate", true},
                { "dsnguoiditau", _dsNguoiDiTau }
            };
            await _navigationService.NavigateAsync("ThongTinNguoiMuaChiTiet", parameters);
        }

        async void OnTapDeleteNguoiDatVeCommandExecuted(object obj)
        {
            var nguoiDatVe = obj as BookingPerson;
            if(nguoiDatVe != null)
            {
                // The returned button text is compared with "Có". Any other result leaves the
                // cache, the list and the buyer unchanged.
                if (await _pageDialogService.DisplayActionSheetAsync("Bạn có chắc chắn muốn xoá thông tin người đặt vé này không?", "Có", "Không") == "Có")
                {
                    // The entry leaves the cache by its Id and then leaves the visible list, so
                    // both stay in step.
                    _dataService.DeleteNguoiDatVeCacheByKey(nguoiDatVe.Id);
                    // view update
                    _dsNguoiBanVe.Remove(nguoiDatVe);
                    if(_dsNguoiBanVe != null && _dsNguoiBanVe.Count() > 0)
                    {
                        // After a deletion the first remaining entry becomes the buyer, e.g.
                        // deleting A from [A, B] copies B's values into the buyer.
                        var objNguoiDatVe = _dsNguoiBanVe.FirstOrDefault();
                        _nguoiDatVe.Id = objNguoiDatVe.Id;
                        _nguoiDatVe.HoTen = objNguoiDatVe.HoTen;
                        _nguoiDatVe.SoGiayTo = objNguoiDatVe.SoGiayTo;
                        _nguoiDatVe.Mobile = objNguoiDatVe.Mobile;
                        _nguoiDatVe.Email = objNguoiDatVe.Email;
                        _nguoiDatVe.RaiseObjChange();
                    }
                    else
                    {
                        // When no entry remains, the buyer gets a fresh Id and empty fields, so
                        // the form starts blank.
                        _nguoiDatVe.Id = Guid.NewGuid().ToString();
                        _nguoiDatVe.HoTen = null;
                        _nguoiDatVe.SoGiayTo = null;
                        _nguoiDatVe.Mobile = null;
                        _nguoiDatVe.Email = null;
                        _nguoiDatVe.RaiseObjChange();
                    }
                   
                }
            }
           
        }
    }
}
