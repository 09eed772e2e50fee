namespace RenraRix.Common
{
    /// <summary>
    /// State of one side's team sheet approval; Pending is the unset value.
    /// </summary>
    public enum TeamSheetApprovalStatus
    {
        Pending,
        Rejected,
        Approved
    }
}
