// Backend stand-in: the route of 004's SynorexLogService (error reports to support).
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Keeps each error report in "AppLogs" (no mail is sent from here).
    /// </summary>
    public class SynorexLogServiceRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post("WebServices/SynorexService.svc/Log/SendErrorLogEmail", SendErrorLogEmail);
        }

        static JsonNode SendErrorLogEmail(RouteRequest request)
        {
            var log = request.Input("AppLog");
            if (log == null)
            {
                return new JsonObject { ["Result"] = "No log sent" };
            }
            request.Store.Insert("AppLogs", log.DeepClone().AsObject());
            return new JsonObject { ["Result"] = "Success" };
        }
    }
}
