/*
 * Community view model for editing a group's members. It carries the group's details, member lists
 * for selection and the nested edit input.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class EditGroupMembersView : BaseCommunityView
    {
        public List<SelectListItem> CommunityMembers { get; set; }
        public EditGroupMembersInput EditMembersInput { get; set; }
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupSlug { get; set; }

        public string GroupDescription { get; set; }
        public List<SelectListItem> CommunitySelectMembers { get; set; }
        public List<SelectListItem> CommunityNotSelectMembers { get; set; }

        /// <summary>
        /// Only CommunityMembers and EditMembersInput are created here. CommunitySelectMembers and
        /// CommunityNotSelectMembers stay null until a caller fills them.
        /// </summary>
        public EditGroupMembersView()
        {
            CommunityMembers = new List<SelectListItem>();
            EditMembersInput = new EditGroupMembersInput();

        }
    }
}
