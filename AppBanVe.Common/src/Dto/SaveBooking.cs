using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/MuaVe/SaveBookings.
    /// </summary>
    public class SaveBookingInput
    {
        public BookingPerson BookingPerson { get; set; }
        public List<HanhKhachDto> HanhKhachs { get; set; }
        /// <summary>
        /// Payment gateway code, "PAYLATER" for cash at the counter.
        /// </summary>
        public string CongTT { get; set; }
        public string AppVersion { get; set; }
        public string DataVersion { get; set; }
    }

    /// <summary>
    /// Status 1 = saved; otherwise ErrorMsg tells why.
    /// </summary>
    public class SaveBookingOutput
    {
        public int Status { get; set; }
        public string ErrorMsg { get; set; }
    }
}
