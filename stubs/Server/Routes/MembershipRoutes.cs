// Backend stand-in: the routes of 004's MembershipService (membership products, pay-gates, cancelling, applications).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Membership products (MembershipProducts) and members' memberships of them
    /// (UserMemberships: Active, Pending while awaiting approval, Incomplete while unpaid, Cancelled, Rejected), with their
    /// history (MembershipActionLogs). A membership lasts DurationMonths from its start; one that
    /// RequiresApproval starts Pending. Paid memberships need a card, which is declined here (no
    /// card service), so only free ones are granted by the pay-gates; the subscription page says
    /// the subscription is unpaid.
    /// </summary>
    public class MembershipRoutes : IRoutes
    {
        static readonly string[] Statuses = { "Active", "Pending", "PendingApproval", "Incomplete", "Inactive", "Cancelled", "Expired", "Failed", "Rejected" };

        public void Add(RouteTable routes)
        {
            string area = RouteTable.ServicePath + "Membership/";
            routes.Post(area + "MembershipList", MembershipList);
            routes.Post(area + "MembershipDisplay", MembershipDisplay);
            routes.Post(area + "MembershipPayGate", MembershipPayGate);
            routes.Post(area + "MembershipDelete", MembershipDelete);
            routes.Post(area + "GetStripeSubscriptionLink", GetStripeSubscriptionLink);
            routes.Post(area + "CancelUserMembership", CancelUserMembership);
            routes.Post(area + "CancelMembership", CancelMembership);
            routes.Post(area + "GetMembershipSUPayGate", GetMembershipSUPayGate);
            routes.Post(area + "GetPageOfUserMemberships", GetPageOfUserMemberships);
            routes.Post(area + "ApproveMembershipApplications", ApproveMembershipApplications);
            routes.Post(area + "RejectMembershipApplications", RejectMembershipApplications);
            routes.Post(area + "CancelMultipleUserMemberships", CancelMultipleUserMemberships);
            routes.Map("GET", "membership/subscription.html", SubscriptionPage);
        }

        /// <summary>
        /// Whether the member holds an active membership of the product today (used by the signup
        /// gates and tiered prices).
        /// </summary>
        internal static bool Holds(Store store, string memberId, string productId)
        {
            return store.Where("UserMemberships", u => Store.Same(u.Str("MemberId"), memberId) && Store.Same(u.Str("MembershipProductId"), productId))
                .Any(u => State(u) == "Active");
        }

        /// <summary>
        /// Products as the app's MembershipProduct.
        /// </summary>
        internal static JsonArray Products(Store store, IEnumerable<string> productIds)
        {
            var products = new JsonArray();
            foreach (var product in productIds.Select(id => store.Find("MembershipProducts", "Id", id)).Where(p => p != null))
            {
                products.Add(new JsonObject
                {
                    ["Id"] = product.Str("Id"),
                    ["Name"] = product.Str("Name"),
                    ["Description"] = product.Str("Description"),
                    ["Price"] = product.Num("Price"),
                    ["Type"] = product.Bool("IsRecurring") ? "Recurring" : "OneOff",
                    ["IsProRata"] = product.Bool("IsProRata"),
                    ["PaymentRecipientId"] = product.Str("PaymentRecipientId")
                });
            }
            return products;
        }

        #region Member

        /// <summary>
        /// The community's products with the member's state for each and its requirements, then its
        /// membership signups.
        /// </summary>
        static JsonNode MembershipList(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var member = ActivityData.Member(store, input.Str("UserId")) ?? Communities.MemberRecord(store, input.Str("Username"), input.Str("CommunityId"));
            var list = new JsonArray();
            foreach (var product in store.Where("MembershipProducts", p => Communities.Same(p.Str("CommunityId"), input.Str("CommunityId")) && !p.Bool("IsDeleted")))
            {
                var mine = member == null ? null : Latest(store, member.Str("MemberId"), product.Str("Id"));
                var state = mine == null ? null : State(mine);
                var cardItems = new JsonArray($"<b>Price:</b> £{ActivityData.Money(product.Num("Price"))}");
                cardItems.Add(product.Bool("IsRecurring") ? "Renews every " + (product.Str("RenewalType") == "Monthly" ? "month" : "year") : "Valid for " + product.Int("DurationMonths") + " months");
                if (product.Bool("RequiresApproval"))
                {
                    cardItems.Add("Requires approval");
                }
                list.Add(new JsonObject
                {
                    ["Id"] = product.Str("Id"),
                    ["Title"] = product.Str("Name"),
                    ["Cost"] = product.Num("Price"),
                    ["ImageUrl"] = product.Str("ImageUrl"),
                    ["Venue"] = product.Str("Venue"),
                    ["NetworkCommunityId"] = Communities.Bare(product.Str("CommunityId")),
                    ["ActivityType"] = "Membership",
                    ["IsFavourite"] = SportData.IsFavourite(store, input.Str("Username") ?? member?.Str("UserName"), product.Str("Id")),
                    ["MembershipStatus"] = state == "Active" ? (ActivityData.Date(mine.Str("StartDate")) > DateTime.Now ? "ActivityPeriodNotStarted" : "Purchased") : state == "Expired" ? "Expired" : "NotPurchased",
                    ["CardItems"] = cardItems
                });
            }
            // A membership signup opens the signup, whose booking sells its products.
            foreach (var signup in store.Where("GroupPlayManagers", m => Communities.Same(m.Str("CommunityId"), input.Str("CommunityId")) && m.Str("GpType") == "Membership" && !m.Bool("IsCancelled")))
            {
                var products = Products(store, ActivityData.List(signup, "RequiredMembershipIds").Select(v => v.GetValue<string>()));
                list.Add(new JsonObject
                {
                    ["Id"] = signup.Str("Id"),
                    ["Title"] = signup.Str("Name"),
                    ["Cost"] = products.Sum(p => p.Num("Price")),
                    ["Venue"] = signup["Venue"].Str("Location"),
                    ["GroupPlayManagerId"] = signup.Str("Id"),
                    ["NetworkCommunityId"] = Communities.Bare(signup.Str("CommunityId")),
                    ["ActivityType"] = signup.Str("ActivityType"),
                    ["IsFavourite"] = SportData.IsFavourite(store, input.Str("Username") ?? member?.Str("UserName"), signup.Str("Id")),
                    ["MembershipStatus"] = "NotPurchased",
                    ["CardItems"] = new JsonArray(products.Select(p => (JsonNode)$"<b>{p.Str("Name")}:</b> £{ActivityData.Money(p.Num("Price"))}").ToArray())
                });
            }
            return list;
        }

        /// <summary>
        /// One product with the member's membership of it and its history.
        /// </summary>
        static JsonNode MembershipDisplay(RouteRequest request)
        {
            var input = request.Input("DisplayMembershipInput");
            var store = request.Store;
            var product = store.Find("MembershipProducts", "Id", input.Str("MembershipProductId"));
            if (product == null)
            {
                return null;
            }
            var member = ActivityData.Member(store, input.Str("UserId"));
            var mine = member == null ? null : Latest(store, member.Str("MemberId"), product.Str("Id"));
            var holders = store.Where("UserMemberships", u => Store.Same(u.Str("MembershipProductId"), product.Str("Id"))).ToList();
            int active = holders.Count(u => State(u) == "Active");
            var deadline = ActivityData.Date(product.Str("AcquisitionDeadline"));
            var view = new JsonObject
            {
                ["Id"] = product.Str("Id"),
                ["CommunityId"] = product.Str("CommunityId"),
                ["SubCommunityName"] = Communities.Find(store, product.Str("CommunityId"))?.Str("Name"),
                ["IsUserAdministrator"] = member != null && member.Bool("IsAdministrator"),
                ["IsFavourite"] = SportData.IsFavourite(store, member?.Str("UserName"), product.Str("Id")),
                ["BookingUrl"] = "/membership/" + Communities.Bare(product.Str("CommunityId")) + "/" + product.Str("Id"),
                ["HasSpaces"] = product.Int("MaxSpaces") == 0 || active < product.Int("MaxSpaces"),
                ["ActiveUserMembershipCount"] = active,
                ["AwaitingApprovalUserMembershipCount"] = holders.Count(u => State(u) == "Pending"),
                ["MembershipProduct"] = new JsonObject
                {
                    ["Id"] = product.Str("Id"),
                    ["CommunityId"] = product.Str("CommunityId"),
                    ["Name"] = product.Str("Name"),
                    ["Description"] = product.Str("Description"),
                    ["ImageUrl"] = product.Str("ImageUrl"),
                    ["StartDate"] = product.Str("StartDate"),
                    ["ExpiryDate"] = product.Str("ExpiryDate"),
                    ["AcquisitionDeadline"] = product.Str("AcquisitionDeadline"),
                    ["AcquisitionDeadlineSafe"] = deadline == null ? null : ActivityData.Iso(deadline.Value),
                    ["IsRecurring"] = product.Bool("IsRecurring"),
                    ["RenewalType"] = product.Str("RenewalType") ?? "Yearly",
                    ["IsProRata"] = product.Bool("IsProRata"),
                    ["IsShared"] = product.Bool("IsShared"),
                    ["IsDeleted"] = product.Bool("IsDeleted"),
                    ["MaxSpaces"] = product.Int("MaxSpaces") == 0 ? null : product.Int("MaxSpaces"),
                    ["MembershipPricings"] = new JsonArray(new JsonObject { ["Amount"] = product.Num("Price") })
                },
                ["MembershipActionLogs"] = new JsonArray()
            };
            if (mine != null)
            {
                var state = State(mine);
                view["UserMembership"] = new JsonObject
                {
                    ["Id"] = mine.Str("Id"),
                    ["SubCommunityId"] = mine.Str("SubCommunityId"),
                    ["IsRecurring"] = product.Bool("IsRecurring"),
                    ["CancelAtPeriodEnd"] = mine.Bool("CancelAtPeriodEnd"),
                    ["ValidUntil"] = mine.Str("ValidUntil")
                };
                view["UserMembershipStatusSafe"] = state == "Pending" ? "PendingApproval" : state;
                view["RenewalDate"] = product.Bool("IsRecurring") && !mine.Bool("CancelAtPeriodEnd") ? mine.Str("ValidUntil") : null;
                var logs = view["MembershipActionLogs"].AsArray();
                foreach (var log in store.Where("MembershipActionLogs", l => Store.Same(l.Str("UserMembershipId"), mine.Str("Id"))).OrderByDescending(l => l.Str("LogDateTime"), StringComparer.Ordinal))
                {
                    logs.Add(log.DeepClone());
                }
            }
            return view;
        }

        /// <summary>
        /// Buys the products of a pay-gate: a card is declined; a free product is granted.
        /// </summary>
        static JsonNode MembershipPayGate(RouteRequest request)
        {
            var input = request.Input("membershipPayGateDetails");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("Username"), input.Str("Id") ?? input.Str("CommunityId"));
            if (member == null)
            {
                return new JsonObject { ["Result"] = "You are not a member of this community" };
            }
            if (!string.IsNullOrEmpty(input.Str("StripeToken")))
            {
                return new JsonObject { ["Result"] = ActivityData.CardDeclined };
            }
            var products = ProductIds(input).Select(id => store.Find("MembershipProducts", "Id", id)).Where(p => p != null).ToList();
            if (products.Count == 0 || products.Any(p => p.Num("Price") > 0))
            {
                return new JsonObject { ["Result"] = products.Count == 0 ? "No membership was chosen" : "Payment details are missing" };
            }
            foreach (var product in products)
            {
                Grant(store, member, product, 0);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The member ends their membership of a product at once.
        /// </summary>
        static JsonNode MembershipDelete(RouteRequest request)
        {
            var input = request.Input("MembershipDeleteInput");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("Username"), input.Str("CommunityId"));
            var mine = member == null ? null : Latest(store, member.Str("MemberId"), input.Str("ProductId"));
            if (mine == null || State(mine) != "Active")
            {
                return new JsonObject { ["Result"] = "You hold no membership of this product" };
            }
            Cancel(store, mine, true);
            return new JsonObject { ["Result"] = "Your membership has been cancelled" };
        }

        /// <summary>
        /// The page (on this server, beside the return address) where the member would update the
        /// payment of a recurring membership.
        /// </summary>
        static JsonNode GetStripeSubscriptionLink(RouteRequest request)
        {
            var input = request.Input("GetStripeSubscriptionLinkInput");
            var store = request.Store;
            var mine = store.Find("UserMemberships", "Id", input.Str("UserMembershipId"));
            var returnUrl = input.Str("ReturnUrl") ?? string.Empty;
            int at = returnUrl.IndexOf("stripe/AuthenticationComplete", StringComparison.OrdinalIgnoreCase);
            if (mine == null || !Store.Same(mine.Str("MemberId"), input.Str("UserId")) || at < 0)
            {
                return new JsonObject { ["Result"] = string.Empty };
            }
            return new JsonObject { ["Result"] = returnUrl.Substring(0, at) + "membership/subscription.html?id=" + Uri.EscapeDataString(mine.Str("Id")) + "&returnUrl=" + Uri.EscapeDataString(returnUrl) };
        }

        /// <summary>
        /// The subscription page: the membership's subscription is unpaid, as no card service is at
        /// hand; a link leads back to the app.
        /// </summary>
        static JsonNode SubscriptionPage(RouteRequest request)
        {
            var mine = request.Store.Find("UserMemberships", "Id", request.Value("id"));
            var product = mine == null ? null : request.Store.Find("MembershipProducts", "Id", mine.Str("MembershipProductId"));
            var name = WebUtility.HtmlEncode(product?.Str("Name") ?? "Unknown membership");
            var back = WebUtility.HtmlEncode(request.Value("returnUrl") ?? string.Empty);
            return JsonValue.Create("<!DOCTYPE html><html><head><title>Subscription</title></head><body>"
                + "<h1>Subscription unpaid</h1><p>" + name + ": the subscription has no payment. No card payments can be taken here.</p>"
                + "<p><a href=\"" + back + "\">Back to the app</a></p></body></html>");
        }

        /// <summary>
        /// The member cancels their membership, at once or at the end of the period; a pending
        /// application is withdrawn.
        /// </summary>
        static JsonNode CancelUserMembership(RouteRequest request)
        {
            var input = request.Input("CancelMembershipInput");
            var store = request.Store;
            var mine = store.Find("UserMemberships", "Id", input.Str("UserMembershipId"));
            if (mine == null || !Store.Same(mine.Str("MemberId"), input.Str("UserId")))
            {
                return Failed("This membership could not be found");
            }
            var state = State(mine);
            if (state == "Pending")
            {
                mine["Status"] = "Cancelled";
                Log(store, mine, "MembershipAcquisitionApplicationRetracted", null);
                return new JsonObject { ["IsSuccess"] = true };
            }
            if (state != "Active")
            {
                return Failed("This membership is not active");
            }
            Cancel(store, mine, request.Body?["CancelImmediately"]?.GetValue<bool>() ?? false);
            return new JsonObject { ["IsSuccess"] = true };
        }

        /// <summary>
        /// Withdraws the member's pending applications for the memberships a signup requires.
        /// </summary>
        static JsonNode CancelMembership(RouteRequest request)
        {
            var input = request.Input("CancelUserMembership");
            var store = request.Store;
            var manager = store.Find("GroupPlayManagers", "Id", input.Str("GroupPlayManager"));
            var products = manager?["RequiredMembershipIds"] is JsonArray ids ? ids.Select(v => v.GetValue<string>()).ToList() : new List<string>();
            var pending = store.Where("UserMemberships", u => Store.Same(u.Str("MemberId"), input.Str("UserId")) && State(u) == "Pending"
                && products.Any(p => Store.Same(p, u.Str("MembershipProductId")))).ToList();
            if (pending.Count == 0)
            {
                return new JsonObject { ["Result"] = "No pending application was found" };
            }
            foreach (var mine in pending)
            {
                mine["Status"] = "Cancelled";
                Log(store, mine, "MembershipAcquisitionApplicationRetracted", null);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The pay-gate before a membership signup: the products, their total and the recipient; a
        /// free one is granted at once. Errors say why the member cannot go on.
        /// </summary>
        static JsonNode GetMembershipSUPayGate(RouteRequest request)
        {
            var input = request.Input("membershipProductInputForMobile");
            var store = request.Store;
            var errors = new JsonArray();
            var reply = new JsonObject { ["Errors"] = errors };
            var member = Communities.MemberRecord(store, input.Str("Username"), input.Str("CommunityId"));
            var products = input.Strings("ProductList").Select(id => store.Find("MembershipProducts", "Id", id)).Where(p => p != null).ToList();
            if (member == null)
            {
                errors.Add("You are not a member of this community");
                return reply;
            }
            if (products.Count == 0)
            {
                errors.Add("This signup has no membership to buy");
                return reply;
            }
            var held = products.FirstOrDefault(p => Latest(store, member.Str("MemberId"), p.Str("Id")) is JsonObject u && (State(u) == "Active" || State(u) == "Pending"));
            if (held != null)
            {
                errors.Add("You already hold or applied for " + held.Str("Name"));
                return reply;
            }
            var full = products.FirstOrDefault(p => p.Int("MaxSpaces") > 0 && store.Where("UserMemberships", u => Store.Same(u.Str("MembershipProductId"), p.Str("Id")) && State(u) == "Active").Count() >= p.Int("MaxSpaces"));
            if (full != null)
            {
                errors.Add(full.Str("Name") + " has no spaces left");
                return reply;
            }
            double total = products.Sum(p => p.Num("Price"));
            var merchant = store.Find("Merchants", "MerchantId", products[0].Str("PaymentRecipientId"));
            reply["Id"] = Communities.Bare(member.Str("CommunityId"));
            reply["Username"] = member.Str("UserName");
            reply["MemberId"] = member.Str("MemberId");
            reply["productList"] = Products(store, products.Select(p => p.Str("Id")));
            reply["ProductIdList"] = string.Join(",", products.Select(p => p.Str("Id")));
            reply["Amount"] = total;
            reply["TotalAmount"] = total;
            reply["MerchantId"] = merchant?.Str("MerchantId");
            reply["StripePublishKey"] = merchant?.Str("StripePublishableKey");
            reply["IsFreeProduct"] = total <= 0;
            if (total <= 0)
            {
                foreach (var product in products)
                {
                    Grant(store, member, product, 0);
                }
            }
            return reply;
        }

        #endregion

        #region Administrator

        /// <summary>
        /// A page of the members holding or applying for a product, searched, filtered and sorted.
        /// </summary>
        static JsonNode GetPageOfUserMemberships(RouteRequest request)
        {
            var input = request.Input("GetPageOfUserMembershipsInput");
            var store = request.Store;
            var filter = ActivityData.EnumName(input, "FilterStatus", Statuses);
            var search = input.Str("SearchTerm");
            int size = input.Int("PageSize") > 0 ? input.Int("PageSize") : 10;
            var rows = store.Where("UserMemberships", u => Store.Same(u.Str("MembershipProductId"), input.Str("MembershipProductId")))
                .Select(u => (membership: u, name: ActivityData.Name(store, u.Str("MemberId")) ?? string.Empty, state: State(u)))
                .Where(r => filter == null || r.state == filter)
                .Where(r => string.IsNullOrEmpty(search) || r.name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(r => r.name, StringComparer.OrdinalIgnoreCase)
                .Skip(Math.Max(input.Int("Page") - 1, 0) * size).Take(size);
            var page = new JsonArray();
            foreach (var r in rows)
            {
                page.Add(new JsonObject
                {
                    ["Id"] = r.membership.Str("MemberId"),
                    ["UserMembershipId"] = r.membership.Str("Id"),
                    ["NameOfUser"] = r.name,
                    ["StatusSafe"] = r.state,
                    ["CancelAtPeriodEnd"] = r.membership.Bool("CancelAtPeriodEnd"),
                    ["IsEnabled"] = true
                });
            }
            return page;
        }

        static JsonNode ApproveMembershipApplications(RouteRequest request)
        {
            return AdminAction(request.Store, request.Input("MultipleUserMembershipAdminActionInput"), (store, mine, input) =>
            {
                if (State(mine) != "Pending")
                {
                    return "Only pending applications can be approved";
                }
                var product = store.Find("MembershipProducts", "Id", mine.Str("MembershipProductId"));
                if (product.Int("MaxSpaces") > 0 && store.Where("UserMemberships", u => Store.Same(u.Str("MembershipProductId"), product.Str("Id")) && State(u) == "Active").Count() >= product.Int("MaxSpaces"))
                {
                    return product.Str("Name") + " has no spaces left";
                }
                mine["Status"] = "Active";
                mine["StartDate"] = ActivityData.Iso(DateTime.Today);
                mine["ValidUntil"] = ActivityData.Iso(DateTime.Today.AddMonths(Math.Max(product.Int("DurationMonths"), 1)));
                Log(store, mine, "MembershipAcquisitionApproved", null);
                return null;
            });
        }

        static JsonNode RejectMembershipApplications(RouteRequest request)
        {
            return AdminAction(request.Store, request.Input("MultipleUserMembershipAdminRejectInput"), (store, mine, input) =>
            {
                if (State(mine) != "Pending")
                {
                    return "Only pending applications can be rejected";
                }
                mine["Status"] = "Rejected";
                mine["RejectionReasoning"] = input.Str("RejectionReasoning");
                Log(store, mine, "MembershipAcquisitionRejected", null);
                return null;
            });
        }

        static JsonNode CancelMultipleUserMemberships(RouteRequest request)
        {
            return AdminAction(request.Store, request.Input("MultipleUserMembershipAdminCancelInput"), (store, mine, input) =>
            {
                if (State(mine) != "Active")
                {
                    return "Only active memberships can be cancelled";
                }
                Cancel(store, mine, input.Bool("CancelImmediately"));
                return null;
            });
        }

        /// <summary>
        /// Runs the action on each chosen membership after checking that UserId is an administrator
        /// of the memberships' community; the first refusal stops it.
        /// </summary>
        static JsonNode AdminAction(Store store, JsonObject input, Func<Store, JsonObject, JsonObject, string> action)
        {
            var admin = ActivityData.Member(store, input.Str("UserId"));
            var chosen = input.Strings("UserMembershipIds").Select(id => store.Find("UserMemberships", "Id", id)).ToList();
            if (chosen.Count == 0 || chosen.Any(u => u == null))
            {
                return Failed("Select the memberships first");
            }
            foreach (var mine in chosen)
            {
                var product = store.Find("MembershipProducts", "Id", mine.Str("MembershipProductId"));
                if (admin == null || !admin.Bool("IsAdministrator") || product == null || !Communities.Same(admin.Str("CommunityId"), product.Str("CommunityId")))
                {
                    return Failed("Only an administrator of this community can do this");
                }
                var refusal = action(store, mine, input);
                if (refusal != null)
                {
                    return Failed(ActivityData.Name(store, mine.Str("MemberId")) + ": " + refusal);
                }
            }
            return new JsonObject { ["IsSuccess"] = true };
        }

        #endregion

        #region Memberships

        static JsonObject Failed(string message)
        {
            return new JsonObject { ["IsSuccess"] = false, ["ExceptionMessage"] = message };
        }

        static IEnumerable<string> ProductIds(JsonObject input)
        {
            var list = (input.Str("ProductIdList") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return list.Concat((input["productList"] as JsonArray)?.Select(p => p.Str("Id")) ?? Enumerable.Empty<string>()).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The member's most recent membership of the product.
        /// </summary>
        static JsonObject Latest(Store store, string memberId, string productId)
        {
            return store.Where("UserMemberships", u => Store.Same(u.Str("MemberId"), memberId) && Store.Same(u.Str("MembershipProductId"), productId))
                .OrderByDescending(u => u.Str("StartDate") ?? string.Empty, StringComparer.Ordinal).FirstOrDefault();
        }

        /// <summary>
        /// The stored status, with an active membership past its end reported as Expired.
        /// </summary>
        static string State(JsonObject membership)
        {
            var status = membership.Str("Status");
            var until = ActivityData.Date(membership.Str("ValidUntil"));
            return status == "Active" && until != null && until < DateTime.Now ? "Expired" : status;
        }

        /// <summary>
        /// A new membership: Active for DurationMonths from today, or Pending when the product needs
        /// approval.
        /// </summary>
        static void Grant(Store store, JsonObject member, JsonObject product, double amount)
        {
            bool approval = product.Bool("RequiresApproval");
            var mine = store.Insert("UserMemberships", new JsonObject
            {
                ["Id"] = store.NewId("usermemberships"),
                ["MembershipProductId"] = product.Str("Id"),
                ["MemberId"] = member.Str("MemberId"),
                ["Status"] = approval ? "Pending" : "Active",
                ["StartDate"] = ActivityData.Iso(DateTime.Today),
                ["ValidUntil"] = approval ? null : ActivityData.Iso(DateTime.Today.AddMonths(Math.Max(product.Int("DurationMonths"), 1))),
                ["CancelAtPeriodEnd"] = false
            });
            Log(store, mine, approval ? "MembershipAcquisitionApplied" : "MembershipAcquired", amount);
        }

        /// <summary>
        /// Only a recurring subscription can run to the end of its period; a one-off membership
        /// ends at once, as the app's cancel popup tells the member or administrator.
        /// </summary>
        static void Cancel(Store store, JsonObject membership, bool immediately)
        {
            immediately = immediately || !store.Find("MembershipProducts", "Id", membership.Str("MembershipProductId")).Bool("IsRecurring");
            if (immediately)
            {
                membership["Status"] = "Cancelled";
                membership["ValidUntil"] = ActivityData.Iso(DateTime.Now);
            }
            else
            {
                membership["CancelAtPeriodEnd"] = true;
            }
            Log(store, membership, immediately ? "CancelImmediately" : "CancelAtPeriodEnd", null);
        }

        static void Log(Store store, JsonObject membership, string action, double? amount)
        {
            store.Insert("MembershipActionLogs", new JsonObject
            {
                ["UserMembershipId"] = membership.Str("Id"),
                ["MembershipActionType"] = action,
                ["LogDateTime"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                ["Amount"] = amount
            });
        }

        #endregion
    }
}
