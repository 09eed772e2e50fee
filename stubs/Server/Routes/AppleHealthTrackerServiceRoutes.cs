// Backend stand-in: the routes of 004's AppleHealthTrackerService.
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's AppleHealthTrackerService: the user's Apple Health connection (a
    /// "TrackerConnections" record of type Apple) and the readings the app sends
    /// ("TrackerActivities", one per user, metric and date).
    /// </summary>
    public class AppleHealthTrackerServiceRoutes : IRoutes
    {
        static readonly string[] Metrics = { "DistanceWalkingRunning", "DistanceRunning", "DistanceCycling", "DistanceSwimming", "StepCount", "PushCount", "ActiveEnergyBurned", "FlightsStairs", "DistanceWheelchair", "ActivityTime" };

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "AppleHealthTracker/AppleHealthUserTrackDetails", AppleHealthUserTrackDetails);
            routes.Post(RouteTable.ServicePath + "AppleHealthTracker/AppleHealthUserhMultipleTracksDetails", AppleHealthUserhMultipleTracksDetails);
        }

        /// <summary>
        /// Records the connection (IsFromConnect) or a sync of a member user on CurrentDate.
        /// </summary>
        static JsonNode AppleHealthUserTrackDetails(RouteRequest request)
        {
            var input = request.Input("AppleHealthUserTrackInput");
            var userName = input.Str("UserId");
            if (request.Store.Find("Members", "UserName", userName) == null)
            {
                return new JsonObject { ["Result"] = "User not found" };
            }
            var connection = FitnessTrackerServiceRoutes.Connection(request.Store, userName, "Apple");
            if (connection == null && !input.Bool("IsFromConnect"))
            {
                return new JsonObject { ["Result"] = "Apple Health is not connected" };
            }
            if (input.Bool("IsFromConnect"))
            {
                connection = FitnessTrackerServiceRoutes.Connect(request.Store, userName, "Apple");
                connection["ConnectedOn"] = input.Str("CurrentDate");
            }
            connection["LastSyncDate"] = input.Str("CurrentDate");
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// Saves each reading of a connected user, replacing one of the same metric and date.
        /// </summary>
        static JsonNode AppleHealthUserhMultipleTracksDetails(RouteRequest request)
        {
            var input = request.Input("AppleHealthMultipleTracksInput");
            var userName = input.Str("Username");
            if (FitnessTrackerServiceRoutes.Connection(request.Store, userName, "Apple") == null)
            {
                return new JsonObject { ["Result"] = "Apple Health is not connected" };
            }
            var count = 0;
            foreach (var metric in Metrics)
            {
                foreach (var reading in (input[metric] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    var activities = request.Store.All("TrackerActivities");
                    activities.RemoveAll(a => Store.Same(a.Str("UserName"), userName) && a.Str("Metric") == metric && a.Str("Date") == reading.Str("Date"));
                    activities.Add(new JsonObject
                    {
                        ["UserName"] = userName,
                        ["Metric"] = metric,
                        ["Date"] = reading.Str("Date"),
                        ["Value"] = reading.Num("Value"),
                        ["TimeValue"] = reading.Num("TimeValue")
                    });
                    count++;
                }
            }
            return new JsonObject { ["Result"] = count == 0 ? "No new health data to sync" : "Health data synced (" + count + " readings)" };
        }
    }
}
