// Backend stand-in: the routes of 004's LinkedAccountServices (family accounts).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Family accounts are "Users" records whose ParentUserName names the account holder; the
    /// list holds the whole family but the user asking.
    /// </summary>
    public class LinkedAccountServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "LinkedAccount/GetLinkedAccountList", GetLinkedAccountList);
            routes.Post(RouteTable.ServicePath + "LinkedAccount/CreateLinkedAccount", CreateLinkedAccount);
        }

        static JsonNode GetLinkedAccountList(RouteRequest request)
        {
            var user = UserServicesRoutes.User(request.Store, request.Body.Str("UserName"));
            if (user == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var accounts = new JsonArray();
            foreach (var account in Family(request.Store, user))
            {
                var url = account.Str("ProfilePhotoUrl");
                accounts.Add(new JsonObject
                {
                    ["UserId"] = account.Str("UserId"),
                    ["Name"] = account.Str("Name"),
                    ["Username"] = account.Str("UserName"),
                    ["ProfilePhoto"] = string.IsNullOrEmpty(url) ? null : new JsonObject { ["Url"] = ApplicationServiceUrlServiceRoutes.OwnUrl(request, url) },
                    ["UnreadNotification"] = account.Int("UnreadNotification")
                });
            }
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["MyLinkedAccounts"] = accounts,
                    ["GenderChoices"] = new JsonArray(new[] { "Male", "Female", "Other" }.Select(g => (JsonNode)new JsonObject { ["Text"] = g, ["Value"] = g }).ToArray()),
                    ["AwaitingApprovalMessage"] = request.Store.All("AppConfigs").FirstOrDefault()?.Str("AwaitingApprovalMessage")
                }
            };
        }

        /// <summary>
        /// The user's family: the account holder and the holder's linked accounts, but the user.
        /// </summary>
        internal static IEnumerable<JsonObject> Family(Store store, JsonObject user)
        {
            var holder = user.Str("ParentUserName") ?? user.Str("UserName");
            return store.Where("Users", u => (Store.Same(u.Str("UserName"), holder) || Store.Same(u.Str("ParentUserName"), holder)) && u != user);
        }

        /// <summary>
        /// Adds a family member under the user; an unknown user or a missing name gets no result.
        /// </summary>
        static JsonNode CreateLinkedAccount(RouteRequest request)
        {
            var input = request.Input("LinkedAccount");
            var user = UserServicesRoutes.User(request.Store, input.Str("Username"));
            if (user == null || string.IsNullOrWhiteSpace(input.Str("LAFirstName")))
            {
                return new JsonObject { ["Result"] = null };
            }
            string dateOfBirth = null;
            if (int.TryParse(input.Str("LADateOfBirthDay"), out var day) && int.TryParse(input.Str("LADateOfBirthMonth"), out var month) && int.TryParse(input.Str("LADateOfBirthYear"), out var year))
            {
                dateOfBirth = new DateTime(year, month, day).ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
            }
            var name = (input.Str("LAFirstName") + " " + input.Str("LASecondName")).Trim();
            var id = request.Store.NewId("users");
            request.Store.Insert("Users", new JsonObject
            {
                ["UserId"] = id,
                ["UserName"] = id,
                ["Name"] = name,
                ["Gender"] = input.Str("LAGender"),
                ["DateOfBirth"] = dateOfBirth,
                ["ParentUserName"] = user.Str("ParentUserName") ?? user.Str("UserName"),
                ["IsExpire"] = false,
                ["PrivacyOptin"] = true,
                ["HasUpgradedFeature"] = false,
                ["EnableFreeTeamScoreEntry"] = false
            });
            return new JsonObject { ["Result"] = name + " has been added to your linked accounts" };
        }
    }
}
