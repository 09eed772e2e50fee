// Backend stand-in: the weather service of 004's WeatherServices (ServiceHelper.WeatherUrl points here).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Current weather and daily forecasts, computed for a place of WeatherPlaces (found by its
    /// name in the address, or nearest to the coordinates) and a day: the place's mean temperature
    /// of the month plus a day-by-day swing, and one of the place's usual conditions chosen by the
    /// day. Answers in the weather service's shape, in degrees Celsius.
    /// </summary>
    public class WeatherRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Map("GET", "data/2.5/weather", Current);
            routes.Map("GET", "data/2.5/forecast/daily", Daily);
        }

        static JsonNode Current(RouteRequest request)
        {
            if (!double.TryParse(request.Value("lat"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(request.Value("lon"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var lon))
            {
                return new JsonObject { ["cod"] = "400", ["message"] = "wrong latitude or longitude" };
            }
            var place = request.Store.All("WeatherPlaces").OrderBy(p => Math.Pow(p.Num("Lat") - lat, 2) + Math.Pow(p.Num("Lng") - lon, 2)).FirstOrDefault();
            if (place == null)
            {
                return new JsonObject { ["cod"] = "404", ["message"] = "city not found" };
            }
            var now = DateTime.Now;
            return new JsonObject
            {
                ["cod"] = 200,
                ["name"] = place.Str("Name"),
                ["weather"] = new JsonArray(Condition(place, now.Date)),
                ["main"] = new JsonObject { ["temp"] = Math.Round(Temperature(place, now.Date) + (now.Hour - 12) * -0.2, 1) }
            };
        }

        static JsonNode Daily(RouteRequest request)
        {
            var address = request.Value("q") ?? string.Empty;
            var place = request.Store.All("WeatherPlaces").FirstOrDefault(p => address.IndexOf(p.Str("Name"), StringComparison.OrdinalIgnoreCase) >= 0);
            if (place == null)
            {
                return new JsonObject { ["cod"] = "404", ["message"] = "city not found" };
            }
            int count = int.TryParse(request.Value("cnt"), out var c) ? Math.Clamp(c, 1, 16) : 7;
            var list = new JsonArray();
            for (int i = 0; i < count; i++)
            {
                var day = DateTime.Today.AddDays(i);
                list.Add(new JsonObject
                {
                    ["dt"] = (long)(day.AddHours(12) - new DateTime(1970, 1, 1)).TotalSeconds,
                    ["weather"] = new JsonArray(Condition(place, day)),
                    ["temp"] = new JsonObject { ["day"] = Math.Round(Temperature(place, day), 1) }
                });
            }
            return new JsonObject { ["cod"] = "200", ["city"] = new JsonObject { ["name"] = place.Str("Name") }, ["cnt"] = count, ["list"] = list };
        }

        /// <summary>
        /// The month's mean with a swing of up to three degrees over a week-long wave.
        /// </summary>
        static double Temperature(JsonObject place, DateTime day)
        {
            var means = place["MonthlyMeanC"].AsArray();
            double mean = means[day.Month - 1].GetValue<double>();
            return mean + 3 * Math.Sin(2 * Math.PI * day.DayOfYear / 7.3 + place.Num("Lat"));
        }

        static JsonObject Condition(JsonObject place, DateTime day)
        {
            var conditions = place["Conditions"].AsArray();
            var condition = conditions[(day.DayOfYear * 7 + (int)Math.Abs(place.Num("Lng") * 10)) % conditions.Count];
            return new JsonObject { ["description"] = condition.Str("description"), ["icon"] = condition.Str("icon") };
        }
    }
}
