using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Finds a booking by its code and the buyer's phone or e-mail.
    /// </summary>
    public class BookingInfoInput
    {
        public string bookingCode { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
    }

    public class BookingInfoOutput
    {
        public BookingPerson BookingPerson { get; set; }
        public List<BookingInfoItem> BookingInfos { get; set; }
    }
}
