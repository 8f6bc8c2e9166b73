using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A sold ticket as known to the return and receipt services. Amounts are in thousands of dong, as the servers send them.
    /// </summary>
    public class VeBan
    {
        public long TicketID { get; set; }
        public string MaCV { get; set; }
        public string MacTau { get; set; }
        public DateTime NgayXP { get; set; }
        public int ToaSo { get; set; }
        public string ChoSo { get; set; }
        public string TenGaDi { get; set; }
        public string TenGaDen { get; set; }
        public decimal TienThu { get; set; }
        public decimal LePhi { get; set; }
        public decimal TienTra { get; set; }
        /// <summary>
        /// The ticket is among those being returned.
        /// </summary>
        public bool IsCheckedTraVe { get; set; }

        public string TienThuText
        {
            get { return (TienThu * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string LePhiText
        {
            get { return (LePhi * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string TienTraText
        {
            get { return (TienTra * 1000).ToString("#,###,##0") + " đ"; }
        }

        public long InvoiceMasterId { get; set; }
    }
}
