/*
 * Sends check-out requests to backend HTTP APIs. Each method forwards its typed input unchanged to
 * DBApiAdapterBase.MakeRequest as a POST and returns the task yielding a ResponseDetail of the
 * matching output type. The base address comes from one of three Configuration values, and the
 * route is a fixed string. The caller's access token is passed through, and every call generates a
 * new request identifier. All methods are stateless, so calls need no particular order.
 */
using AppBanVe.Common.Dto;
using AppBanVe.CheckOut.Dto;
using Infra.Common.Adapter;
using Infra.Common.Config;
using Infra.Common.DTO;
using System;
using System.Threading.Tasks;

namespace AppBanVe.CheckOut.Adapter
{
    public static class DatabaseApiAdapter
    {
        /// <summary>
        /// access_token defaults to an empty string rather than null, so callers without a token
        /// still pass a string through to MakeRequest.
        /// </summary>
        public static Task<ResponseDetail<SaveBookingOutput>> SaveBookingsAsync(SaveBookingInput input, string access_token = "")
        {
            // Guid.NewGuid().ToString("N") gives 32 hex digits with no hyphens, and a new one is
            // made on each call, so two calls never share this value.
            return DBApiAdapterBase.MakeRequest<SaveBookingOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/SaveBookings", input, access_token, null, Guid.NewGuid().ToString("N"));
        }


        /// <summary>
        /// This is the only method that targets Configuration.KhuyenMai_api, and its route starts
        /// with "giave/" instead of "api/".
        /// </summary>
        public static Task<ResponseDetail<OutputKhuyenMaiOnly>> GetKhuyenMaiOnlyAsync(InputKhuyenMaiOnly input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<OutputKhuyenMaiOnly>(ResfulApiMethod.POST, Configuration.KhuyenMai_api, "giave/KhuyenMai/GetKhuyenMaiOnly", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<BookingInfoOutput>> GetBookingInfosAsync(BookingInfoInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<BookingInfoOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/GetBookingInfos", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<UpdateBookingOutput>> UpdatePaymentMethodAsync(UpdateBookingInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<UpdateBookingOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/UpdatePaymentMethod", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<BookingStatusOutput>> GetBookingStatusAsync(BookingStatusInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<BookingStatusOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/GetBookingStatus", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<CheckAdultTicketOutput>> CheckAdultTicketAsync(CheckAdultTicketInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest<CheckAdultTicketOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/CheckAdultTicket", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<XuatVeWebOutput>> XuatVeWebAsync(XuatVeWebInput input, string userName, string access_token = "")
        {
            // This is the only call that targets Configuration.BanVeOld_api and the only one that
            // passes a value in place of the null used elsewhere: the caller's userName.
            return DBApiAdapterBase.MakeRequest<XuatVeWebOutput>(ResfulApiMethod.POST, Configuration.BanVeOld_api, "api/BanVe/XuatVeWeb", input, access_token, userName, Guid.NewGuid().ToString("N"));
        }
    }
}
