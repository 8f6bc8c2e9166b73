using AppBanVe.Common.Models;
using System.Collections.Generic;

namespace AppBanVe.CheckOut.Dto
{
    public class XuatVeWebInput
    {
        public int HinhThucThanhToan { get; set; }
        public string BookingCode { get; set; }
        public bool TachHoaDon { get; set; }
    }

    public class XuatVeWebOutput
    {
        //Trạng thái kết quả check. 1 -> là OK. 0 là lỗi,
        public int Status { get; set; }
        //Nội dung trả về khi lỗi xảy ra
        public string Message { get; set; }
        public List<BookingInfo> BookingIns { get; set; }
    }
}
