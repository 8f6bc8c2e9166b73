using System.Collections.Generic;
using AppBanVe.Common.Models;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Answer of api/TraVeOnline/GetVeTraOnline (queried with BookingInfoInput): the buyer and the
    /// booking's tickets with the return fee (LePhi) and refund (TienTra) of each.
    /// </summary>
    public class BookingInfoTraVeOutput
    {
        public BookingPerson BookingPerson { get; set; }
        public List<VeBan> BookingInfos { get; set; }
    }
}
