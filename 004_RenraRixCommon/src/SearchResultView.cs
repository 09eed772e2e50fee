using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A page of communities found by name.
    /// </summary>
    public class SearchResultView : BaseCommunityView
    {
        public List<SearchResultItem> Results { get; set; }

        public int TotalPages { get; set; }
    }
}
