/*
 * Declares six async operations that match the adapter's calls; only two return data and the other
 * four return a bare Task.
 */
namespace AppBanVe.VeBoSung.Services
{
    using System.Threading.Tasks;
    using AppBanVe.Common.Models;
    using AppBanVe.VeBoSung.Dto;
    public interface IVeBoSungService
    {
        Task InsertVeBoSungAsync(InsertVeBoSungInput input);
        Task GetVeBSByIDAsync(GetVeBSByIDInput input);
        Task GetLoaiVeBoSungListAsync();
        /// <summary>
        /// Returns VeBan, a different type from the adapter's GetVeBanByTicketIdOutput.
        /// </summary>
        Task<VeBan> GetVeBanByTicketIdAsync(GetVeBanByTicketIdInput input);
        Task<GetInvoiceMasterByIDOutput> GetInvoiceMasterByIDAsync(GetInvoiceMasterByIDInput input);
        Task GetBaoCaoThuChiAsync(BaoCaoThuChiInput input);
    }
}
