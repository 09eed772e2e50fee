/*
 * Input setting the group list for SelectedUserId in a community, made by CurrentUser. Groups is
 * not initialised.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class UpdateMyGroupsInput
    {
        public string CommunityId { get; set; }
        public string CurrentUser { get; set; }
        public List<string> Groups { get; set; }
        public string SelectedUserId { get; set; }
    }
}
