/*
 * Describes one search hit with title, description, type, creator and date, plus read-only strings
 * formatted for display.
 */
using System;
namespace Infra.Common.Form.Models
{
    public class SearchResult
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public SearchResultTypes ResultType { get; set; }
        public string Icon { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreateBy { get; set; }
        public int RefID { get; set; }

        /// <summary>
        /// The format drops the year, so a hit created at 14:07 on 5 March shows as 05/03 14:07.
        /// </summary>
        public string DateString => CreateDate.ToString("dd/MM HH:mm");

        public string DetailDescription => CreateBy + ": " + Description;

        /// <summary>
        /// An explicit Icon takes precedence. Otherwise Chat, ChiPhi and KeHoach map to fixed icon
        /// names, and any other type gives an empty string.
        /// </summary>
        public string ShowIcon
        {
            get
            {
                if (string.IsNullOrEmpty(Icon))
                {
                    switch (ResultType)
                    {
                        case SearchResultTypes.Chat:
                            return "ic_search_result_chat";
                        case SearchResultTypes.ChiPhi:
                            return "ic_money";
                        case SearchResultTypes.KeHoach:
                            return "ic_search_result_plan";
                    }
                    return "";
                }
                else
                {
                    return Icon;
                }
            }
        }

    }
}
