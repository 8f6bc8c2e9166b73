/*
 * Exposes six endpoints of the service at Configuration.BanVe_api as stateless static methods.
 * Each forwards its input object and access token to DBApiAdapterBase.MakeRequest1 along with an
 * HTTP verb, a route and a fresh identifier. It returns that task without awaiting it, so the
 * methods can be called in any order.
 */
using AppBanVe.Common.Dto;
using Infra.Common.Adapter;
using Infra.Common.Config;
using Infra.Common.DTO;
using System;
using System.Threading.Tasks;

namespace AppBanVe.MyTicket.Adapter
{
    public static class DatabaseApiAdapter
    {
        /// <summary>
        /// access_token defaults to an empty string rather than null. The last argument,
        /// Guid.NewGuid().ToString("N"), is a new 32-character hex string with no hyphens, built on
        /// every call.
        /// </summary>
        public static Task<ResponseDetail<BookingInfoOutput>> GetBookingInfosAsync(BookingInfoInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<BookingInfoOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/GetBookingInfos", input, access_token, null, Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<UpdateBookingOutput>> UpdatePaymentMethodAsync(UpdateBookingInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<UpdateBookingOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/UpdatePaymentMethod", input, access_token, null, Guid.NewGuid().ToString("N"));
        }
        public static Task<ResponseDetail<BookingStatusOutput>> GetBookingStatusAsync(BookingStatusInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<BookingStatusOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/MuaVe/GetBookingStatus", input, access_token, null, Guid.NewGuid().ToString("N"));
        }
        /// <summary>
        /// Unlike the other five methods, this one uses GET while still passing the input object.
        /// It takes the same BookingInfoInput as GetBookingInfosAsync but reads from the
        /// api/TraVeOnline route.
        /// </summary>
        public static Task<ResponseDetail<BookingInfoTraVeOutput>> GetBookingInfoTraVeAsync(BookingInfoInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<BookingInfoTraVeOutput>(ResfulApiMethod.GET, Configuration.BanVe_api, "api/TraVeOnline/GetVeTraOnline", input, access_token, null, Guid.NewGuid().ToString("N"));
        }

        public static Task<ResponseDetail<YeuCauTraVeOutput>> TaoYeuCauTraVeAsync(YeuCauTraVeInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<YeuCauTraVeOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/TraVeOnline/NewRequestTraVe", input, access_token, null, Guid.NewGuid().ToString("N"));
        }
        /// <summary>
        /// Goes to the same api/TraVeOnline prefix as TaoYeuCauTraVeAsync, with its own input and
        /// output types.
        /// </summary>
        public static Task<ResponseDetail<ConfirmRequestTraVeOutput>> ConfirmRequestTraVeAsync(ConfirmRequestTraVeInput input, string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<ConfirmRequestTraVeOutput>(ResfulApiMethod.POST, Configuration.BanVe_api, "api/TraVeOnline/ConfirmRequestTraVe", input, access_token, null, Guid.NewGuid().ToString("N"));
        }
    }
}
