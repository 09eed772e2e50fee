/*
 * Community and team ids for fetching one team's details, nested under TeamDetail.
 */
namespace RenraRix.Common
{
    public class GetTeamDetailInputModel
    {
        public string CommunityId { get; set; }
        public string TeamId { get; set; }

    }
    public class GetTeamDetailModel
    {
        public GetTeamDetailInputModel TeamDetail { get; set; }
    }
}
