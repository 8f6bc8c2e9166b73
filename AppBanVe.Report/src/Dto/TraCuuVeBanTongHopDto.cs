/*
 * Request and response shapes for the three queries in DatabaseApiAdapter: a date range for the
 * totals, a BookingCode for the detail lookup, and a date range plus paging for the customer list.
 */
using System;
using System.Collections.Generic;

namespace AppBanVe.Report.Dto
{
    public class TraCuuVeBanTongHopOutput
    {
        public int SoVeBan { get; set; }
        /// <summary>
        /// Amounts are int, so they hold whole numbers only, within int range.
        /// </summary>
        public int SoTienBan { get; set; }
        public int SoVeTra { get; set; }
        public int SoTienTra { get; set; }
    }
    public class TraCuuVeBanTongHopInput
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class TraCuuVeBanChiTietInput
    {
        public string BookingCode { get; set; }
    }

    public class TraCuuVeBanChiTietOutput
    {
        public List<Models.TraCuuVeBanChiTietItem> VeBans { get; set; }
    }

    public class TraCuuVeBanKhachHangInput
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// PageSize and PageNumber get no default or range check here and are sent as set.
        /// </summary>
        public int PageSize { get; set; }
        public int PageNumber { get; set; }


    }
    public class TraCuuVeBanKhachHangOutput
    {
        public List<Models.TraCuuVeBanKhachHangItem> KhachHangs { get; set; }
        public int TongSoKhachHangs { get; set; }

    }
}
