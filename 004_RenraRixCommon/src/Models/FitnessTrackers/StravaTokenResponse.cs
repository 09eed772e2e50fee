namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// Strava's tokens for the signed-in athlete; expires_in is in seconds.
    /// </summary>
    public class StravaTokenResponse
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public StravaAthlete athlete { get; set; }
    }
}
