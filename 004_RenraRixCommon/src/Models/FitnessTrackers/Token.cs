using System;

namespace RenraRix.Common.Models.FitnessTrackers
{
    /// <summary>
    /// A tracker's access token as the app stores it with its backend; OAuth 1 trackers (Garmin)
    /// send a token secret, OAuth 2 trackers a refresh token and expiry.
    /// </summary>
    public class Token
    {
        public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
        public DateTime? UtcExpirationDate { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// The user's id at the tracker.
        /// </summary>
        public string UserId { get; set; }
    }
}
