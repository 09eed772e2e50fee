/*
 * Wraps that members result under a single Result property.
 */
namespace RenraRix.Common
{
    public class GetTeamCategoriesAndCommunityMembersResultObj
    {
        public GetTeamCategoriesAndCommunityMembers Result { get; set; }
    }
}
