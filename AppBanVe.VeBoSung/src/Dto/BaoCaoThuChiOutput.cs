/*
 * Response shape for the report query: BaoCaoThuChiOuput wraps a list of BaoCaoThuChiItem rows.
 */
using System;
using System.Collections.Generic;

namespace AppBanVe.VeBoSung.Dto
{
    public class BaoCaoThuChiOuput
    {
        public List<BaoCaoThuChiItem> Data { get; set; }
    }

    public class BaoCaoThuChiItem
    {
        public int ID { set; get; }
        public DateTime NgayCT { set; get; }
        public string LyDo { set; get; }
        /// <summary>
        /// SoTien and SoVe are whole ints, so amounts carry no fractional part.
        /// </summary>
        public int SoTien { set; get; }
        public int SoVe { set; get; }
        public string MaCV { set; get; }
        /// <summary>
        /// TicketID is nullable, so a row may carry no ticket id; NgayXP is nullable as well.
        /// </summary>
        public int? TicketID { set; get; }
        public string MacTau { set; get; }
        public DateTime? NgayXP { set; get; }
        public string LoaiThuChi { set; get; }
        public string TenLoaiVeBS { set; get; }
        public string MaNV { set; get; }       
        public string TenNV { set; get; }
        public string SoCT { set; get; }

    }
}
