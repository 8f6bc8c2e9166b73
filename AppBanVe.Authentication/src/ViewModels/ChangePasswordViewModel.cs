/*
 * Collects the current, new and confirmation passwords, checks them on the device, asks the user
 * to confirm, and then starts a change-password request through the authentication service. The
 * outcome is not read from the returned task. It arrives as a FinishChangePassWordEvent that is
 * delivered on the UI thread to onChangePassSuccessEvent, which shows the result and navigates
 * back on success. The stored ChangePassTask stops a second request from starting while one is
 * still running. The subscription made in the constructor is removed only in Destroy.
 */
using System;
using AppBanVe.Authentication.Models;
using AppBanVe.Authentication.Services;
using AppBanVe.Common.Helpers;
using Infra.Common.Events;
using Infra.Common.Helpers;
using Infra.Common.ViewModels;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using AppBanVe.Common.Events;
using System.Threading.Tasks;
using Plugin.DeviceInfo;

namespace AppBanVe.Authentication.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        #region Task cũ
        /// <summary>
        /// Holds the last change-password request. A new request starts only when this is null or
        /// already completed, so repeated taps while one is running do nothing.
        /// </summary>
        private Task ChangePassTask;
        #endregion

        #region Khai bao field
        private string _userName;
        private string _password;
        private string _newPassword;
        private string _confirmPassword;
        #endregion

        #region Khai báo các service
        private IAuthenticationService _authenticationService { get; }
        private IPageDialogService _pageDialogService { get; }
        private IEventAggregator _eventAggregator { get; }
        #endregion

        #region Contructor

        public ChangePasswordViewModel
            (
                INavigationService navigationService,
                IAuthenticationService authenticationService,
                IEventAggregator eventAggregator,
                IPageDialogService pageDialogService
            ) : base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _authenticationService = authenticationService;
            _pageDialogService = pageDialogService;
            //Gán sự kiện cho button
            BackCommand = new DelegateCommand(OnBackCommandExecuted);
            OkCommand = new DelegateCommand(OnOkCommandExecuted);

            //Đăng ký event
            _eventAggregator.GetEvent<FinishChangePassWordEvent>().Subscribe(onChangePassSuccessEvent, ThreadOption.UIThread);
        }

        #endregion

        #region OnNavigatedTo
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        #endregion

        #region Khai báo các proprties

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set { SetProperty(ref _newPassword, value); }
        }

        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref _confirmPassword, value); }
        }

        #endregion

        #region Thực thi OkCommand
        public DelegateCommand OkCommand { get; }

        /// <summary>
        /// Checks run in a fixed order, mismatch before length. For example, new "abc" with
        /// confirmation "abc" passes the first check and fails the second (3 &lt; 6). When both are
        /// null they compare equal, so only the length check stops them.
        /// </summary>
        private async void OnOkCommandExecuted()
        {
            if(ConfirmPassword != NewPassword)
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Xác nhận mật khẩu chưa chính xác. Kiểm tra lại", "Đồng ý");
                return;
            } 
            if (NewPassword == null || (NewPassword != null && NewPassword.Length < 6))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", "Mật khẩu phải có 6 ký tự trở lên. Kiểm tra lại", "Đồng ý");
                return;
            }
            // The dialog and the request are skipped entirely while an earlier request is
            // unfinished, so that tap gives no feedback.
            if (ChangePassTask == null || (ChangePassTask != null && ChangePassTask.IsCompleted))
            {
                var lstString = await _pageDialogService.DisplayActionSheetAsync("Thông báo", "Không", "Tiếp tục", "Bạn có chắc chắn muốn thay đổi mật khẩu không?");
                // Only the "Tiếp tục" answer goes on to send the request. Any other returned text,
                // or none, cancels.
                if (lstString != "Tiếp tục") return;

                // The task is kept only for the gate above. Password is sent as the old password,
                // and success or failure is reported through FinishChangePassWordEvent.
                ChangePassTask = _authenticationService.ChangePasswordOld(new ChangePasswordInput()
                {
                    NewPassword = NewPassword, OldPassword = Password, ConfirmPassword = ConfirmPassword
                });
            }
        }

        #endregion

        #region Thực thi BackCommand
        public DelegateCommand BackCommand { get; }

        private async void OnBackCommandExecuted()
        {
            await GoBackAsync();
        }
        #endregion

        #region OnDestroy

        /// <summary>
        /// Clears the typed entries and drops the event subscription, so a discarded view model no
        /// longer shows dialogs or navigates when a result arrives.
        /// </summary>
        public override void Destroy()
        {
            _confirmPassword = null;
            _newPassword = null;
            _userName = null;

            _eventAggregator.GetEvent<FinishChangePassWordEvent>().Unsubscribe(onChangePassSuccessEvent);
        }

        private bool LoginCommandCanExecute()
        {
            return !string.IsNullOrWhiteSpace(UserName) &&
                   !string.IsNullOrWhiteSpace(Password) &&
                   NewPassword == ConfirmPassword;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        #endregion

        #region Thực thi ChangePassSuccessEvent
        /// <summary>
        /// Success needs a Code other than "ERROR", Data of type ChangePasswordData and Status 0;
        /// only then is the alert shown and the page popped. Any other status or data type shows
        /// nothing. An "ERROR" with an empty Message is also silent, and an "ERROR" with a message
        /// shows fixed failure text instead of that message.
        /// </summary>
        private async void onChangePassSuccessEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                var data = msg.Data as ChangePasswordData;
                if (data != null)
                {
                    if (data.Status == 0)
                    {
                        await _pageDialogService.DisplayAlertAsync("Thông báo", "Thay đổi mât khẩu thành công", "Đóng thông báo");
                        await _navigationService.GoBackAsync();
                    }
                }
            }
            else if (!string.IsNullOrEmpty(msg.Message))
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", "Đổi mật khẩu thất bại, vui lòng thử lại", "Đóng thông báo");
            }
        }
        #endregion
    }
}
