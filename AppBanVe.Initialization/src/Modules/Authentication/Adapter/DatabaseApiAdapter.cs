/*
 * Static wrappers that each forward one HTTP call to DBApiAdapterBase and return its Task of
 * ResponseDetail without awaiting it, so callers await the result themselves. Each wrapper fixes
 * the verb, a base address from Configuration, a relative path and a payload, and passes
 * access_token, which defaults to an empty string. Every call builds a fresh Guid formatted with
 * "N", thirty-two hex digits without hyphens, so no two requests share that value.
 */
using System;
using System.Threading.Tasks;
using Infra.Common.Adapter;
using Infra.Common.Config;
using Infra.Common.DTO;
using AppBanVe.Common.Dto;
using Infra.Common.Form.Models;

namespace Modules.Authentication.Adapter
{
    public static class DatabaseApiAdapter
    {

        /// <summary>
        /// The only call against DanhMuc_api. The user name goes inside an anonymous object, so the
        /// payload carries the property name userName rather than the bare string.
        /// </summary>
        public static Task<ResponseDetail<NhanVienModel>> GetNhanVienByUserNameAsync(string userName, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<NhanVienModel>(
                ResfulApiMethod.APIGET,
                Configuration.DanhMuc_api,
                $"api/NhanVien/GetNhanVienByUserName",
                new { userName = userName },
                access_token,
                Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The four POST wrappers on Mobile_api share this shape: the input model is passed
        /// unchanged as the payload, and ResponseDetail&lt;int&gt; carries an integer result.
        /// </summary>
        public static Task<ResponseDetail<int>> CapNhatThongTinNhanVienAsync(NhanVienModel input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<int>(
                 ResfulApiMethod.APIPOST,
                 Configuration.Mobile_api,
                 $"api/NhanVien/CapNhatThongTinNhanVien",
                 input,
                access_token,
                    Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<int>> CapNhatThietBiDangNhapAsync(ThemMoiDangKyThietBiModel input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<int>(
                 ResfulApiMethod.APIPOST,
                 Configuration.Mobile_api,
                 $"api/NhanVien/DangKyThietBiDangNhap",
                 input,
                access_token,
                    Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<int>> DangKyThietBiFireBase(ThietBiFireBaseModel input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<int>(
                 ResfulApiMethod.APIPOST,
                 Configuration.Mobile_api,
                 $"api/NhanVien/DangKyThietBiFireBase",
                 input,
                access_token,
                    Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<int>> XoaThietBiDangNhapAsync(XoaDangKyThietBiModel input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<int>(
                 ResfulApiMethod.APIPOST,
                 Configuration.Mobile_api,
                 $"api/NhanVien/XoaDangKyThietBiDangNhap",
                 input,
                access_token,
                    Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Uses MakeRequest1, which takes an extra argument, passed here as null, before the Guid.
        /// The input is nested under a param property rather than sent directly, so the payload has
        /// one more level.
        /// </summary>
        public static Task<ResponseDetail<SettingOutput>> GetSetingDataAsync(SettingInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<SettingOutput>(
                ResfulApiMethod.APIPOST,
                Configuration.BanVe_api,
                $"api/HeThong/GetSetting",
                new { param = input },
                access_token,
                null,
                Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// A GET with no payload: both the payload and MakeRequest1's extra argument are null, so
        /// only the token and the Guid vary between calls.
        /// </summary>
        public static Task<ResponseDetail<DanhMucOutput>> GetAllDanhMucAsync(string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<DanhMucOutput>(
                 ResfulApiMethod.APIGET,
                 Configuration.BanVe_api,
                 $"api/HeThong/GetDanhMuc",
                 null,
                 access_token,
                 null,
                      Guid.NewGuid().ToString("N"));
        }
    }
}
