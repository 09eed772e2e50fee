/*
 * Community view model for editing a group's members, listing selected and unselected members as
 * MemberDetails, with a merchant id.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class NewEditGroupMembersView : BaseCommunityView
    {
        public EditGroupMembersInput EditMembersInput { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupSlug { get; set; }

        public string GroupDescription { get; set; }
        public List<MemberDetails> CommunitySelectMembers { get; set; }
        public List<MemberDetails> CommunityNotSelectMembers { get; set; }

        public string MerchantId { get; set; }


        /// <summary>
        /// Creates the edit input and both member lists empty. It also sets the inherited
        /// MerchantList to an empty list.
        /// </summary>
        public NewEditGroupMembersView()
        {
            EditMembersInput = new EditGroupMembersInput();
            CommunitySelectMembers = new List<MemberDetails>();
            CommunityNotSelectMembers = new List<MemberDetails>();
            MerchantList = new List<SelectListItem>();
        }
    }
}
