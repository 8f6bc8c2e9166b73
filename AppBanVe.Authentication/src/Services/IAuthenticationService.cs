using System.Threading.Tasks;
using AppBanVe.Authentication.Models;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using Infra.Common.DTO;

namespace AppBanVe.Authentication.Services
{
    /// <summary>
    /// Staff sign-in, the device and ticket gate checks and the password change.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>Loads the saved settings; true when they hold a signed-in session.</summary>
        bool doLogin();
        /// <summary>Signs in; errors go out through LoginErrorEvent.</summary>
        Task<bool> LoginOld(string userName, string password, string deviceId);
        Task<ResponseDetail<DeviceInfoNew>> CheckDeviceAsync(CheckDeviceInput input);
        Task<ResponseDetail<CuaVe>> GetTicketGateInfoAsync(CheckDeviceInput input);
        /// <summary>Result through FinishInformNewDeviceEvent.</summary>
        Task InformNewDeviceAsync(DeviceInfoInput input);
        /// <summary>Result through FinishChangePassWordEvent.</summary>
        Task ChangePasswordOld(ChangePasswordInput input);
    }
}
