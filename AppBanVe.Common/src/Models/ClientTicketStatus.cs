namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A seat change pushed by the ticket hub.
    /// </summary>
    public class ClientTicketStatus
    {
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
        public long TicketId { get; set; }
        public short Status { get; set; }
        public int Duration { get; set; }
    }
}
