/*
 * Query by booking code and DMTauId, answered with DMLoaiCho entries in BangGiaVes.
 */
using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    public class GetBangGiaVeByTauInput
    {
        public string BookingCode { get; set; }
        public int DMTauId { get; set; }
    }

    public class GetBangGiaVeByTauOutput
    {
        public List<DMLoaiCho> BangGiaVes { get; set; }
    }
}
