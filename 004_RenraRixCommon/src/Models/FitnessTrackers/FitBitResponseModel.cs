namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// Fitbit's token reply; the lowercase names are Fitbit's JSON keys.
    /// </summary>
    public class FitBitResponseModel
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
        public string user_id { get; set; }
    }
}
