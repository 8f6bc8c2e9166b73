/*
 * One child's ticket for CheckAdultTicketInput, given by its TicketId and the same four DM ids as
 * NhaVeInput.
 */
namespace AppBanVe.Common.Dto
{
    public class CheckAdultTicketInputChild
    {
        public long TicketId { get; set; }
        public int DMTauId { get; set; }
        public int DMTauVLId { get; set; }
        public int DMToaVLId { get; set; }
        public int DMChoVLId { get; set; }
    }
}
