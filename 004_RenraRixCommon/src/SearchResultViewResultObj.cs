/*
 * Holds one page of search results, a SearchResultView, under Result.
 */
namespace RenraRix.Common
{
    public class SearchResultViewResultObj
    {
        public SearchResultView Result { get; set; }
    }
}
