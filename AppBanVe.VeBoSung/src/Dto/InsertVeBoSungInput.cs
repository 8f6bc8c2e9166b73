/*
 * Request to create a VeBoSungItem with its LoaiVeBoSung, a payment code, an invoice flag and
 * related invoice master and ticket ids.
 */
using AppBanVe.Common.Models;

namespace AppBanVe.VeBoSung.Dto
{
    public class InsertVeBoSungInput
    {
        public Models.VeBoSungItem VeBoSung { get; set; }

        public LoaiVeBoSung LoaiVeBoSung { get; set; }

        public short HinhThucThanhToan { get; set; }

        public bool IsTaoHoaDon { get; set; }

        public long InvoiceMasterIDGoc { get; set; }

        public long TicketID { get; set; }
    }
}
