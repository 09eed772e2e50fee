namespace RenraRix.Common.Models.Fixtures
{
    /// <summary>
    /// The warnings a member can dismiss for good.
    /// </summary>
    public enum WarningDismissType
    {
        ApproveTeamWarning
    }
}
