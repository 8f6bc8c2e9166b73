/*
 * Response wrapper; GetVeBanByTicketIdAsync unwraps it and returns only its VeBan.
 */
using AppBanVe.Common.Models;

namespace AppBanVe.VeBoSung.Dto
{
    public class GetVeBanByTicketIdOutput
    {
        public VeBan VeBan { get; set; }
    }
}
