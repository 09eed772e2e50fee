/*
 * Holds one page of a community's members, a merchant id and how many members remain beyond this
 * page. The member list starts empty.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A page of a community's members.
    /// </summary>
    public class EditMembersView : BaseCommunityView
    {
        public EditMembersView()
        {
            PagedMembers = new List<MemberListItem>();
        }

        public string MerchantId { get; set; }

        public List<MemberListItem> PagedMembers { get; set; }

        public int RemainingMemberCount { get; set; }
    }
}
