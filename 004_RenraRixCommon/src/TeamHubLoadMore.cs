/*
 * Paging request for a team hub list: community, team, source, page number and search key.
 */
namespace RenraRix.Common
{
    public class TeamHubLoadMore
    {
        public string CommunityId { get; set; }
        public string TeamId { get; set; }
        public string Source { get; set; }
        public int PageNo { get; set; }
        public string SearchKey { get; set; }
    }
}
