namespace RenraRix.Common.Models.AppleHealthTracker
{
    /// <summary>
    /// When each Apple Health measure was last sent to the server.
    /// </summary>
    public class AppleHealthLastSync
    {
        public AppleHealthLastSyncItem Workout { get; set; }
        public AppleHealthLastSyncItem Steps { get; set; }
        public AppleHealthLastSyncItem ActivityTime { get; set; }
        public AppleHealthLastSyncItem Calories { get; set; }
        public AppleHealthLastSyncItem FlightsStairs { get; set; }
        public AppleHealthLastSyncItem WheelchairPush { get; set; }
        public AppleHealthLastSyncItem WheelchairDistance { get; set; }
    }
}
