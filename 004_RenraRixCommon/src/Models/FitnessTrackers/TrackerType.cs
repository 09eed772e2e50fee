/*
 * The trackers a user can connect; implicit values 0 to 5 follow declared order.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public enum TrackerType
    {
        Fitbit,
        Strava,
        Garmin,
        GoogleFit,
        Apple,
        AppleHealthTracker
    }
}
