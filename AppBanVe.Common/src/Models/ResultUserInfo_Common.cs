namespace AppBanVe.Common
{
    /// <summary>
    /// Details of the signed-in user that MyTicketPage keeps; no member is read yet.
    /// </summary>
    public class ResultUserInfo_Common
    {
    }
}
