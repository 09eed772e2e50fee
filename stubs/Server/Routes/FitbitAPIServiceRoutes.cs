// Backend stand-in: Fitbit's token API (an outside host) that 001's FitbitAPIService calls.
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Fitbit's OAuth 2 token and revoke calls (form posts) under "fitbit/", where the host points
    /// FitbitAPIService.FitbitApiUrl. Fitbit's sign-in is an outside service: a code is exchanged
    /// only when it is one that sign-in issued ("TrackerAuthCodes" of type Fitbit), else the
    /// answer is Fitbit's invalid_grant error.
    /// </summary>
    public class FitbitAPIServiceRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post("fitbit/oauth2/token", Token);
            routes.Post("fitbit/oauth2/revoke", Revoke);
        }

        static JsonNode Token(RouteRequest request)
        {
            var form = request.Body as JsonObject;
            var code = form.Str("grant_type") == "authorization_code" ? FitnessTrackerServiceRoutes.IssuedCode(request.Store, form.Str("code"), "Fitbit") : null;
            if (code == null)
            {
                return new JsonObject
                {
                    ["errors"] = new JsonArray(new JsonObject { ["errorType"] = "invalid_grant", ["message"] = "Authorization code invalid: " + form.Str("code") }),
                    ["success"] = false
                };
            }
            var token = request.Store.Insert("FitbitTokens", new JsonObject
            {
                ["access_token"] = request.Store.NewId("fitbit-access"),
                ["expires_in"] = 28800,
                ["refresh_token"] = request.Store.NewId("fitbit-refresh"),
                ["scope"] = code.Str("Scope") ?? "activity",
                ["token_type"] = "Bearer",
                ["user_id"] = code.Str("TrackerUserId")
            });
            return token.DeepClone();
        }

        /// <summary>
        /// Drops the access or refresh token; Fitbit answers the same for an unknown token.
        /// </summary>
        static JsonNode Revoke(RouteRequest request)
        {
            var token = (request.Body as JsonObject).Str("token");
            request.Store.All("FitbitTokens").RemoveAll(t => t.Str("access_token") == token || t.Str("refresh_token") == token);
            return new JsonObject();
        }
    }
}
