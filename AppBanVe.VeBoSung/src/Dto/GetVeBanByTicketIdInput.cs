/*
 * Request carrying the ticket id whose VeBan record is looked up.
 */
namespace AppBanVe.VeBoSung.Dto
{
    public class GetVeBanByTicketIdInput
    {
        public long TicketID { get; set; }
    }
}
