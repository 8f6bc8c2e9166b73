using System.Collections.Generic;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/TraVeOnline/NewRequestTraVe: the tickets of a booking to return, with the
    /// buyer's phone or e-mail as for the booking look-up.
    /// </summary>
    public class YeuCauTraVeInput
    {
        public string BookingCode { get; set; }
        public List<long> ListTicketID { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// Status 1 = request created under YeuCauId (to confirm); otherwise Message tells why.
    /// </summary>
    public class YeuCauTraVeOutput
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public int YeuCauId { get; set; }
    }
}
