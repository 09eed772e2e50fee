// Backend stand-in: the routes of 004's FitnessTrackerService.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's FitnessTrackerService: the trackers ("Trackers") and the user's
    /// connections to them ("TrackerConnections"). A sign-in code is exchanged for tokens only when
    /// it is one the tracker's sign-in issued ("TrackerAuthCodes"); the sign-in pages are outside
    /// services, so none is issued here.
    /// </summary>
    public class FitnessTrackerServiceRoutes : IRoutes
    {
        /// <summary>
        /// TrackerType's names in the order of its values (the client sends the number).
        /// </summary>
        static readonly string[] TrackerTypes = { "Fitbit", "Strava", "Garmin", "GoogleFit", "Apple", "AppleHealthTracker" };

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "FitnessTracker/GetTrackerDetails/{username}", GetTrackerDetails);
            routes.Post(RouteTable.ServicePath + "FitnessTracker/GetTrackerDetailsByChallenge/{username}/{**challengeId}", GetTrackerDetailsByChallenge);
            routes.Post(RouteTable.ServicePath + "FitnessTracker/GetStravaTokenDetail", GetStravaTokenDetail);
            routes.Post(RouteTable.ServicePath + "FitnessTracker/GetGoogleFitTokenDetail", GetGoogleFitTokenDetail);
            routes.Post(RouteTable.ServicePath + "FitnessTracker/StoreTokenDetails", StoreTokenDetails);
            routes.Post(RouteTable.ServicePath + "FitnessTracker/DisconnectTrackerDetails/{username}/{trackerName}", DisconnectTrackerDetails);
        }

        static JsonNode GetTrackerDetails(RouteRequest request)
        {
            return TrackerView(request.Store, request.Value("username"), request.Store.All("Trackers"));
        }

        /// <summary>
        /// The trackers that record the challenge's activity (all of them when the challenge names
        /// none); none for an unknown challenge.
        /// </summary>
        static JsonNode GetTrackerDetailsByChallenge(RouteRequest request)
        {
            var challengeId = request.Value("challengeId");
            var challenge = request.Store.All("Challenges").FirstOrDefault(c => Store.Same(Bare(c.Str("Id")), Bare(challengeId)));
            var activity = challenge?.Str("TrackerActivity");
            var trackers = request.Store.All("Trackers").Where(t => challenge != null && (activity == null || t.Strings("ActivityTypes").Contains(activity)));
            return TrackerView(request.Store, request.Value("username"), trackers);
        }

        static JsonNode GetStravaTokenDetail(RouteRequest request)
        {
            var code = IssuedCode(request.Store, request.Input("StravaTokenExchangeInput").Str("code"), "Strava");
            JsonObject token = null;
            if (code != null)
            {
                token = new JsonObject
                {
                    ["access_token"] = request.Store.NewId("strava-access"),
                    ["refresh_token"] = request.Store.NewId("strava-refresh"),
                    ["token_type"] = "Bearer",
                    ["expires_in"] = 21600,
                    ["athlete"] = new JsonObject { ["id"] = code.Int("TrackerUserId") }
                };
            }
            return new JsonObject { ["GetStravaTokenDetail"] = token };
        }

        static JsonNode GetGoogleFitTokenDetail(RouteRequest request)
        {
            var code = IssuedCode(request.Store, request.Input("GoogleFitTokenExchangeInput").Str("code"), "GoogleFit");
            JsonObject token = null;
            if (code != null)
            {
                token = new JsonObject
                {
                    ["access_token"] = request.Store.NewId("googlefit-access"),
                    ["refresh_token"] = request.Store.NewId("googlefit-refresh"),
                    ["token_type"] = "Bearer",
                    ["expires_in"] = 3599,
                    ["Scope"] = code.Str("Scope")
                };
            }
            return new JsonObject { ["GetGoogleFitTokenDetail"] = token };
        }

        /// <summary>
        /// Saves the connection of the member (UserId, a member id) to the tracker, replacing an
        /// earlier one.
        /// </summary>
        static JsonNode StoreTokenDetails(RouteRequest request)
        {
            var input = request.Input("StoreTokenInput");
            var member = request.Store.Find("Members", "MemberId", input.Str("UserId"));
            var trackerType = TrackerName(input["TrackerType"]);
            string result;
            if (member == null)
            {
                result = "User not found";
            }
            else if (trackerType == null)
            {
                result = "Unknown tracker";
            }
            else if (input["Token"] == null || string.IsNullOrEmpty(input["Token"].Str("AccessToken")))
            {
                result = "Token missing";
            }
            else
            {
                Connect(request.Store, member.Str("UserName"), trackerType).Add("Token", input["Token"].DeepClone());
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        static JsonNode DisconnectTrackerDetails(RouteRequest request)
        {
            var connection = Connection(request.Store, request.Value("username"), TrackerName(JsonValue.Create(request.Value("trackerName"))));
            if (connection == null)
            {
                return new JsonObject { ["Result"] = "Tracker is not connected" };
            }
            request.Store.All("TrackerConnections").Remove(connection);
            return new JsonObject { ["Result"] = "Success" };
        }

        static JsonObject TrackerView(Store store, string userName, System.Collections.Generic.IEnumerable<JsonObject> trackers)
        {
            var list = new JsonArray();
            foreach (var tracker in trackers)
            {
                var view = tracker.DeepClone().AsObject();
                view["IsConnected"] = Connection(store, userName, tracker.Str("TrackerName")) != null;
                list.Add(view);
            }
            return new JsonObject { ["TrackerView"] = new JsonObject { ["Trackers"] = list } };
        }

        /// <summary>
        /// A new connection record of the user to the tracker, in place of an earlier one.
        /// </summary>
        internal static JsonObject Connect(Store store, string userName, string trackerType)
        {
            var earlier = Connection(store, userName, trackerType);
            if (earlier != null)
            {
                store.All("TrackerConnections").Remove(earlier);
            }
            return store.Insert("TrackerConnections", new JsonObject { ["UserName"] = userName, ["TrackerType"] = trackerType });
        }

        internal static JsonObject Connection(Store store, string userName, string trackerType)
        {
            return store.Where("TrackerConnections", c => Store.Same(c.Str("UserName"), userName) && Store.Same(c.Str("TrackerType"), trackerType)).FirstOrDefault();
        }

        /// <summary>
        /// A code the tracker's sign-in issued, used up by this exchange; null for any other code.
        /// </summary>
        internal static JsonObject IssuedCode(Store store, string code, string trackerType)
        {
            var issued = store.Where("TrackerAuthCodes", c => code != null && c.Str("Code") == code && Store.Same(c.Str("TrackerType"), trackerType)).FirstOrDefault();
            if (issued != null)
            {
                store.All("TrackerAuthCodes").Remove(issued);
            }
            return issued;
        }

        /// <summary>
        /// A TrackerType sent as its number or name; Apple Health goes by both Apple and
        /// AppleHealthTracker.
        /// </summary>
        static string TrackerName(JsonNode value)
        {
            string name = null;
            if (value != null && value.GetValueKind() == JsonValueKind.Number)
            {
                var index = value.GetValue<int>();
                name = index >= 0 && index < TrackerTypes.Length ? TrackerTypes[index] : null;
            }
            else if (value != null && value.GetValueKind() == JsonValueKind.String)
            {
                name = TrackerTypes.FirstOrDefault(t => Store.Same(t, value.GetValue<string>()));
            }
            return name == "AppleHealthTracker" ? "Apple" : name;
        }

        static string Bare(string id)
        {
            return id != null && id.Contains('/') ? id.Substring(id.LastIndexOf('/') + 1) : id;
        }
    }
}
