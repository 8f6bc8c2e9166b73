/*
 * Backs the account-detail page. On navigation it loads the global staff profile, checks the phone
 * number and asks for confirmation before handing edits to IStaffProfileService. It also lets the
 * user pick a new avatar. Results arrive later through two events subscribed in the constructor
 * and removed in Destroy. Two task fields make sure only one profile save and one avatar upload
 * run at a time.
 */
using AppBanVe.Initialization.Services;
using Infra.Common.Events;
using Infra.Common.Form.Models;
using Infra.Common.ViewModels;
using Modules.Initialize.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppBanVe.Initialization.ViewModels
{
    public class AccountDetailViewModel: BaseViewModel
    {
        private IStaffProfileService _staffProfileService;
        private IPageDialogService _pageDialogService;
        private IEventAggregator _eventAggregator; 
        private NhanVienModel _userProfile;
        /// <summary>
        /// Null or completed means a new save may start; the same rule applies to UpdateAvatarTask
        /// for uploads.
        /// </summary>
        private Task UpdateUserTask;
        private Task UpdateAvatarTask;
        public AccountDetailViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IStaffProfileService staffProfileService,
            IEventAggregator eventAggregator):base(navigationService)
        {
            _eventAggregator = eventAggregator;
            _staffProfileService = staffProfileService;
            _pageDialogService = pageDialogService;
            SaveCommand = new DelegateCommand(OnSaveCommandExecuted);
            CancelCommand = new DelegateCommand(OnCancelCommandExecuted);
            PickPhotoCommand = new DelegateCommand(OnPickPhotoCommandExecuted);
            // Both events are published from a Task.Run worker, so the handlers are dispatched to
            // the UI thread; each handler is an async void that awaits the dialog service.
            _eventAggregator.GetEvent<UpdateUserInfo>().Subscribe(onFinishUpdateUserInfoEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<UpdateUserAvatar>().Subscribe(onUpdateAvatarEvent, ThreadOption.UIThread);
        }
        /// <summary>
        /// Unsubscribes before nulling the services, so a late event cannot reach a handler that
        /// uses _pageDialogService after it is cleared.
        /// </summary>
        public override void Destroy()
        {
            _eventAggregator.GetEvent<UpdateUserInfo>().Unsubscribe(onFinishUpdateUserInfoEvent);
            _eventAggregator.GetEvent<UpdateUserAvatar>().Unsubscribe(onUpdateAvatarEvent);
            _userProfile = null;
            UpdateAvatarTask = null;
            UpdateUserTask = null;
            _eventAggregator = null;
            _pageDialogService = null;
            _staffProfileService = null;
        }
        /// <summary>
        /// A failure shows a fixed text instead of msg.Message.
        /// </summary>
        private async void onFinishUpdateUserInfoEvent(BackGrndMsg msg)
        {
            if (msg.Code == "ERROR")
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", $"Có lỗi khi cập nhật tài khoản. Vui lòng thử lại hoặc liên hệ hỗ trợ", "Đồng ý");
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo", $"Cập nhật thông tin tài khoản thành công.", "Đồng ý");
            }
        }
        private async void onUpdateAvatarEvent(BackGrndMsg msg)
        {
            if (msg.Code != "ERROR")
            {
                // UpdateAvata has already set UserProfile.Avarta, so raising this makes the
                // binding read the new preview link.
                RaisePropertyChanged("Avartar");
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Thông báo lỗi", msg.Message, "Đóng thông báo");
            }
        }
       
        /// <summary>
        /// Computed on every get from UserProfile.Avarta, with "ic_no_image" passed as the fallback
        /// image name.
        /// </summary>
        public string Avartar { get { return Common.Helpers.MediaHelper.GetImagePreviewLink(UserProfile.Avarta, "ic_no_image"); } }
        /// <summary>
        /// Lazily creates an empty model, so bindings and Avartar never see null before navigation.
        /// After a null is assigned, the next get creates a fresh model.
        /// </summary>
        public NhanVienModel UserProfile { get { if (_userProfile == null) { _userProfile = new NhanVienModel(); } return _userProfile; } set { SetProperty(ref _userProfile, value, () => { RaisePropertyChanged("UserProfile"); }, "UserProfile"); } }
        public DelegateCommand LogoutCommand { get; }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            UserProfile = Common.Helpers.Settings.Current.UserProfile;
            // Avartar has no backing field, so it must be raised whenever UserProfile is replaced.
            RaisePropertyChanged("Avartar");
        }
        public DelegateCommand CancelCommand { get; }
        private void OnCancelCommandExecuted()
        {
            GoBackAsync();
        }
        public DelegateCommand SaveCommand { get; }
        private async void OnSaveCommandExecuted()
        {
            // An empty, blank or null phone number skips the format check.
            if (!string.IsNullOrWhiteSpace(UserProfile.DienThoai))
            {
                if (!AppBanVe.Common.Helpers.StringHelper.IsPhoneNumber(UserProfile.DienThoai))
                {
                    await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn nhập số điện thoại chưa đúng định dạng! Nhập lại.", "Đồng ý");
                    return;
                }
            }
            bool result = await _pageDialogService.DisplayAlertAsync("Thông báo", "Bạn có chắc chắn muốn cập nhật thông tin không?", "Đồng ý", "Thoát");
            if (result)
            {
                // A save starts only when there is no earlier save or the earlier one has
                // completed. A tap while a save is running still shows the confirmation, but then
                // does nothing.
                if (UpdateUserTask == null)
                {
                    UpdateUserTask = _staffProfileService.CapNhatThongTinNhanVien(UserProfile);
                }
                else
                {
                    if (UpdateUserTask.IsCompleted)
                    {
                        UpdateUserTask = _staffProfileService.CapNhatThongTinNhanVien(UserProfile);
                    }
                }
            }
        }
        public DelegateCommand PickPhotoCommand { get; }
        private async void OnPickPhotoCommandExecuted()
        {
            // A tap while an upload is still running is ignored before the action sheet opens.
            if (UpdateAvatarTask != null && !UpdateAvatarTask.IsCompleted)
            {
                return;
            }
            List<string> actions = new List<string>()
            {
                "Camera",
                "Thư viện",
                "Thoát"
            };
            // Cancel and destruction are passed as empty strings. Any choice other than "Camera"
            // or "Thư viện", including "Thoát" or dismissing the sheet, ends the operation.
            string source = await _pageDialogService.DisplayActionSheetAsync("Bạn chọn ảnh từ?", "", "", actions.ToArray());
            if (source != "Camera" && source != "Thư viện")
            {
                return;
            }
            // Returns at once; the outcome comes back through UpdateUserAvatar.
            UpdateAvatarTask = _staffProfileService.UpdateAvata(UserProfile, source);
        }
    }
}
