// Backend stand-in: the routes of 004's EventsServices (events, competitions, entries, entry fees).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Events hold Competitions; a competition has team Categories (each with its team type and,
    /// optionally, the membership it requires) and entry prices by deadline (early, normal, late).
    /// Entries are CompetitionTeams (captain, squad, applicants) and each entered member owes a
    /// CompetitionPayments document. Entry fees are paid offline from the member's balance with
    /// the competition's recipient, or deferred; a card is declined (no card service here).
    /// </summary>
    public class EventsRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            string area = RouteTable.ServicePath + "Events/";
            routes.Post(area + "GetEvents", GetEvents);
            routes.Post(area + "GetEventDetail", GetEventDetail);
            routes.Post(area + "GetEventMyEntries", GetEventMyEntries);
            routes.Post(area + "GetCompetitionTeams", GetCompetitionTeams);
            routes.Post(area + "CheckMultipleCompetitionTeams", CheckMultipleCompetitionTeams);
            routes.Post(area + "GetCompetitionPaymentPaygate", GetCompetitionPaymentPaygate);
            routes.Post(area + "MakeChargeForCompTeams", MakeChargeForCompTeams);
            routes.Post(area + "MakeOfflinePaymentForCompTeams", MakeOfflinePaymentForCompTeams);
        }

        static JsonNode GetEvents(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var events = new JsonArray();
            foreach (var ev in store.Where("Events", e => Communities.Same(e.Str("CommunityId"), input.Str("Id"))).OrderBy(e => e.Str("EventDate"), StringComparer.Ordinal))
            {
                var date = ActivityData.Date(ev.Str("EventDate"));
                events.Add(new JsonObject
                {
                    ["Id"] = ev.Str("Id"),
                    ["Name"] = ev.Str("Name"),
                    ["EventDate"] = ev.Str("EventDate"),
                    ["IsFinished"] = date != null && date.Value.Date < DateTime.Today,
                    ["IsFavorite"] = SportData.IsFavourite(store, input.Str("Username"), ev.Str("Id"))
                });
            }
            return events;
        }

        /// <summary>
        /// The event of the id, given with or without its "events/" prefix (a booking-site link
        /// holds the number alone).
        /// </summary>
        static JsonObject Event(Store store, string id)
        {
            return store.Find("Events", "Id", id) ?? store.Find("Events", "Id", "events/" + id);
        }

        /// <summary>
        /// An event with its venue (and the distance to it), organiser and competitions.
        /// </summary>
        static JsonNode GetEventDetail(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var ev = Event(store, input.Str("InnerId"));
            if (ev == null)
            {
                return null;
            }
            var member = Communities.MemberRecord(store, input.Str("Username"), ev.Str("CommunityId"));
            var date = ActivityData.Date(ev.Str("EventDate"));
            var description = ev.Str("Description") ?? string.Empty;
            var competitions = new JsonArray();
            foreach (var comp in Competitions(store, ev.Str("Id")))
            {
                competitions.Add(new JsonObject
                {
                    ["Id"] = comp.Str("Id"),
                    ["Name"] = comp.Str("Name"),
                    ["Image"] = comp.Str("Image"),
                    ["CompetitionDate"] = comp.Str("CompetitionDate"),
                    ["CanJoin"] = member != null && Open(comp),
                    ["EntryDeadline"] = ActivityData.Date(comp.Str("EntryDeadline"))?.ToString("dd MMM yyyy", CultureInfo.InvariantCulture),
                    ["EntryPrice"] = comp["EntryPrice"]?.DeepClone(),
                    ["EarlyEntryDeadline"] = comp.Str("EarlyEntryDeadline"),
                    ["EarlyEntryPrice"] = comp["EarlyEntryPrice"]?.DeepClone(),
                    ["LateEntryDeadline"] = comp.Str("LateEntryDeadline"),
                    ["LateEntryPrice"] = comp["LateEntryPrice"]?.DeepClone(),
                    ["TeamJoinDeadline"] = comp.Str("TeamJoinDeadline"),
                    ["IsHidden"] = comp.Bool("IsHidden")
                });
            }
            var venue = ev["Venue"];
            double? distance = null;
            if (venue?["Lat"] != null && input["Lat"] != null && input["Lng"] != null && (input.Num("Lat") != 0 || input.Num("Lng") != 0))
            {
                distance = GroupPlayRoutes.Distance(ev, input);
            }
            return new JsonObject
            {
                ["Event"] = new JsonObject
                {
                    ["Id"] = ev.Str("Id"),
                    ["Name"] = ev.Str("Name"),
                    ["Description"] = description,
                    ["EventDate"] = ev.Str("EventDate"),
                    ["Image"] = ev.Str("ImageUrl") == null ? null : new JsonObject { ["Url"] = ev.Str("ImageUrl") },
                    ["IsFavorite"] = SportData.IsFavourite(store, input.Str("Username"), ev.Str("Id"))
                },
                ["EventDate"] = date?.ToString("dddd, dd MMMM yyyy", CultureInfo.InvariantCulture),
                ["DescriptionPlainText"] = description,
                ["DescriptionReadMoreText"] = description.Length > 200 ? "Read more" : null,
                ["Venue"] = venue?.DeepClone(),
                ["Distance"] = distance?.ToString("0.#", CultureInfo.InvariantCulture) + (distance == null ? null : " miles"),
                ["OrganiserName"] = ev.Str("OrganiserName"),
                ["OrganiserTitle"] = ev.Str("OrganiserTitle"),
                ["CommunityBookUrl"] = ev.Str("BookUrl"),
                ["IsMember"] = member != null,
                ["IsUserAdministrator"] = member != null && member.Bool("IsAdministrator"),
                ["Competitions"] = competitions
            };
        }

        /// <summary>
        /// The member's entries in the event: each competition category with the teams they captain,
        /// play in or applied to, and their entry fee.
        /// </summary>
        static JsonNode GetEventMyEntries(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var ev = Event(store, input.Str("InnerId"));
            var member = ev == null ? null : Communities.MemberRecord(store, input.Str("Username"), ev.Str("CommunityId"));
            if (member == null)
            {
                return null;
            }
            var categories = new JsonArray();
            foreach (var comp in Competitions(store, ev.Str("Id")))
            {
                foreach (var category in ActivityData.List(comp, "Categories").OfType<JsonObject>())
                {
                    var mine = Teams(store, comp, category).Where(t => Role(t, member.Str("MemberId")) != null).ToList();
                    if (mine.Count > 0)
                    {
                        categories.Add(Category(store, comp, category, member, mine));
                    }
                }
            }
            return new JsonObject
            {
                ["CommunityItem"] = new JsonObject { ["DashCategories"] = categories },
                ["IsTeamAdmin"] = member.Bool("IsAdministrator")
            };
        }

        /// <summary>
        /// A competition with its categories as the member may enter them.
        /// </summary>
        static JsonNode GetCompetitionTeams(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var comp = store.Find("Competitions", "Id", input.Str("InnerId"));
            var member = comp == null ? null : Communities.MemberRecord(store, input.Str("Username"), comp.Str("CommunityId"));
            if (member == null)
            {
                return null;
            }
            var categories = new JsonArray();
            foreach (var category in ActivityData.List(comp, "Categories").OfType<JsonObject>())
            {
                categories.Add(Category(store, comp, category, member, Teams(store, comp, category).ToList()));
            }
            var joinDeadline = ActivityData.Date(comp.Str("TeamJoinDeadline") ?? comp.Str("EntryDeadline"));
            var lateDeadline = ActivityData.Date(comp.Str("LateEntryDeadline"));
            return new JsonObject
            {
                ["Competition"] = new JsonObject
                {
                    ["Id"] = comp.Str("Id"),
                    ["Name"] = comp.Str("Name"),
                    ["CompetitionEntryType"] = comp.Str("CompetitionEntryType"),
                    ["DirectEntry"] = comp.Bool("DirectEntry"),
                    ["MaxTeamsPerCatergory"] = comp.Int("MaxTeamsPerCatergory"),
                    ["EntryPrice"] = EntryPrice(comp)
                },
                ["TeamsInCommunity"] = new JsonObject { ["DashCategories"] = categories },
                ["IsPastJoinDeadline"] = joinDeadline != null && DateTime.Now > joinDeadline,
                ["LateEntryActive"] = lateDeadline != null && DateTime.Now <= lateDeadline && joinDeadline != null && DateTime.Now > joinDeadline,
                ["MaxTeamsReached"] = comp.Int("MaxTeams") > 0 && store.Where("CompetitionTeams", t => Store.Same(t.Str("CompetitionId"), comp.Str("Id"))).Count() >= comp.Int("MaxTeams"),
                ["IsTeamAdmin"] = member.Bool("IsAdministrator"),
                ["IsAdmin"] = member.Bool("IsAdministrator")
            };
        }

        /// <summary>
        /// Enters the member in a category: NumberOfTeamsToCreate new teams (Flag "Multiple"), a
        /// place in team TeamId, or an individual entry (Flag "event"). A paid entry first answers
        /// the pay-gate unless the payment is deferred or already made.
        /// </summary>
        static JsonNode CheckMultipleCompetitionTeams(RouteRequest request)
        {
            var input = request.Input("TeamEligibilityInput");
            var store = request.Store;
            var (comp, category, member, refusal) = Entry(store, input.Str("CompetitionId"), input.Str("TeamCategoryId"), input.Str("UserName"));
            if (refusal != null)
            {
                return new JsonObject { ["Message"] = refusal };
            }
            bool multiple = input.Str("Flag") == "Multiple";
            int count = multiple ? input.Int("NumberOfTeamsToCreate") : 1;
            var team = multiple || string.IsNullOrEmpty(input.Str("TeamId")) ? null : store.Find("CompetitionTeams", "Id", input.Str("TeamId"));
            var existing = Teams(store, comp, category).ToList();
            if (multiple && count < 1)
            {
                return new JsonObject { ["Message"] = "Enter the number of teams" };
            }
            if (multiple && comp.Int("MaxTeamsPerCatergory") > 0 && existing.Count + count > comp.Int("MaxTeamsPerCatergory"))
            {
                return new JsonObject { ["Message"] = "This category takes at most " + comp.Int("MaxTeamsPerCatergory") + " teams; " + existing.Count + " are entered" };
            }
            if (team != null && Role(team, member.Str("MemberId")) != null)
            {
                return new JsonObject { ["Message"] = "You are already in this team" };
            }
            if (team != null && comp.Int("MaxSquad") > 0 && ActivityData.List(team, "SquadIds").Count >= comp.Int("MaxSquad"))
            {
                return new JsonObject { ["Message"] = "This team is full" };
            }
            double amount = EntryPrice(comp) * count;
            var merchant = store.Find("Merchants", "MerchantId", comp.Str("PaymentRecipientId"));
            if (amount > 0 && !input.Bool("DeferPayment") && !input.Bool("UserHasPaid"))
            {
                return new JsonObject
                {
                    ["IsPaygate"] = true,
                    ["Amount"] = amount,
                    ["IsDeferrable"] = comp.Bool("AllowDeferral"),
                    ["IsAllowedOffline"] = comp.Bool("AllowOffline"),
                    ["HasOfflineFunds"] = merchant != null && ActivityData.Balance(store, member.Str("MemberId"), merchant.Str("MerchantId")) >= amount,
                    ["StripeAccountId"] = merchant?.Str("StripePublishableKey")
                };
            }
            Enter(store, comp, category, member, team, count, input.Bool("UserHasPaid") ? "Paid" : "Unpaid");
            return new JsonObject { ["IsSuccess"] = true, ["ApplySuccess"] = true };
        }

        /// <summary>
        /// What the member owes for one entry-fee document.
        /// </summary>
        static JsonNode GetCompetitionPaymentPaygate(RouteRequest request)
        {
            var input = request.Input("CompetitionPaymentPaygateInput");
            var store = request.Store;
            var document = store.Find("CompetitionPayments", "Id", input.Str("PaymentDocumentId"));
            var member = document == null ? null : ActivityData.Member(store, document.Str("MemberId"));
            if (document == null || member == null || !Store.Same(member.Str("UserName"), input.Str("Username")))
            {
                return new JsonObject { ["ResultMessage"] = "This entry fee could not be found" };
            }
            if (document.Str("PaymentStatus") == "Paid")
            {
                return new JsonObject { ["ResultMessage"] = "This entry fee is already paid" };
            }
            var comp = store.Find("Competitions", "Id", document.Str("CompetitionId"));
            var team = store.Find("CompetitionTeams", "Id", document.Str("TeamId"));
            var category = ActivityData.List(comp, "Categories").OfType<JsonObject>().FirstOrDefault(c => Store.Same(c.Str("Id"), team?.Str("CategoryId")));
            var merchant = store.Find("Merchants", "MerchantId", comp.Str("PaymentRecipientId"));
            double amount = document.Num("Price");
            double balance = merchant == null ? 0 : ActivityData.Balance(store, member.Str("MemberId"), merchant.Str("MerchantId"));
            return new JsonObject
            {
                ["CompPaygateView"] = new JsonObject
                {
                    ["EventCompetitionPaymentModel"] = new JsonObject
                    {
                        ["Title"] = comp.Str("Name") + " entry fee",
                        ["TeamCompetitionName"] = comp.Str("Name"),
                        ["TeamCategoryName"] = category?.Str("Name"),
                        ["TeamCount"] = 1,
                        ["Amount"] = amount,
                        ["Total"] = amount,
                        ["PaymentType"] = "settle",
                        ["IsDeferrable"] = false,
                        ["IsAllowedOffline"] = comp.Bool("AllowOffline"),
                        ["HasOfflineFunds"] = balance >= amount,
                        ["CreditPaymentText"] = "Pay from your balance (£" + ActivityData.Money(balance) + ")",
                        ["StripeAccountId"] = merchant?.Str("StripePublishableKey")
                    },
                    ["PaymentMembers"] = new JsonArray(new JsonObject { ["Id"] = document.Str("Id"), ["Name"] = team?.Str("Name"), ["Amount"] = amount, ["TeamCount"] = 1 }),
                    ["Total"] = amount,
                    ["StripeAccountId"] = merchant?.Str("StripePublishableKey")
                }
            };
        }

        /// <summary>
        /// A card payment of entry fees: declined, as no card service is at hand.
        /// </summary>
        static JsonNode MakeChargeForCompTeams(RouteRequest request)
        {
            var input = request.Input("CompetitionPaymentPaygateInput");
            return new JsonObject { ["ResultMessage"] = string.IsNullOrEmpty(input.Str("Token")) ? "Card details are missing" : ActivityData.CardDeclined };
        }

        /// <summary>
        /// Pays entry fees offline from the member's balance with the recipient: the member's unpaid
        /// fees of the competition ("settle", "post"), or new entries ("multiple"); otherwise
        /// (a single entry) the entry to make next comes back, marked paid.
        /// </summary>
        static JsonNode MakeOfflinePaymentForCompTeams(RouteRequest request)
        {
            var input = request.Input("CompetitionPaymentPaygateInput");
            var store = request.Store;
            var type = input.Str("PaymentType");
            var documents = input.Strings("PaymentDocumentIds").Select(id => store.Find("CompetitionPayments", "Id", id)).Where(d => d != null).ToList();
            var member = ActivityData.Member(store, input.Str("MemberId"));
            if (member == null || !Store.Same(member.Str("UserName"), input.Str("Username")))
            {
                return new JsonObject { ["ResultMessage"] = "You are not a member of this community" };
            }
            if (documents.Count == 0 && (type == "settle" || type == "post"))
            {
                documents = store.Where("CompetitionPayments", d => Store.Same(d.Str("MemberId"), member.Str("MemberId")) && d.Str("PaymentStatus") != "Paid"
                    && (string.IsNullOrEmpty(input.Str("CompetitionId")) || Store.Same(d.Str("CompetitionId"), input.Str("CompetitionId")))).ToList();
            }
            var comp = store.Find("Competitions", "Id", documents.Count > 0 ? documents[0].Str("CompetitionId") : input.Str("CompetitionId"));
            if (comp == null)
            {
                return new JsonObject { ["ResultMessage"] = "Nothing is owed for this competition" };
            }
            var merchant = store.Find("Merchants", "MerchantId", comp.Str("PaymentRecipientId"));
            double amount = documents.Count > 0 ? documents.Sum(d => d.Num("Price")) : EntryPrice(comp) * Math.Max(input.Int("NoOfTeams"), 1);
            string refusal = !comp.Bool("AllowOffline") ? "Entry fees for this competition cannot be paid offline"
                : merchant == null ? "Merchant is not set"
                : ActivityData.Balance(store, member.Str("MemberId"), merchant.Str("MerchantId")) < amount ? "Your balance does not cover this payment" : null;
            if (refusal != null)
            {
                return new JsonObject { ["ResultMessage"] = refusal };
            }
            if (documents.Count == 0 && type == "multiple")
            {
                var (_, category, _, entryRefusal) = Entry(store, comp.Str("Id"), input.Str("TeamCategoryId"), member.Str("UserName"));
                if (entryRefusal != null)
                {
                    return new JsonObject { ["ResultMessage"] = entryRefusal };
                }
                Enter(store, comp, category, member, null, Math.Max(input.Int("NoOfTeams"), 1), "Paid");
            }
            foreach (var document in documents)
            {
                document["PaymentStatus"] = "Paid";
            }
            ActivityData.AddPayment(store, member.Str("MemberId"), merchant, "Payment", amount, "Entry fee", comp.Str("Name"));
            return new JsonObject
            {
                ["EligibilityInput"] = new JsonObject
                {
                    ["TeamTypeId"] = input.Str("TeamTypeId"),
                    ["TeamCategoryId"] = input.Str("TeamCategoryId"),
                    ["TeamId"] = input.Str("TeamId"),
                    ["MemberId"] = member.Str("MemberId"),
                    ["Flag"] = input.Str("Flag"),
                    ["CommunityId"] = input.Str("CommunityId"),
                    ["UserName"] = member.Str("UserName"),
                    ["CompetitionId"] = comp.Str("Id"),
                    ["NumberOfTeamsToCreate"] = input.Int("NoOfTeams"),
                    ["UserHasPaid"] = true,
                    ["UserHasOfflinePayment"] = true
                }
            };
        }

        #region Competitions

        static IEnumerable<JsonObject> Competitions(Store store, string eventId)
        {
            return store.Where("Competitions", c => Store.Same(c.Str("EventId"), eventId)).OrderBy(c => c.Str("CompetitionDate"), StringComparer.Ordinal);
        }

        static IEnumerable<JsonObject> Teams(Store store, JsonObject comp, JsonObject category)
        {
            return store.Where("CompetitionTeams", t => Store.Same(t.Str("CompetitionId"), comp.Str("Id")) && Store.Same(t.Str("CategoryId"), category.Str("Id")));
        }

        /// <summary>
        /// Captain, Squad or Applied: the member's place in the team, or null.
        /// </summary>
        static string Role(JsonObject team, string memberId)
        {
            return Store.Same(team.Str("CaptainId"), memberId) ? "Captain"
                : ActivityData.Contains(ActivityData.List(team, "SquadIds"), memberId) ? "Squad"
                : ActivityData.Contains(ActivityData.List(team, "AppliedIds"), memberId) ? "Applied" : null;
        }

        /// <summary>
        /// Entries are open until the entry (or team join) deadline, then during late entry.
        /// </summary>
        static bool Open(JsonObject comp)
        {
            var deadline = ActivityData.Date(comp.Str("TeamJoinDeadline") ?? comp.Str("EntryDeadline"));
            var late = ActivityData.Date(comp.Str("LateEntryDeadline"));
            return deadline == null || DateTime.Now <= deadline || (late != null && DateTime.Now <= late);
        }

        /// <summary>
        /// Today's entry price: early before the early deadline, late after the entry deadline.
        /// </summary>
        static double EntryPrice(JsonObject comp)
        {
            var early = ActivityData.Date(comp.Str("EarlyEntryDeadline"));
            var deadline = ActivityData.Date(comp.Str("EntryDeadline"));
            if (early != null && DateTime.Now <= early && comp["EarlyEntryPrice"] != null)
            {
                return comp.Num("EarlyEntryPrice");
            }
            if (deadline != null && DateTime.Now > deadline && comp["LateEntryPrice"] != null)
            {
                return comp.Num("LateEntryPrice");
            }
            return comp.Num("EntryPrice");
        }

        /// <summary>
        /// The competition, category and member of an entry, or why the member may not enter:
        /// entries closed, or a membership the category requires not held.
        /// </summary>
        static (JsonObject comp, JsonObject category, JsonObject member, string refusal) Entry(Store store, string competitionId, string categoryId, string userName)
        {
            var comp = store.Find("Competitions", "Id", competitionId);
            var category = ActivityData.List(comp ?? new JsonObject(), "Categories").OfType<JsonObject>().FirstOrDefault(c => Store.Same(c.Str("Id"), categoryId));
            var member = comp == null ? null : Communities.MemberRecord(store, userName, comp.Str("CommunityId"));
            string refusal = comp == null || category == null ? "This competition category could not be found"
                : member == null ? "You are not a member of this community"
                : !Open(comp) ? "Entries for this competition have closed"
                : !Eligible(store, category, member) ? "You are not eligible for " + category.Str("Name") : null;
            return (comp, category, member, refusal);
        }

        static bool Eligible(Store store, JsonObject category, JsonObject member)
        {
            var required = category.Str("RequiredMembershipId");
            return required == null || MembershipRoutes.Holds(store, member.Str("MemberId"), required);
        }

        /// <summary>
        /// Makes the entry: count new teams captained by the member, or a place in the team (the
        /// squad with direct entry, else the applicants), each with its fee document.
        /// </summary>
        static void Enter(Store store, JsonObject comp, JsonObject category, JsonObject member, JsonObject team, int count, string paymentStatus)
        {
            var memberId = member.Str("MemberId");
            var teams = new List<JsonObject>();
            if (team == null)
            {
                int existing = Teams(store, comp, category).Count();
                for (int i = 1; i <= count; i++)
                {
                    teams.Add(store.Insert("CompetitionTeams", new JsonObject
                    {
                        ["Id"] = store.NewId("competitionteams"),
                        ["CompetitionId"] = comp.Str("Id"),
                        ["CategoryId"] = category.Str("Id"),
                        ["TeamTypeId"] = category.Str("TeamTypeId"),
                        ["Name"] = category.Str("Name") + " " + (existing + i),
                        ["CaptainId"] = memberId,
                        ["SquadIds"] = new JsonArray(memberId),
                        ["AppliedIds"] = new JsonArray()
                    }));
                }
            }
            else
            {
                ActivityData.List(team, comp.Bool("DirectEntry") ? "SquadIds" : "AppliedIds").Add(memberId);
                teams.Add(team);
            }
            double price = EntryPrice(comp);
            foreach (var entered in teams.Where(t => price > 0))
            {
                store.Insert("CompetitionPayments", new JsonObject
                {
                    ["Id"] = store.NewId("competitionpayments"),
                    ["CompetitionId"] = comp.Str("Id"),
                    ["TeamId"] = entered.Str("Id"),
                    ["MemberId"] = memberId,
                    ["Price"] = price,
                    ["PaymentStatus"] = paymentStatus
                });
            }
        }

        /// <summary>
        /// A category as the app's TeamcategoryForDash, with the given teams.
        /// </summary>
        static JsonObject Category(Store store, JsonObject comp, JsonObject category, JsonObject member, List<JsonObject> teams)
        {
            var memberId = member.Str("MemberId");
            var dashTeams = new JsonArray();
            foreach (var team in teams)
            {
                var role = Role(team, memberId);
                var document = store.Where("CompetitionPayments", d => Store.Same(d.Str("TeamId"), team.Str("Id")) && Store.Same(d.Str("MemberId"), memberId)).FirstOrDefault();
                dashTeams.Add(new JsonObject
                {
                    ["Id"] = team.Str("Id"),
                    ["Name"] = team.Str("Name"),
                    ["IsFull"] = comp.Int("MaxSquad") > 0 && ActivityData.List(team, "SquadIds").Count >= comp.Int("MaxSquad"),
                    ["Applied"] = role == "Applied",
                    ["InSquad"] = role == "Squad" || role == "Captain",
                    ["IsCaptain"] = role == "Captain",
                    ["InGuaranteed"] = false,
                    ["InNonGuaranteed"] = false,
                    ["InLateEntry"] = false,
                    ["PaymentDocument"] = document == null ? null : new JsonObject
                    {
                        ["Id"] = document.Str("Id"),
                        ["Price"] = document.Num("Price"),
                        ["PaymentStatus"] = document.Str("PaymentStatus")
                    }
                });
            }
            var roles = teams.Select(t => Role(t, memberId)).Where(r => r != null).ToList();
            return new JsonObject
            {
                ["Id"] = category.Str("Id"),
                ["Name"] = category.Str("Name"),
                ["Eligible"] = Eligible(store, category, member),
                ["Applied"] = roles.Contains("Applied"),
                ["InSquad"] = roles.Count > 0,
                ["DashTeamTypes"] = new JsonArray(new JsonObject
                {
                    ["Id"] = category.Str("TeamTypeId"),
                    ["EntryType"] = comp.Str("CompetitionEntryType"),
                    ["ShowPayBadges"] = EntryPrice(comp) > 0,
                    ["CompetitionImage"] = comp.Str("Image") == null ? null : new JsonObject { ["Url"] = comp.Str("Image") },
                    ["DashTeams"] = dashTeams.DeepClone()
                }),
                ["DashTeams"] = dashTeams
            };
        }

        #endregion
    }
}
