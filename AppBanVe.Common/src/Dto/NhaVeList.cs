/*
 * Several NhaVeInput releases in one call, answered by a list of NhaVeOutput that each name their
 * TicketId.
 */
using System.Collections.Generic;

namespace AppBanVe.Common.Dto
{
    public class NhaVeListInput
    {
        public List<NhaVeInput> ListVe { get; set; }
    }

    public class NhaVeListOutput
    {
        public List<NhaVeOutput> Result { get; set; }
    }
}
