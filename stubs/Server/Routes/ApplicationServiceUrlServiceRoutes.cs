// Backend stand-in: the route of 004's ApplicationServiceUrlService (the app's configuration).
using System;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The app configuration of one app name ("AppConfigs" in the seed). Its service address is
    /// this server's own, so the client keeps talking to the stand-in; image paths in the seed are
    /// relative to this server. A record marked InMaintenance is answered with 503, as the backend
    /// answers while it is down for maintenance.
    /// </summary>
    public class ApplicationServiceUrlServiceRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "GetServiceURL_V1/{appName}", GetServiceURL_V1);
        }

        static JsonNode GetServiceURL_V1(RouteRequest request)
        {
            var record = request.Store.Find("AppConfigs", "AppName", request.Value("appName"));
            if (record == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            if (record.Bool("InMaintenance"))
            {
                request.StatusCode = 503;
            }
            var config = record.DeepClone().AsObject();
            config["ServiceUrl"] = request.BaseUrl + RouteTable.ServicePath;
            config["UATServiceUrl"] = request.BaseUrl + RouteTable.ServicePath;
            foreach (var key in new[] { "BannerImage", "CommunityHeaderImage", "GeneralBannerUrl" })
            {
                config[key] = OwnUrl(request, config.Str(key));
            }
            return new JsonObject { ["Result"] = config };
        }

        /// <summary>
        /// A path of the seed made absolute on this server; full addresses stay as they are.
        /// </summary>
        internal static string OwnUrl(RouteRequest request, string path)
        {
            if (string.IsNullOrEmpty(path) || Uri.IsWellFormedUriString(path, UriKind.Absolute))
            {
                return path;
            }
            return request.BaseUrl + path.TrimStart('/');
        }
    }
}
