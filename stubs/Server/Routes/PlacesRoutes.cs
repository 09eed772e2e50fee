// Backend stand-in: Google Places (the autocomplete and details calls of AutoCompleteLocationPopup), which the host sends here.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The two Places calls the location popup makes, in the fields it reads: predictions for the
    /// typed text from the places of the "Places" collection (the text found in a place's
    /// description or postcode, spaces and case aside; a "components=country:XX" filter keeps that
    /// country's), and a place's address parts and position by its id.
    /// </summary>
    public class PlacesRoutes : IRoutes
    {
        const string Area = "googlemaps/maps/api/place/";

        public void Add(RouteTable routes)
        {
            routes.Post(Area + "autocomplete/json", Autocomplete);
            routes.Post(Area + "details/json", Details);
        }

        static JsonNode Autocomplete(RouteRequest request)
        {
            var text = Plain(request.Value("input"));
            var country = request.Value("components")?.Split(':').Last();
            var places = text.Length == 0 ? Enumerable.Empty<JsonObject>() : request.Store.Where("Places", p =>
                Plain(p.Str("Description") + p.Str("PostCode")).Contains(text) && (country == null || Store.Same(p.Str("CountryCode"), country)));
            return new JsonObject
            {
                ["predictions"] = new JsonArray(places.Select(p => (JsonNode)new JsonObject { ["description"] = p.Str("Description"), ["place_id"] = p.Str("PlaceId") }).ToArray())
            };
        }

        static JsonNode Details(RouteRequest request)
        {
            var place = request.Store.Find("Places", "PlaceId", request.Value("placeid"));
            if (place == null)
            {
                return new JsonObject { ["status"] = "NOT_FOUND" };
            }
            var parts = new JsonArray();
            foreach (var (key, type) in new[] { ("PostCode", "postal_code"), ("County", "administrative_area_level_2"), ("Country", "country") })
            {
                if (place.Str(key) != null)
                {
                    parts.Add(new JsonObject { ["long_name"] = place.Str(key), ["types"] = new JsonArray(type) });
                }
            }
            return new JsonObject
            {
                ["status"] = "OK",
                ["result"] = new JsonObject
                {
                    ["address_components"] = parts,
                    ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = place.Num("Lat"), ["lng"] = place.Num("Lng") } }
                }
            };
        }

        static string Plain(string text)
        {
            return (text ?? string.Empty).Replace(" ", string.Empty).ToLowerInvariant();
        }
    }
}
