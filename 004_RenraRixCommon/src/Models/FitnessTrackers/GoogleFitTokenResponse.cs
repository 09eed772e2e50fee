namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// Google's tokens for the signed-in user; expires_in is in seconds.
    /// </summary>
    public class GoogleFitTokenResponse
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
        public string Scope { get; set; }
    }
}
