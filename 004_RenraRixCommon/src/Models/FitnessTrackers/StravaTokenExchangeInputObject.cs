/*
 * Wraps the Strava code exchange so JSON nests it under StravaTokenExchangeInput.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class StravaTokenExchangeInputObject
    {
        public StravaTokenExchangeInputModel StravaTokenExchangeInput { get; set; }
    }
}
