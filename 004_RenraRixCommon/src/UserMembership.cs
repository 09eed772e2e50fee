using System;

namespace RenraRix.Common
{
    /// <summary>
    /// A member's membership of a product.
    /// </summary>
    public class UserMembership
    {
        public string Id { get; set; }
        public string SubCommunityId { get; set; }
        public bool IsRecurring { get; set; }
        public bool CancelAtPeriodEnd { get; set; }
        public DateTime? ValidUntil { get; set; }
    }
}
