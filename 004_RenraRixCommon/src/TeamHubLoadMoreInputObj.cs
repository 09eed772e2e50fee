/*
 * Wraps the team hub paging request under TeamHubLoadMoreInput.
 */
namespace RenraRix.Common
{
    public class TeamHubLoadMoreInputObj
    {
        public TeamHubLoadMore TeamHubLoadMoreInput { get; set; }
    }
}
