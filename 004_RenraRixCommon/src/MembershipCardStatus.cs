namespace RenraRix.Common
{
    /// <summary>
    /// The member's state for a membership product in the list.
    /// </summary>
    public enum MembershipCardStatus
    {
        NotPurchased,
        Purchased,
        ActivityPeriodNotStarted,
        Expired
    }
}
