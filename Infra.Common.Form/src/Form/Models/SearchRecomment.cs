/*
 * Stores one past search with its text, result count and time, and splits the text into the part
 * before, the part matching and the part after a keyword. Setting SearchText also stores an
 * accent-free copy through StringHelper.RemoveUnicode. Search finds the keyword in that copy, then
 * cuts the three pieces from the original text.
 */
using System;
using Newtonsoft.Json;
using Infra.Common.Form.Helpers;

namespace Infra.Common.Form.Models
{
    public class SearchRecomment
    {
        private string _SearchText;
        private string SearchTextNonUnicode;
        public string SearchText
        {
            get
            {
                return _SearchText;
            }
            set
            {
                _SearchText = value;
                SearchTextNonUnicode = StringHelper.RemoveUnicode(_SearchText);
            }
        }
        public int NumberResult { get; set; }
        public DateTime SearchTime { get; set; }

        [JsonIgnore]
        public string DetailDescription => "Ngày: " + SearchTime.ToString("dd/MM HH:mm") + "=> SL: " + NumberResult.ToString() + " kết quả";

        public bool Search(string keyword)
        {
            // A blank or whitespace-only keyword puts the whole text in SearchText1 and counts as
            // a match.
            if (string.IsNullOrEmpty(keyword) || keyword?.Trim() == "")
            {
                SearchText1 = SearchText;
                SearchText2 = "";
                SearchText3 = "";
                return true;
            }
            // SearchTextNonUnicode is filled only by the SearchText setter, so SearchText must be
            // set before searching with a non-blank keyword. The slices below use the original
            // text and keyword.Length, so the stripped forms must keep the same lengths. Example:
            // index 3 and a 3-character keyword in 9-character text give [0,3), [3,6) and the last
            // 3 characters.
            var _indexOf = SearchTextNonUnicode.IndexOf(StringHelper.RemoveUnicode(keyword), 0);
            if (_indexOf >= 0)
            {

                SearchText1 = SearchText.Substring(0, _indexOf);
                SearchText2 = SearchText.Substring(_indexOf, keyword.Length);
                SearchText3 = SearchText.Substring((_indexOf + keyword.Length), SearchText.Length - (_indexOf + keyword.Length));
                return true;
            }
            // With no match, the text is split the same way as for a blank keyword, but the method
            // returns false.
            SearchText1 = SearchText;
            SearchText2 = "";
            SearchText3 = "";
            return false;
        }
        /// <summary>
        /// The three pieces are excluded from JSON, so only SearchText, NumberResult and SearchTime
        /// are stored. Deserializing SearchText runs its setter, which rebuilds the accent-free
        /// copy.
        /// </summary>
        [JsonIgnore]
        public string SearchText1 { get; set; }
        [JsonIgnore]
        public string SearchText2 { get; set; }
        [JsonIgnore]
        public string SearchText3 { get; set; }
    }
}
