// Backend stand-in: the route of 004's NotificationServices (and the onboarding's device token call).
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Stores a device's push token for the user ("UserDevices", as login does).
    /// </summary>
    public class NotificationServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Notification/Updatedevicetoken", Updatedevicetoken);
            routes.Post(RouteTable.ServicePath + "OnBoarding/Updatedevicetoken", Updatedevicetoken);
        }

        internal static JsonNode Updatedevicetoken(RouteRequest request)
        {
            var input = request.Input("UpdateDeviceTokenInput");
            var user = UserServicesRoutes.User(request.Store, input.Str("Username"));
            if (user == null || input["UserDevice"] == null)
            {
                return new JsonObject { ["Result"] = "User not found" };
            }
            UserServicesRoutes.RememberDevice(request.Store, user.Str("UserName"), input["UserDevice"]);
            return new JsonObject { ["Result"] = "success" };
        }
    }
}
