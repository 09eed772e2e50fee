/*
 * Holds a team name and id on top of BaseCommunityInput, plus a separate category and community
 * pair.
 */
namespace RenraRix.Common
{
    public class FindTeamMembersInput : BaseCommunityInput
    {
        public string TeamName { get; set; }
        public string TeamId { get; set; }
    }

    public class TeamDetailInput
    {
        public string TeamCategoryId { get; set; }
        public string CommunityId { get; set; }
    }
}
