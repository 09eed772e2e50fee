// Backend stand-in: lookups shared by the community, member, group, news, message and reward routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Communities, their members and administrators in the store. A member record is active unless
    /// its State is "Requested" (asked to join) or "Inactive" (no account has taken it over yet).
    /// </summary>
    static class Communities
    {
        public const string Prefix = "CommunityDocuments/";

        /// <summary>
        /// The app sends community ids with or without their "CommunityDocuments/" prefix.
        /// </summary>
        public static string Bare(string id)
        {
            return id != null && id.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase) ? id.Substring(Prefix.Length) : id;
        }

        public static bool Same(string a, string b)
        {
            return Store.Same(Bare(a), Bare(b));
        }

        public static JsonObject Find(Store store, string id)
        {
            return store.All("Communities").FirstOrDefault(c => Same(c.Str("Id"), id));
        }

        public static bool IsActive(JsonObject member)
        {
            var state = member.Str("State");
            return state != "Requested" && state != "Inactive";
        }

        public static IEnumerable<JsonObject> ActiveMembers(Store store, string communityId)
        {
            return store.Where("Members", m => Same(m.Str("CommunityId"), communityId) && IsActive(m));
        }

        /// <summary>
        /// The user's member record in the community (of any state), or null.
        /// </summary>
        public static JsonObject MemberRecord(Store store, string userName, string communityId)
        {
            return store.Where("Members", m => Store.Same(m.Str("UserName"), userName) && Same(m.Str("CommunityId"), communityId)).FirstOrDefault();
        }

        /// <summary>
        /// The user's active member record in the community, or null.
        /// </summary>
        public static JsonObject Member(Store store, string userName, string communityId)
        {
            var member = MemberRecord(store, userName, communityId);
            return member != null && IsActive(member) ? member : null;
        }

        public static bool IsAdmin(JsonObject community, string userName)
        {
            return community != null && community.Strings("Administrators").Any(a => Store.Same(a, userName));
        }

        public static bool IsFollower(Store store, string userName, string communityId)
        {
            return store.Where("CommunityFollowers", f => Store.Same(f.Str("UserName"), userName) && Same(f.Str("CommunityId"), communityId)).Any();
        }

        /// <summary>
        /// A person's display name: their member record's name, else their account's, else the user name.
        /// </summary>
        public static string NameOf(Store store, string userName)
        {
            return store.Where("Members", m => Store.Same(m.Str("UserName"), userName)).Select(m => m.Str("Name")).FirstOrDefault() ?? store.Find("Users", "UserName", userName)?.Str("Name") ?? userName;
        }

        /// <summary>
        /// Ids handed to the app for free items are compared without their collection name.
        /// </summary>
        public static string StripCollection(string id)
        {
            return id == null || id.IndexOf('/') < 0 ? id : id.Substring(id.IndexOf('/') + 1);
        }

        /// <summary>
        /// Whether the community's subscription (its record's Subscription) is upgraded: as a whole, or
        /// for the feature named.
        /// </summary>
        public static bool Upgraded(JsonObject community, string feature = null)
        {
            var subscription = community?["Subscription"];
            return subscription.Bool("HasUpgradedFeature") || feature != null && subscription.Strings("Upgraded").Contains(feature);
        }

        /// <summary>
        /// The community's subscription for one feature: whether it is upgraded and which of its items
        /// are open without an upgrade.
        /// </summary>
        public static JsonObject FeatureSubscription(JsonObject community, string feature)
        {
            var subscription = community["Subscription"];
            return new JsonObject
            {
                ["HasUpgradedFeature"] = Upgraded(community, feature),
                ["FreeInstanceIds"] = new JsonArray(subscription?["FreeInstanceIds"].Strings(feature).Select(i => (JsonNode)i).ToArray() ?? new JsonNode[0])
            };
        }

        public static JsonArray Array(IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.ToArray());
        }

        public static string Now()
        {
            return DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A new id in the app's form "collection/number".
        /// </summary>
        public static string NewId(Store store, string collection)
        {
            var id = store.NewId(collection);
            return collection + "/" + id.Substring(id.LastIndexOf('-') + 1);
        }
    }
}
