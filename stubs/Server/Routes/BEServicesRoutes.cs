// Backend stand-in: the routes of 004's BEServices (the activity finder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The activity finder: its setup ("FinderSettings", found by load code), the search over its
    /// results ("FinderActivities", by finder, type, sport, date range and distance) and a facility
    /// with the activities held at its location.
    /// </summary>
    public class BEServicesRoutes : IRoutes
    {
        const string DateFormat = "dd/MM/yyyy";

        public void Add(RouteTable routes)
        {
            routes.Map("GET", RouteTable.ServicePath + "Finders/CustomFinderSettings", GetCustomFinderSettings);
            routes.Map("GET", RouteTable.ServicePath + "Finders/CustomFinderType", GetBEActivities);
            routes.Map("GET", RouteTable.ServicePath + "Finders/GetFacilityById", GetFacilityById);
        }

        /// <summary>
        /// The finder's setup; its QueryPath is this server's search route.
        /// </summary>
        static JsonNode GetCustomFinderSettings(RouteRequest request)
        {
            var finder = request.Store.Find("FinderSettings", "LoadCode", request.Value("loadcode"));
            if (finder == null)
            {
                return null;
            }
            var settings = finder.DeepClone().AsObject();
            settings["QueryPath"] = request.BaseUrl + RouteTable.ServicePath + "Finders/CustomFinderType?";
            var header = settings["DisplayConfig"]?["HeaderConfig"];
            if (header != null)
            {
                header["BannerImageUrl"] = ApplicationServiceUrlServiceRoutes.OwnUrl(request, header.Str("BannerImageUrl"));
            }
            var results = settings["DisplayConfig"]?["ResultsConfig"];
            if (results != null)
            {
                results["DefaultImageUrl"] = ApplicationServiceUrlServiceRoutes.OwnUrl(request, results.Str("DefaultImageUrl"));
            }
            return settings;
        }

        /// <summary>
        /// One page of a finder's results of one type (query values as FilterSubView.GetURL writes
        /// them: type, finderid, pagesize, pagenum, sport, daterange, latlng, radius, orderpriorities).
        /// </summary>
        static JsonNode GetBEActivities(RouteRequest request)
        {
            var finder = Finder(request.Store, request.Value("finderid"));
            var type = request.Value("type");
            var items = finder == null ? new List<JsonObject>() : request.Store.Where("FinderActivities", a => Store.Same(a.Str("FinderId"), finder.Str("Id")) && Store.Same(a.Str("Type"), type))
                .Select(a => a.DeepClone().AsObject()).ToList();

            var sport = request.Value("sport");
            if (!string.IsNullOrEmpty(sport))
            {
                items = items.Where(a => Store.Same(a["Details"].Str("Sport"), sport)).ToList();
            }
            var range = request.Value("daterange")?.Split('-');
            if (range != null && range.Length == 2 && TryDate(range[0], out var from) && TryDate(range[1], out var to))
            {
                items = items.Where(a => HasSessionIn(a, from, to)).ToList();
            }
            var point = request.Value("latlng")?.Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
            double lat = 0, lng = 0;
            if (point != null && point.Length == 2 && TryNumber(point[0], out lat) && TryNumber(point[1], out lng))
            {
                foreach (var item in items.Where(a => a["Location"] != null))
                {
                    var location = item["Location"];
                    location["Distance"] = Math.Round(Kilometres(lat, lng, location.Num("Latitude"), location.Num("Longitude")), 1);
                }
                if (TryNumber(request.Value("radius"), out var radius) && radius > 0)
                {
                    items = items.Where(a => a["Location"] != null && a["Location"].Num("Distance") <= radius).ToList();
                }
            }
            items = request.Value("orderpriorities") == "name"
                ? items.OrderBy(a => a.Str("Name"), StringComparer.OrdinalIgnoreCase).ToList()
                : items.OrderBy(a => a["Location"]?.Num("Distance") ?? 0).ToList();

            TryNumber(request.Value("pagesize"), out var pageSize);
            TryNumber(request.Value("pagenum"), out var pageNumber);
            var size = pageSize > 0 ? (int)pageSize : 25;
            var page = items.Skip(Math.Max((int)pageNumber - 1, 0) * size).Take(size);
            var data = new JsonArray();
            foreach (var item in page)
            {
                data.Add(item);
            }
            return new JsonObject
            {
                ["Lat"] = lat,
                ["Lng"] = lng,
                ["TypeData"] = new JsonArray
                {
                    new JsonObject
                    {
                        ["Type"] = type,
                        ["TotalResults"] = items.Count,
                        ["TotalPages"] = (items.Count + size - 1) / size,
                        ["Data"] = data
                    }
                }
            };
        }

        /// <summary>
        /// The facility at a location id: the finder's Facility result there, with the finder's
        /// other results at that location as its children. An unknown id gives no type data.
        /// </summary>
        static JsonNode GetFacilityById(RouteRequest request)
        {
            var result = new JsonObject { ["TypeData"] = new JsonArray() };
            var finder = Finder(request.Store, request.Value("finderid"));
            var id = request.Value("id");
            var atLocation = request.Store.Where("FinderActivities", a => (finder == null || Store.Same(a.Str("FinderId"), finder.Str("Id"))) && Store.Same(a["Location"].Str("LocationId"), id)).ToList();
            var facility = atLocation.FirstOrDefault(a => a.Str("Type") == "Facility");
            if (facility != null)
            {
                var view = facility.DeepClone().AsObject();
                var children = new JsonArray();
                foreach (var activity in atLocation.Where(a => a != facility))
                {
                    children.Add(activity.DeepClone());
                }
                view["Children"] = children;
                result["TypeData"].AsArray().Add(new JsonObject { ["Type"] = "Facility", ["TotalResults"] = 1, ["TotalPages"] = 1, ["Data"] = new JsonArray { view } });
            }
            return result;
        }

        /// <summary>
        /// The list page sends the finder's id, the detail page its load code.
        /// </summary>
        static JsonObject Finder(Store store, string idOrLoadCode)
        {
            return store.Find("FinderSettings", "Id", idOrLoadCode) ?? store.Find("FinderSettings", "LoadCode", idOrLoadCode);
        }

        /// <summary>
        /// A repeating timetable always has a session in the range; dated sessions must fall in it.
        /// </summary>
        static bool HasSessionIn(JsonObject item, DateTime from, DateTime to)
        {
            var sessions = new List<JsonNode> { item };
            foreach (var child in (item["Children"] as JsonArray ?? new JsonArray()))
            {
                sessions.Add(child);
                sessions.AddRange(child["Children"] as JsonArray ?? new JsonArray());
            }
            return sessions.Any(s => !string.IsNullOrEmpty(s["ScheduleDetails"].Str("RepeatPeriod"))
                || (TryDate(s["TimeDetails"].Str("StartDate"), out var date) && date >= from && date <= to));
        }

        static bool TryDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text?.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        static bool TryNumber(string text, out double number)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        static double Kilometres(double lat1, double lng1, double lat2, double lng2)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
