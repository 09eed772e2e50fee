namespace RenraRix.Common
{
    /// <summary>
    /// A competition with its team categories as seen by the user, for entering teams.
    /// </summary>
    public class DisplayCompetitionView
    {
        public CompetitionDetail Competition { get; set; }
        public TeamsForDash TeamsInCommunity { get; set; }
        public bool IsPastJoinDeadline { get; set; }
        public bool LateEntryActive { get; set; }
        public bool MaxTeamsReached { get; set; }
        public bool IsTeamAdmin { get; set; }
        public bool IsAdmin { get; set; }
    }
}
