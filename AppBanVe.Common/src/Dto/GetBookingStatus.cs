/*
 * Booking status read. PhuongThucThanhToanViewModel sends PaymentId 0 when the booking has none,
 * and stores the returned PaymentStatus on the booking.
 */
namespace AppBanVe.Common.Dto
{
    public class BookingStatusInput
    {
        public string BookingCode { get; set; }
        public long PaymentId { get; set; }
    }

    /// <summary>
    /// PaymentStatus is a BookingStatus value.
    /// </summary>
    public class BookingStatusOutput
    {
        public string BookingCode { get; set; }
        public int PaymentStatus { get; set; }
    }
}
