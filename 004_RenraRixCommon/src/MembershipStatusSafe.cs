namespace RenraRix.Common
{
    /// <summary>
    /// The states of a member's membership.
    /// </summary>
    public enum MembershipStatusSafe
    {
        Active,
        Pending,
        PendingApproval,
        Incomplete,
        Inactive,
        Cancelled,
        Expired,
        Failed,
        Rejected
    }
}
