using System.Collections.Generic;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of api/MuaVe/CheckAdultTicket: the children's tickets of each leg and the adult ticket
    /// that accompanies them.
    /// </summary>
    public class CheckAdultTicketInput
    {
        public long AdultTicketID { get; set; }
        public long ReturnAdultTicketID { get; set; }
        public List<CheckAdultTicketInputChild> Children { get; set; }
        public List<CheckAdultTicketInputChild> ReturnChildren { get; set; }
    }

    /// <summary>
    /// Status 0 = the adult ticket is valid; otherwise ErrMsg tells why.
    /// </summary>
    public class CheckAdultTicketOutput
    {
        public int Status { get; set; }
        public string ErrMsg { get; set; }
    }
}
