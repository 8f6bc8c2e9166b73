/*
 * One ticket release: the ticket is named by TicketId, booking code and four DM ids. The answer
 * repeats TicketId, which lets results in a list be told apart.
 */
namespace AppBanVe.Common.Dto
{
    public class NhaVeInput
    {
        public long TicketId { get; set; }
        public string BookingCode { get; set; }
        public int DMTauId { get; set; }
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
    }

    /// <summary>
    /// Status 1 = released.
    /// </summary>
    public class NhaVeOutput
    {
        public long TicketId { get; set; }
        public int Status { get; set; }
    }
}
