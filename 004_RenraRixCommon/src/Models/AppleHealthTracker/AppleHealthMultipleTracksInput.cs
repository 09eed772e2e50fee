/*
 * Carries a user's Apple Health readings in one object: the user name plus ten lists of
 * TrackerActivityDetail, one each for the distance, count, energy, stairs and time metrics.
 * AppleHealthMultipleTracksInputObject wraps it under a key of the same name for sending.
 */
using System.Collections.Generic;

namespace RenraRix.Common.Models.AppleHealthTracker
{
    /// <summary>
    /// The user's HealthKit readings, one list per metric; a metric not read stays null.
    /// </summary>
    public class AppleHealthMultipleTracksInput
    {
        public string Username { get; set; }
        public List<TrackerActivityDetail> DistanceWalkingRunning { get; set; }
        public List<TrackerActivityDetail> DistanceRunning { get; set; }
        public List<TrackerActivityDetail> DistanceCycling { get; set; }
        public List<TrackerActivityDetail> DistanceSwimming { get; set; }
        public List<TrackerActivityDetail> StepCount { get; set; }
        public List<TrackerActivityDetail> PushCount { get; set; }
        public List<TrackerActivityDetail> ActiveEnergyBurned { get; set; }
        public List<TrackerActivityDetail> FlightsStairs { get; set; }
        public List<TrackerActivityDetail> DistanceWheelchair { get; set; }
        public List<TrackerActivityDetail> ActivityTime { get; set; }
    }
}
