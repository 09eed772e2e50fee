using System;

namespace RenraRix.Common
{
    /// <summary>
    /// The member's membership through which a signup is shared from another community.
    /// </summary>
    public class SharedUserMembership
    {
        public string SubCommunityId { get; set; }
        public DateTime ExpiryDate { get; set; }
    }
}
