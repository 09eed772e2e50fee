/*
 * Holds Strava's token reply in its GetStravaTokenDetail member.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class StravaTokenResult
    {
        public StravaTokenResponse GetStravaTokenDetail { get; set; }
    }
}
