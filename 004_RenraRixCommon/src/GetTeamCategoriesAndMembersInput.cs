/*
 * Asks for team categories, members or both through two flags, with a members page number and a
 * search term.
 */
namespace RenraRix.Common
{
    public class GetTeamCategoriesAndMembersInput
    {
        public string CommunityId { get; set; }

        public bool GetTeamCategoriesFlag { get; set; }

        public bool GetMembersFlag { get; set; }

        public int MembersPageNo { get; set; }

        public string SearchTerm { get; set; }
    }
}
