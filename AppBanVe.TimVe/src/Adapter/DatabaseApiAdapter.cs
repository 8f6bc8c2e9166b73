/*
 * Wraps the ticket-purchase endpoints of the backend API as static async calls, each sending its
 * input as a POST to a route under api/MuaVe. Every method passes the same values to
 * DBApiAdapterBase.MakeRequest1: the base address from Configuration.BanVe_api, an optional access
 * token that defaults to empty, Settings.Current.UserName and a new identifier. The input DTO and
 * the ResponseDetail output type change from call to call. The class holds no state, so the calls
 * can run in any order.
 */
using Infra.Common.Adapter;
using System;
using System.Threading.Tasks;
using Infra.Common.DTO;
using System.Net.Http;
using Infra.Common.Config;
using AppBanVe.Common.Dto;
using AppBanVe.Common.Helpers;
using AppBanVe.Common.Models;

namespace AppBanVe.TimVe.Adapter
{
    /// <summary>
    /// Any new endpoint can follow the same pattern: a typed output, a route under api/MuaVe and
    /// the shared argument list.
    /// </summary>
    public static class DatabaseApiAdapter
    {
        #region GetDSTau
        public static async Task<ResponseDetail<TimKiemTauOutput>> GetDSTauAsync(TimKiemTauInput input, string access_token = "")
        {
            // Guid.NewGuid().ToString("N") gives 32 hex digits with no hyphens, and a new one is
            // made on each call, so no two requests share a value.
            return await DBApiAdapterBase.MakeRequest1<TimKiemTauOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/TimKiemTau"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region GetBangGiaVeByTauId
        public static async Task<ResponseDetail<GetBangGiaVeByTauOutput>> GetBangGiaVeByTauIdAsync(GetBangGiaVeByTauInput input, string access_token = "")
        {
            return await DBApiAdapterBase.MakeRequest1<GetBangGiaVeByTauOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/GetBangGiaVeByTau"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region TimKiemChoByToaXe
        public static async Task<ResponseDetail<TimKiemChoByToaXeOutput>> TimKiemChoByToaXeAsync(TimKiemChoByToaXeInput input, string access_token = "")
        {
            // Looks up the seats for a single carriage, going by the route and type names.
            return await DBApiAdapterBase.MakeRequest1<TimKiemChoByToaXeOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/TimKiemChoByToaXe"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region NhaVe
        public static async Task<ResponseDetail<NhaVeOutput>> NhaVeAsync(NhaVeInput input, string access_token = "")
        {
            return await DBApiAdapterBase.MakeRequest1<NhaVeOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/NhaVe"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region XinVe
        public static async Task<ResponseDetail<XinVeOutput>> XinVeAsync(XinVeInput input, string access_token = "")
        {
            return await DBApiAdapterBase.MakeRequest1<XinVeOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/XinVe"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion

        #region NhaVeList
        public static async Task<ResponseDetail<NhaVeListOutput>> NhaVeListAsync(NhaVeListInput input, string access_token = "")
        {
            return await DBApiAdapterBase.MakeRequest1<NhaVeListOutput>
            (ResfulApiMethod.POST, Infra.Common.Config.Configuration.BanVe_api, $"api/MuaVe/NhaVeList"
            , input, access_token, Settings.Current.UserName, Guid.NewGuid().ToString("N"));
        }
        #endregion
    }
}
