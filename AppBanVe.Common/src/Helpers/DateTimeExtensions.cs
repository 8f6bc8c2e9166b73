using System;
using System.Globalization;

namespace AppBanVe.Common.Helpers
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Returns the first day of the week that the specified
        /// date is in using the current culture. 
        /// </summary>
        public static DateTime GetFirstDayOfWeek(DateTime dayInWeek)
        {
            CultureInfo defaultCultureInfo = CultureInfo.CurrentCulture;
            return GetFirstDayOfWeek(dayInWeek, defaultCultureInfo);
        }

        /// <summary>
        /// Returns the first day of the week that the specified date 
        /// is in. 
        /// </summary>
        public static DateTime GetFirstDayOfWeek(DateTime dayInWeek, CultureInfo cultureInfo)
        {
            // The loop steps back at most six days and drops the time part. With Monday as the
            // first day, a Sunday at 15:00 becomes the previous Monday at 00:00.
            DayOfWeek firstDay = cultureInfo.DateTimeFormat.FirstDayOfWeek;
            DateTime firstDayInWeek = dayInWeek.Date;
            while (firstDayInWeek.DayOfWeek != firstDay)
                firstDayInWeek = firstDayInWeek.AddDays(-1);

            return firstDayInWeek;
        }

        /// <summary>
        /// Takes the year from date and the month from curentMonth, which must be 1–12 or the
        /// constructor throws.
        /// </summary>
        public static DateTime GetFirstDayOfMonth(DateTime date, int curentMonth)
        {
            return new DateTime(date.Year, curentMonth, 1);
        }

        /// <summary>
        /// Gets the datetime of asia time zone
        /// </summary>
        public static DateTime GetDateTimeOfAsiaTimeZone()
        {
            // An IANA zone id (UTC+7, no daylight saving). FindSystemTimeZoneById throws if the
            // platform does not know the id.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Asia/Bangkok");

            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo);
        }
    }
}
