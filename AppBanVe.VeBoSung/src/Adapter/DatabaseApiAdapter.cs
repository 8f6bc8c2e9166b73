/*
 * Exposes six remote endpoints as static async calls with no shared state. Each method forwards
 * its input, the caller's user name and an optional access token to DBApiAdapterBase.MakeRequest1
 * and returns that task, typed to the expected output inside a ResponseDetail. Five calls target
 * Configuration.CuaVe_api; the report call targets Configuration.ReportWeb_Url.
 */
namespace AppBanVe.VeBoSung.Adapter
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using AppBanVe.Common.Models;
    using AppBanVe.VeBoSung.Dto;
    using Infra.Common.Adapter;
    using Infra.Common.Config;
    using Infra.Common.DTO;

    public static class DatabaseApiAdapter
    {
        /// <summary>
        /// The access_token defaults to an empty string and is passed through unchanged, so callers
        /// may omit it.
        /// </summary>
        public static Task<ResponseDetail<InsertVeBoSungOutput>> InsertVeBoSungAsync(InsertVeBoSungInput input,
            string userName,
            string access_token = "")
        {
            // Guid.NewGuid().ToString("N") gives 32 hex digits without hyphens, and a fresh value
            // is made on every call.
            return DBApiAdapterBase.MakeRequest1<InsertVeBoSungOutput>(
                ResfulApiMethod.POST,
                Configuration.CuaVe_api,
                "api/vebosung/InsertVeBoSung",
                input,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// This lookup still uses POST, handing the input object to MakeRequest1 rather than
        /// encoding it in the path.
        /// </summary>
        public static Task<ResponseDetail<GetVeBSByIDOutput>> GetVeBSByIDAsync(GetVeBSByIDInput input,
            string userName,
            string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<GetVeBSByIDOutput>(ResfulApiMethod.POST,
                Configuration.CuaVe_api,
                "api/vebosung/GetVeBSByID",
                input,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// This is the only call without an input: it uses GET and passes null in the input
        /// position.
        /// </summary>
        public static Task<ResponseDetail<List<LoaiVeBoSung>>> GetLoaiVeBoSungListAsync(
            string userName,
            string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<List<LoaiVeBoSung>>(ResfulApiMethod.GET,
                Configuration.CuaVe_api,
                "api/vebosung/GetLoaiVeBoSungList",
                null,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }
        /// <summary>
        /// The path sits under api/trave instead of api/vebosung, though it uses the same base
        /// address.
        /// </summary>
        public static Task<ResponseDetail<GetVeBanByTicketIdOutput>> GetVeBanByTicketIdAsync(GetVeBanByTicketIdInput input,
            string userName,
            string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<GetVeBanByTicketIdOutput>(ResfulApiMethod.POST,
                Configuration.CuaVe_api,
                "api/trave/GetVeBanByTicketId",
                input,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }
        /// <summary>
        /// The path sits under api/Invoice on the same base address as the other calls.
        /// </summary>
        public static Task<ResponseDetail<GetInvoiceMasterByIDOutput>> GetInvoiceMasterByIDAsync(GetInvoiceMasterByIDInput input,
            string userName,
            string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<GetInvoiceMasterByIDOutput>(ResfulApiMethod.POST,
                Configuration.CuaVe_api,
                "api/Invoice/GetInvoiceMasterByID",
                input,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }
        /// <summary>
        /// This is the only call sent to Configuration.ReportWeb_Url; the output type name
        /// BaoCaoThuChiOuput is used as declared.
        /// </summary>
        public static Task<ResponseDetail<BaoCaoThuChiOuput>> GetBaoCaoThuChiAsync(BaoCaoThuChiInput input,
            string userName,
            string access_token = "")
        {
            return DBApiAdapterBase.MakeRequest1<BaoCaoThuChiOuput>(ResfulApiMethod.POST,
                Configuration.ReportWeb_Url,
                "api/reportdt01/DT01M6",
                input,
                access_token,
                userName,
                Guid.NewGuid().ToString("N"));
        }
    }
}
