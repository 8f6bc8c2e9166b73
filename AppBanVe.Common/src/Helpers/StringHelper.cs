/*
 * Checks phone and email formats, builds share-link variants like those in MediaHelper, and spells
 * a money amount out in Vietnamese words. NumericToString(decimal) splits the amount into
 * three-digit groups, and the private overload spells each group.
 */
using Infra.Common.Config;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AppBanVe.Common.Helpers
{
    public static class StringHelper
    {
        public static bool IsPhoneNumber(string number)
        {
            // The pattern is unanchored, so it succeeds when any substring matches, such as a 0
            // followed by nine digits.
            return Regex.Match(number, @"(\+84|0)\d{9,10}").Success;
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static string GetImageDownloadLink(string shareUrl)
        {
            if (string.IsNullOrEmpty(shareUrl))
            {
                return string.Empty;
            }
            else
            {
                return shareUrl.EndsWith("/download", StringComparison.Ordinal) ? shareUrl : $"{shareUrl}/download";
            }
        }

        public static string GetImagePreviewLink(string shareUrl, string defaultUrl = "ic_no_image")
        {
            if (!string.IsNullOrEmpty(shareUrl))
            {
                if (!shareUrl.EndsWith("/preview", StringComparison.Ordinal))
                {
                    return $"{shareUrl}/preview";
                }
                else
                {
                    return shareUrl;
                }
            }
            else
            {
                return defaultUrl;
            }
        }

        public static string NumericToString(decimal Num)
        {
            string[] units = { "", "ngàn", "triệu", "trăm", "ngàn" };
            string result = "";
            // The cast drops any fractional part, and the loop handles five groups of three
            // digits.
            long n = (long)Num;
            for (int i = 0; i < 5; i++)
            {
                long N = n % 1000;
                if (N > 0)
                {
                    // Dau is true only for the highest group, which suppresses a leading "không
                    // trăm" and "lẻ". For example, 1005 gives "một ngàn không trăm lẻ năm".
                    result = NumericToString(N, n < 1000) + " " + units[i] + result;
                }
                n = n / 1000;
            }
            result = result + " đồng";
            if ((long)Num % 1000 == 0)
                result = result + " chẵn";
            // A leading "mười" is capitalised by replacing the first five characters, the space
            // plus the word, with "Mười ".
            if ((result.Trim().Substring(0, 1) == "m") && (result.Trim().Substring(3, 1) == "i"))
                result = "Mười " + result.Remove(0, 5);
            if (result.Length != 4)
                return result;
            else
                return "...";
        }

        private static string NumericToString(long Num, bool Dau)
        {
            long Tram = Num / 100;
            long Chuc = (Num % 100) / 10;
            long Dvi = Num % 10;
            string Str = ((Tram == 0) & Dau == true) ? "" : " " + NumberToString(Tram) + " trăm";
            Str += Chuc == 0 ? ((Tram == 0) & Dau == true ? "" : Dvi == 0 ? "" : " lẻ") : Chuc == 1 ? " mười" : " " + NumberToString(Chuc) + " mươi";
            Str += (Dvi == 5) & (Chuc > 0) ? " năm" : Dvi == 0 ? "" : " " + NumberToString(Dvi);
            return Str;
        }

        private static string NumberToString(long Num)
        {
            string[] Chu = { "không", "một", "hai", "ba", "bốn", "năm", "sáu", "bảy", "tám", "chín" };
            return Chu[Num];
        }
    }
}
