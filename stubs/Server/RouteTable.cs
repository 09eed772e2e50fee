// Backend stand-in: the route table, path template (ASP.NET Core syntax) to handler.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenraRix.Server
{
    public class RouteTable
    {
        /// <summary>
        /// Path of ServiceHelper.ServiceUrl (and GetServiceUrlServer) under the server address.
        /// </summary>
        public const string ServicePath = "WebServices/RenraRixService.svc/";

        /// <summary>
        /// Path of the challenge client (ServerUrl + "api").
        /// </summary>
        public const string ApiPath = "api/";

        readonly List<(string Method, string Path, RouteHandler Handler)> routes = new List<(string, string, RouteHandler)>();

        public IReadOnlyList<(string Method, string Path, RouteHandler Handler)> Routes => routes;

        public void Post(string path, RouteHandler handler)
        {
            Map("POST", path, handler);
        }

        public void Map(string method, string path, RouteHandler handler)
        {
            routes.Add((method, path, handler));
        }

        public static RouteTable Discover()
        {
            var table = new RouteTable();
            var areas = typeof(RouteTable).Assembly.GetTypes()
                .Where(t => typeof(IRoutes).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            foreach (var area in areas)
            {
                ((IRoutes)Activator.CreateInstance(area)).Add(table);
            }
            return table;
        }
    }
}
