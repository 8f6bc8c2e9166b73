using System.Text.RegularExpressions;

namespace AppBanVe.Common.Helpers
{
    public static class Utils
    {
        public static bool IsValidEmail(string email)
        {
            return StringHelper.IsValidEmail(email);
        }

        /// <summary>
        /// A tax code is 10 digits, or 10 digits, a dash and 3 digits for a branch.
        /// </summary>
        public static bool KiemTraMaSoThue(string maSoThue)
        {
            if (string.IsNullOrWhiteSpace(maSoThue))
                return false;
            return Regex.IsMatch(maSoThue.Trim(), @"^[0-9]{10}(-[0-9]{3})?$");
        }
    }
}
