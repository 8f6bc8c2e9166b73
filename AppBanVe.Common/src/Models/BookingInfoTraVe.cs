using System.Collections.Generic;
using System.Linq;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A booking seen for an online return, with the totals of the tickets being returned (amounts in thousands of dong, as VeBan).
    /// </summary>
    public class BookingInfoTraVe
    {
        public BookingInfoDetailTraVe VeChieuDi { get; set; }
        public BookingInfoDetailTraVe VeChieuVe { get; set; }

        private IEnumerable<VeBan> VeTra
        {
            get
            {
                var ds = new List<VeBan>();
                if (VeChieuDi?.DanhSachVe != null)
                    ds.AddRange(VeChieuDi.DanhSachVe.Where(x => x.IsCheckedTraVe));
                if (VeChieuVe?.DanhSachVe != null)
                    ds.AddRange(VeChieuVe.DanhSachVe.Where(x => x.IsCheckedTraVe));
                return ds;
            }
        }

        public string TongTienVeText
        {
            get { return (VeTra.Sum(x => x.TienThu) * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string TongLePhiText
        {
            get { return (VeTra.Sum(x => x.LePhi) * 1000).ToString("#,###,##0") + " đ"; }
        }

        public string TongTienTraText
        {
            get { return (VeTra.Sum(x => x.TienTra) * 1000).ToString("#,###,##0") + " đ"; }
        }
    }
}
