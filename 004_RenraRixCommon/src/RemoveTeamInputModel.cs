/*
 * Names the user, community and Id for removing a team.
 */
namespace RenraRix.Common
{
    public class RemoveTeamInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string Id { get; set; }
    }
}
