/*
 * Smaller input for a group's member list. Unlike EditGroupMembersInput, its Members list is not
 * initialised and starts null.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class EditGroupMembersInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string GroupId { get; set; }
       
        public List<string> Members { get; set; }
    }
}
