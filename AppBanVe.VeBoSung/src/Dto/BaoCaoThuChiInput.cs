/*
 * Filter sent by GetBaoCaoThuChiAsync: a date range plus Loai, MaDV and MaCV strings.
 */
using System;

namespace AppBanVe.VeBoSung.Dto
{
    public class BaoCaoThuChiInput
    {
        public DateTime NgayBatDau { get; set; }
        public DateTime NgayKetThuc { get; set; }
        public string Loai { get; set; }
        public string MaDV { get; set; }
        public string MaCV { get; set; }
    }
}
