using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Answer of api/TraVeOnline/GetVeTraOnline (queried with BookingInfoInput).
    /// </summary>
    public class BookingInfoTraVeOutput
    {
        public BookingPerson BookingPerson { get; set; }
        public BookingInfoTraVe BookingTraVe { get; set; }
    }
}
