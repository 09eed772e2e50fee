/*
 * Input for editing a group's name, description, flags and member list. OldName carries the
 * previous name alongside the new Name.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class EditGroupInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string GroupId { get; set; }
        public string Name { get; set; }
        public string OldName { get; set; }
        public string Description { get; set; }
        public bool AdminOnly { get; set; }
        public bool NewsContribute { get; set; }
        public List<string> Members { get; set; }

        /// <summary>
        /// Members starts as an empty list, so it is non-null after construction unless a caller
        /// reassigns it.
        /// </summary>
        public EditGroupInputModel()
        {
            Members = new List<string>();
        }
    }
}
