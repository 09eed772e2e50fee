// Backend stand-in: the routes of 004's GroupPlayServices (signups, sessions, players, pay-gates, chat).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Signup activities are GroupPlayManagers; their sessions fall on FirstDate and every
    /// RepeatDays after it (Occurrences times, or on for a year), and a session is stored in
    /// GroupPlays (with its players, pairs, teams and chat) once someone changes it. Signup closes
    /// ClosingHours before the start; a full session puts newcomers on the reserve list; a paid
    /// session is paid from the member's balance with the recipient, offline when the activity
    /// allows it, and never by card (no card service here).
    /// </summary>
    public class GroupPlayRoutes : IRoutes
    {
        /// <summary>
        /// The app's GpType in declaration order (the app sends the number).
        /// </summary>
        static readonly string[] GpTypes =
        {
            "Add", "AssessmentAsATeam", "Availability", "BasicSignup", "CHALLENGE_ADMIN", "CHALLENGE_PLAYER", "Challenge", "Course",
            "Coursed", "Daily", "DoublesSignUp", "EnhancedFixtures", "FlexibleDates", "Grid", "Group", "Individual", "LeadeboardChallenge",
            "MatchPlayChallenge", "Membership", "Memberships", "MerchOrder", "MultiPlay", "Normal", "Other", "Pairs", "Players", "Public",
            "QandA", "QuikGame", "Reschedule", "Session", "Social", "StepChallenge", "Super", "Team", "Tour", "TriRuler",
            "UpdatePlannedDate", "Volunteering"
        };

        const int ListPageSize = 10;
        const int SessionPageSize = 5;

        public void Add(RouteTable routes)
        {
            string area = RouteTable.ServicePath + "GroupPlay/";
            routes.Post(area + "GetMonthWiseGroupPlays", GetMonthWiseGroupPlays);
            routes.Post(area + "GetGroupPlayListByUsernameAndId_OrderBy_V1", GetGroupPlayListOrderBy);
            routes.Post(area + "GetNewCommunityWiseSignupList", GetNewCommunityWiseSignupList);
            routes.Post(area + "GetSessionList", GetSessionList);
            routes.Post(area + "getGroupPlayAllDetail_V2", GetGroupPlayAllDetail);
            routes.Post(area + "GetGroupPlayDetailsForDate", GetGroupPlayDetailsForDate);
            routes.Post(area + "CheckEligibility_V2", CheckEligibility);
            routes.Post(area + "CheckIsPartnerSignedup", CheckIsPartnerSignedup);
            routes.Post(area + "GetLowestSignupPrice", GetLowestSignupPrice);
            routes.Post(area + "UpdateGroupPlayPlayerAvailable", UpdateGroupPlayPlayerAvailable);
            routes.Post(area + "RemoveMemberFromSlot", RemoveMemberFromSlot);
            routes.Post(area + "GetSignupMembers", GetSignupMembers);
            routes.Post(area + "SendNotifyMeNotification", SendNotifyMeNotification);
            routes.Post(area + "GetTeamDetailRow", GetTeamDetailRow);
            routes.Post(area + "TeamSignup", TeamSignup);
            routes.Post(area + "GroupPlayHandlePaygate", GroupPlayHandlePaygate);
            routes.Post(area + "JoinGroupPlayManager", JoinGroupPlayManager);
            routes.Post(area + "GroupPlayManagerRequestPayment", RequestPayment);
            routes.Post(area + "GroupPlayManagerRefundPayment", RefundPayment);
            routes.Post(area + "PostChat", PostChat);
            routes.Post(area + "CommentChat", CommentChat);
        }

        #region Lists

        /// <summary>
        /// The calendar: the days of the month that have sessions, and the sessions of the chosen day
        /// (or of the month).
        /// </summary>
        static JsonNode GetMonthWiseGroupPlays(RouteRequest request)
        {
            var input = request.Input("GetSignupListInputModel");
            var store = request.Store;
            var now = DateTime.Now;
            int year = int.TryParse(input.Str("Year"), out var y) ? y : now.Year;
            int month = int.TryParse(input.Str("Month"), out var m) ? m : now.Month;
            int? day = int.TryParse(input.Str("Day"), out var d) ? d : (int?)null;
            var member = Communities.MemberRecord(store, input.Str("Username"), input.Str("CommunityId"));
            var sessions = Managers(store, input.Str("CommunityId"), ActivityData.EnumName(input, "GPTypeFilter", GpTypes))
                .SelectMany(manager => Dates(manager).Where(date => date.Year == year && date.Month == month).Select(date => (manager, date)))
                .OrderBy(s => s.date)
                .ToList();
            var list = SignupList(store, input.Str("CommunityId"), sessions.Where(s => day == null || s.date.Day == day), member, input);
            list["ListofDates"] = ActivityData.Array(sessions.Select(s => s.date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)).Distinct());
            return list;
        }

        /// <summary>
        /// The community's activities by their next session, in the chosen order, a page at a time
        /// (within one category when Category is given). The list travels as JSON text.
        /// </summary>
        static JsonNode GetGroupPlayListOrderBy(RouteRequest request)
        {
            var input = request.Input("GetSignupListInputModel");
            var store = request.Store;
            var member = Communities.MemberRecord(store, input.Str("Username"), input.Str("CommunityId"));
            var next = Managers(store, input.Str("CommunityId"), ActivityData.EnumName(input, "GPTypeFilter", GpTypes))
                .Select(manager => (manager, date: NextDate(manager, DateTime.Now)))
                .Where(s => s.date != null)
                .Select(s => (s.manager, date: s.date.Value))
                .ToList();
            var order = input.Str("DisplayOrder");
            next = order == "A-Z"
                ? next.OrderBy(s => s.manager.Str("Name"), StringComparer.OrdinalIgnoreCase).ToList()
                : order == "Distance"
                    ? next.OrderBy(s => Distance(s.manager, input) ?? double.MaxValue).ToList()
                    : next.OrderBy(s => s.date).ToList();
            var counts = new JsonArray();
            foreach (var category in next.GroupBy(s => s.manager.Str("Category")))
            {
                counts.Add(new JsonObject { ["CategoryName"] = category.Key, ["TotalCount"] = category.Count() });
            }
            var category0 = input.Str("Category");
            var page = next.Where(s => string.IsNullOrEmpty(category0) || s.manager.Str("Category") == category0)
                .Skip(Math.Max(input.Int("PageNumber") - 1, 0) * ListPageSize).Take(ListPageSize);
            var list = SignupList(store, input.Str("CommunityId"), page, member, input);
            list["CategoryWiseCountList"] = counts;
            list["TotalItems"] = next.Count;
            list["PageSize"] = ListPageSize;
            return new JsonObject { ["GroupPlayList_OrderBy_V1Result"] = list.ToJsonString() };
        }

        /// <summary>
        /// The user's coming signups in all their communities, searched by name, a page at a time.
        /// </summary>
        static JsonNode GetNewCommunityWiseSignupList(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var memberIds = store.Where("Members", mb => Store.Same(mb.Str("UserName"), input.Str("Username"))).Select(mb => mb.Str("MemberId")).ToList();
            var search = input.Str("SearchTerm");
            var mine = store.All("GroupPlays")
                .Select(s => (session: s, manager: Manager(store, s.Str("GroupPlayManagerId")), date: ActivityData.Date(s.Str("DateAndTime")) ?? DateTime.MinValue))
                .Where(s => s.manager != null && s.date >= DateTime.Now && memberIds.Any(id => StatusOf(s.session, id) != null))
                .Where(s => string.IsNullOrEmpty(search) || s.manager.Str("Name").IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(s => s.date)
                .Skip(Math.Max(input.Int("PageNumber") - 1, 0) * ListPageSize).Take(ListPageSize)
                .ToList();
            var list = new JsonObject { ["SignupItems"] = new JsonArray(), ["CategoryWiseCountList"] = new JsonArray(), ["FreeInstanceIds"] = new JsonArray() };
            foreach (var s in mine)
            {
                var member = memberIds.Select(id => ActivityData.Member(store, id)).FirstOrDefault(mb => mb != null && Communities.Same(mb.Str("CommunityId"), s.manager.Str("CommunityId")));
                list["SignupItems"].AsArray().Add(Item(store, s.manager, s.date, member, input));
                if (s.manager.Bool("IsFreeInstance"))
                {
                    list["FreeInstanceIds"].AsArray().Add(Key(s.manager));
                }
            }
            list["HasUpgradedFeature"] = mine.Select(s => Communities.Find(store, s.manager.Str("CommunityId"))).Any(c => Communities.Upgraded(c));
            list["PageSize"] = ListPageSize;
            return list;
        }

        /// <summary>
        /// An activity's coming sessions, a page at a time.
        /// </summary>
        static JsonNode GetSessionList(RouteRequest request)
        {
            var input = request.Input("GetGroupPlaySessionListInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            if (manager == null)
            {
                return null;
            }
            var member = Communities.MemberRecord(store, input.Str("Username"), manager.Str("CommunityId"));
            var page = Dates(manager).Where(date => date >= DateTime.Now)
                .Skip(Math.Max(input.Int("PageNumber") - 1, 0) * SessionPageSize).Take(SessionPageSize)
                .Select(date => (manager, date));
            return SignupList(store, manager.Str("CommunityId"), page, member, null);
        }

        static JsonObject SignupList(Store store, string communityId, IEnumerable<(JsonObject manager, DateTime date)> sessions, JsonObject member, JsonObject location)
        {
            var items = new JsonArray();
            var free = new JsonArray();
            foreach (var (manager, date) in sessions)
            {
                items.Add(Item(store, manager, date, member, location));
                if (manager.Bool("IsFreeInstance") && !ActivityData.Contains(free, Key(manager)))
                {
                    free.Add(Key(manager));
                }
            }
            return new JsonObject
            {
                ["SignupItems"] = items,
                ["CategoryWiseCountList"] = new JsonArray(),
                ["FreeInstanceIds"] = free,
                ["HasUpgradedFeature"] = Communities.Upgraded(Communities.Find(store, communityId))
            };
        }

        /// <summary>
        /// A session as a signup list item.
        /// </summary>
        static JsonObject Item(Store store, JsonObject manager, DateTime date, JsonObject member, JsonObject location)
        {
            var session = Session(store, manager, date, false);
            int attending = Players(session, "AvailablePlayers").Count;
            int max = manager.Int("MaxPlayers");
            var distance = location == null ? null : Distance(manager, location);
            return new JsonObject
            {
                ["GroupPlayManagerId"] = manager.Str("Id"),
                ["GroupPlayId"] = session.Str("Id"),
                ["Name"] = manager.Str("Name"),
                ["Date"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["Time"] = date.ToString("HH:mm", CultureInfo.InvariantCulture),
                ["EndTime"] = date.AddMinutes(manager.Int("DurationMinutes")).ToString("HH:mm", CultureInfo.InvariantCulture),
                ["GroupPlayDate"] = date.Date == DateTime.Today ? "Today, " + date.ToString("HH:mm", CultureInfo.InvariantCulture) : date.ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture),
                ["Deadline"] = "Closes " + Closing(manager, date).ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture),
                ["Location"] = manager["Venue"]?.Str("Location"),
                ["Price"] = member == null ? manager.Num("Amount") : Price(store, manager, member.Str("MemberId")),
                ["CurrencySymbol"] = "£",
                ["ImageUrl"] = manager.Str("ImageUrl"),
                ["Category"] = manager.Str("Category"),
                ["AttendingCount"] = attending + " attending",
                ["RemainingSpot"] = max == 0 ? string.Empty : Math.Max(max - attending, 0) + (max - attending == 1 ? " space remaining" : " spaces remaining"),
                ["Distance"] = distance == null ? null : distance.Value.ToString("0.#", CultureInfo.InvariantCulture) + " miles",
                ["IsActive"] = date >= DateTime.Now && !manager.Bool("IsCancelled"),
                ["CommunityId"] = Communities.Bare(manager.Str("CommunityId")),
                ["CommunityLogo"] = Communities.Find(store, manager.Str("CommunityId"))?.Str("Logo"),
                ["ActivityType"] = manager.Str("ActivityType") ?? "GroupPlay",
                ["IsFavourite"] = SportData.IsFavourite(store, member?.Str("UserName") ?? location.Str("Username"), manager.Str("Id"))
            };
        }

        #endregion

        #region Detail

        /// <summary>
        /// The activity with its session on (or next after) the chosen date, as the signup page shows
        /// it to the user.
        /// </summary>
        static JsonNode GetGroupPlayAllDetail(RouteRequest request)
        {
            var input = request.Input("GetGroupPlayDetailsForDateModel");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            if (manager == null)
            {
                return new JsonObject { ["Errors"] = new JsonArray("This signup could not be found") };
            }
            var date = SessionDate(manager, ActivityData.Date(input.Str("SelectedDateForApp")));
            var member = Communities.MemberRecord(store, input.Str("Username"), manager.Str("CommunityId"));
            return Detail(store, manager, date, member);
        }

        static JsonObject Detail(Store store, JsonObject manager, DateTime date, JsonObject member)
        {
            var community = Communities.Find(store, manager.Str("CommunityId"));
            var session = Session(store, manager, date, false);
            var memberId = member?.Str("MemberId");
            var view = Players(store, manager, session);
            bool organiser = IsOrganiser(manager, member);
            int attending = Players(session, "AvailablePlayers").Count;
            int max = manager.Int("MaxPlayers");
            var previous = Dates(manager).LastOrDefault(x => x < date);
            var next = Dates(manager).FirstOrDefault(x => x > date);
            view["Id"] = Communities.Bare(manager.Str("CommunityId"));
            view["Name"] = community?.Str("Name");
            view["Slug"] = community?.Str("Slug");
            view["CommunityCode"] = community?.Str("CommunityCode");
            view["IsUserAdministrator"] = member != null && member.Bool("IsAdministrator");
            view["Username"] = member?.Str("UserName");
            view["UserId"] = memberId;
            view["LoggedOnUserId"] = memberId;
            view["GroupPlayManagerId"] = manager.Str("Id");
            view["GroupPlayManagerName"] = manager.Str("Name");
            view["Description"] = manager.Str("Description");
            view["Category"] = manager.Str("Category");
            view["GpType"] = manager.Str("GpType") ?? "Normal";
            view["SessionType"] = manager.Str("SessionType") ?? "GroupPlay";
            view["ActivityType"] = manager.Str("ActivityType") ?? "GroupPlay";
            view["StateSafe"] = manager.Bool("IsCancelled") ? "Cancelled" : "Active";
            view["Group"] = new JsonObject { ["Id"] = manager.Str("GroupId") };
            view["JoinUpUrl"] = CommunityServicesRoutes.InvitationLink(store, manager.Str("CommunityId"), manager.Str("Id"), "GroupPlay");
            view["GPVenue"] = manager["Venue"]?.DeepClone();
            view["SelectedDate"] = ActivityData.Iso(date);
            view["SessionSelectedDate"] = ActivityData.Iso(date);
            view["CurrentGroupPlay"] = ActivityData.Iso(date);
            view["PreviousGroupPlay"] = previous == default ? null : ActivityData.Iso(previous);
            view["NextGroupPlay"] = next == default ? null : ActivityData.Iso(next);
            view["NextSessionDate"] = next == default ? null : next.ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
            view["NextSessionTime"] = next == default ? null : next.ToString("HH:mm", CultureInfo.InvariantCulture);
            view["GPDateForApp"] = date.ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture);
            view["GPRepeatSchedule"] = manager.Int("RepeatDays") == 7 ? "Weekly" : manager.Int("RepeatDays") > 0 ? "Every " + manager.Int("RepeatDays") + " days" : "Once";
            view["IsAdminOrOrganiser"] = organiser;
            view["IsUserOrganiser"] = organiser;
            view["CanEditStatus"] = organiser;
            view["CanSignupTeam"] = manager.Str("GpType") == "Team";
            view["Bookable"] = date >= DateTime.Now;
            view["BookingWindowCompareVal"] = BookingWindow(manager, date);
            view["AutoAvailable"] = manager.Bool("AutoAvailable");
            view["AlreadyGroupMember"] = memberId != null && ActivityData.Contains(ActivityData.List(manager, "JoinedMembers"), memberId);
            view["IsAlreadyMember"] = memberId != null;
            view["EnableParticipantNotifySafe"] = true;
            view["MaxSpaces"] = max;
            view["RemainingSport"] = max == 0 ? 0 : Math.Max(max - attending, 0);
            view["RemainingSportString"] = max == 0 ? string.Empty : Math.Max(max - attending, 0) + " spaces remaining";
            view["PlacesFullString"] = max > 0 && attending >= max ? "All places are taken" : string.Empty;
            view["AttendingCountString"] = attending + " attending";
            view["Distance"] = null;
            view["BookingUrl"] = manager.Str("BookingUrl");
            view["ChatPosts"] = ActivityData.List(session, "Chats").DeepClone();
            view["MembershipProductList"] = MembershipRoutes.Products(store, ActivityData.List(manager, "RequiredMembershipIds").Select(v => v.GetValue<string>()));
            view["MemberList"] = MemberItems(store, manager.Str("CommunityId"));
            view["Settings"] = manager["Settings"]?.DeepClone() ?? new JsonObject();
            view["GroupPlayInput"] = SessionInput(store, manager, date, session, member);
            view["InstanceDetailsForApp"] = new JsonArray();
            view["TeamLinkedDataInputFields"] = manager["TeamFields"]?.DeepClone() ?? new JsonArray();
            view["Errors"] = new JsonArray();
            return view;
        }

        /// <summary>
        /// The per-session part of the signup page for the chosen date.
        /// </summary>
        static JsonNode GetGroupPlayDetailsForDate(RouteRequest request)
        {
            var input = request.Input("GetGroupPlayDetailsForDateModel");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            if (manager == null)
            {
                return null;
            }
            var date = SessionDate(manager, ActivityData.Date(input.Str("SelectedDateForApp")));
            var member = Communities.MemberRecord(store, input.Str("Username"), manager.Str("CommunityId"));
            var session = Session(store, manager, date, false);
            var players = Players(store, manager, session);
            var groupPlay = SessionInput(store, manager, date, session, member);
            var next = Dates(manager).FirstOrDefault(x => x > date);
            var result = new JsonObject
            {
                ["Id"] = session.Str("Id"),
                ["groupPlayId"] = manager.Str("Id"),
                ["Name"] = manager.Str("Name"),
                ["Description"] = manager.Str("Description"),
                ["GPDateForApp"] = date.ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture),
                ["Location"] = manager["Venue"]?.Str("Location"),
                ["Venue"] = manager["Venue"]?.DeepClone(),
                ["Url"] = manager.Str("Url"),
                ["BookingUrl"] = manager.Str("BookingUrl"),
                ["GroupId"] = manager.Str("GroupId"),
                ["Deadline"] = groupPlay.Str("Deadline"),
                ["BookingWindowCompareVal"] = BookingWindow(manager, date),
                ["StateSafe"] = manager.Bool("IsCancelled") ? "Cancelled" : "Active",
                ["nextSessionDate"] = next == default ? null : next.ToString("dd MMM yyyy", CultureInfo.InvariantCulture),
                ["nextSessionTime"] = next == default ? null : next.ToString("HH:mm", CultureInfo.InvariantCulture),
                ["InstanceDetails"] = new JsonArray(),
                ["MaxPlayers"] = manager.Int("MaxPlayers"),
                ["CanEditStatus"] = IsOrganiser(manager, member),
                ["EnablePayGate"] = groupPlay.Bool("EnablePayGate"),
                ["Amount"] = manager.Num("Amount"),
                ["LowestEligiblePrice"] = groupPlay["LowestEligiblePrice"]?.DeepClone(),
                ["TieredPricingList"] = groupPlay["TieredPricingList"]?.DeepClone(),
                ["EnableOfflinePayments"] = manager.Bool("EnableOfflinePayments"),
                ["PaymentRecipient"] = groupPlay.Str("PaymentRecipient"),
                ["PaymentRecipientId"] = groupPlay.Str("PaymentRecipientId"),
                ["StripePublishableKey"] = groupPlay.Str("StripePublishableKey"),
                ["MemberBalanceForMerchant"] = groupPlay.Num("MemberBalanceForMerchant"),
                ["chatPosts"] = ActivityData.List(session, "Chats").DeepClone()
            };
            foreach (var key in new[] { "MembersWithProfilePic", "AllPlayersWithProfilePic", "TeamPlayersWithProfilePic", "AvailablePlayersWithProfilePic", "ReservedPlayersWithProfilePic", "NotAvailablePlayersWithProfilePic", "AttendedPlayersWithProfilePic", "NotifyParticipantWithPic" })
            {
                result[key] = players[key].DeepClone();
                if (key != "MembersWithProfilePic" && key != "AllPlayersWithProfilePic")
                {
                    result[key + "Count"] = players[key].AsArray().Count;
                }
            }
            result["AllPlayersWithState"] = players["AllPlayersWithState"].DeepClone();
            result["allPlayers"] = KeyValues(players["AllPlayersWithProfilePic"]);
            result["teamPlayers"] = KeyValues(players["TeamPlayersWithProfilePic"]);
            result["availablePlayers"] = KeyValues(players["AvailablePlayersWithProfilePic"]);
            result["reservedPlayers"] = KeyValues(players["ReservedPlayersWithProfilePic"]);
            result["notAvailablePlayers"] = KeyValues(players["NotAvailablePlayersWithProfilePic"]);
            result["attendedPlayers"] = KeyValues(players["AttendedPlayersWithProfilePic"]);
            return result;
        }

        /// <summary>
        /// The chat's form of a player list: id as Key, name as Value.
        /// </summary>
        static JsonArray KeyValues(JsonNode players)
        {
            return new JsonArray(players.AsArray().Select(p => (JsonNode)new JsonObject { ["Key"] = p["Id"]?.DeepClone(), ["Value"] = p["Name"]?.DeepClone() }).ToArray());
        }

        /// <summary>
        /// The players of a session by status.
        /// </summary>
        static JsonNode GetSignupMembers(RouteRequest request)
        {
            var input = request.Input("GetSignupMemberStatusDetailsInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            if (manager == null)
            {
                return null;
            }
            var date = SessionDate(manager, ActivityData.Date(input.Str("SelectedDate")));
            var view = Players(store, manager, Session(store, manager, date, false));
            view["Errors"] = new JsonArray();
            return view;
        }

        /// <summary>
        /// The player lists of a session with their counts, in the shape of the signup page's view.
        /// "Team" players are those who signed up a team; members are everyone in the community.
        /// </summary>
        static JsonObject Players(Store store, JsonObject manager, JsonObject session)
        {
            var view = new JsonObject();
            void Put(string key, IEnumerable<string> ids, bool count = true)
            {
                var pics = ActivityData.Pics(store, ids);
                view[key] = pics;
                if (count)
                {
                    view[key + "Count"] = pics.Count;
                }
            }
            var available = Players(session, "AvailablePlayers");
            var captains = ActivityData.List(session, "Teams").Select(t => t.Str("SignedUpBy")).Where(id => id != null).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var all = available.Concat(Players(session, "ReservedPlayers")).Concat(Players(session, "NotAvailablePlayers"))
                .Concat(Players(session, "AttendedPlayers")).Concat(Players(session, "PassedPlayers")).Concat(captains)
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            Put("AvailablePlayersWithProfilePic", available);
            Put("ReservedPlayersWithProfilePic", Players(session, "ReservedPlayers"));
            Put("NotAvailablePlayersWithProfilePic", Players(session, "NotAvailablePlayers"));
            Put("AttendedPlayersWithProfilePic", Players(session, "AttendedPlayers"));
            Put("PassedPlayersWithProfilePic", Players(session, "PassedPlayers"));
            Put("TeamPlayersWithProfilePic", captains);
            Put("NotifyParticipantWithPic", Players(session, "NotifyMe"));
            Put("AllPlayersWithProfilePic", all, false);
            // The chat reads each player's state here (the app knows Active only; others are left out).
            view["AllPlayersWithState"] = new JsonArray(all.Where(id => ActivityData.Member(store, id) is JsonObject mb && Communities.IsActive(mb))
                .Select(id => (JsonNode)new JsonObject { ["Id"] = id, ["Name"] = ActivityData.Name(store, id), ["State"] = "Active" }).ToArray());
            Put("MembersWithProfilePic", store.Where("Members", mb => Communities.Same(mb.Str("CommunityId"), manager.Str("CommunityId"))).Select(mb => mb.Str("MemberId")), false);
            var pairs = new JsonArray();
            foreach (var pair in ActivityData.List(session, "Pairs"))
            {
                pairs.Add(new JsonObject { ["Id"] = pair.Str("Id"), ["Members"] = KeyValues(ActivityData.Pics(store, pair.Strings("Members"))) });
            }
            view["AvailablePlayersPair"] = pairs;
            return view;
        }

        /// <summary>
        /// The session as the app's GroupPlayInput: times, price and pay-gate for the member, and the
        /// payment recipient with the member's balance there.
        /// </summary>
        static JsonObject SessionInput(Store store, JsonObject manager, DateTime date, JsonObject session, JsonObject member)
        {
            var merchant = store.Find("Merchants", "MerchantId", manager.Str("PaymentRecipientId"));
            var memberId = member?.Str("MemberId");
            double price = memberId == null ? manager.Num("Amount") : Price(store, manager, memberId);
            var tiers = new JsonArray();
            foreach (var tier in ActivityData.List(manager, "TieredPricing"))
            {
                tiers.Add(new JsonObject { ["PriceTag"] = tier.Str("PriceTag"), ["Price"] = tier.Num("Price") });
            }
            var closing = Closing(manager, date);
            return new JsonObject
            {
                ["Id"] = session.Str("Id"),
                ["GroupPlayManagerId"] = manager.Str("Id"),
                ["CurrentMemberId"] = memberId,
                ["Description"] = manager.Str("Description"),
                ["Location"] = manager["Venue"]?.Str("Location"),
                ["GroupPlayDate"] = ActivityData.Iso(date.Date),
                ["GroupPlayTime"] = date.TimeOfDay.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                ["GroupPlayEndTime"] = date.AddMinutes(manager.Int("DurationMinutes")).TimeOfDay.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                ["GroupPlayFinishTime"] = date.AddMinutes(manager.Int("DurationMinutes")).TimeOfDay.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                ["GroupPlayClosingDate"] = ActivityData.Iso(closing.Date),
                ["GroupPlayClosingTime"] = closing.TimeOfDay.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                ["GroupPlayClosingTime_Mobile"] = closing.ToString("HH:mm", CultureInfo.InvariantCulture),
                ["Deadline"] = "Closes " + closing.ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture),
                ["Indefinite"] = manager.Int("RepeatDays") > 0 && manager.Int("Occurrences") == 0,
                ["AutoAvailable"] = manager.Bool("AutoAvailable"),
                ["MaxPlayers"] = manager.Int("MaxPlayers"),
                ["EnablePayGate"] = manager.Bool("EnablePayGate") && price > 0,
                ["IsShowAddChargeButton"] = manager.Bool("EnablePayGate") && price > 0 && merchant != null,
                ["Amount"] = manager.Num("Amount"),
                ["LowestEligiblePrice"] = tiers.Count > 0 ? price : null,
                ["TieredPricingList"] = tiers,
                ["EnableOfflinePayments"] = manager.Bool("EnableOfflinePayments"),
                ["PaymentRecipient"] = merchant?.Str("Name"),
                ["PaymentRecipientId"] = merchant?.Str("MerchantId"),
                ["StripePublishableKey"] = merchant?.Str("StripePublishableKey"),
                ["MemberBalanceForMerchant"] = merchant == null || memberId == null ? 0 : ActivityData.Balance(store, memberId, merchant.Str("MerchantId")),
                ["Url"] = manager.Str("Url"),
                ["UrlDisplayText"] = manager.Str("UrlDisplayText"),
                ["TeamDetails"] = new JsonArray()
            };
        }

        /// <summary>
        /// The team signup form of an activity with the settings and choices of the next row.
        /// </summary>
        static JsonNode GetTeamDetailRow(RouteRequest request)
        {
            var input = request.Input("TeamDetailRow");
            var store = request.Store;
            var manager = Manager(store, input.Str("InnerId"));
            if (manager == null)
            {
                return new JsonObject { ["Errors"] = new JsonArray("This signup could not be found") };
            }
            var member = Communities.MemberRecord(store, input.Str("Username"), manager.Str("CommunityId"));
            if (member == null)
            {
                return new JsonObject { ["Errors"] = new JsonArray("You are not a member of this community") };
            }
            var date = SessionDate(manager, DateTime.Now);
            var view = Detail(store, manager, date, member);
            view["Index"] = input.Int("Index");
            view["AllMembers"] = MemberItems(store, manager.Str("CommunityId"));
            view["ExistingTeams"] = new JsonArray();
            view["Categories"] = manager["TeamCategories"]?.DeepClone() ?? new JsonArray();
            view["TeamTypes"] = manager["TeamTypes"]?.DeepClone() ?? new JsonArray();
            view["CompetitionManagementSettings"] = new JsonObject
            {
                ["UseTeamCategories"] = ActivityData.List(manager, "TeamCategories").Count > 0,
                ["UseTeamTypes"] = ActivityData.List(manager, "TeamTypes").Count > 0
            };
            return view;
        }

        #endregion

        #region Eligibility and price

        /// <summary>
        /// What the member must still give before signing up: the activity's eligibility fields the
        /// member has no value for (null when there are none), and whether the member is active.
        /// </summary>
        static JsonNode CheckEligibility(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var member = ActivityData.Member(store, input.Str("MemberId")) ?? Communities.MemberRecord(store, input.Str("Username"), input.Str("Id"));
            if (member == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var manager = Manager(store, input.Str("InnerId"));
            var missing = manager == null ? new List<JsonObject>() : MissingFields(store, manager, member);
            var result = new JsonObject
            {
                ["MemberId"] = member.Str("MemberId"),
                ["CommunityId"] = member.Str("CommunityId"),
                ["isActiveMember"] = !member.Bool("IsInactive"),
                ["UserNotActive"] = member.Bool("IsInactive"),
                ["IsLinkeDataAvailable"] = missing.Count > 0,
                ["Errors"] = new JsonArray()
            };
            if (missing.Count > 0)
            {
                var fields = new JsonArray();
                foreach (var field in missing)
                {
                    fields.Add(field.DeepClone());
                }
                result["UserDataToDisplayForMobile"] = fields;
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// The activity's required eligibility fields without a value among those the member's user
        /// has given (a member without an account: those the administrator gave).
        /// </summary>
        static List<JsonObject> MissingFields(Store store, JsonObject manager, JsonObject member)
        {
            var data = UserServicesRoutes.GivenValues(store, member.Str("UserName"), manager.Str("CommunityId")) ?? member["LinkedData"] as JsonObject;
            return ActivityData.List(manager, "EligibilityFields").OfType<JsonObject>()
                .Where(f => f.Bool("IsRequired") && string.IsNullOrEmpty(data?.Str(f.Str("FieldName"))))
                .ToList();
        }

        /// <summary>
        /// A would-be partner (by id, else by email or name; a new one by name and email) and
        /// whether they are signed up or already in a pair for the next session.
        /// </summary>
        static JsonNode CheckIsPartnerSignedup(RouteRequest request)
        {
            var input = request.Input("CheckIsMemberSignedUpInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("ActivityId"));
            if (manager == null)
            {
                return new JsonObject { ["Status"] = "error", ["Error"] = "This signup could not be found" };
            }
            var partner = ActivityData.Member(store, input.Str("MemberId"))
                ?? store.Where("Members", mb => Communities.Same(mb.Str("CommunityId"), manager.Str("CommunityId"))
                    && ((!string.IsNullOrEmpty(input.Str("MemberEmail")) && Store.Same(mb.Str("UserName"), input.Str("MemberEmail")))
                        || (string.IsNullOrEmpty(input.Str("MemberEmail")) && Store.Same(mb.Str("Name"), input.Str("MemberName"))))).FirstOrDefault();
            if (partner == null && !string.IsNullOrEmpty(input.Str("MemberEmail")) && !string.IsNullOrWhiteSpace(input.Str("MemberName")))
            {
                // A new partner, given by name and email, joins the community as a member.
                partner = store.Insert("Members", new JsonObject
                {
                    ["MemberId"] = Communities.NewId(store, "members"),
                    ["UserName"] = input.Str("MemberEmail"),
                    ["Name"] = input.Str("MemberName").Trim(),
                    ["EmailAddress"] = input.Str("MemberEmail"),
                    ["CommunityId"] = manager.Str("CommunityId")
                });
            }
            if (partner == null || !Communities.Same(partner.Str("CommunityId"), manager.Str("CommunityId")))
            {
                return new JsonObject { ["Status"] = "error", ["Error"] = "No member of this community matches the partner's details" };
            }
            var session = Session(store, manager, SessionDate(manager, DateTime.Now), false);
            var id = partner.Str("MemberId");
            bool paired = ActivityData.List(session, "Pairs").Any(p => p.Strings("Members").Any(x => Store.Same(x, id)));
            return new JsonObject
            {
                ["Status"] = "Success",
                ["MemberId"] = id,
                ["Username"] = partner.Str("UserName"),
                ["Membername"] = partner.Str("Name"),
                ["IsMemberSignedUp"] = StatusOf(session, id) == "AvailablePlayers",
                ["IsMemberPaired"] = paired,
                ["Error"] = paired ? partner.Str("Name") + " is already paired with another member" : null
            };
        }

        /// <summary>
        /// What the member and partner pay together; whoever is signed up already pays nothing.
        /// </summary>
        static JsonNode GetLowestSignupPrice(RouteRequest request)
        {
            var input = request.Input("GetLowestSignupPriceInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("ActivityId"));
            if (manager == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            double total = 0;
            if (!input.Bool("IsMemberSignedup") && !string.IsNullOrEmpty(input.Str("MembersId")))
            {
                total += Price(store, manager, input.Str("MembersId"));
            }
            if (!input.Bool("IsPartnerSignedup") && !string.IsNullOrEmpty(input.Str("PartnerId")))
            {
                total += Price(store, manager, input.Str("PartnerId"));
            }
            return new JsonObject { ["Result"] = ActivityData.Money(total) };
        }

        /// <summary>
        /// The member's price for the activity: the lowest tier whose membership they hold, else the
        /// activity's amount.
        /// </summary>
        static double Price(Store store, JsonObject manager, string memberId)
        {
            double price = manager.Num("Amount");
            foreach (var tier in ActivityData.List(manager, "TieredPricing"))
            {
                var product = tier.Str("MembershipProductId");
                if ((product == null || MembershipRoutes.Holds(store, memberId, product)) && tier.Num("Price") < price)
                {
                    price = tier.Num("Price");
                }
            }
            return price;
        }

        #endregion

        #region Signing up

        /// <summary>
        /// Moves players between the session's lists (ActionType), signing them up, taking them off,
        /// marking attendance; a member signing themself up pays from their balance when the session
        /// is paid.
        /// </summary>
        static JsonNode UpdateGroupPlayPlayerAvailable(RouteRequest request)
        {
            return new JsonObject { ["Result"] = Move(request.Store, request.Input("MovePlayer"), false) };
        }

        static string Move(Store store, JsonObject input, bool paid)
        {
            var found = SessionOf(store, input.Str("GroupPlayId"), input.Str("GroupPlayManagerId"), input.Str("GroupPlayDateTime"));
            if (found == null)
            {
                return "This session could not be found";
            }
            var (manager, date) = found.Value;
            var actor = Communities.MemberRecord(store, input.Str("Username"), manager.Str("CommunityId"));
            if (actor == null)
            {
                return "You are not a member of this community";
            }
            bool organiser = IsOrganiser(manager, actor);
            var action = input.Str("ActionType");
            var pair = input["DoublesPair"] as JsonObject;
            var players = (action == "RemoveFromPassed" ? input.Strings("PassedPlayers")
                : action == "MoveToPassedFromAttended" ? input.Strings("AttendedPlayers")
                : pair != null && action == "MakeAvailable" ? pair.Strings("Members")
                : input.Strings("AvailablePlayers")).Where(id => !string.IsNullOrEmpty(id)).ToList();
            if (players.Count == 0)
            {
                return "Select a member";
            }
            if (!organiser && players.Any(id => !Store.Same(id, actor.Str("MemberId"))) && pair == null)
            {
                return "Only the organiser can change other members";
            }
            if (!organiser && DateTime.Now > Closing(manager, date))
            {
                return "Signup for this session has closed";
            }
            if (players.Any(id => !Communities.Same(ActivityData.Member(store, id)?.Str("CommunityId"), manager.Str("CommunityId"))))
            {
                return "Member not found";
            }
            var session = Session(store, manager, date, true);
            bool joining = action == "MakeAvailable" || action == "MakeAvailableFromUnavailable";
            if (joining && !organiser)
            {
                foreach (var id in players.Where(id => StatusOf(session, id) != "AvailablePlayers"))
                {
                    var refusal = Eligible(store, manager, ActivityData.Member(store, id));
                    if (refusal != null)
                    {
                        return refusal;
                    }
                }
                if (!paid)
                {
                    var refusal = PayFromBalance(store, manager, players.Where(id => StatusOf(session, id) != "AvailablePlayers").ToList(), input["PaymentDetails"] as JsonObject, session.Str("Id"));
                    if (refusal != null)
                    {
                        return refusal;
                    }
                }
            }
            int max = manager.Int("MaxPlayers");
            foreach (var id in players)
            {
                switch (action)
                {
                    case "MakeAvailable":
                    case "MakeAvailableFromUnavailable":
                    case "MakeAvailableFromAttended":
                        bool full = max > 0 && Players(session, "AvailablePlayers").Count >= max && StatusOf(session, id) != "AvailablePlayers";
                        SetStatus(session, id, full ? "ReservedPlayers" : "AvailablePlayers");
                        break;
                    case "MakeUnavailable":
                        SetStatus(session, id, "NotAvailablePlayers");
                        break;
                    case "MoveToAttended":
                    case "MovePendingToAttended":
                        SetStatus(session, id, "AttendedPlayers");
                        break;
                    case "MoveToPassed":
                    case "MoveToPassedFromAttended":
                        SetStatus(session, id, "PassedPlayers");
                        break;
                    case "RemoveFromPassed":
                        SetStatus(session, id, "AttendedPlayers");
                        break;
                    default:
                        if (!action.StartsWith("Remove", StringComparison.Ordinal))
                        {
                            return "Unknown action: " + action;
                        }
                        bool wasSignedUp = StatusOf(session, id) == "AvailablePlayers";
                        SetStatus(session, id, null);
                        RemoveFromPairs(session, id);
                        if (wasSignedUp && input.Bool("MakeRefundOnRemove"))
                        {
                            Refund(store, manager, session, id);
                        }
                        PromoteReserve(session, max);
                        break;
                }
            }
            if ((pair != null || manager.Str("GpType") == "Pairs") && joining)
            {
                var pairs = ActivityData.List(session, "Pairs");
                var slotId = string.IsNullOrEmpty(pair?.Str("Id")) ? store.NewId("slot") : pair.Str("Id");
                var slot = pairs.OfType<JsonObject>().FirstOrDefault(p => Store.Same(p.Str("Id"), slotId));
                if (slot == null)
                {
                    slot = new JsonObject { ["Id"] = slotId, ["Members"] = new JsonArray() };
                    pairs.Add(slot);
                }
                foreach (var id in players.Where(id => !ActivityData.Contains(slot["Members"].AsArray(), id)))
                {
                    slot["Members"].AsArray().Add(id);
                }
            }
            return "Success";
        }

        /// <summary>
        /// The activity's memberships and eligibility fields: null when the member may sign up, else
        /// the reason.
        /// </summary>
        static string Eligible(Store store, JsonObject manager, JsonObject member)
        {
            if (member.Bool("IsInactive"))
            {
                return member.Str("Name") + " is not yet active in this community";
            }
            var required = ActivityData.List(manager, "RequiredMembershipIds").Select(v => v.GetValue<string>()).ToList();
            if (required.Count > 0 && !required.Any(product => MembershipRoutes.Holds(store, member.Str("MemberId"), product)))
            {
                return member.Str("Name") + " needs a membership to sign up for this session";
            }
            if (MissingFields(store, manager, member).Count > 0)
            {
                return member.Str("Name") + " has not yet given the details this signup asks for";
            }
            return null;
        }

        /// <summary>
        /// The organiser's "Add new" attendees of a session (Flag "AddMember"), each the move puts on
        /// its player list (not in reserve) charged their price when PayFromBalance, or those taken
        /// off it ("RemoveMember"): the answer, null when GroupPlayId names no session.
        /// </summary>
        internal static string ChangeAttendees(Store store, JsonObject input)
        {
            var found = SessionOf(store, input.Str("GroupPlayId"), input.Str("ActivityId"), null);
            if (found == null)
            {
                return null;
            }
            var (manager, date) = found.Value;
            var session = Session(store, manager, date, false);
            bool adding = input.Str("Flag") == "AddMember";
            var charged = input.Strings("MembersId").Where(id => adding && input.Bool("PayFromBalance") && StatusOf(session, id) != "AvailablePlayers").ToList();
            var move = new JsonObject
            {
                ["GroupPlayId"] = session.Str("Id"),
                ["GroupPlayManagerId"] = manager.Str("Id"),
                ["Username"] = input.Str("Username"),
                ["ActionType"] = adding ? "MakeAvailable" : input.Str("Flag"),
                ["AvailablePlayers"] = ActivityData.Array(input.Strings("MembersId"))
            };
            var result = Move(store, move, false);
            charged = charged.Where(id => StatusOf(Session(store, manager, date, false), id) == "AvailablePlayers").ToList();
            var merchant = store.Find("Merchants", "MerchantId", manager.Str("PaymentRecipientId"));
            foreach (var id in charged.Where(id => result == "Success" && manager.Bool("EnablePayGate") && merchant != null && Price(store, manager, id) > 0))
            {
                ActivityData.AddPayment(store, id, merchant, "Payment", Price(store, manager, id), "Added by the organiser", manager.Str("Name"), session.Str("Id"));
            }
            return result;
        }

        /// <summary>
        /// Charges the members' prices to their balance with the payment recipient, for the session
        /// named (none for a course): null when done or when the session is free, else the reason.
        /// </summary>
        static string PayFromBalance(Store store, JsonObject manager, List<string> memberIds, JsonObject payment, string sessionId)
        {
            var merchant = store.Find("Merchants", "MerchantId", manager.Str("PaymentRecipientId"));
            double total = memberIds.Sum(id => Price(store, manager, id));
            if (!manager.Bool("EnablePayGate") || total <= 0)
            {
                return null;
            }
            if (merchant == null)
            {
                return "Merchant is not set";
            }
            if (payment == null)
            {
                return "Payment is required to sign up for this session";
            }
            var payer = memberIds[0];
            if (ActivityData.Balance(store, payer, merchant.Str("MerchantId")) < total)
            {
                return "Your balance does not cover this session; please pay first";
            }
            ActivityData.AddPayment(store, payer, merchant, "Payment", total, payment.Str("Comments"), manager.Str("Name"), sessionId);
            return null;
        }

        /// <summary>
        /// Gives back a member's place: what they were charged for the session (its charges name it)
        /// and not yet refunded, up to one place's price.
        /// </summary>
        static void Refund(Store store, JsonObject manager, JsonObject session, string memberId)
        {
            var merchant = store.Find("Merchants", "MerchantId", manager.Str("PaymentRecipientId"));
            double Sum(string type) => store.Where("PaymentLogs", l => l.Str("Type") == type && !l.Bool("IsCancelled") && Store.Same(l.Str("MemberId"), memberId)
                && Store.Same(l.Str("MerchantId"), merchant?.Str("MerchantId")) && Store.Same(l.Str("GroupPlayId"), session.Str("Id"))).Sum(l => l.Num("Amount"));
            double price = Math.Min(Price(store, manager, memberId), Sum("Payment") - Sum("TopUp"));
            if (manager.Bool("EnablePayGate") && merchant != null && price > 0)
            {
                ActivityData.AddPayment(store, memberId, merchant, "TopUp", price, "Refund", manager.Str("Name"), session.Str("Id"));
            }
        }

        /// <summary>
        /// Takes a member out of a pairs slot (the named one, else any) and off the session.
        /// </summary>
        static JsonNode RemoveMemberFromSlot(RouteRequest request)
        {
            var input = request.Input("RemoveMemberFromSlotInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupId"));
            if (manager == null)
            {
                return new JsonObject { ["Result"] = "This signup could not be found" };
            }
            var memberId = input.Str("MemberId");
            foreach (var session in store.Where("GroupPlays", s => Store.Same(s.Str("GroupPlayManagerId"), manager.Str("Id")) && (ActivityData.Date(s.Str("DateAndTime")) ?? DateTime.MinValue) >= DateTime.Now))
            {
                var slots = ActivityData.List(session, "Pairs").OfType<JsonObject>()
                    .Where(p => (string.IsNullOrEmpty(input.Str("SlotId")) || Store.Same(p.Str("Id"), input.Str("SlotId"))) && p.Strings("Members").Any(x => Store.Same(x, memberId)))
                    .ToList();
                if (slots.Count > 0)
                {
                    foreach (var slot in slots)
                    {
                        ActivityData.Remove(slot["Members"].AsArray(), memberId);
                    }
                    SetStatus(session, memberId, null);
                    PromoteReserve(session, manager.Int("MaxPlayers"));
                    return new JsonObject { ["Result"] = ActivityData.Name(store, memberId) + " has been removed from the slot" };
                }
            }
            return new JsonObject { ["Result"] = "The member is not in a slot of this signup" };
        }

        /// <summary>
        /// Tells the members waiting for a place (reserve list and notify-me) of the next session that
        /// places are free.
        /// </summary>
        static JsonNode SendNotifyMeNotification(RouteRequest request)
        {
            var input = request.Input("SessionNotifyMeInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("SessionId"));
            if (manager == null)
            {
                return new JsonObject { ["Result"] = "This signup could not be found" };
            }
            var date = SessionDate(manager, DateTime.Now);
            var session = Session(store, manager, date, false);
            int max = manager.Int("MaxPlayers");
            if (max > 0 && Players(session, "AvailablePlayers").Count >= max)
            {
                return new JsonObject { ["Result"] = "The session is full; there is no place to offer" };
            }
            var waiting = Players(session, "NotifyMe").Concat(Players(session, "ReservedPlayers")).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            foreach (var id in waiting)
            {
                store.Insert("Notifications", new JsonObject
                {
                    ["Id"] = store.NewId("notifications"),
                    ["MemberId"] = id,
                    ["Date"] = ActivityData.Iso(DateTime.Now),
                    ["Text"] = "A place is free in " + manager.Str("Name") + " on " + date.ToString("dd MMM yyyy, HH:mm", CultureInfo.InvariantCulture),
                    ["ActivityId"] = manager.Str("Id")
                });
            }
            return new JsonObject { ["Result"] = waiting.Count == 0 ? "No members are waiting for a place" : waiting.Count + " member(s) notified" };
        }

        /// <summary>
        /// Signs up the teams of the form for the session, their entrant among its signed-up
        /// players; 0 when done, 1 when refused.
        /// </summary>
        static JsonNode TeamSignup(RouteRequest request)
        {
            var input = request.Input("DisplayGroupPlayManagerView");
            var refusal = SignUpTeams(request.Store, input?["GroupPlayInput"] as JsonObject, input.Str("Username"), false);
            return new JsonObject { ["Result"] = refusal == null ? 0 : 1 };
        }

        static string SignUpTeams(Store store, JsonObject groupPlay, string userName, bool paid)
        {
            var found = SessionOf(store, groupPlay.Str("Id"), groupPlay.Str("GroupPlayManagerId"), null);
            if (found == null)
            {
                return "This session could not be found";
            }
            var (manager, date) = found.Value;
            var member = Communities.MemberRecord(store, userName, manager.Str("CommunityId"));
            var teams = (groupPlay["TeamDetails"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();
            if (member == null)
            {
                return "You are not a member of this community";
            }
            if (teams.Count == 0 || teams.Any(t => string.IsNullOrWhiteSpace(TeamName(manager, t)) && string.IsNullOrEmpty(t.Str("ExistingTeamId"))))
            {
                return "Every team needs a name";
            }
            if (!IsOrganiser(manager, member) && DateTime.Now > Closing(manager, date))
            {
                return "Signup for this session has closed";
            }
            var ineligible = IsOrganiser(manager, member) ? null : Eligible(store, manager, member);
            if (ineligible != null)
            {
                return ineligible;
            }
            if (!paid && !IsOrganiser(manager, member))
            {
                var ids = Enumerable.Repeat(member.Str("MemberId"), teams.Count).ToList();
                var refusal = PayFromBalance(store, manager, ids, new JsonObject(), SessionId(manager, date));
                if (refusal != null)
                {
                    return refusal;
                }
            }
            var session = Session(store, manager, date, true);
            foreach (var team in teams)
            {
                var record = team.DeepClone().AsObject();
                record["Id"] = store.NewId("signupteams");
                record["Name"] = TeamName(manager, team);
                record["SignedUpBy"] = member.Str("MemberId");
                ActivityData.List(session, "Teams").Add(record);
            }
            SetStatus(session, member.Str("MemberId"), "AvailablePlayers");
            return null;
        }

        /// <summary>
        /// A team's name as typed, else made of its category and type (the auto-generated naming).
        /// </summary>
        static string TeamName(JsonObject manager, JsonObject team)
        {
            var name = string.IsNullOrWhiteSpace(team.Str("Name")) ? team.Str("ResultantName") : team.Str("Name");
            if (!string.IsNullOrWhiteSpace(name))
            {
                return name;
            }
            string Text(string list, string value) => ActivityData.List(manager, list).OfType<JsonObject>().FirstOrDefault(x => x.Str("Value") == value)?.Str("Text");
            return string.Join(" ", new[] { Text("TeamCategories", team.Str("CategoryId")), Text("TeamTypes", team.Str("TeamTypeId")) }.Where(x => !string.IsNullOrEmpty(x)));
        }

        /// <summary>
        /// A signup's payment: by card (declined: no card service here) or offline when the activity
        /// allows it, recorded as a charge with the recipient, then the signup it pays for.
        /// </summary>
        static JsonNode GroupPlayHandlePaygate(RouteRequest request)
        {
            var input = request.Input("HandlePayGateForGroupPlayInput");
            var store = request.Store;
            var payGate = input?["PayGateInput"] as JsonObject;
            var manager = Manager(store, payGate.Str("InnerId") ?? input?["MovePlayersInput"]?.Str("GroupPlayManagerId") ?? input?["GroupPlayInput"]?.Str("GroupPlayManagerId"));
            if (manager == null)
            {
                return new JsonObject { ["Result"] = "This signup could not be found" };
            }
            if (!string.IsNullOrEmpty(payGate.Str("StripeToken")))
            {
                return new JsonObject { ["Result"] = ActivityData.CardDeclined };
            }
            if (!payGate.Bool("PaidOffline"))
            {
                return new JsonObject { ["Result"] = "Payment details are missing" };
            }
            if (!manager.Bool("EnableOfflinePayments"))
            {
                return new JsonObject { ["Result"] = "This signup cannot be paid offline" };
            }
            var member = Communities.MemberRecord(store, payGate.Str("Username"), manager.Str("CommunityId"));
            var merchant = store.Find("Merchants", "MerchantId", manager.Str("PaymentRecipientId"));
            if (member == null || merchant == null)
            {
                return new JsonObject { ["Result"] = member == null ? "You are not a member of this community" : "Merchant is not set" };
            }
            string result = payGate.Str("NextMethod") == "TeamSignUp"
                ? SignUpTeams(store, input["GroupPlayInput"] as JsonObject, payGate.Str("Username"), true) ?? "Success"
                : Move(store, input["MovePlayersInput"] as JsonObject, true);
            if (result == "Success")
            {
                var moved = input["MovePlayersInput"] as JsonObject;
                var place = payGate.Str("NextMethod") == "TeamSignUp" ? SessionOf(store, input["GroupPlayInput"].Str("Id"), input["GroupPlayInput"].Str("GroupPlayManagerId"), null)
                    : SessionOf(store, moved.Str("GroupPlayId"), moved.Str("GroupPlayManagerId"), moved.Str("GroupPlayDateTime"));
                var log = ActivityData.AddPayment(store, member.Str("MemberId"), merchant, "Payment", payGate.Num("Amount"), payGate.Str("Comments"), manager.Str("Name"), SessionId(manager, place.Value.date));
                log["IsOutstanding"] = true;
            }
            return new JsonObject { ["Result"] = result };
        }

        /// <summary>
        /// Joins a course (all its sessions), paid from the member's balance; a card is declined.
        /// </summary>
        static JsonNode JoinGroupPlayManager(RouteRequest request)
        {
            var input = request.Input("JoinInput");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            var member = manager == null ? null : Communities.MemberRecord(store, input.Str("UserName"), manager.Str("CommunityId"));
            if (manager == null || member == null)
            {
                return new JsonObject { ["Result"] = manager == null ? "This course could not be found" : "You are not a member of this community" };
            }
            var joined = ActivityData.List(manager, "JoinedMembers");
            if (ActivityData.Contains(joined, member.Str("MemberId")))
            {
                return new JsonObject { ["Result"] = "You have already joined this course" };
            }
            var payment = input["PaymentDetails"] as JsonObject;
            if (!string.IsNullOrEmpty(payment?.Str("StripeToken")))
            {
                return new JsonObject { ["Result"] = ActivityData.CardDeclined };
            }
            var refusal = Eligible(store, manager, member) ?? PayFromBalance(store, manager, new List<string> { member.Str("MemberId") }, payment, null);
            if (refusal != null)
            {
                return new JsonObject { ["Result"] = refusal };
            }
            joined.Add(member.Str("MemberId"));
            foreach (var date in Dates(manager).Where(d => d >= DateTime.Now))
            {
                SetStatus(Session(store, manager, date, true), member.Str("MemberId"), "AvailablePlayers");
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The organiser charges the chosen players of a session through the recipient merchant.
        /// </summary>
        static JsonNode RequestPayment(RouteRequest request)
        {
            var input = request.Input("RequestPaymentDetail");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            var merchant = store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            string refusal = manager == null ? "This signup could not be found"
                : merchant == null ? "Merchant is not set"
                : !IsOrganiser(manager, Communities.MemberRecord(store, input.Str("CurrentUser"), manager.Str("CommunityId"))) && !Store.Same(merchant.Str("UserName"), input.Str("CurrentUser")) ? "Only the organiser can request payments"
                : input.Num("RequestAmount") <= 0 ? "Enter an amount" : null;
            if (refusal != null)
            {
                return new JsonObject { ["Result"] = refusal };
            }
            foreach (var id in input.Strings("nameList"))
            {
                var log = ActivityData.AddPayment(store, id, merchant, "Payment", input.Num("RequestAmount"), input.Str("RequestComment"), input.Str("GroupPlayManagerName"));
                log["IsOutstanding"] = true;
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The organiser refunds the chosen players of a session through the merchant.
        /// </summary>
        static JsonNode RefundPayment(RouteRequest request)
        {
            var input = request.Input("RefundPaymentDetail");
            var store = request.Store;
            var manager = Manager(store, input.Str("GroupPlayManagerId"));
            var merchant = store.Find("Merchants", "MerchantId", input.Str("MerchantId"));
            string refusal = manager == null ? "This signup could not be found"
                : merchant == null ? "Merchant is not set"
                : input.Num("RefundAmount") <= 0 ? "Enter an amount" : null;
            if (refusal != null)
            {
                return new JsonObject { ["Result"] = refusal };
            }
            foreach (var id in input.Strings("TeamMembers"))
            {
                ActivityData.AddPayment(store, id, merchant, "TopUp", input.Num("RefundAmount"), input.Str("RefundComment"), input.Str("GroupPlayManagerName"), input.Str("FixtureId"));
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        #endregion

        #region Chat

        /// <summary>
        /// A new chat post on the session, to the members of the chosen list.
        /// </summary>
        static JsonNode PostChat(RouteRequest request)
        {
            var input = request.Input("GroupPlayChatPostDetail");
            var store = request.Store;
            var found = SessionOf(store, input.Str("GroupPlayId"), input.Str("GroupPlayManagerId"), input.Str("SelectedDate"));
            if (found == null)
            {
                return new JsonObject { ["Result"] = "This session could not be found" };
            }
            var member = Communities.MemberRecord(store, input.Str("UserName"), found.Value.manager.Str("CommunityId"));
            if (member == null || string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return new JsonObject { ["Result"] = member == null ? "You are not a member of this community" : "Write a message first" };
            }
            var session = Session(store, found.Value.manager, found.Value.date, true);
            ActivityData.List(session, "Chats").Add(Chat(store, input, member));
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// A reply to a chat post of the session.
        /// </summary>
        static JsonNode CommentChat(RouteRequest request)
        {
            var input = request.Input("GroupPlayCommentPostDetail");
            var store = request.Store;
            var found = SessionOf(store, input.Str("GroupPlayId"), input.Str("GroupPlayManagerId"), input.Str("SelectedDate"));
            var chat = found == null ? null : ActivityData.List(Session(store, found.Value.manager, found.Value.date, false), "Chats").OfType<JsonObject>().FirstOrDefault(c => Store.Same(c.Str("ChatId"), input.Str("ChatId")));
            if (chat == null)
            {
                return new JsonObject { ["Result"] = "This chat could not be found" };
            }
            var member = Communities.MemberRecord(store, input.Str("UserName"), found.Value.manager.Str("CommunityId"));
            if (member == null || string.IsNullOrWhiteSpace(input.Str("Body")))
            {
                return new JsonObject { ["Result"] = member == null ? "You are not a member of this community" : "Write a message first" };
            }
            ActivityData.List(chat, "Comments").Add(Chat(store, input, member));
            return new JsonObject { ["Result"] = "Success" };
        }

        internal static JsonObject Chat(Store store, JsonObject input, JsonObject member)
        {
            return new JsonObject
            {
                ["ChatId"] = store.NewId("chats"),
                ["DatePosted"] = ActivityData.Iso(DateTime.Now),
                ["Body"] = input.Str("Body"),
                ["ListName"] = input.Str("ListName"),
                ["NameList"] = ActivityData.Array(input.Strings("NameList")),
                ["PostedById"] = member.Str("MemberId"),
                ["PostedByName"] = member.Str("Name")
            };
        }

        #endregion

        #region Activities and sessions

        /// <summary>
        /// The activity of the id, given with or without its "groupplaymanagers/" prefix (a
        /// booking-site link holds the number alone).
        /// </summary>
        static JsonObject Manager(Store store, string id)
        {
            return store.Find("GroupPlayManagers", "Id", id) ?? store.Find("GroupPlayManagers", "Id", "groupplaymanagers/" + id);
        }

        /// <summary>
        /// The community's activities of the list's type: courses, volunteering, or every other
        /// signup but memberships.
        /// </summary>
        static IEnumerable<JsonObject> Managers(Store store, string communityId, string gpType)
        {
            return store.Where("GroupPlayManagers", m => Communities.Same(m.Str("CommunityId"), communityId) && !m.Bool("IsCancelled"))
                .Where(m =>
                {
                    var type = m.Str("GpType") ?? "Normal";
                    return gpType == "Course" || gpType == "Volunteering" ? type == gpType : type != "Course" && type != "Volunteering" && type != "Membership";
                });
        }

        static string Key(JsonObject manager)
        {
            var id = manager.Str("Id");
            return id.Substring(id.IndexOf('/') + 1);
        }

        /// <summary>
        /// The session start times of an activity.
        /// </summary>
        static IEnumerable<DateTime> Dates(JsonObject manager)
        {
            var first = ActivityData.Date(manager.Str("FirstDate"));
            if (first == null)
            {
                yield break;
            }
            int every = manager.Int("RepeatDays");
            int count = every <= 0 ? 1 : manager.Int("Occurrences");
            var until = DateTime.Now.AddYears(1);
            for (int i = 0; count == 0 ? first.Value.AddDays(i * every) <= until : i < count; i++)
            {
                yield return first.Value.AddDays(i * every);
            }
        }

        static DateTime? NextDate(JsonObject manager, DateTime from)
        {
            return Dates(manager).Where(d => d >= from).Select(d => (DateTime?)d).FirstOrDefault();
        }

        /// <summary>
        /// The session on the wanted date (to the minute), else the next one after it, else the last.
        /// </summary>
        static DateTime SessionDate(JsonObject manager, DateTime? wanted)
        {
            var from = wanted ?? DateTime.Now;
            var dates = Dates(manager).ToList();
            var exact = dates.FirstOrDefault(d => Math.Abs((d - from).TotalMinutes) < 1);
            if (exact != default)
            {
                return exact;
            }
            var next = dates.FirstOrDefault(d => d >= from);
            return next != default ? next : dates.LastOrDefault();
        }

        static DateTime Closing(JsonObject manager, DateTime date)
        {
            return date.AddHours(-manager.Int("ClosingHours"));
        }

        /// <summary>
        /// Negative once signup has closed, zero while it is open.
        /// </summary>
        static int BookingWindow(JsonObject manager, DateTime date)
        {
            return DateTime.Now > Closing(manager, date) ? -1 : 0;
        }

        static string SessionId(JsonObject manager, DateTime date)
        {
            return "groupplays/" + Key(manager) + "-" + date.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The stored session of that date; a new one (stored only when create is set) when nobody
        /// has changed it yet.
        /// </summary>
        static JsonObject Session(Store store, JsonObject manager, DateTime date, bool create)
        {
            var id = SessionId(manager, date);
            var session = store.Find("GroupPlays", "Id", id);
            if (session == null)
            {
                session = new JsonObject { ["Id"] = id, ["GroupPlayManagerId"] = manager.Str("Id"), ["DateAndTime"] = ActivityData.Iso(date) };
                if (create)
                {
                    store.Insert("GroupPlays", session);
                }
            }
            return session;
        }

        /// <summary>
        /// The activity and date of a session, by its id, else by the activity and date text.
        /// </summary>
        static (JsonObject manager, DateTime date)? SessionOf(Store store, string sessionId, string managerId, string dateText)
        {
            var stored = sessionId == null ? null : store.Find("GroupPlays", "Id", sessionId);
            if (stored != null)
            {
                var m = Manager(store, stored.Str("GroupPlayManagerId"));
                return m == null ? null : (m, ActivityData.Date(stored.Str("DateAndTime")).Value);
            }
            var manager = Manager(store, managerId);
            if (manager == null && sessionId != null && sessionId.Contains('-'))
            {
                manager = Manager(store, "groupplaymanagers/" + sessionId.Substring(sessionId.IndexOf('/') + 1, sessionId.LastIndexOf('-') - sessionId.IndexOf('/') - 1));
            }
            if (manager == null)
            {
                return null;
            }
            var date = Dates(manager).Where(d => Store.Same(SessionId(manager, d), sessionId)).Select(d => (DateTime?)d).FirstOrDefault()
                ?? ActivityData.Date(dateText);
            return date == null || !Dates(manager).Contains(date.Value) ? null : (manager, date.Value);
        }

        static List<string> Players(JsonObject session, string list)
        {
            return session[list] is JsonArray array ? array.Select(v => v.GetValue<string>()).ToList() : new List<string>();
        }

        static readonly string[] StatusLists = { "AvailablePlayers", "ReservedPlayers", "NotAvailablePlayers", "AttendedPlayers", "PassedPlayers" };

        static string StatusOf(JsonObject session, string memberId)
        {
            return StatusLists.FirstOrDefault(list => Players(session, list).Any(id => Store.Same(id, memberId)));
        }

        /// <summary>
        /// Puts the member on one list of the session (none when list is null).
        /// </summary>
        static void SetStatus(JsonObject session, string memberId, string list)
        {
            foreach (var name in StatusLists)
            {
                ActivityData.Remove(ActivityData.List(session, name), memberId);
            }
            if (list != null)
            {
                ActivityData.List(session, list).Add(memberId);
                if (list == "AvailablePlayers")
                {
                    ActivityData.Remove(ActivityData.List(session, "NotifyMe"), memberId);
                }
            }
        }

        static void RemoveFromPairs(JsonObject session, string memberId)
        {
            foreach (var pair in ActivityData.List(session, "Pairs").OfType<JsonObject>())
            {
                ActivityData.Remove(pair["Members"].AsArray(), memberId);
            }
        }

        /// <summary>
        /// Moves the first members of the reserve list up while the session has room.
        /// </summary>
        static void PromoteReserve(JsonObject session, int max)
        {
            while (Players(session, "ReservedPlayers").Count > 0 && (max == 0 || Players(session, "AvailablePlayers").Count < max))
            {
                SetStatus(session, Players(session, "ReservedPlayers")[0], "AvailablePlayers");
            }
        }

        /// <summary>
        /// Organisers are the activity's OrganiserIds and the community's administrators.
        /// </summary>
        static bool IsOrganiser(JsonObject manager, JsonObject member)
        {
            return member != null && (member.Bool("IsAdministrator") || ActivityData.Contains(ActivityData.List(manager, "OrganiserIds"), member.Str("MemberId")));
        }

        static JsonArray MemberItems(Store store, string communityId)
        {
            var items = new JsonArray();
            foreach (var member in store.Where("Members", mb => Communities.Same(mb.Str("CommunityId"), communityId)))
            {
                items.Add(new JsonObject { ["Text"] = member.Str("Name"), ["Value"] = member.Str("MemberId"), ["Selected"] = false });
            }
            return items;
        }

        /// <summary>
        /// Miles from the user's location (Lat, Lng) to the activity's venue, when both are known.
        /// </summary>
        internal static double? Distance(JsonObject manager, JsonObject location)
        {
            var venue = manager["Venue"];
            if (venue?["Lat"] == null || location?["Lat"] == null || location["Lng"] == null)
            {
                return null;
            }
            double Rad(double deg) => deg * Math.PI / 180;
            double lat1 = Rad(location.Num("Lat")), lat2 = Rad(venue.Num("Lat"));
            double dLat = lat2 - lat1, dLng = Rad(venue.Num("Lng") - location.Num("Lng"));
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 3959 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        #endregion
    }
}
