namespace RenraRix.Common
{
    /// <summary>
    /// One match of a player league division between two participants, as a fixture card shows
    /// it: the sides, the result and score, and whether the user may enter the result.
    /// </summary>
    public class DivisionParticipantView
    {
        public string ParticipantOneName { get; set; }

        public string ParticipantTwoName { get; set; }

        public MatchResult MatchResult { get; set; }

        public string Score { get; set; }

        public bool CurrentUserCanEditMatch { get; set; }

        public bool IsTeamMatch { get; set; }
    }
}
