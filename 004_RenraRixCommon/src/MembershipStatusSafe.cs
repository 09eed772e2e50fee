namespace RenraRix.Common
{
    /// <summary>
    /// A user membership's status as the membership pages show and filter it.
    /// </summary>
    public enum MembershipStatusSafe
    {
        Inactive,
        Active,
        Expired,
        Cancelled,
        Incomplete,
        Failed,
        PendingApproval,
        Rejected
    }
}
