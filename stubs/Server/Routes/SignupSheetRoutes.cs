// Backend stand-in: the routes of 004's SignupSheetServices (the signup sheets of ladders and tournaments).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Signup sheets (SignupSheets, shown with the ladder or tournament named by ActivityId): up to
    /// MaxParticipants members sit in SignedUp (0: no limit), the rest in Overflow, each entry
    /// { Id (member id), Username, Name, DateSignedUp }. Members sign themselves up or leave while
    /// the sheet is not paused; organisers (community administrators and the sheet's OrganiserIds)
    /// add members, move them between the lists and pause or resume the sheet.
    /// </summary>
    public class SignupSheetRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            string area = RouteTable.ServicePath + "SignupSheet/";
            routes.Post(area + "AddPlayerSignup", AddPlayerSignup);
            routes.Post(area + "RemovePlayer", RemovePlayer);
            routes.Post(area + "ChangeState", ChangeState);
            routes.Post(area + "MoveToOverFlow", MoveToOverFlow);
            routes.Post(area + "MoveToSignedUp", MoveToSignedUp);
        }

        /// <summary>
        /// The user signs up (SelfSignup), or an organiser adds Member (by name, email or id).
        /// </summary>
        static JsonNode AddPlayerSignup(RouteRequest request)
        {
            var input = request.Input("SignupSheetInputModel");
            var store = request.Store;
            var (sheet, user, refusal) = Open(store, input, !input.Bool("SelfSignup"));
            if (refusal != null)
            {
                return Result(refusal);
            }
            var member = input.Bool("SelfSignup") ? user : Find(store, sheet, input.Str("Member"));
            if (member == null)
            {
                return Result("Member not found");
            }
            if (sheet.Bool("Paused") && input.Bool("SelfSignup"))
            {
                return Result("This signup sheet is paused");
            }
            if (Has(sheet, "SignedUp", member.Str("MemberId")) || Has(sheet, "Overflow", member.Str("MemberId")))
            {
                return Result(member.Str("Name") + " is already signed up");
            }
            int max = sheet.Int("MaxParticipants");
            var list = max > 0 && ActivityData.List(sheet, "SignedUp").Count >= max ? "Overflow" : "SignedUp";
            ActivityData.List(sheet, list).Add(new JsonObject
            {
                ["Id"] = member.Str("MemberId"),
                ["Username"] = member.Str("UserName"),
                ["Name"] = member.Str("Name"),
                ["DateSignedUp"] = ActivityData.Iso(DateTime.Now)
            });
            return Result("Success");
        }

        /// <summary>
        /// The user leaves the sheet; the first overflow player moves up when a place frees.
        /// </summary>
        static JsonNode RemovePlayer(RouteRequest request)
        {
            var input = request.Input("SignupSheetInputModel");
            var (sheet, user, refusal) = Open(request.Store, input, false);
            if (refusal != null)
            {
                return Result(refusal);
            }
            if (sheet.Bool("Paused"))
            {
                return Result("This signup sheet is paused");
            }
            if (!Has(sheet, "SignedUp", user.Str("MemberId")) && !Has(sheet, "Overflow", user.Str("MemberId")))
            {
                return Result("You are not signed up");
            }
            Take(sheet, "SignedUp", user.Str("MemberId"));
            Take(sheet, "Overflow", user.Str("MemberId"));
            int max = sheet.Int("MaxParticipants");
            var overflow = ActivityData.List(sheet, "Overflow");
            if (overflow.Count > 0 && (max == 0 || ActivityData.List(sheet, "SignedUp").Count < max))
            {
                var first = overflow[0];
                overflow.RemoveAt(0);
                ActivityData.List(sheet, "SignedUp").Add(first);
            }
            return Result("Success");
        }

        static JsonNode ChangeState(RouteRequest request)
        {
            var input = request.Input("SignupSheetInputModel");
            var (sheet, _, refusal) = Open(request.Store, input, true);
            if (refusal != null)
            {
                return Result(refusal);
            }
            sheet["Paused"] = input.Bool("Paused");
            return Result("Success");
        }

        static JsonNode MoveToOverFlow(RouteRequest request)
        {
            return Move(request, "SignedUp", "Overflow");
        }

        static JsonNode MoveToSignedUp(RouteRequest request)
        {
            return Move(request, "Overflow", "SignedUp");
        }

        /// <summary>
        /// An organiser moves the chosen players from one list to the other; SignedUp holds at most
        /// MaxParticipants.
        /// </summary>
        static JsonNode Move(RouteRequest request, string from, string to)
        {
            var input = request.Input("MovePlayersInputModel");
            var (sheet, _, refusal) = Open(request.Store, input, true);
            if (refusal != null)
            {
                return Result(refusal);
            }
            // The app sends the ticked members' names; an id is taken too.
            var players = input.Strings("PlayersToMove").Select(p => Find(request.Store, sheet, p)?.Str("MemberId")).ToList();
            int max = sheet.Int("MaxParticipants");
            if (players.Count == 0 || players.Any(id => id == null || !Has(sheet, from, id)))
            {
                return Result("Select players from the list");
            }
            if (to == "SignedUp" && max > 0 && ActivityData.List(sheet, to).Count + players.Count > max)
            {
                return Result("The sheet has only " + max + " places");
            }
            foreach (var id in players)
            {
                ActivityData.List(sheet, to).Add(Take(sheet, from, id));
            }
            return Result("Success");
        }

        /// <summary>
        /// The sheet and the user's member record in its community, or the reason the user may not
        /// act on it.
        /// </summary>
        static (JsonObject sheet, JsonObject user, string refusal) Open(Store store, JsonObject input, bool organiserOnly)
        {
            var sheet = store.Find("SignupSheets", "Id", input.Str("SignupSheetId"));
            if (sheet == null)
            {
                return (null, null, "This signup sheet could not be found");
            }
            var user = Communities.MemberRecord(store, input.Str("UserName"), sheet.Str("CommunityId"));
            if (user == null)
            {
                return (sheet, null, "You are not a member of this community");
            }
            if (organiserOnly && !user.Bool("IsAdministrator") && !ActivityData.Contains(ActivityData.List(sheet, "OrganiserIds"), user.Str("MemberId")))
            {
                return (sheet, user, "Only the organiser can do this");
            }
            return (sheet, user, null);
        }

        /// <summary>
        /// The member of the sheet's community named by name, email or id.
        /// </summary>
        static JsonObject Find(Store store, JsonObject sheet, string member)
        {
            return store.Where("Members", m => Communities.Same(m.Str("CommunityId"), sheet.Str("CommunityId"))
                && (Store.Same(m.Str("Name"), member) || Store.Same(m.Str("UserName"), member) || Store.Same(m.Str("MemberId"), member))).FirstOrDefault();
        }

        static bool Has(JsonObject sheet, string list, string memberId)
        {
            return ActivityData.List(sheet, list).Any(p => Store.Same(p.Str("Id"), memberId));
        }

        static JsonNode Take(JsonObject sheet, string list, string memberId)
        {
            var entry = ActivityData.List(sheet, list).FirstOrDefault(p => Store.Same(p.Str("Id"), memberId));
            if (entry != null)
            {
                ActivityData.List(sheet, list).Remove(entry);
            }
            return entry;
        }

        static JsonObject Result(string text)
        {
            return new JsonObject { ["Result"] = text };
        }
    }
}
