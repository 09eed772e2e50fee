/*
 * Holds one page of a community's news and the count of items left after it. The constructor
 * starts both lists empty, so neither list starts as null.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A page of a community's news.
    /// </summary>
    public class DisplayNewsView : BaseCommunityView
    {
        public DisplayNewsView()
        {
            News = new List<NewsModel>();
            CommunityGroups = new List<string>();
        }

        public List<NewsModel> News { get; set; }

        public int RemainingItems { get; set; }

        public List<string> CommunityGroups { get; set; }

        public string CurrentLoggedMemeberId { get; set; }
    }
}
