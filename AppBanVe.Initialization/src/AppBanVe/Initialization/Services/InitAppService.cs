/*
 * Runs the startup work after sign-in and reacts to logout and dev-mode switch events; the
 * constructor wires all of these through the Prism event aggregator. InitAfterLogin reads the
 * cached settings and loads the staff profile if it is missing. It then registers the device,
 * clears the cache when the user changed, and saves settings, push token and endpoint values.
 * ReInitApp fetches system settings and reloads the catalog caches when the data version differs.
 * Both methods report their result through Settings.FinishInitAppTask and publish failures as
 * LoginErrorEvent messages. CleanCache resets the four data services' caches and fetches the
 * catalogs again.
 */
using AppBanVe.CheckOut.Services;
using AppBanVe.Common.Services;
using AppBanVe.MyTicket.Services;
using AppBanVe.TimVe.Services;
using AppBanVe.VeBoSung.Services;
using Infra.Common.Events;
using Modules.Authentication.Adapter;
using Prism.Events;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AppBanVe.Initialization.Services
{
    public class InitAppService : IInitAppService
    {
        private IPageDialogService _pageDialogService;
        private IEventAggregator _eventAggregator;
        private IDataService _dataService;
        private ICommonDataService _commonDataService;
        private ICheckOutDataService _checkOutDataService;
        private IMyTicketDataService _myTicketDataService;
        private ITimVeDataService _timVeDataService;
        private IVeBoSungService _veBoSungService;

        public InitAppService(IEventAggregator eventAggregator,
            IPageDialogService pageDialogService,
            IDataService dataService,
            ICommonDataService commonDataService,
            ICheckOutDataService checkOutDataService,
            IMyTicketDataService myTicketDataService,
            ITimVeDataService timVeDataService,
            IVeBoSungService veBoSungService)
        {
            _pageDialogService = pageDialogService;
            _dataService = dataService;
            _commonDataService = commonDataService;
            _veBoSungService = veBoSungService;
            _checkOutDataService = checkOutDataService;
            _myTicketDataService = myTicketDataService;
            _timVeDataService = timVeDataService;
            _eventAggregator = eventAggregator;
            // Start_InitApp is subscribed without a thread option, so Prism runs the handler on
            // the publisher's thread. Logout cleanup runs on a background thread, and the dev-mode
            // switch runs on the publisher's thread.
            _eventAggregator.GetEvent<Start_InitApp>().Subscribe(InitAfterLogin);
            _eventAggregator.GetEvent<Common.Events.DoLogout>().Subscribe(CleanResourceForLogout, ThreadOption.BackgroundThread);
            _eventAggregator.GetEvent<SwitchModeDevEvent>().Subscribe(CleanCache, ThreadOption.PublisherThread);
        }
        /// <summary>
        /// Every exit path, including the catch, completes FinishInitAppTask with a single
        /// SetResult. Waiters therefore get true only after the settings, token and config have
        /// been saved.
        /// </summary>
        private async void InitAfterLogin()
        {
            try
            {
                var setting = _dataService.GetSettings();
                // The token is read before any ClearAll and written back at the end, so it
                // survives a cache wipe.
                var FirebaseToken = _dataService.GetFirebaseToken();
                // This is a stale-cache check. For example, if the cached profile is for user "a"
                // and the signed-in user is "b", everything is cleared. An empty cache leaves
                // setting null, which also differs from a non-null user name. The old setting
                // value is still held locally and is used again below.
                if (Common.Helpers.Settings.Current.UserName != setting?.UserProfile?.UserName)
                {
                    _dataService.ClearAll();
                }
                if (Common.Helpers.Settings.Current.UserProfile == null)
                {
                    var rs = await DatabaseApiAdapter.GetNhanVienByUserNameAsync(Common.Helpers.Settings.Current.UserName, Common.Helpers.Settings.Current.AccessToken);
                    // Status 0 with data is accepted only for LoaiNV 3. Status 0 with no data and
                    // status 1 both report the account as not activated. Status 1000 means the
                    // call failed, and the message then depends on whether the device has
                    // internet.
                    if (rs.StatusCode == 0)
                    {
                        if (rs.Data != null)
                        {
                            if (rs.Data?.LoaiNV != 3)
                            {
                                // A profile with any other LoaiNV resets the in-memory settings
                                // before the sign-in is rejected.
                                Common.Helpers.Settings.Reset();
                                _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Tài khoản không có quyền truy cập vào ứng dụng này");
                                Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                                return;
                            }
                            Common.Helpers.Settings.Current.UserProfile = rs.Data;
                        }
                        else
                        {
                            _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Tài khoản chưa được kích hoạt");
                            Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                            return;
                        }
                    }
                    else if (rs.StatusCode == 1)
                    {
                        _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Tài khoản chưa được kích hoạt");
                        Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                        return;
                    }
                    else if (rs.StatusCode == 1000)
                    {
                        // If the device reports internet access, the failure is blamed on the
                        // server; otherwise it is blamed on the connection.
                        if (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                        {
                            _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Thiết bị không kết nối được với máy chủ");
                        }
                        else
                        {
                            _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Thiết bị không kết nối được Internet");
                        }
                        Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                        return;
                    }
                }

                Common.Helpers.Settings.Current.DeviceID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                // Registration sends ClientID, not the DeviceID set just above. It depends on
                // UserProfile being set, unless the user is the anonymous one.
                var rspUpdateDevideInfo = await CapNhatThietBiDangNhapAsync(Common.Helpers.Settings.Current.ClientID);
                if (!rspUpdateDevideInfo)
                {
                    _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Không đăng ký được thiết bị");
                    Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                    return;
                }
                // This second check compares both the user name and the NhanVienID against the
                // profile read at the start. It clears the cache when the same login now maps to a
                // different staff record.
                if (Common.Helpers.Settings.Current.UserProfile.UserName != setting?.UserProfile?.UserName ||
                    Common.Helpers.Settings.Current.UserProfile.NhanVienID != setting?.UserProfile?.NhanVienID)
                {
                    _dataService.ClearAll();
                }
                // The saves come after any ClearAll, so the fresh values are what remain in the
                // barrel.
                _dataService.SaveSettings();
                _dataService.SaveFirebaseToken(FirebaseToken);
                _dataService.SaveDevConfig();
                Common.Helpers.Settings.FinishInitAppTask.SetResult(true);
            }
            catch (Exception)
            {
                _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Có lỗi khi khởi động ứng dụng");
                Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
            }
        }
        /// <summary>
        /// The literal user name "Anonimous" skips registration and counts as success. Other users
        /// post their company, staff type, ids and device type 1 with the access token. Only status
        /// 0 returns true, and it also stores ClientID as the profile's ThietBiID.
        /// </summary>
        public async Task<bool> CapNhatThietBiDangNhapAsync(string ClientID)
        {
            if (Common.Helpers.Settings.Current.UserName == "Anonimous")
            {
                return true;
            }
            var rspDeviceUpdate = await DatabaseApiAdapter.CapNhatThietBiDangNhapAsync(new Infra.Common.Form.Models.ThemMoiDangKyThietBiModel
            {
                MaCT = Common.Helpers.Settings.Current.UserProfile.MaCT,
                LoaiNV = (int)Common.Helpers.Settings.Current.UserProfile.LoaiNV,
                ThietBiID = ClientID,
                UserName = Common.Helpers.Settings.Current.UserName,
                NhanVienID = Common.Helpers.Settings.Current.UserProfile.NhanVienID,
                LoaiThietBi = 1,
                UserID = Common.Helpers.Settings.Current.UserProfile.UserID
            }, Common.Helpers.Settings.Current.AccessToken);
            if (rspDeviceUpdate.StatusCode == 0)
            {
                Common.Helpers.Settings.Current.UserProfile.ThietBiID = ClientID;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Forwards an incoming queue message unchanged as a MessageEvent.
        /// </summary>
        void HandleChatMessageAction(object sender, Infra.MessageQueue.MessageRecord message)
        {
            _eventAggregator.GetEvent<Infra.MessageQueue.MessageEvent>().Publish(message);
        }
        /// <summary>
        /// Static, so it is shared by all instances. It holds the last token whose registration
        /// call returned a task in the Created state, and it is also the lock object.
        /// </summary>
        private static string Currenttoken = "";
        /// <summary>
        /// Null, empty or repeated tokens are skipped. A new token is cached first and then
        /// registered under "&lt;device id&gt;@&lt;AppName&gt;". It is remembered only when the
        /// adapter returns a task whose Status is TaskStatus.Created, so any other outcome lets the
        /// same token be tried again.
        /// </summary>
        private Task DangKyFiraBase(string token)
        {
            return Task.Run(() =>
            {
                lock (Currenttoken)
                {
                    if (!string.IsNullOrEmpty(token) && token != Currenttoken)
                    {
                        _dataService.SaveFirebaseToken(token);
                        Infra.Common.Form.Models.ThietBiFireBaseModel input = new Infra.Common.Form.Models.ThietBiFireBaseModel();
                        input.ThietBiID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id + "@" + Common.Helpers.Settings.Current.AppName;
                        input.FireBaseToken = token;
                        if (DatabaseApiAdapter.DangKyThietBiFireBase(input, "")?.Status == TaskStatus.Created)
                        {
                            Currenttoken = token;
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Drops the saved session, then completes the logout task with kill_app. If SetResult throws
        /// because the task is already done, the catch calls SetResult again.
        /// </summary>
        private void CleanResourceForLogout(bool kill_app)
        {
            try
            {
                _dataService.CleanSettings();
                Common.Helpers.Settings.FinishClearResourceForLogoutTask.SetResult(kill_app);
            }
            catch
            {
                Common.Helpers.Settings.FinishClearResourceForLogoutTask.SetResult(false);
            }
        }
        /// <summary>
        /// Async void, so callers cannot await it and learn the result only from FinishInitAppTask.
        /// It sends the current client time and the cached DataVersion, with the app version and
        /// platform left empty.
        /// </summary>
        public async void ReInitApp()
        {
            // Runs after sign-in or the saved session's load, so the user profile is there and the
            // common cache's save timer starts.
            _commonDataService.InitCacheData(false);
            var setting = await DatabaseApiAdapter.GetSetingDataAsync(new Common.Dto.SettingInput
            {
                ClientTime = DateTime.Now,
                CurrentAppVersion = "",
                CurrentDataVersion = _commonDataService.GetSettings().DataVersion,
                Platform = ""
            }, Common.Helpers.Settings.Current.AccessToken);
            // A successful response stores the two hold-time values in static Settings before the
            // version check. A failed or empty response publishes an error and completes the task
            // with false.
            if (setting.StatusCode == 0 && setting.Data != null)
            {
                Common.Helpers.Settings.ThoiGianGiuVeTraSau = setting.Data.ThoiGianGiuVeTraSau;
                Common.Helpers.Settings.ThoiGianGiuVeOnline = setting.Data.ThoiGianGiuVeOnline;
                // The settings are saved only after the catalog fetch succeeds, so a failed fetch
                // keeps the old DataVersion and the next run fetches again.
                if (_commonDataService.GetSettings().DataVersion != setting.Data.DataVersion)
                {
                    if (!await GetAllDanhMucAsync())
                    {
                        Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                        return;
                    }
                    _commonDataService.SaveSettings(setting.Data);
                }
            }
            else
            {
                _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Có lỗi khi lấy cấu hình Setting hệ thống! Vui lòng kiểm tra lại");
                Common.Helpers.Settings.FinishInitAppTask.SetResult(false);
                return;
            }
            // When the data version already matches, no catalog fetch happens and the method goes
            // straight to this event and a true result.
            _eventAggregator.GetEvent<Common.Events.FinishGetBookingCacheEvent>().Publish(new BackGrndMsg("Finish_GetBookingCache", "lấy các booking từ cache"));
            Common.Helpers.Settings.FinishInitAppTask.SetResult(true);
        }
        /// <summary>
        /// Any status 0 returns true, even when Data or some lists are null. A null list leaves its
        /// existing cache as it was. Each non-null list replaces its cache, and the saves are
        /// marshalled to the main thread one after another.
        /// </summary>
        public async Task<bool> GetAllDanhMucAsync()
        {
            var danhmuc = await DatabaseApiAdapter.GetAllDanhMucAsync(Common.Helpers.Settings.Current.AccessToken);
            if (danhmuc.StatusCode == 0)
            {
                if (danhmuc != null && danhmuc.Data != null)
                {
                    if (danhmuc.Data.ListGaBacNam != null)
                    {
                        // Select is lazy, and ToList forces it to run. That sets IsShow on the
                        // same station objects that are copied into the collection below; the list
                        // x is only the trigger.
                        var x = Enumerable.ToList(Enumerable.Select(danhmuc.Data.ListGaBacNam, (c) =>
                         {
                             c.IsShow = true;
                             return c;
                         }));
                        await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                         {
                             _commonDataService.SaveListGaBacNamCache(new System.Collections.ObjectModel.ObservableCollection<Common.Models.DMGa>(danhmuc.Data.ListGaBacNam));
                         });
                    }
                    if (danhmuc.Data.ListLoaiCho != null)
                    {
                        await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                         {
                             _commonDataService.SaveListLoaiChoCache(new System.Collections.ObjectModel.ObservableCollection<Common.Models.LoaiCho>(danhmuc.Data.ListLoaiCho));
                         });
                    }
                    if (danhmuc.Data.ListNhomCho != null)
                    {
                        await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                         {
                             _commonDataService.SaveListNhomChoCache(new System.Collections.ObjectModel.ObservableCollection<Common.Models.NhomCho>(danhmuc.Data.ListNhomCho));
                         });
                    }
                    // ListDoiTuongKH is stored through SaveListPhuongThucCache as PThuc items.
                    if (danhmuc.Data.ListDoiTuongKH != null)
                    {
                        await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                         {
                             _commonDataService.SaveListPhuongThucCache(new System.Collections.ObjectModel.ObservableCollection<Common.Models.PThuc>(danhmuc.Data.ListDoiTuongKH));
                         });
                    }
                    if (danhmuc.Data.ListPhuongThucTT != null)
                    {
                        await Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                         {
                             _commonDataService.SaveListPTTTCache(new System.Collections.ObjectModel.ObservableCollection<Common.Models.PThucThanhToan>(danhmuc.Data.ListPhuongThucTT));
                         });
                    }
                }
                return true;
            }
            else
            {
                _eventAggregator.GetEvent<LoginErrorEvent>().Publish("Có lỗi khi lấy thông tin danh mục hệ thống! Vui lòng kiểm tra lại");
                return false;
            }
        }
        /// <summary>
        /// Runs on a dev-mode switch. All four caches are reset before the settings call, so the
        /// DataVersion sent is whatever the reset common cache holds. Settings are saved only if
        /// the catalogs load. FinishInitAppTask is not touched here, and a failed settings call is
        /// silent.
        /// </summary>
        private async void CleanCache()
        {
            _commonDataService.InitCacheData(true);
            _timVeDataService.InitCacheData(true);
            _checkOutDataService.InitCacheData(true);
            _myTicketDataService.InitCacheData(true);
            var setting = await DatabaseApiAdapter.GetSetingDataAsync(new Common.Dto.SettingInput
            {
                ClientTime = DateTime.Now,
                CurrentAppVersion = "",
                CurrentDataVersion = _commonDataService.GetSettings().DataVersion,
                Platform = ""
            }, Common.Helpers.Settings.Current.AccessToken);
            if (setting.StatusCode == 0 && setting.Data != null)
            {
                if (await GetAllDanhMucAsync())
                    _commonDataService.SaveSettings(setting.Data);
            }
        }
    }
}
