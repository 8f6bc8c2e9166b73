/*
 * Report queries taking the DTO inputs; each returns a plain Task, so callers get no report data
 * from the return value.
 */
using AppBanVe.Report.Dto;
using System.Threading.Tasks;
namespace AppBanVe.Report.Services
{
    public interface IReportService
    {
        Task GetBaoCaoVeBanTongHopAsync(TraCuuVeBanTongHopInput input);
        Task GetBaoCaoVeBanChiTietAsync(TraCuuVeBanChiTietInput input);
        Task GetBaoCaoVeBanKhachHangAsync(TraCuuVeBanKhachHangInput input);
    }
}
