using System.Collections.Generic;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/TraVeOnline/NewRequestTraVe: the tickets of a booking to return.
    /// </summary>
    public class YeuCauTraVeInput
    {
        public string BookingCode { get; set; }
        public List<long> ListTicketID { get; set; }
    }

    /// <summary>
    /// Status 1 = request created under MaBBTraVe; otherwise Message tells why.
    /// </summary>
    public class YeuCauTraVeOutput
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public int MaBBTraVe { get; set; }
    }
}
