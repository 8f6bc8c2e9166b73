/*
 * Contract for the ticket-search operations: train search, price list, seat lookup, seat requests,
 * seat releases and price ranges by seat group. Each method returns a plain Task, so callers get
 * no value back from these calls.
 */
using AppBanVe.Common.Dto;
using AppBanVe.Common.Models;
using Infra.Common.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppBanVe.TimVe.Services
{
    public interface ITimVeService
    {
        Task GetDSTauAsync(TimKiemTauInput input);
        /// <summary>
        /// Along with the request, it takes the carriage or seat model the call relates to.
        /// </summary>
        Task TimKiemChoByToaXeAsync(TimKiemChoByToaXeInput input, DMToaXeVatLy toaxe);
        Task XinVeAsync(XinVeInput input, DMLoaiChoVatLy cho);
        Task NhaVeAsync(NhaVeInput input, DMLoaiChoVatLy cho);
        Task NhaVeListAsync(NhaVeListInput input);
        Task GetBangGiaVeByTauIdAsync(GetBangGiaVeByTauInput input);
        Task CalcKhoangGiaByNhomChoAsync(List<DMLoaiCho> bangGiaVe, List<DMToaXeVatLy> listToaXe, NhomCho nhomCho);
    }
}
