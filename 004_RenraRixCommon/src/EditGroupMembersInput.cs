/*
 * Input for changing a group's member list. It adds a Flag string, a captain flag, the activity
 * type and id, and a pay-from-balance option.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class EditGroupMembersInput
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string GroupId { get; set; }
        public string Flag { get; set; }
        public List<string> Members { get; set; }

        public bool IsCaptain { get; set; }
        public ActivityType ActivityType { get; set; }
        public string ActivityId { get; set; }
        public bool PayFromBalance { get; set; }

        /// <summary>
        /// Members starts empty, so it is non-null after construction unless reassigned.
        /// </summary>
        public EditGroupMembersInput()
        {
            Members = new List<string>();
        }
    }
}
