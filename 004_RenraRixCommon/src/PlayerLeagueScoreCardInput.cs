namespace RenraRix.Common
{
    /// <summary>
    /// Names the fixture whose result screen is reloaded after a result is saved or reset.
    /// </summary>
    public class PlayerLeagueScoreCardInput
    {
        public string Id { get; set; }

        public string Username { get; set; }

        public string ActivityId { get; set; }

        public string InnerId { get; set; }

        public string MatchId { get; set; }

        public string ActivityType { get; set; }
    }
}
