/*
 * Plain data for applying to a team. ApplyTeamInputModelObj wraps one instance under
 * ApplyForTeamInput, so the serialized form nests these fields one level deep.
 */
namespace RenraRix.Common
{
   public class ApplyTeamInputModel
    {
        public string CommunityId { get; set; }
        public string TeamTypeId { get; set; }
        public string TeamCategoryId { get; set; }
        public string MemberId { get; set; }
        public string Flag { get; set; }
        public string UserName { get; set; }
        public string TeamId { get; set; }
    }
    public class ApplyTeamInputModelObj
    {
        public ApplyTeamInputModel ApplyForTeamInput { get; set; }
    }
}
