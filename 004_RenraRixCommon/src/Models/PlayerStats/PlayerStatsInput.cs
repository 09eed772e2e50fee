namespace RenraRix.Common.Models.PlayerStats
{
    /// <summary>
    /// Asks for the statistics of one competition (league or tournament).
    /// </summary>
    public class PlayerStatsInput
    {
        public string CommunityId { get; set; }

        public string CompetitionId { get; set; }

        public string Slug { get; set; }

        public string UserId { get; set; }
    }
}
