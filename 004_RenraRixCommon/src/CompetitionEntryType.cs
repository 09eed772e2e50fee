namespace RenraRix.Common
{
    /// <summary>
    /// How teams enter a competition.
    /// </summary>
    public enum CompetitionEntryType
    {
        Open,
        Team,
        Gold,
        IndividualEntry,
        SquadEntry
    }
}
