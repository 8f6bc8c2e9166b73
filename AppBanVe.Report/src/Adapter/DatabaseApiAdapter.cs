/*
 * Wraps three report queries as POST calls to Configuration.BanVeOld_api, each on its own fixed
 * path. Every method hands its input, access token and user name to DBApiAdapterBase.MakeRequest1
 * along with a newly generated GUID string. It then returns that call's task without awaiting it,
 * so failures surface to whoever awaits the result.
 */
using Infra.Common.Adapter;
using Infra.Common.Config;
using Infra.Common.DTO;
using System;
using System.Threading.Tasks;
using AppBanVe.Report.Services;
using AppBanVe.Report.Dto;

namespace AppBanVe.Report.Adapter
{
    public static class DatabaseApiAdapter
    {

        /// <summary>
        /// Guid.NewGuid().ToString("N") gives 32 hex digits with no hyphens, and a new one is made
        /// on every call, so two identical requests still carry different values.
        /// </summary>
        public static Task<ResponseDetail<TraCuuVeBanTongHopOutput>> GetBaoCaoVeBanTongHopAsync(TraCuuVeBanTongHopInput input, string userName, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<TraCuuVeBanTongHopOutput>(ResfulApiMethod.Post, Configuration.BanVeOld_api, "api/TaiKhoan/TraCuuVeBanTongHop", input, access_token, userName, Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<TraCuuVeBanChiTietOutput>> GetBaoCaoVeBanChiTietAsync(TraCuuVeBanChiTietInput input, string userName, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<TraCuuVeBanChiTietOutput>(ResfulApiMethod.Post, Configuration.BanVeOld_api, "api/TaiKhoan/TraCuuVeBanChiTiet", input, access_token, userName, Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<TraCuuVeBanKhachHangOutput>> GetBaoCaoVeBanKhachHangAsync(TraCuuVeBanKhachHangInput input, string userName, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<TraCuuVeBanKhachHangOutput>(ResfulApiMethod.Post, Configuration.BanVeOld_api, "api/TaiKhoan/TraCuuVeBanKhachHang", input, access_token, userName, Guid.NewGuid().ToString("N"));
        }
    }
}
