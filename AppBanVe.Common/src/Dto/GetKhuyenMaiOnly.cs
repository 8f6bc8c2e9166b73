/*
 * Promotion query: booking, user and per-ticket details go in. The offered promotions come back as
 * CalcListKhuyenMai rows, each carrying the TicketID it belongs to.
 */
using System.Collections.Generic;

namespace AppBanVe.Common.Dto
{
    /// <summary>
    /// Body of giave/KhuyenMai/GetKhuyenMaiOnly.
    /// </summary>
    public class InputKhuyenMaiOnly
    {
        public InputKhuyenMaiInfo InputKhuyenMaiInfo { get; set; }
        public InputKhuyenMaiUserInfo InputKhuyenMaiUserInfo { get; set; }
        public List<ListInputKhuyenMaiVeDetail> ListInputKhuyenMaiVeDetail { get; set; }
    }

    public class OutputKhuyenMaiOnly
    {
        public List<CalcListKhuyenMai> CalcListKhuyenMai { get; set; }
    }
}
