using System.Collections.Generic;

namespace AppBanVe.Common.Models
{
    /// <summary>
    /// A calendar row: Type "weektext" is the month heading, "weekday" a week of seven days.
    /// </summary>
    public class WeekModel
    {
        public int Month { get; set; }
        public int Year { get; set; }
        public string Type { get; set; }
        public List<DayModel> ListDate { get; set; }

        public string MonthText
        {
            get { return $"Tháng {Month}/{Year}"; }
        }
    }
}
