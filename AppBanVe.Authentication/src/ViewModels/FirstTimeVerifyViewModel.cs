/*
 * Shows the screen for a device that is not cleared for use, with texts chosen by the "status"
 * navigation parameter and hotline numbers from Configuration. Each time the view is shown, Init
 * picks the description and help texts, and the device's details are reported to the server
 * through InformNewDeviceAsync. The server's reply comes back as a FinishInformNewDeviceEvent on
 * the UI thread and replaces the displayed device name. The event subscription lives from the
 * constructor until Destroy.
 */
using System;
using AppBanVe.Authentication.Services;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Events;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using Infra.Common.Config;
using Infra.Common.Events;
using Infra.Common.ViewModels;
using Plugin.DeviceInfo;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Infra.Common.Form.Helpers;

namespace AppBanVe.Authentication.ViewModels
{
    public class FirstTimeVerifyViewModel : BaseViewModel
    {
        #region Khai báo các service
        private IAuthenticationService _authenticationService { get; }
        private IPageDialogService _pageDialogService { get; }
        private IEventAggregator _eventAggregator { get; }
        #endregion

        #region Khai báo các proprties

        /// <summary>
        /// Backing fields. Several are written directly rather than through their properties, so
        /// the code raises change notifications for them by hand.
        /// </summary>
        private string _DeviceName;
        private int _Status;
        private string _moTa;
        private string _Help;
        #endregion

        #region Constructor
        public FirstTimeVerifyViewModel
        (
            INavigationService navigationService,
            IAuthenticationService authenticationService,
            IEventAggregator eventAggregator,
            IPageDialogService pageDialogService
        ) : base(navigationService)
        {
            this._eventAggregator = eventAggregator;
            this._authenticationService = authenticationService;
            this._pageDialogService = pageDialogService;
            BackCommand = new DelegateCommand(OnBackCommandExecuted);

            // The device name starts as the stored device ID, which the server reply may later
            // replace.
            _DeviceName = Settings.Current.DeviceID;

            this._eventAggregator.GetEvent<FinishInformNewDeviceEvent>().Subscribe(onFinishGetThongTinThietBiEvent, ThreadOption.UIThread);

        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            int status;
            // If "status" is missing, status stays 0, so Init matches no case and the texts keep
            // their previous values (null on a fresh view model).
            parameters.TryGetValue<int>("status", out status);
            Init(status);

            // The call is not awaited; its result is handled only by
            // onFinishGetThongTinThietBiEvent. ClientID is fixed, DeviceKey and IMEI both take the
            // stored device ID, and SerialNumber takes the plugin's device Id.
            _authenticationService.InformNewDeviceAsync(new DeviceInfoInput()
            {
                ClientID = "MBanVe",
                DeviceKey = Settings.Current.DeviceID,
                SerialNumber = CrossDeviceInfo.Current.Id,
                IMEI = Settings.Current.DeviceID,
                Manufacturer = CrossDeviceInfo.Current.Manufacturer,
                Model = CrossDeviceInfo.Current.Model,
                Platform = CrossDeviceInfo.Current.Platform.ToString(),
                PlatformVersion = CrossDeviceInfo.Current.Version
            });
        }

        /// <summary>
        /// Removes the handler so a discarded view model no longer updates its device name or shows
        /// error alerts.
        /// </summary>
        public override void Destroy()
        {
            this._eventAggregator.GetEvent<FinishInformNewDeviceEvent>().Unsubscribe(onFinishGetThongTinThietBiEvent);

        }
        #endregion

        #region Khai báo các proprties

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetProperty(ref _DeviceName, value); }
        }
        public int Status
        {
            get { return _Status; }
            set { SetProperty(ref _Status, value); }
        }

        public string MoTa
        {
            get { return _moTa; }
            set { SetProperty(ref _moTa, value); }
        }
        public string Help
        {
            get { return _Help; }
            set { SetProperty(ref _Help, value); }
        }

        /// <summary>
        /// The hotline properties read Configuration on every get and raise no change notification,
        /// so the view sees only the values present when it binds.
        /// </summary>
        public string Hotline
        {
            get
            {
                return Configuration.Hotline;
            }
        }

		public string HotlineHN
		{
			get
			{
				return Configuration.HotlineHanoi;
			}
		}

		public string HotlineSG
		{
			get
			{
				return Configuration.HotlineSaigon;
			}
        }

		#endregion

		#region Khai bao event

		/// <summary>
		/// On a non-"ERROR" reply, only DeviceInfoNew data updates the name; other data types are
		/// ignored. An "ERROR" reply shows the server's own message, but only when that message is
		/// non-empty.
		/// </summary>
		private async void onFinishGetThongTinThietBiEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var data = msg.Data as DeviceInfoNew;
                if (data != null)
                {
                    // The field is set directly, so the explicit notification on the next line is
                    // what refreshes the view.
                    _DeviceName = data.DeviceName;
                    RaisePropertyChanged("DeviceName");
                }
            }
            else if (!string.IsNullOrEmpty(msg.Message))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }

		#endregion

		#region BackCommand
		public DelegateCommand BackCommand { get; }

        private async void OnBackCommandExecuted()
        {
            await GoBackAsync();
        }
		#endregion

		#region Functions và method
		/// <summary>
		/// Status 1 gives the locked-device text and clears Help. Statuses 2 and 3 give the same
		/// registration text and reopen-the-app help; case 3 writes the _Help field directly, while
		/// case 2 goes through the setter. Any other value leaves both texts unchanged.
		/// </summary>
		public void Init(int status)
        {
            Status = status;
            switch (Status)
            {
                case 1:
                    {
                        _moTa = "Thiết bị của bạn đang tạm thời bị khoá. Xin vui lòng liên hệ tổng đài để có thông tin chi tiết.";
                        Help = "";
                        break;
                    }
                case 2:
                    {
                        _moTa = "Trước khi bắt đầu sử dụng, xin mời bạn vui lòng đăng ký thiết bị bằng cách gọi lên tổng đài đề nghị đăng ký.";
                        Help = "Sau khi đăng ký thành công, Xin vui lòng mở lại ứng dụng.";
                        break;
                    }
                case 3:
                    {
                        _moTa = "Trước khi bắt đầu sử dụng, xin mời bạn vui lòng đăng ký thiết bị bằng cách gọi lên tổng đài đề nghị đăng ký.";
                        _Help = "Sau khi đăng ký thành công, Xin vui lòng mở lại ứng dụng.";
                        break;
                    }
            }
            // Needed because _moTa, and _Help for status 3, are written without their setters;
            // without these lines the view would keep showing stale text.
            RaisePropertyChanged("Help");
            RaisePropertyChanged("MoTa");

        }
        #endregion
    }
}
