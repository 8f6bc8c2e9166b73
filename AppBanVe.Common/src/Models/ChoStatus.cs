namespace AppBanVe.Common.Models
{
    /// <summary>
    /// Sale state of one seat: Status holds a SeatStatus value, Duration the seconds left on a hold.
    /// </summary>
    public class ChoStatus
    {
        public short Status { get; set; }
        public long TicketId { get; set; }
        public int Duration { get; set; }
    }
}
