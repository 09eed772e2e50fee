/*
 * Request for one page of short team details, filtered by keyword.
 */
namespace RenraRix.Common
{
    public class TeamListWithShortDetailsInput
    {
        public string CommunityId { get; set; }
        public int PageNo { get; set; }
        public string SearchKeyword { get; set; }
        public string UserName { get; set; }
    }
}
