/*
 * One calendar cell: its date, lunar date text, display flags and view size. These setters raise
 * no change, so callers raise it through BaseModel.
 */
using System;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// One cell of the calendar.
    /// </summary>
    public class DayModel : BaseModel
    {
        public DateTime Date { get; set; }
        public string LunarDateText { get; set; }
        public bool IsThisMonth { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDateRange { get; set; }
        public bool IsVisible { get; set; }
        public double DayViewSize { get; set; }
    }
}
