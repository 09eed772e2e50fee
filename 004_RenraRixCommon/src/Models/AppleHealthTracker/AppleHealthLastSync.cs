namespace RenraRix.Common.Models.AppleHealthTracker
{
    /// <summary>
    /// When each Apple Health metric was last synced with the server.
    /// </summary>
    public class AppleHealthLastSync
    {
        public AppleHealthSyncDetail Workout { get; set; }
        public AppleHealthSyncDetail Steps { get; set; }
        public AppleHealthSyncDetail ActivityTime { get; set; }
        public AppleHealthSyncDetail Calories { get; set; }
        public AppleHealthSyncDetail FlightsStairs { get; set; }
        public AppleHealthSyncDetail WheelchairPush { get; set; }
        public AppleHealthSyncDetail WheelchairDistance { get; set; }
    }
}
