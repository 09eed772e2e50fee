/*
 * Carries a community id and current user, wrapped by GetTeamDetails under one property.
 */
namespace RenraRix.Common
{
    public class GetTeamInputModel
    {
        public string CommunityId { get; set; }
        public string CurrentUser { get; set; }
    }
    
    public class GetTeamDetails
    {
        public GetTeamInputModel GetTeamInputModel { get; set; }
    }
}
