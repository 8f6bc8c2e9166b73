/*
 * Handles staff sign-in and the server calls that follow it, all through
 * DBApiAdapterBase.MakeRequest with a new GUID request id on each call. Session state lives in the
 * static Settings.Current: doLogin restores it from the data service, LoginOld overwrites it, and
 * the device, ticket gate and password calls send its AccessToken. Sign-in passes the rest of
 * startup to the Start_InitApp subscribers and waits on Settings.FinishInitAppTask for their true
 * or false. Device registration and password change return nothing, and report only by publishing
 * a BackGrndMsg whose code is "ERROR" or a success name.
 */
using System;
using System.Threading.Tasks;
using AppBanVe.Authentication.Models;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Events;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;
using AppBanVe.Initialization.Services;
using Infra.Common.Adapter;
using Infra.Common.Config;
using Infra.Common.DTO;
using Infra.Common.Events;
using Prism.Events;

namespace AppBanVe.Authentication.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IDataService _dataService;
        private readonly IEventAggregator _eventAggregator;

        public AuthenticationService(IDataService dataService, IEventAggregator eventAggregator)
        {
            _dataService = dataService;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Saved settings replace Settings.Current only when the data service returns some;
        /// otherwise the ones in memory stay. The session counts as signed in only when both user
        /// name and access token are non-empty, so settings holding a user name but no token give
        /// false.
        /// </summary>
        public bool doLogin()
        {
            var saved = _dataService.GetSettings();
            if (saved != null)
            {
                Settings.Current = saved;
            }
            return !string.IsNullOrEmpty(Settings.Current.UserName) && !string.IsNullOrEmpty(Settings.Current.AccessToken);
        }

        /// <summary>
        /// Signs in, fills Settings.Current, then runs the post-login initialisation (Start_InitApp) and waits for
        /// it on a pending Settings.FinishInitAppTask, which is renewed afterwards for the ReInitApp that the caller
        /// awaits next.
        /// </summary>
        public async Task<bool> LoginOld(string userName, string password, string deviceId)
        {
            // The sign-in request sends an empty access token. Each call's GUID uses the "N"
            // format, 32 hex digits with no dashes.
            var rs = await DBApiAdapterBase.MakeRequest<LoginOutput>(ResfulApiMethod.APIPOST, Configuration.BanVeOld_api, "api/TaiKhoan/DangNhap",
                new { UserName = userName, Password = password, DeviceId = deviceId }, "", Guid.NewGuid().ToString("N"));
            // StatusCode -1 publishes a fixed "cannot reach the server" text. Any other non-zero
            // code, or code 0 with no data, publishes the server's own message, and the method
            // returns false without touching Settings.
            if (rs.StatusCode != 0 || rs.Data == null)
            {
                _eventAggregator.GetEvent<LoginErrorEvent>().Publish(rs.StatusCode == -1 ? "Thiết bị không kết nối được với máy chủ" : rs.Message);
                return false;
            }
            // The cached profile is cleared only when its user name differs, ignoring case, from
            // the one just returned. A missing profile compares as null, so it stays null unless
            // the server returns a name.
            if (!string.Equals(Settings.Current.UserProfile?.UserName, rs.Data.UserName, StringComparison.OrdinalIgnoreCase))
            {
                Settings.Current.UserProfile = null;
            }
            Settings.Current.UserName = rs.Data.UserName;
            Settings.Current.UserFullName = rs.Data.UserFullName;
            Settings.Current.AccessToken = rs.Data.AccessToken;
            Settings.Current.RefreshToken = rs.Data.RefreshToken;
            Settings.Current.IDToken = rs.Data.IDToken;
            Settings.Current.Roles = rs.Data.Roles;
            Settings.Current.ClientID = rs.Data.ClientID;
            // A completed source is replaced before publishing, so the await below waits for this
            // round's answer and not one already finished.
            if (Settings.FinishInitAppTask.Task.IsCompleted)
            {
                Settings.FinishInitAppTask = new TaskCompletionSource<bool>();
            }
            _eventAggregator.GetEvent<Start_InitApp>().Publish();
            // Waits until a Start_InitApp handler completes the source; the bool it sets becomes
            // the sign-in result.
            var isInitSuccess = await Settings.FinishInitAppTask.Task;
            Settings.FinishInitAppTask = new TaskCompletionSource<bool>();
            return isInitSuccess;
        }

        /// <summary>
        /// Returns the raw response, so the caller must check StatusCode and Data itself;
        /// GetTicketGateInfoAsync works the same way.
        /// </summary>
        public Task<ResponseDetail<DeviceInfoNew>> CheckDeviceAsync(CheckDeviceInput input)
        {
            return DBApiAdapterBase.MakeRequest<DeviceInfoNew>(ResfulApiMethod.APIPOST, Configuration.Mobile_api, "api/ThietBi/CheckDevice",
                input, Settings.Current.AccessToken, Guid.NewGuid().ToString("N"));
        }

        public Task<ResponseDetail<CuaVe>> GetTicketGateInfoAsync(CheckDeviceInput input)
        {
            return DBApiAdapterBase.MakeRequest<CuaVe>(ResfulApiMethod.APIPOST, Configuration.CuaVe_api, "api/CuaVe/GetTicketGateInfo",
                input, Settings.Current.AccessToken, Guid.NewGuid().ToString("N"));
        }

        public async Task InformNewDeviceAsync(DeviceInfoInput input)
        {
            var rs = await DBApiAdapterBase.MakeRequest<DeviceInfoNew>(ResfulApiMethod.APIPOST, Configuration.Mobile_api, "api/ThietBi/InformNewDevice",
                input, Settings.Current.AccessToken, Guid.NewGuid().ToString("N"));
            // Status 0 publishes "FinishInformNewDevice" with the server's data. Any other status
            // publishes "ERROR" with only the message.
            _eventAggregator.GetEvent<FinishInformNewDeviceEvent>().Publish(rs.StatusCode == 0
                ? new BackGrndMsg("FinishInformNewDevice", rs.Message, rs.Data) : new BackGrndMsg("ERROR", rs.Message));
        }

        public async Task ChangePasswordOld(ChangePasswordInput input)
        {
            // Unlike the other calls, this one also passes Settings.Current.UserName before the
            // request id.
            var rs = await DBApiAdapterBase.MakeRequest<ChangePasswordData>(ResfulApiMethod.APIPOST, Configuration.BanVeOld_api, "api/TaiKhoan/DoiMatKhau",
                input, Settings.Current.AccessToken, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
            _eventAggregator.GetEvent<FinishChangePassWordEvent>().Publish(rs.StatusCode == 0
                ? new BackGrndMsg("FinishChangePassWord", rs.Message, rs.Data) : new BackGrndMsg("ERROR", rs.Message));
        }

        /// <summary>Answer of the staff sign-in.</summary>
        private class LoginOutput
        {
            public string AccessToken { get; set; }
            public string RefreshToken { get; set; }
            public string IDToken { get; set; }
            public string UserName { get; set; }
            public string UserFullName { get; set; }
            public string Roles { get; set; }
            public string ClientID { get; set; }
        }
    }
}
