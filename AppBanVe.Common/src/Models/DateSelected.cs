/*
 * Holds one travel day for the train list's day switcher and names its weekday in Vietnamese.
 */
using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A travel day shown in the day switcher of the train list.
    /// </summary>
    public class DateSelected
    {
        public DateTime Date { get; set; }

        public string DayofWeekText
        {
            get
            {
                // No culture is used, so the name is Vietnamese whatever the device language.
                // Sunday is the only day left to the default branch, so every DayOfWeek value gets
                // a name.
                switch (Date.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        return "Thứ hai";
                    case DayOfWeek.Tuesday:
                        return "Thứ ba";
                    case DayOfWeek.Wednesday:
                        return "Thứ tư";
                    case DayOfWeek.Thursday:
                        return "Thứ năm";
                    case DayOfWeek.Friday:
                        return "Thứ sáu";
                    case DayOfWeek.Saturday:
                        return "Thứ bảy";
                    default:
                        return "Chủ nhật";
                }
            }
        }
    }
}
