namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// The code Strava's sign-in returned, to exchange for tokens. Lowercase names are the JSON
    /// keys.
    /// </summary>
    public class StravaTokenExchangeInputModel
    {
        public int client_id { get; set; }
        public string client_secret { get; set; }
        public string code { get; set; }
        public string grant_type { get; set; }
    }
}
