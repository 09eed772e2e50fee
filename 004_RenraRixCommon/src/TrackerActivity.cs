namespace RenraRix.Common
{
    /// <summary>
    /// The kinds of activity a fitness tracker reports.
    /// </summary>
    public enum TrackerActivity
    {
        Walking,
        Running,
        Cycling,
        Swimming,
        StepCount,
        ActiveEnergyBurned,
        FlightsStairs,
        ActiveTime
    }
}
