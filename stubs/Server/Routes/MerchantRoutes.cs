// Backend stand-in: the routes of 004's TransactionMerchantService.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's TransactionMerchantService (payments between members and merchants).
    /// Charges are PaymentLogs: "Pay"/"TopUp" credit the member, "Payment"/"ExternalPayment" charge
    /// the member; a card payment (a Stripe token) is declined, as no card service is at hand.
    /// </summary>
    public class MerchantRoutes : IRoutes
    {
        const string CardDeclined = "Your card was declined.";

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Merchant/GetTransactionForMember", GetTransactionForMember);
            routes.Post(RouteTable.ServicePath + "Member/GetTransactionForMerchant", GetTransactionForMerchant);
            routes.Post(RouteTable.ServicePath + "GetMerchantsForMember/{username}/{**communityId}", GetMerchantsForMember);
            routes.Post(RouteTable.ServicePath + "Merchant/MakePayment", MakePayment);
            routes.Post(RouteTable.ServicePath + "Merchant/RequestPayment", RequestPayment);
            routes.Post(RouteTable.ServicePath + "Merchant/CancelPaymentbyMerchant", CancelPaymentbyMerchant);
            routes.Post(RouteTable.ServicePath + "GetRequestedPaymentDetail/{username}/{**rest}", GetRequestedPaymentDetail);
            routes.Post(RouteTable.ServicePath + "League/FixturePayment", FixturePayment);
            routes.Post(RouteTable.ServicePath + "Merchant/MyPaymentsTransactions", MyPaymentsTransactions);
            routes.Post(RouteTable.ServicePath + "Merchant/CreditUsers", CreditUsers);
            routes.Post(RouteTable.ServicePath + "Merchant/DebitUsers", DebitUsers);
            routes.Post(RouteTable.ServicePath + "Merchant/PayAMerchant", PayAMerchant);
        }

        /// <summary>
        /// A merchant (the current user) reads one member's payments with them.
        /// </summary>
        static JsonNode GetTransactionForMember(RouteRequest request)
        {
            var input = request.Input("GetTransactionForMemberInputModel");
            var view = new JsonObject { ["UserPaymentLogs"] = new JsonArray(), ["Errors"] = new JsonArray() };
            var merchant = CurrentMerchant(request.Store, input.Str("CurrentUser"), input.Str("CommunityId"));
            var member = request.Store.Find("Members", "MemberId", input.Str("MemberId"));
            if (merchant == null)
            {
                view["Errors"].AsArray().Add("You are not a merchant in this community");
            }
            else if (member == null)
            {
                view["Errors"].AsArray().Add("Member not found");
            }
            else
            {
                var logs = Logs(request.Store, member.Str("MemberId"), merchant.Str("MerchantId"));
                var page = Page(logs, input.Int("PageNumber"), input.Int("PageSize"), out var remaining);
                view["MerchantId"] = merchant.Str("MerchantId");
                view["UserPaymentLogs"].AsArray().Add(new JsonObject
                {
                    ["MemberName"] = member.Str("Name"),
                    ["MemberId"] = member.Str("MemberId"),
                    ["TotalAmount"] = Balance(logs),
                    ["CurrentPageNumber"] = input.Int("PageNumber"),
                    ["CurrentPageSize"] = input.Int("PageSize"),
                    ["RemainingCount"] = remaining,
                    ["PaymentLogs"] = LogViews(request.Store, page)
                });
            }
            return new JsonObject { ["GetTransactionForMember"] = view };
        }

        /// <summary>
        /// A member (the current user) reads their payments with one merchant.
        /// </summary>
        static JsonNode GetTransactionForMerchant(RouteRequest request)
        {
            var input = request.Input("GetTransactionForMerchantInputModel");
            var view = new JsonObject { ["Log"] = new JsonArray(), ["Errors"] = new JsonArray() };
            var member = Communities.MemberRecord(request.Store, input.Str("CurrentUser"), input.Str("CommunityId"));
            var merchant = request.Store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            if (member == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
            }
            else if (merchant == null)
            {
                view["Errors"].AsArray().Add("Merchant not found");
            }
            else
            {
                var logs = Logs(request.Store, member.Str("MemberId"), merchant.Str("MerchantId"));
                view["Log"] = LogViews(request.Store, Page(logs, input.Int("PageNumber"), input.Int("PageSize"), out var remaining));
                view["CurrentPageNumber"] = input.Int("PageNumber");
                view["CurrentPageSize"] = input.Int("PageSize");
                view["RemainingCount"] = remaining;
                view["BalanceForMerchant"] = Balance(logs);
                view["StripePublishableKey"] = merchant.Str("StripePublishableKey");
            }
            return new JsonObject { ["GetTransactionForMerchant"] = view };
        }

        /// <summary>
        /// The merchants a member has payments with in a community, with the member's balance at each.
        /// </summary>
        static JsonNode GetMerchantsForMember(RouteRequest request)
        {
            var view = new JsonObject { ["MerchantwiseLogs"] = new JsonArray(), ["Errors"] = new JsonArray() };
            var member = Communities.MemberRecord(request.Store, request.Value("username"), request.Value("communityId"));
            if (member == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
            }
            else
            {
                view["CurrentMemberId"] = member.Str("MemberId");
                var merchantIds = request.Store.Where("PaymentLogs", l => Store.Same(l.Str("MemberId"), member.Str("MemberId")))
                    .Select(l => l.Str("MerchantId")).Distinct(StringComparer.OrdinalIgnoreCase);
                foreach (var merchant in merchantIds.Select(id => request.Store.Find("Merchants", "MerchantId", id)).Where(m => m != null))
                {
                    view["MerchantwiseLogs"].AsArray().Add(new JsonObject
                    {
                        ["MerchantId"] = merchant.Str("MerchantId"),
                        ["MerchantEmailAddress"] = merchant.Str("EmailAddress"),
                        ["MerchantName"] = merchant.Str("Name"),
                        ["BalanceForMerchant"] = Balance(Logs(request.Store, member.Str("MemberId"), merchant.Str("MerchantId"))),
                        ["StripePublishableKey"] = merchant.Str("StripePublishableKey")
                    });
                }
            }
            return new JsonObject { ["GetMerchantsForMember"] = view };
        }

        /// <summary>
        /// A member pays a merchant: without a card the payment is recorded as paid offline, awaiting
        /// the merchant.
        /// </summary>
        static JsonNode MakePayment(RouteRequest request)
        {
            var input = request.Input("MakePaymentDetail");
            var details = input["PaymentDetails"];
            var member = Communities.MemberRecord(request.Store, input.Str("CurrentUser"), input.Str("RavenId"));
            var merchant = request.Store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            string result;
            if (member == null)
            {
                result = "You are not a member of this community";
            }
            else if (merchant == null)
            {
                result = "Merchant not found";
            }
            else if (!string.IsNullOrEmpty(details.Str("StripeToken")))
            {
                result = CardDeclined;
            }
            else
            {
                AddLog(request.Store, member, merchant, "Pay", details.Num("Amount"), details.Str("Comments"), null, true);
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// A merchant (the current user) charges each member named in nameList.
        /// </summary>
        static JsonNode RequestPayment(RouteRequest request)
        {
            var input = request.Input("RequestPaymentDetail");
            var merchant = request.Store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            if (merchant == null || !Store.Same(merchant.Str("UserName"), input.Str("CurrentUser")))
            {
                return new JsonObject { ["Result"] = "Merchant not found" };
            }
            var members = new List<JsonObject>();
            foreach (var id in input.Strings("nameList"))
            {
                var member = request.Store.Find("Members", "MemberId", id);
                if (member == null)
                {
                    return new JsonObject { ["Result"] = "Member not found: " + id };
                }
                members.Add(member);
            }
            foreach (var member in members)
            {
                AddLog(request.Store, member, merchant, "Payment", input.Num("RequestAmount"), input.Str("RequestComment"), input.Str("ActivityName"), true);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The merchant of a payment cancels it.
        /// </summary>
        static JsonNode CancelPaymentbyMerchant(RouteRequest request)
        {
            var input = request.Input("CancelPaymentbyMerchantDetail");
            var log = request.Store.Find("PaymentLogs", "PaymentId", input.Str("PaymentId"));
            var merchant = log == null ? null : request.Store.Find("Merchants", "MerchantId", log.Str("MerchantId"));
            string result;
            if (log == null)
            {
                result = "Payment not found";
            }
            else if (merchant == null || !Store.Same(merchant.Str("UserName"), input.Str("CurrentUser")))
            {
                result = "Only the merchant can cancel this payment";
            }
            else if (log.Bool("IsCancelled"))
            {
                result = "Payment is already cancelled";
            }
            else
            {
                log["IsCancelled"] = true;
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// A requested payment of the member, as the payment page shows it. The path ends with the
        /// community id (which may hold a slash) and the payment id.
        /// </summary>
        static JsonNode GetRequestedPaymentDetail(RouteRequest request)
        {
            var rest = request.Value("rest") ?? string.Empty;
            var paymentId = rest.Substring(rest.LastIndexOf('/') + 1);
            var log = request.Store.Find("PaymentLogs", "PaymentId", paymentId);
            var member = log == null ? null : request.Store.Find("Members", "MemberId", log.Str("MemberId"));
            JsonObject detail = null;
            if (member != null && Store.Same(member.Str("UserName"), request.Value("username")))
            {
                detail = new JsonObject
                {
                    ["RoutInfo"] = "MyPayment",
                    ["MerchantId"] = log.Str("MerchantId"),
                    ["ChargeAmount"] = log.Num("Amount"),
                    ["CurrentBalance"] = Balance(Logs(request.Store, member.Str("MemberId"), log.Str("MerchantId"))),
                    ["EventName"] = log.Str("ActivityName"),
                    ["EventDate"] = log.Str("PaymentDate")
                };
            }
            return new JsonObject { ["GetRequestedPaymentDetail"] = detail };
        }

        /// <summary>
        /// A member pays a fixture's fee: without a card the charge is recorded, to be paid offline.
        /// </summary>
        static JsonNode FixturePayment(RouteRequest request)
        {
            var input = request.Input("ProcessPayGateInputForFixtures");
            var member = request.Store.Find("Members", "MemberId", input.Str("MemberId"));
            var merchant = request.Store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            string result;
            if (member == null)
            {
                result = "Member not found";
            }
            else if (merchant == null)
            {
                result = "Merchant not found";
            }
            else if (!string.IsNullOrEmpty(input.Str("StripeToken")))
            {
                result = CardDeclined;
            }
            else
            {
                var log = AddLog(request.Store, member, merchant, "Payment", input.Num("Amount"), input.Str("Comments"), input.Str("InnerName"), true);
                log["FixtureId"] = input.Str("FixtureId");
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// The current user's payments dashboard in a community: the merchants they can pay, their
        /// balance with each merchant they have payments with and, when they are a merchant there,
        /// each member's balance with them; Rows holds every payment of both sides.
        /// </summary>
        static JsonNode MyPaymentsTransactions(RouteRequest request)
        {
            var input = request.Input("PaymentTransactionInput");
            var userName = input.Str("UserName");
            var communityId = input.Str("CommunityId");
            var member = Communities.MemberRecord(request.Store, userName, communityId);
            var merchant = CurrentMerchant(request.Store, userName, communityId);
            if (member == null && merchant == null)
            {
                return new JsonObject { ["MyPaymentsTransactions"] = null };
            }
            var view = new JsonObject
            {
                ["Permissions"] = member != null && merchant != null ? "Both" : merchant != null ? "MerchantOnly" : "UserOnly",
                ["ThisMerchant"] = merchant == null ? null : MerchantView(merchant),
                ["Merchants"] = new JsonArray(request.Store.Where("Merchants", m => Communities.Same(m.Str("CommunityId"), communityId) && !Store.Same(m.Str("UserName"), userName))
                    .Select(m => (JsonNode)MerchantView(m)).ToArray()),
                ["NegativeBalancesAsMerchant"] = new JsonArray(),
                ["PositiveBalancesAsMerchant"] = new JsonArray(),
                ["BalancesAsUser"] = new JsonArray()
            };
            var rows = new List<JsonObject>();
            if (merchant != null)
            {
                var memberIds = request.Store.Where("PaymentLogs", l => Store.Same(l.Str("MerchantId"), merchant.Str("MerchantId")))
                    .Select(l => l.Str("MemberId")).Distinct(StringComparer.OrdinalIgnoreCase);
                foreach (var other in memberIds.Select(id => request.Store.Find("Members", "MemberId", id)).Where(m => m != null))
                {
                    var logs = Logs(request.Store, other.Str("MemberId"), merchant.Str("MerchantId"));
                    var balance = Balance(logs);
                    if (balance != 0)
                    {
                        view[balance < 0 ? "NegativeBalancesAsMerchant" : "PositiveBalancesAsMerchant"].AsArray()
                            .Add(new JsonObject { ["DisplayName"] = other.Str("Name"), ["Amount"] = balance });
                    }
                    foreach (var log in logs)
                    {
                        rows.Add(Row(log, other.Str("Name"), false));
                    }
                }
            }
            if (member != null)
            {
                var merchantIds = request.Store.Where("PaymentLogs", l => Store.Same(l.Str("MemberId"), member.Str("MemberId")))
                    .Select(l => l.Str("MerchantId")).Distinct(StringComparer.OrdinalIgnoreCase);
                foreach (var other in merchantIds.Select(id => request.Store.Find("Merchants", "MerchantId", id)).Where(m => m != null))
                {
                    var logs = Logs(request.Store, member.Str("MemberId"), other.Str("MerchantId"));
                    view["BalancesAsUser"].AsArray().Add(new JsonObject { ["DisplayName"] = other.Str("Name"), ["Amount"] = Balance(logs) });
                    foreach (var log in logs)
                    {
                        rows.Add(Row(log, other.Str("Name"), true));
                    }
                }
            }
            view["Rows"] = new JsonArray(rows.OrderByDescending(r => r.Str("Date"), StringComparer.Ordinal).Select(r => (JsonNode)r).ToArray());
            return new JsonObject { ["MyPaymentsTransactions"] = view };
        }

        /// <summary>
        /// The merchant (the current user) credits each member: the credit counts at once.
        /// </summary>
        static JsonNode CreditUsers(RouteRequest request)
        {
            var input = request.Input("PaymentTransactionInput");
            return new JsonObject { ["Result"] = ChargeOrCredit(request.Store, input, input.Strings("MembersToCredit"), "TopUp", false) };
        }

        /// <summary>
        /// The merchant (the current user) charges each member; the charge stays outstanding until
        /// the member pays.
        /// </summary>
        static JsonNode DebitUsers(RouteRequest request)
        {
            var input = request.Input("PaymentTransactionInput");
            return new JsonObject { ["Result"] = ChargeOrCredit(request.Store, input, input.Strings("MembersToDebit"), "Payment", true) };
        }

        static string ChargeOrCredit(Store store, JsonObject input, IEnumerable<string> memberIds, string type, bool outstanding)
        {
            var merchant = CurrentMerchant(store, input.Str("UserName"), input.Str("CommunityId"));
            var sentMerchant = input["Merchant"]?.Str("MerchantId");
            if (merchant == null || (sentMerchant != null && !Store.Same(sentMerchant, merchant.Str("MerchantId"))))
            {
                return "You are not a merchant in this community";
            }
            if (input.Num("Amount") == 0)
            {
                return "Please enter a valid amount";
            }
            var members = new List<JsonObject>();
            foreach (var id in memberIds)
            {
                var member = store.Find("Members", "MemberId", id);
                if (member == null || !Communities.Same(member.Str("CommunityId"), merchant.Str("CommunityId")))
                {
                    return "Member not found: " + id;
                }
                members.Add(member);
            }
            if (members.Count == 0)
            {
                return "Please chose member(s)";
            }
            foreach (var member in members)
            {
                AddLog(store, member, merchant, type, input.Num("Amount"), input.Str("Description"), null, outstanding);
            }
            return "Success";
        }

        /// <summary>
        /// The current user pays a merchant, named by the merchant's user name, by card: the card is
        /// declined, as no card service is at hand.
        /// </summary>
        static JsonNode PayAMerchant(RouteRequest request)
        {
            var input = request.Input("PayAMerchantDetail");
            var details = input["PaymentDetails"];
            var member = Communities.MemberRecord(request.Store, input.Str("CurrentUser"), input.Str("RavenId"));
            var merchant = member == null ? null : CurrentMerchant(request.Store, details.Str("MerchantUserId"), member.Str("CommunityId"));
            string result;
            if (member == null)
            {
                result = "You are not a member of this community";
            }
            else if (merchant == null)
            {
                result = "Merchant not found";
            }
            else if (string.IsNullOrEmpty(details.Str("StripeToken")))
            {
                result = "Please enter valid card details";
            }
            else
            {
                result = CardDeclined;
            }
            return new JsonObject { ["Result"] = result };
        }

        internal static JsonObject CurrentMerchant(Store store, string userName, string communityId)
        {
            return store.Where("Merchants", m => Store.Same(m.Str("UserName"), userName) && Communities.Same(m.Str("CommunityId"), communityId)).FirstOrDefault();
        }

        static JsonObject MerchantView(JsonObject merchant)
        {
            return new JsonObject
            {
                ["MerchantId"] = merchant.Str("MerchantId"),
                ["UserId"] = merchant.Str("UserName"),
                ["MerchantsName"] = merchant.Str("Name"),
                ["StripeAccountId"] = merchant.Str("StripeAccountId")
            };
        }

        /// <summary>
        /// A payment log as a row of the current user's transactions. The amount is what it did to
        /// the member's balance; the direction is the current user's: a member's payment goes out
        /// from the member and in to the merchant, a credit the other way, a charge is Auto.
        /// </summary>
        static JsonObject Row(JsonObject log, string otherName, bool asMember)
        {
            var type = log.Str("Type");
            var charge = type == "Payment" || type == "ExternalPayment";
            string going = charge ? "Auto" : (type == "Pay") == asMember ? "Out" : "In";
            return new JsonObject
            {
                ["OtherName"] = otherName,
                ["Amount"] = charge ? -log.Num("Amount") : log.Num("Amount"),
                ["Date"] = log.Str("PaymentDate"),
                ["Description"] = log.Str("Description"),
                ["ActivityName"] = log.Str("ActivityName"),
                ["Status"] = log.Bool("IsCancelled") ? "Cancelled" : log.Bool("IsOutstanding") ? "Outstanding" : "Paid",
                ["Tag"] = charge ? "Charge" : type == "Pay" ? "Payment" : "Credit",
                ["Going"] = going
            };
        }

        static List<JsonObject> Logs(Store store, string memberId, string merchantId)
        {
            return store.Where("PaymentLogs", l => Store.Same(l.Str("MemberId"), memberId) && Store.Same(l.Str("MerchantId"), merchantId))
                .OrderByDescending(l => l.Str("PaymentDate"), StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// Credits that have been paid minus charges; cancelled payments don't count.
        /// </summary>
        static double Balance(IEnumerable<JsonObject> logs)
        {
            double balance = 0;
            foreach (var log in logs.Where(l => !l.Bool("IsCancelled")))
            {
                var type = log.Str("Type");
                if ((type == "Pay" || type == "TopUp") && !log.Bool("IsOutstanding"))
                {
                    balance += log.Num("Amount");
                }
                else if (type == "Payment" || type == "ExternalPayment")
                {
                    balance -= log.Num("Amount");
                }
            }
            return balance;
        }

        static List<JsonObject> Page(List<JsonObject> logs, int pageNumber, int pageSize, out int remaining)
        {
            var skip = Math.Max(pageNumber - 1, 0) * pageSize;
            var page = pageSize > 0 ? logs.Skip(skip).Take(pageSize).ToList() : logs;
            remaining = Math.Max(logs.Count - skip - page.Count, 0);
            return page;
        }

        static JsonArray LogViews(Store store, IEnumerable<JsonObject> logs)
        {
            var views = new JsonArray();
            foreach (var log in logs)
            {
                var view = log.DeepClone().AsObject();
                view["MemberName"] = store.Find("Members", "MemberId", log.Str("MemberId"))?.Str("Name");
                view["MerchantName"] = store.Find("Merchants", "MerchantId", log.Str("MerchantId"))?.Str("Name");
                view["CommunityName"] = store.Find("Communities", "Id", log.Str("CommunityId"))?.Str("Name");
                view["PaymentSatatusString"] = log.Bool("IsCancelled") ? "Cancelled" : log.Bool("IsOutstanding") ? "Outstanding" : "Paid";
                views.Add(view);
            }
            return views;
        }

        internal static JsonObject AddLog(Store store, JsonObject member, JsonObject merchant, string type, double amount, string description, string activityName, bool outstanding)
        {
            return store.Insert("PaymentLogs", new JsonObject
            {
                ["PaymentId"] = store.NewId("payments"),
                ["CommunityId"] = merchant.Str("CommunityId"),
                ["MerchantId"] = merchant.Str("MerchantId"),
                ["MemberId"] = member.Str("MemberId"),
                ["PaymentDate"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                ["Type"] = type,
                ["Amount"] = amount,
                ["Description"] = description,
                ["ActivityName"] = activityName,
                ["IsOutstanding"] = outstanding,
                ["IsCancelled"] = false
            });
        }
    }
}
