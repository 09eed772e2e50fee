using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The admin UserId acts on the memberships UserMembershipIds.
    /// </summary>
    public class MultipleUserMembershipAdminActionInput
    {
        public string UserId { get; set; }
        public List<string> UserMembershipIds { get; set; }
    }
}
