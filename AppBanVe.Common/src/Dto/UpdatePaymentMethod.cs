namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/MuaVe/UpdatePaymentMethod: the payment gateway chosen for an unpaid booking.
    /// </summary>
    public class UpdateBookingInput
    {
        public string BookingCode { get; set; }
        public string CongTT { get; set; }
    }

    /// <summary>
    /// Status 1 = updated; otherwise ErrorMsg tells why.
    /// </summary>
    public class UpdateBookingOutput
    {
        public int Status { get; set; }
        public string ErrorMsg { get; set; }
    }
}
