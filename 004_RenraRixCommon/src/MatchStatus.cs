namespace RenraRix.Common
{
    /// <summary>
    /// Fixture list filter. The screens' four filter buttons (all, coming up, not played,
    /// completed) use these names; names for the same button share its value.
    /// </summary>
    public enum MatchStatus
    {
        All = 0,
        None = All,
        ComingUp = 1,
        Upcoming = ComingUp,
        NotCompleted = ComingUp,
        NotPlayed = 2,
        InCompleteWithoutResult = NotPlayed,
        Completed = 3
    }
}
