/*
 * Display models for one train leg of a booking, in two variants that differ only in the element
 * type of DanhSachVe. Each variant also exposes two read-only labels computed on every read: a
 * direction label from IsChieuDi and a Vietnamese weekday from NgayDi. The two classes share no
 * base type, so label logic lives in both and must be changed in both.
 */
using System;
using System.Collections.ObjectModel;
namespace AppBanVe.Common.Models
{
    public class BookingInfoDetail
    {
        public string MacTau { get; set; }
        public DateTime NgayDi { get; set; }
        public DateTime NgayDen { get; set; }

        public string GioDi { get; set; }

        public string GioDen { get; set; }

        public DateTime NgayXP { get; set; }

        public string TenGaDi { get; set; }

        public string TenGaDen { get; set; }

        public ObservableCollection<BookingInfoItem> DanhSachVe { get; set; }

        public bool IsChieuDi { get; set; }

        /// <summary>
        /// Depends only on IsChieuDi; because a bool defaults to false, an instance whose flag was
        /// never set reads as the return-direction label.
        /// </summary>
        public string ChieuDiText 
        { 
            get
            {
                if (IsChieuDi)
                {
                    return "Chiều đi";
                }
                else
                {
                    return "Chiều về";
                }
            } 
        }

        public string ThoiGianDiTau { get; set; }

        /// <summary>
        /// Built from NgayDi, not NgayXP or NgayDen. DayOfWeek.ToString yields the English member
        /// name, so a NgayDi falling on a Sunday gives "Sunday" and maps to "Chủ nhật".
        /// </summary>
        public string DayofWeekText
        {
            get
            {
                switch (NgayDi.DayOfWeek.ToString())
                {
                    case "Monday":
                        return "Thứ hai";
                    case "Tuesday":
                        return "Thứ ba";
                    case "Wednesday":
                        return "Thứ tư";
                    case "Thursday":
                        return "Thứ năm";
                    case "Friday":
                        return "Thứ sáu";
                    case "Saturday":
                        return "Thứ bảy";
                    case "Sunday":
                        return "Chủ nhật";
                }
                // Reached only for a DayOfWeek value outside the seven named members, since every
                // named day returns above.
                return "";
            }
        }
    }


    /// <summary>
    /// Same fields and labels as BookingInfoDetail, but the ticket list holds VeBan items instead
    /// of BookingInfoItem.
    /// </summary>
    public class BookingInfoDetailTraVe
    {
        public string MacTau { get; set; }
        public DateTime NgayDi { get; set; }
        public DateTime NgayDen { get; set; }

        public string GioDi { get; set; }

        public string GioDen { get; set; }

        public DateTime NgayXP { get; set; }

        public string TenGaDi { get; set; }

        public string TenGaDen { get; set; }

        public ObservableCollection<VeBan> DanhSachVe { get; set; }

        public bool IsChieuDi { get; set; }

        public string ChieuDiText
        {
            get
            {
                if (IsChieuDi)
                {
                    return "Chiều đi";
                }
                else
                {
                    return "Chiều về";
                }
            }
        }

        public string ThoiGianDiTau { get; set; }

        /// <summary>
        /// Same mapping as the other class and also keyed on NgayDi; the two copies must stay in
        /// step.
        /// </summary>
        public string DayofWeekText
        {
            get
            {
                switch (NgayDi.DayOfWeek.ToString())
                {
                    case "Monday":
                        return "Thứ hai";
                    case "Tuesday":
                        return "Thứ ba";
                    case "Wednesday":
                        return "Thứ tư";
                    case "Thursday":
                        return "Thứ năm";
                    case "Friday":
                        return "Thứ sáu";
                    case "Saturday":
                        return "Thứ bảy";
                    case "Sunday":
                        return "Chủ nhật";
                }
                return "";
            }
        }
    }
}
