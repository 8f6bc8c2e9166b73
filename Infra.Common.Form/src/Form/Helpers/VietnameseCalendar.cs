using System;

namespace Infra.Common.Form.Helpers
{
    /// <summary>
    /// Solar to Vietnamese lunar date conversion (new moons and solar terms computed
    /// astronomically for the UTC+7 meridian, the Vietnamese calendar's time zone).
    /// </summary>
    public class VietnameseCalendar
    {
        private const double TimeZone = 7.0;

        /// <summary>
        /// Lunar date of a solar date: amDuong is 1 when the day falls in a leap (intercalary)
        /// month, else 0; ngay, thang, nam are the lunar day, month (1-12) and year.
        /// </summary>
        public static void FromDateTime(DateTime date, out int amDuong, out int ngay, out int thang, out int nam)
        {
            int jd = JdFromDate(date.Day, date.Month, date.Year);
            Solar2Lunar(jd, out ngay, out thang, out nam, out bool leap);
            amDuong = leap ? 1 : 0;
        }

        private static int JdFromDate(int dd, int mm, int yy)
        {
            int a = (14 - mm) / 12;
            int y = yy + 4800 - a;
            int m = mm + 12 * a - 3;
            int jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - y / 100 + y / 400 - 32045;
            if (jd < 2299161)
                jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - 32083;
            return jd;
        }

        /// <summary>Julian day (fractional, UT) of the k-th new moon after 1900-01-01.</summary>
        private static double NewMoon(int k)
        {
            double T = k / 1236.85, T2 = T * T, T3 = T2 * T, dr = Math.PI / 180;
            double jd1 = 2415020.75933 + 29.53058868 * k + 0.0001178 * T2 - 0.000000155 * T3;
            jd1 += 0.00033 * Math.Sin((166.56 + 132.87 * T - 0.009173 * T2) * dr);
            double M = 359.2242 + 29.10535608 * k - 0.0000333 * T2 - 0.00000347 * T3;
            double Mpr = 306.0253 + 385.81691806 * k + 0.0107306 * T2 + 0.00001236 * T3;
            double F = 21.2964 + 390.67050646 * k - 0.0016528 * T2 - 0.00000239 * T3;
            double c1 = (0.1734 - 0.000393 * T) * Math.Sin(M * dr) + 0.0021 * Math.Sin(2 * dr * M);
            c1 = c1 - 0.4068 * Math.Sin(Mpr * dr) + 0.0161 * Math.Sin(dr * 2 * Mpr);
            c1 = c1 - 0.0004 * Math.Sin(dr * 3 * Mpr);
            c1 = c1 + 0.0104 * Math.Sin(dr * 2 * F) - 0.0051 * Math.Sin(dr * (M + Mpr));
            c1 = c1 - 0.0074 * Math.Sin(dr * (M - Mpr)) + 0.0004 * Math.Sin(dr * (2 * F + M));
            c1 = c1 - 0.0004 * Math.Sin(dr * (2 * F - M)) - 0.0006 * Math.Sin(dr * (2 * F + Mpr));
            c1 = c1 + 0.0010 * Math.Sin(dr * (2 * F - Mpr)) + 0.0005 * Math.Sin(dr * (2 * Mpr + M));
            double deltat = T < -11
                ? 0.001 + 0.000839 * T + 0.0002261 * T2 - 0.00000845 * T3 - 0.000000081 * T * T3
                : -0.000278 + 0.000265 * T + 0.000262 * T2;
            return jd1 + c1 - deltat;
        }

        /// <summary>Sun's apparent longitude in radians, normalised to [0, 2pi).</summary>
        private static double SunLongitude(double jdn)
        {
            double T = (jdn - 2451545.0) / 36525, T2 = T * T, dr = Math.PI / 180;
            double M = 357.52910 + 35999.05030 * T - 0.0001559 * T2 - 0.00000048 * T * T2;
            double L0 = 280.46645 + 36000.76983 * T + 0.0003032 * T2;
            double DL = (1.914600 - 0.004817 * T - 0.000014 * T2) * Math.Sin(dr * M);
            DL += (0.019993 - 0.000101 * T) * Math.Sin(dr * 2 * M) + 0.000290 * Math.Sin(dr * 3 * M);
            double L = (L0 + DL) * dr;
            return L - Math.PI * 2 * Math.Floor(L / (Math.PI * 2));
        }

        /// <summary>Solar term segment (0-11, 30 degrees each) at the start of a local day.</summary>
        private static int SunSegment(int dayNumber)
        {
            return (int)Math.Floor(SunLongitude(dayNumber - 0.5 - TimeZone / 24) / Math.PI * 6);
        }

        private static int NewMoonDay(int k)
        {
            return (int)Math.Floor(NewMoon(k) + 0.5 + TimeZone / 24);
        }

        /// <summary>First day of the lunar month holding the winter solstice (month 11) of a year.</summary>
        private static int LunarMonth11(int yy)
        {
            double off = JdFromDate(31, 12, yy) - 2415021;
            int k = (int)Math.Floor(off / 29.530588853);
            int nm = NewMoonDay(k);
            if (SunSegment(nm) >= 9)
                nm = NewMoonDay(k - 1);
            return nm;
        }

        /// <summary>Offset, from month 11 at a11, of the first month holding no major solar term.</summary>
        private static int LeapMonthOffset(int a11)
        {
            int k = (int)Math.Floor((a11 - 2415021.076998695) / 29.530588853 + 0.5);
            int i = 1;
            int arc = SunSegment(NewMoonDay(k + i));
            int last;
            do
            {
                last = arc;
                i++;
                arc = SunSegment(NewMoonDay(k + i));
            } while (arc != last && i < 14);
            return i - 1;
        }

        private static void Solar2Lunar(int dayNumber, out int day, out int month, out int year, out bool leap)
        {
            int k = (int)Math.Floor((dayNumber - 2415021.076998695) / 29.530588853);
            int monthStart = NewMoonDay(k + 1);
            if (monthStart > dayNumber)
                monthStart = NewMoonDay(k);

            // The solar year of the lunar month 11 that precedes or starts this date.
            int yy = GregorianYear(dayNumber);
            int a11 = LunarMonth11(yy);
            int b11 = a11;
            if (a11 >= monthStart)
            {
                year = yy;
                a11 = LunarMonth11(yy - 1);
            }
            else
            {
                year = yy + 1;
                b11 = LunarMonth11(yy + 1);
            }

            day = dayNumber - monthStart + 1;
            int diff = (int)Math.Floor((monthStart - a11) / 29.0);
            leap = false;
            month = diff + 11;
            if (b11 - a11 > 365)
            {
                int leapDiff = LeapMonthOffset(a11);
                if (diff >= leapDiff)
                {
                    month = diff + 10;
                    leap = diff == leapDiff;
                }
            }

            if (month > 12)
                month -= 12;
            if (month >= 11 && diff < 4)
                year -= 1;
        }

        private static int GregorianYear(int jd)
        {
            int a = jd + 32044;
            int b = (4 * a + 3) / 146097;
            int c = a - b * 146097 / 4;
            int d = (4 * c + 3) / 1461;
            int e = c - 1461 * d / 4;
            int m = (5 * e + 2) / 153;
            return b * 100 + d - 4800 + m / 10;
        }
    }
}
