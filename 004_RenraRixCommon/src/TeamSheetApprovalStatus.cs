namespace RenraRix.Common
{
    /// <summary>
    /// A team sheet's approval by the opposition; the values follow the "0", "1", "2" the screens
    /// map them from.
    /// </summary>
    public enum TeamSheetApprovalStatus
    {
        Pending,
        Rejected,
        Approved
    }
}
