/*
 * Backs a page for picking a departure and an arrival station, one side at a time. On navigation
 * it reads the two current stations and which side is active, loads up to five recent cached
 * routes, and builds the ordered full list DanhSachGaBak, which is copied into the displayed
 * DanhSachGa. Typing filters the displayed list from that full copy. Picking a station fills the
 * active side, then either goes back with both stations or switches to the other side.
 * MessagingCenter sends "gadi" or "gaden" with a null payload whenever a side becomes active.
 */
using AppBanVe.Common.Models;
using AppBanVe.Common.Services;
using Infra.Common.ViewModels;
using MonkeyCache.FileStore;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace AppBanVe.TimVe.ViewModels
{
    public class DanhSachGaPageViewModel : BaseViewModel
    {
		
		ICommonDataService _commonDataServices;
		/// <summary>
		/// True while the departure side is being picked, false for arrival. TieuDe, IsGaDen, the
		/// filters and the selection logic all branch on it.
		/// </summary>
		bool _isGaDi;
		AppBanVe.Common.Models.DMGa _gaDi;
		AppBanVe.Common.Models.DMGa _gaDen;
		/// <summary>
		/// Holds the list that is shown. Filtering replaces it with a new collection instead of
		/// editing it, and DanhSachGaBak keeps the full list it is rebuilt from.
		/// </summary>
		ObservableCollection<AppBanVe.Common.Models.DMGa> _danhSachGa;
		string _gaDenText;
		string _gaDiText;
		/// <summary>
		/// Recent routes, newest first, at most five.
		/// </summary>
		ObservableCollection<CungChangCache> _danhSachCungChang;

		public DanhSachGaPageViewModel(INavigationService navigationService, ICommonDataService commonDataServices)
			: base(navigationService)
		{
            _commonDataServices = commonDataServices;

            GoBackCommand = new DelegateCommand(OnBackCommandExecuted);
            ActiveGaDiCommand = new DelegateCommand(OnActiveGaDiCommandExecuted);
            ActiveGaDenCommand = new DelegateCommand(OnActiveGaDenCommandExecuted);
			TextChangedGaDiCommand = new DelegateCommand(OnTextChangedGaDiCommandExecuted);
			TextChangedGaDenCommand = new DelegateCommand(OnTextChangedGaDenCommandExecuted);
			ItemSelectedGaCommand = new DelegateCommand<object>(OnItemSelectedGaCommandExecuted);
			TapGaTextCommand = new DelegateCommand<object>(OnTapGaTextCommandExecuted);
			TapCungChangCommand = new DelegateCommand<object>(OnTapCungChangCommandExecuted);

			DanhSachGaBak = new ObservableCollection<AppBanVe.Common.Models.DMGa>();
			_danhSachGa = new ObservableCollection<AppBanVe.Common.Models.DMGa>();
			_danhSachCungChang = new ObservableCollection<CungChangCache>();
			_isGaDi = true;
			_gaDiText = "";
			_gaDenText = "";
			// Station codes that SapXepDSGa puts at the front, in this order.
			_dsGaSapXep = new List<string>(new string[] { "HNO", "SGO", "DNA", "NTR", "HUE", "VIN", "QNG", "THA", "HPH", "LCA", "DTR", "THO" });
		}

		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
            _isGaDi = parameters.GetValue<bool>("isGaDi");
            _gaDi = parameters.GetValue<Common.Models.DMGa>("GaDi");
            _gaDen = parameters.GetValue<Common.Models.DMGa>("GaDen");
			// Sorts cached routes by NgayTimKiem descending and keeps the first five.
			var dsCC = _commonDataServices.getListCungChangCache().OrderByDescending(x => x.NgayTimKiem).Take(5);
			// The shown routes are replaced only when at least one cached route exists; an empty
			// cache leaves the earlier entries in place.
			if (dsCC.Count() > 0)
			{
				_danhSachCungChang.Clear();
				foreach (var item in dsCC)
				{
					_danhSachCungChang.Add(item);
				}
			}
			// Builds the lists before RaiseChanged, so DanhSachGa and IsShowCungChang notify with
			// their new contents.
			SapXepDSGa();
			RaiseChanged();
			//Khi chọn ga thi đặt lại 1 số thông số
			if (_isGaDi)
			{
				MessagingCenter.Send(this, "gadi", (String)null);
			}
			else
			{
				MessagingCenter.Send(this, "gaden", (String)null);
			}
		}
		
		public string TieuDe
		{
			get
			{
				if (_isGaDi)
					return "Chọn ga đi";
				else
					return "Chọn ga đến";
			}
		}
		public string TenGaDiText
		{
			get
			{
				// An Id of 0 marks an unselected placeholder, so the prompt is shown instead of a
				// name.
				if (_gaDi == null || (_gaDi != null && _gaDi.Id == 0))
					return "Chọn ga đi";
				else
					return _gaDi.TenGa;
			}

		}
		public string TenGaDenText
		{
			get
			{
				if (_gaDen == null || (_gaDen != null && _gaDen.Id == 0))
					return "Chọn ga đến";
				else
					return _gaDen.TenGa;

			}
		}
		List<string> _dsGaSapXep { get; set; }
		public bool IsGaDi
		{
			get { return _isGaDi; }
			set { SetProperty(ref _isGaDi, value, () => RaisePropertyChanged(nameof(IsGaDi)), "IsGaDi"); }
		}
		public bool IsGaDen
		{
			// Derived from _isGaDi and has no setter. RaiseChanged is what notifies it, so setting
			// IsGaDi alone does not refresh IsGaDen or TieuDe.
			get { return !_isGaDi; }
		}
		public AppBanVe.Common.Models.DMGa GaDi
		{
			get { return _gaDi; }
			set { SetProperty(ref _gaDi, value, () => RaisePropertyChanged(nameof(GaDi)), "GaDi"); }
		}
		public AppBanVe.Common.Models.DMGa GaDen
		{
			get { return _gaDen; }
			set { SetProperty(ref _gaDen, value, () => RaisePropertyChanged(nameof(GaDen)), "GaDen"); }
		}
		public ObservableCollection<AppBanVe.Common.Models.DMGa> DanhSachGa
		{
			get { return _danhSachGa; }
			set { SetProperty(ref _danhSachGa, value, () => RaisePropertyChanged(nameof(DanhSachGa)), "DanhSachGa"); }
		}
		public ObservableCollection<AppBanVe.Common.Models.DMGa> DanhSachGaBak { get; }
		public string GaDenText
		{
			get { return _gaDenText; }
			set { SetProperty(ref _gaDenText, value, () => RaisePropertyChanged(nameof(GaDenText)), "GaDenText"); }
		}
		public string GaDiText
		{
			get { return _gaDiText; }
			set { SetProperty(ref _gaDiText, value, () => RaisePropertyChanged(nameof(GaDiText)), "GaDiText"); }
		}
		public ObservableCollection<CungChangCache> DanhSachCungChang
		{
			get { return _danhSachCungChang; }
			set { SetProperty(ref _danhSachCungChang, value, () => RaisePropertyChanged(nameof(DanhSachCungChang)), "DanhSachCungChang"); }
		}
		public Boolean IsShowCungChang
		{
			get
			{
				// The count is not observed automatically; RaiseChanged raises this after the
				// route list changes.
				if (_danhSachCungChang.Count > 0)
					return true;
				else
					return false;
			}
		}
		public DelegateCommand GoBackCommand { get; }
		private async void OnBackCommandExecuted()
		{
			// Writes prompt text into TenGa of placeholder stations (Id 0) on the passed-in
			// objects before going back.
			if (_gaDi.Id == 0)
			{
				_gaDi.TenGa = "Chọn ga đi";
			}
			if (_gaDen.Id == 0)
			{
				_gaDen.TenGa = "Chọn ga đến";
			}
			await _navigationService.GoBackAsync();
		}
		public DelegateCommand TextChangedGaDiCommand { get; }
		private void OnTextChangedGaDiCommandExecuted()
		{
			// Case-insensitive substring match on name, SKeys or code. For example, "hu" matches
			// code "HUE". Empty text matches every station, because Contains("") is true.
			var dsGaSearch = DanhSachGaBak
				.Where(x =>
				x.TenGa.ToLower().Contains(_gaDiText.ToLower()) ||
				x.SKeys.ToLower().Contains(_gaDiText.ToLower()) ||
				x.MaGa.ToLower().Contains(_gaDiText.ToLower()));

			// Assigning the field bypasses the setter, so the change is raised by hand.
			_danhSachGa = new ObservableCollection<AppBanVe.Common.Models.DMGa>(dsGaSearch);
			RaisePropertyChanged("DanhSachGa");
		}
		public DelegateCommand TextChangedGaDenCommand { get; }
		private void OnTextChangedGaDenCommandExecuted()
		{
			// Same filter as the departure side, driven by _gaDenText.
			var dsGaSearch = DanhSachGaBak
				.Where(x =>
				x.TenGa.ToLower().Contains(_gaDenText.ToLower()) ||
				x.SKeys.ToLower().Contains(_gaDenText.ToLower()) ||
				x.MaGa.ToLower().Contains(_gaDenText.ToLower()));

			_danhSachGa = new ObservableCollection<AppBanVe.Common.Models.DMGa>(dsGaSearch);
			RaisePropertyChanged("DanhSachGa");
		}
		public DelegateCommand<object> ItemSelectedGaCommand { get; }

		public async void OnItemSelectedGaCommandExecuted(object item)
		{
			// Choosing the station already set on the other side returns without any change.
			var ga = item as DMGa;
			if (_isGaDi)
			{
				if (ga.Id != _gaDen.Id)
				{
					_gaDi = ga;
				}
				else
				{
					return;
				}
			}
			else
			{
				if (ga.Id != _gaDi.Id)
				{
					_gaDen = ga;
				}
				else
				{
					return;
				}

			}
			// Both sides count as chosen only when their Id is positive. The previous page then
			// gets them as "GaDi" and "GaDen", and the keyboard is hidden after navigation
			// completes.
			if (_gaDi.Id > 0 && _gaDen.Id > 0)
			{
				NavigationParameters p = new NavigationParameters();
				p.Add("GaDi", _gaDi);
				p.Add("GaDen", _gaDen);
				await _navigationService.GoBackAsync(p);
                HidenKeyboard();
            }
			else
			{
				// Only one side is set, so the other side becomes active.
				_isGaDi = !_isGaDi;
				if (_isGaDi)
				{
					MessagingCenter.Send(this, "gadi", (String)null);
					// Sets IsShow to false on the station chosen on the other side. ToList forces
					// the lazy Select to run; without it no item would change.
					_danhSachGa.Where(x => x.MaGa == _gaDen.MaGa).Select(c => { c.IsShow = false; c.RaiseObjChange(); return c; })
						.ToList();
				}
				else
				{
					MessagingCenter.Send(this, "gaden", (String)null);
					_danhSachGa.Where(x => x.MaGa == _gaDi.MaGa).Select(c => { c.IsShow = false; c.RaiseObjChange(); return c; })
						.ToList();
				}
				// Resets the shown list to the full ordered list, which drops any active filter.
				_danhSachGa = new ObservableCollection<AppBanVe.Common.Models.DMGa>(DanhSachGaBak);
				RaiseChanged();
			}
		}
		public DelegateCommand ActiveGaDiCommand { get; }

		/// <summary>
		/// Only switches the active side and refreshes bindings; the lists and selections are left
		/// as they are.
		/// </summary>
		public void OnActiveGaDiCommandExecuted()
		{
            _isGaDi = true;
            RaiseChanged();
		}
		public DelegateCommand ActiveGaDenCommand { get; }
		public void OnActiveGaDenCommandExecuted()
		{
            _isGaDi = false;
            RaiseChanged();
        }
        public DelegateCommand<object> TapGaTextCommand { get; }
        public void OnTapGaTextCommandExecuted(object obj)
        {
            // The parameter "gadi" activates the departure side, and any other value activates the
            // arrival side.
            var text = obj as string;
            if (text == "gadi")
            {
                _isGaDi = true;
                // Sets IsShow back to true for the station already chosen on the side being
                // reopened, reversing the hiding done on selection. ToList forces the Select to
                // run.
                _danhSachGa.Where(x => x.MaGa == _gaDi.MaGa)
                .Select(c => { c.IsShow = true; c.RaiseObjChange(); return c; })
                .ToList();
            }
            else
            {
                _isGaDi = false;
                _danhSachGa.Where(x => x.MaGa == _gaDen.MaGa)
                .Select(c => { c.IsShow = true; c.RaiseObjChange(); return c; })
                .ToList();
            }
            RaiseChanged();
        }
        public DelegateCommand<object> TapCungChangCommand { get; }
        public async void OnTapCungChangCommandExecuted(object obj)
        {
            // Returns a recent route's two stations straight to the previous page. A parameter
            // that is not a CungChangCache is ignored, but bindings are still refreshed.
            var cc = obj as CungChangCache;
            if (cc != null)
            {
                NavigationParameters p = new NavigationParameters();
                p.Add("GaDi", cc.GaDi);
                p.Add("GaDen", cc.GaDen);
                await _navigationService.GoBackAsync(p);
                HidenKeyboard();
            }
            RaiseChanged();
        }
        #region "method"
        /// <summary>
        /// Builds DanhSachGaBak: the listed major codes first, in list order, then every other
        /// station sorted by MaGa. A major code that is missing is skipped; later ones shift up and
        /// the order still holds. Codes are matched in upper case, so the list must stay upper case.
        /// </summary>
        public void SapXepDSGa()
		{
			// Looks up each pinned code against the upper-cased MaGa and takes the first match.
			for (int i = 0; i < _dsGaSapXep.Count; i++)
			{
				var ga = _commonDataServices.getListGaBacNam()
					.Where(x => x.MaGa.ToUpper() == _dsGaSapXep[i])
					.FirstOrDefault();
				if (ga != null)
				{
                    // Resets IsShow so stations hidden during an earlier selection appear again.
                    if (!ga.IsShow)
                        ga.IsShow = true;
					DanhSachGaBak.Add(ga);
				}
			}
			foreach (var item in _commonDataServices.getListGaBacNam().OrderBy(x => x.MaGa))
			{
				// Skips pinned codes so they are not added a second time.
				if (!_dsGaSapXep.Contains(item.MaGa.ToUpper()))
				{
                    if (!item.IsShow)
                        item.IsShow = true;
					DanhSachGaBak.Add(item);
				}
			}

			// Shows a fresh copy, so later filtering never alters DanhSachGaBak.
			_danhSachGa = new ObservableCollection<AppBanVe.Common.Models.DMGa>(DanhSachGaBak);
			RaisePropertyChanged("DanhSachGa");
		}
		/// <summary>
		/// Most state changes write fields directly and bypass the setters, so this raises every
		/// bound property name at once.
		/// </summary>
		public void RaiseChanged()
		{
			RaisePropertyChanged("TieuDe");
			RaisePropertyChanged("IsGaDi");
			RaisePropertyChanged("IsGaDen");
			RaisePropertyChanged("GaDi");
			RaisePropertyChanged("GaDen");
			RaisePropertyChanged("GaDiText");
			RaisePropertyChanged("GaDenText");
			RaisePropertyChanged("TenGaDiText");
			RaisePropertyChanged("TenGaDenText");
			RaisePropertyChanged("DanhSachGa");
			RaisePropertyChanged("IsShowCungChang");
			RaisePropertyChanged("DanhSachCungChang");
		}
		#endregion
	}
}
