using System;

namespace RenraRix.Common
{
    /// <summary>
    /// One event in the history of a member's membership.
    /// </summary>
    public class MembershipActionLog
    {
        public string UserMembershipId { get; set; }
        public MembershipActionType MembershipActionType { get; set; }
        public DateTime LogDateTime { get; set; }
        public double? Amount { get; set; }
    }
}
