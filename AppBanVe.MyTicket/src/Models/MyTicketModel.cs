namespace AppBanVe.MyTicket.Models
{
    /// <summary>
    /// The ticket model MyTicketPage keeps; the page reads none of its members yet.
    /// </summary>
    public class MyTicketModel
    {
    }
}
