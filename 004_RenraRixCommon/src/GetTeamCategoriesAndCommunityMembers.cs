/*
 * Carries a list of member profiles as MemberListItem entries.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GetTeamCategoriesAndCommunityMembers
    {
        public List<MemberListItem> MembersProfile { get; set; }
    }
}
