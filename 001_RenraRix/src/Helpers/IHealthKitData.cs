/*
 * Contract for reading activity data from a health store. Each Fetch method returns a Task and
 * hands its results to completionHandler as a list of TrackerActivityDetail entries, one method
 * per activity or metric kind.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenraRix.Common;

namespace RenraRix.Helpers
{
    public interface IHealthKitData
    {
        /// <summary>
        /// Results come through the callback, not through the returned Task.
        /// </summary>
        Task FetchWalked(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchRunning(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchCycling(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchDistanceSwimming(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchStepCount(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchPushCount(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchActiveEnergyBurned(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchFlightsStairs(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchWheelchairDistance(Action<List<TrackerActivityDetail>> completionHandler);
        Task FetchActivityTime(Action<List<TrackerActivityDetail>> completionHandler);
        /// <summary>
        /// Reports the permission outcome only through the completion callback. It returns void, so
        /// callers cannot await it.
        /// </summary>
        void GetHealthPermissionAsync(Action<Boolean> completion);
    }
}
