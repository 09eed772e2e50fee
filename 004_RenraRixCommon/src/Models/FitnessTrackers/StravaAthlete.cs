/*
 * Strava's athlete from a token reply; only its numeric id is kept.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class StravaAthlete
    {
        public long id { get; set; }
    }
}
