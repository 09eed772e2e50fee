/*
 * Wraps the categories-and-members request under a property of the same name.
 */
namespace RenraRix.Common
{
    public class GetTeamCategoriesAndMembersInputObj
    {
        public GetTeamCategoriesAndMembersInput GetTeamCategoriesAndMembersInput { get; set; }
    }
}
