// Backend stand-in: the route of 004's LicenseCardServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Licence cards ("LicenseCards": a member's card number and expiry in a community). A card
    /// past its expiry shows as expired; a member without one shows as having none.
    /// </summary>
    public class LicenseCardServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "LicenseCard/GetLicenseCardDetails", GetLicenseCardDetails);
        }

        /// <summary>
        /// The cards of the listed members, of one member, or of a team's members. A member sees
        /// their own card; other members' cards are for captains of the community's teams.
        /// </summary>
        static JsonNode GetLicenseCardDetails(RouteRequest request)
        {
            var input = request.Input("MemberLicenseCardViewInput");
            var store = request.Store;
            var viewer = CurrentMember(store, input.Str("Username"), input.Str("Id"));
            List<string> memberIds = input.Strings("MemberIds").ToList();
            if (memberIds.Count == 0)
            {
                memberIds = !string.IsNullOrEmpty(input.Str("MemberId")) ? new List<string> { input.Str("MemberId") } : Team(store, input.Str("TeamId"))?.Strings("Members").ToList() ?? new List<string>();
            }
            string message = null;
            if (viewer == null)
            {
                message = "You are not a member of this community";
            }
            else if (memberIds.Any(id => !SameId(id, viewer.Str("MemberId")))
                && !store.Where("Teams", t => SameId(t.Str("CommunityId"), input.Str("Id"))).Any(t => IsCaptain(t, viewer.Str("MemberId"))))
            {
                message = "Only team captains can view other members' licence cards";
            }
            if (message != null)
            {
                return Reply("GetLicenseCardDetails", new JsonObject { ["Message"] = message, ["MemberLicenseCards"] = new JsonArray() });
            }
            var community = Community(store, input.Str("Id"));
            var cards = memberIds.Select(id =>
            {
                var card = store.Where("LicenseCards", c => SameId(c.Str("MemberId"), id) && SameId(c.Str("CommunityId"), input.Str("Id"))).FirstOrDefault();
                var expiry = Date(card, "ExpiryDate");
                var fields = new JsonArray();
                void Field(string key, string value) => fields.Add(new JsonObject { ["Key"] = key, ["Value"] = value });
                if (card == null)
                {
                    Field("Status", "No licence card");
                }
                else
                {
                    Field("Licence number", card.Str("Number"));
                    Field("Expires", expiry?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                    Field("Status", expiry < DateTime.Today ? "Expired" : "Valid");
                }
                return (JsonNode)new JsonObject
                {
                    ["Name"] = MemberName(store, id),
                    ["CommunityLogoUrl"] = community?.Str("LogoUrl"),
                    ["ProfilePhoto"] = card?.Str("PhotoUrl") == null ? null : new JsonObject { ["Url"] = card.Str("PhotoUrl") },
                    ["Fields"] = fields
                };
            });
            return Reply("GetLicenseCardDetails", new JsonObject { ["MemberLicenseCards"] = Array(cards) });
        }
    }
}
