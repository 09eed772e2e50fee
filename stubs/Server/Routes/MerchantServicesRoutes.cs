// Backend stand-in: the routes of 004's MerchantServices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's MerchantServices: a community's payment receivers (merchants), which its
    /// administrators ("CommunityAdministrators") add and remove, and the requests, credits and
    /// refunds an administrator or the merchant makes for members (PaymentLogs, as in
    /// MerchantRoutes).
    /// </summary>
    public class MerchantServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Payment/GetCommuinityMerchants", GetCommuinityMerchants);
            routes.Post(RouteTable.ServicePath + "Payment/AddMerchant", AddMerchant);
            routes.Post(RouteTable.ServicePath + "RemoveMerchant/{username}/{communityId}/{**merchantId}", RemoveMerchant);
            routes.Post(RouteTable.ServicePath + "Payment/CreditPayment", CreditPayment);
            routes.Post(RouteTable.ServicePath + "Payment/RequestPayment", RequestPayment);
            routes.Post(RouteTable.ServicePath + "Payment/RefundPayment", RefundPayment);
        }

        /// <summary>
        /// The merchants of the community and, for adding one, its administrators that are not
        /// merchants yet.
        /// </summary>
        static JsonNode GetCommuinityMerchants(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var communityId = input.Str("RavenId") ?? input.Str("Id");
            var view = new JsonObject { ["Merchants"] = new JsonArray(), ["Administrators"] = new JsonArray(), ["Errors"] = new JsonArray() };
            var admin = Administrator(request.Store, input.Str("Username"), communityId);
            var merchants = request.Store.Where("Merchants", m => Communities.Same(m.Str("CommunityId"), communityId)).ToList();
            foreach (var merchant in merchants)
            {
                view["Merchants"].AsArray().Add(new JsonObject
                {
                    ["MerchantId"] = merchant.Str("MerchantId"),
                    ["UserId"] = merchant.Str("UserName"),
                    ["EmailAddress"] = merchant.Str("EmailAddress"),
                    ["CurrentEmail"] = input.Str("Username"),
                    ["Name"] = merchant.Str("Name"),
                    ["IsAdministrator"] = Administrator(request.Store, merchant.Str("UserName"), communityId) != null,
                    ["IsMember"] = Communities.MemberRecord(request.Store, merchant.Str("UserName"), communityId) != null,
                    ["hasStripe"] = !string.IsNullOrEmpty(merchant.Str("StripeAccountId")),
                    ["State"] = "Primary"
                });
            }
            foreach (var other in request.Store.Where("CommunityAdministrators", a => Communities.Same(a.Str("CommunityId"), communityId)
                && !merchants.Any(m => Store.Same(m.Str("UserName"), a.Str("UserName")))))
            {
                var member = Communities.MemberRecord(request.Store, other.Str("UserName"), communityId);
                view["Administrators"].AsArray().Add(new JsonObject { ["Text"] = member?.Str("Name") ?? other.Str("UserName"), ["Value"] = other.Str("UserName") });
            }
            view["IsPrimaryContact"] = admin != null && admin.Bool("IsPrimaryContact");
            return new JsonObject { ["GetCommuinityMerchants"] = view };
        }

        /// <summary>
        /// An administrator makes an administrator of the community (NewMerchant, a user name) a
        /// payment receiver.
        /// </summary>
        static JsonNode AddMerchant(RouteRequest request)
        {
            var input = request.Input("AddMerchantModel");
            var communityId = input.Str("CommunityId");
            string result;
            if (Administrator(request.Store, input.Str("CurrentUser"), communityId) == null)
            {
                result = "Only an administrator can add a merchant";
            }
            else if (Administrator(request.Store, input.Str("NewMerchant"), communityId) == null)
            {
                result = "The merchant must be an administrator of this community";
            }
            else if (MerchantRoutes.CurrentMerchant(request.Store, input.Str("NewMerchant"), communityId) != null)
            {
                result = "This user is already a merchant";
            }
            else
            {
                var community = request.Store.Where("Communities", c => Communities.Same(c.Str("Id"), communityId)).FirstOrDefault();
                request.Store.Insert("Merchants", new JsonObject
                {
                    ["MerchantId"] = request.Store.NewId("merchants"),
                    ["UserName"] = input.Str("NewMerchant"),
                    ["Name"] = input.Str("NewMerchantName"),
                    ["EmailAddress"] = input.Str("Email") ?? input.Str("NewMerchant"),
                    ["CommunityId"] = community?.Str("Id") ?? communityId,
                    ["StripePublishableKey"] = "",
                    ["StripeAccountId"] = ""
                });
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        static JsonNode RemoveMerchant(RouteRequest request)
        {
            var communityId = request.Value("communityId");
            var merchant = request.Store.Find("Merchants", "MerchantId", request.Value("merchantId"));
            string result;
            if (Administrator(request.Store, request.Value("username"), communityId) == null)
            {
                result = "Only an administrator can remove a merchant";
            }
            else if (merchant == null || !Communities.Same(merchant.Str("CommunityId"), communityId))
            {
                result = "Merchant not found";
            }
            else
            {
                request.Store.All("Merchants").Remove(merchant);
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// Credits each member at once.
        /// </summary>
        static JsonNode CreditPayment(RouteRequest request)
        {
            var input = request.Input("CreditPaymentDetail");
            return Record(request.Store, input, input.Strings("nameList"), "TopUp", input.Num("CreditAmount"), input.Str("CreditComment"), input.Str("ActivityName") ?? input.Str("InnerName"), false);
        }

        /// <summary>
        /// Charges each member for the activity; the charge stays outstanding until paid.
        /// </summary>
        static JsonNode RequestPayment(RouteRequest request)
        {
            var input = request.Input("RequestPaymentDetail");
            return Record(request.Store, input, input.Strings("nameList"), "Payment", input.Num("RequestAmount"), input.Str("RequestComment"), input.Str("InnerName"), true);
        }

        /// <summary>
        /// Gives each member the amount back as a credit with the merchant.
        /// </summary>
        static JsonNode RefundPayment(RouteRequest request)
        {
            var input = request.Input("RefundPaymentDetail");
            return Record(request.Store, input, input.Strings("Members"), "TopUp", input.Num("RefundAmount"), input.Str("RefundComment"), input.Str("InnerName"), false);
        }

        /// <summary>
        /// One payment log per member with the merchant, made by the merchant or an administrator
        /// of the merchant's community.
        /// </summary>
        static JsonNode Record(Store store, JsonObject input, IEnumerable<string> memberIds, string type, double amount, string comment, string activityName, bool outstanding)
        {
            var merchant = store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            if (merchant == null || !Communities.Same(merchant.Str("CommunityId"), input.Str("RavenId")))
            {
                return new JsonObject { ["Result"] = "Merchant not found" };
            }
            if (!Store.Same(merchant.Str("UserName"), input.Str("CurrentUser")) && Administrator(store, input.Str("CurrentUser"), merchant.Str("CommunityId")) == null)
            {
                return new JsonObject { ["Result"] = "Only an administrator or the merchant can do this" };
            }
            var members = new List<JsonObject>();
            foreach (var id in memberIds)
            {
                var member = store.Find("Members", "MemberId", id);
                if (member == null || !Communities.Same(member.Str("CommunityId"), merchant.Str("CommunityId")))
                {
                    return new JsonObject { ["Result"] = "Member not found: " + id };
                }
                members.Add(member);
            }
            foreach (var member in members)
            {
                MerchantRoutes.AddLog(store, member, merchant, type, amount, comment, activityName, outstanding);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        static JsonObject Administrator(Store store, string userName, string communityId)
        {
            return store.Where("CommunityAdministrators", a => Store.Same(a.Str("UserName"), userName) && Communities.Same(a.Str("CommunityId"), communityId)).FirstOrDefault();
        }
    }
}
