using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A booking kept on the device: buyer, tickets of each leg and payment state.
    /// </summary>
    public class BookingInfo : BaseModel
    {
        public BookingPerson BookingPerson { get; set; }
        public BookingInfoDetail VeChieuDi { get; set; }
        public BookingInfoDetail VeChieuVe { get; set; }
        /// <summary>
        /// Payment state (a BookingStatus value): 0 unpaid, 1 paid.
        /// </summary>
        public int Status { get; set; }
        public long? PaymentId { get; set; }
        public DateTime LockBD { get; set; }
        public DateTime ThoiHanGiuVe { get; set; }
        public int ThoiGianGiuVeOnline { get; set; }
        public int ThoiGianGiuVeTraSau { get; set; }
        public bool IsDownLoadedAll { get; set; }

        /// <summary>
        /// The download button shows for a paid booking whose tickets are not all on the device.
        /// </summary>
        public bool IsShowTaiVe
        {
            get { return Status == (int)BookingStatus.ThanhToanThanhCong && !IsDownLoadedAll; }
        }

        /// <summary>
        /// Takes every value of a freshly loaded copy of the same booking, so rows bound to this
        /// object show the new data.
        /// </summary>
        public void ReloadData(BookingInfo booking)
        {
            if (booking == null)
                return;
            BookingPerson = booking.BookingPerson;
            VeChieuDi = booking.VeChieuDi;
            VeChieuVe = booking.VeChieuVe;
            Status = booking.Status;
            PaymentId = booking.PaymentId;
            LockBD = booking.LockBD;
            ThoiHanGiuVe = booking.ThoiHanGiuVe;
            ThoiGianGiuVeOnline = booking.ThoiGianGiuVeOnline;
            ThoiGianGiuVeTraSau = booking.ThoiGianGiuVeTraSau;
            IsDownLoadedAll = booking.IsDownLoadedAll;
        }
    }
}
