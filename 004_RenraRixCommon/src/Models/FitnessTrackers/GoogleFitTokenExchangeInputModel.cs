namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// The code Google's sign-in returned, to exchange for tokens; redirect_uri must be the one the
    /// sign-in used. Lowercase names are the JSON keys.
    /// </summary>
    public class GoogleFitTokenExchangeInputModel
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string code { get; set; }
        public string grant_type { get; set; }
        public string redirect_uri { get; set; }
    }
}
