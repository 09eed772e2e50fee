/*
 * Pairs one TeamId with its selectable members; the constructor starts TeamMembers empty rather
 * than null.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class TeamMembersModel
    {
        public string TeamId { get; set; }

        public List<SelectListItem> TeamMembers { get; set; }

        public TeamMembersModel()
        {
            TeamMembers = new List<SelectListItem>();
        }
    }
}
