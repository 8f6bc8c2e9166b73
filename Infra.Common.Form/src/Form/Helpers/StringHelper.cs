using System.Globalization;
using System.Text;

namespace Infra.Common.Form.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Lower-cases the text and strips Vietnamese accents ("Hà Nội" -> "ha noi"), so that
        /// searches match with or without them.
        /// </summary>
        public static string RemoveUnicode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            var decomposed = text.ToLowerInvariant().Replace('đ', 'd').Normalize(NormalizationForm.FormD);
            var result = new StringBuilder(decomposed.Length);
            foreach (var c in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    result.Append(c);
            }
            return result.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
