// Backend stand-in: the routes of 004's LeaderboardServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Leaderboards ("Leaderboards": rows of a participant's input values). A row's result is the
    /// total of its inputs ("Total") or the best of them ("Best", by ScoreBest "Highest" or
    /// "Lowest"); values may be numbers or times ("mm:ss"). Participants rank by their best row.
    /// </summary>
    public class LeaderboardServicesRoutes : IRoutes
    {
        const int PageSize = 10;

        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "Leaderboard/";
            routes.Post(area + "GetLeaderboardList", GetLeaderboardList);
            routes.Post(area + "LeaderboardDispaly", LeaderboardDispaly);
            routes.Post(area + "LeaderboardSave", LeaderboardSave);
        }

        static JsonNode GetLeaderboardList(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var boards = request.Store.Where("Leaderboards", b => SameId(b.Str("CommunityId"), input.Str("Id"))).ToList();
            JsonNode Item(JsonObject b) => new JsonObject
            {
                ["Id"] = b.Str("LeaderboardId"),
                ["LeaderboardId"] = b.Str("LeaderboardId"),
                ["Name"] = b.Str("Name"),
                ["LeaderboardType"] = b.Str("LeaderboardType"),
                ["IsFavourite"] = IsFavourite(request.Store, input.Str("Username"), b.Str("LeaderboardId"))
            };
            return Reply("GetLeaderboardList", new JsonObject
            {
                ["Leaderboards"] = Array(boards.Where(b => !IsFinished(b)).Select(Item)),
                ["FinishedLeaderboards"] = Array(boards.Where(IsFinished).Select(Item)),
                ["HasUpgradedFeature"] = HasUpgradedFeature(request.Store, input.Str("Id")),
                ["FreeInstanceIds"] = FreeInstanceIds(boards, "LeaderboardId")
            });
        }

        /// <summary>
        /// A number, or a time as seconds ("21:30" or "1:02:03"); null when empty or unreadable.
        /// </summary>
        static double? Value(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }
            var parts = text.Split(':');
            double seconds = 0;
            foreach (var part in parts)
            {
                if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out var unit))
                {
                    return null;
                }
                seconds = seconds * 60 + unit;
            }
            return parts.Length > 1 ? seconds : (double?)null;
        }

        static bool Lowest(JsonObject board)
        {
            return Store.Same(board.Str("ScoreBest"), "Lowest");
        }

        /// <summary>
        /// The row's result text: the total of its inputs, or its best input.
        /// </summary>
        static string Result(JsonObject board, JsonObject row)
        {
            var inputs = Enumerable.Range(1, Math.Max(board.Int("NumInputs"), 1)).Select(i => row.Str("InputValue" + i)).Where(v => Value(v).HasValue).ToList();
            if (inputs.Count == 0)
            {
                return null;
            }
            if (Store.Same(board.Str("ScoreType"), "Total"))
            {
                return inputs.Sum(v => Value(v).Value).ToString(CultureInfo.InvariantCulture);
            }
            return Lowest(board) ? inputs.OrderBy(v => Value(v)).First() : inputs.OrderByDescending(v => Value(v)).First();
        }

        /// <summary>
        /// The rows ordered by their participant's best result (no result last), with positions.
        /// </summary>
        public static List<JsonObject> Ranked(Store store, JsonObject board, JsonObject member)
        {
            var rows = board["Rows"].AsArray().OfType<JsonObject>().ToList();
            double? Best(string participant)
            {
                var values = rows.Where(r => SameId(r.Str("ParticipantId"), participant)).Select(r => Value(r.Str("ResultValue"))).Where(v => v.HasValue).ToList();
                return values.Count == 0 ? null : Lowest(board) ? values.Min() : values.Max();
            }
            var order = rows.Select(r => r.Str("ParticipantId")).Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(p => Best(p).HasValue ? 0 : 1).ThenBy(p => Lowest(board) ? Best(p) : -Best(p)).ToList();
            var organiser = IsOrganiser(board, member);
            var views = new List<JsonObject>();
            foreach (var participant in order)
            {
                var number = 0;
                foreach (var row in rows.Where(r => SameId(r.Str("ParticipantId"), participant)))
                {
                    var view = row.DeepClone().AsObject();
                    view["ParticipantPosition"] = order.IndexOf(participant) + 1;
                    view["ParticipantRowNumber"] = ++number;
                    view["ParticipantName"] = MemberName(store, participant);
                    view["ParticipantTeamName"] = store.Where("Teams", t => InTeam(t, participant)).Select(t => t.Str("TeamName")).FirstOrDefault();
                    view["CanEditResult"] = organiser || SameId(participant, member?.Str("MemberId"));
                    view["RowState"] = row["RowState"]?.DeepClone() ?? (row.Str("ResultValue") == null ? "NotAttempted" : "Complete");
                    views.Add(view);
                }
            }
            return views;
        }

        static JsonNode LeaderboardDispaly(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var board = FindId(store, "Leaderboards", "LeaderboardId", input.Str("InnerId"));
            if (board == null)
            {
                return Reply("LeaderboardDispaly", null);
            }
            var member = CurrentMember(store, input.Str("Username"), board.Str("CommunityId"));
            var rows = Ranked(store, board, member);
            var page = input.Bool("IsApplyPagination") ? rows.Skip((Math.Max(input.Int("PageNumber"), 1) - 1) * PageSize).Take(PageSize) : rows;
            var view = new JsonObject
            {
                ["Id"] = Tail(board.Str("CommunityId")),
                ["Name"] = Community(store, board.Str("CommunityId"))?.Str("Name"),
                ["LeaderboardId"] = board.Str("LeaderboardId"),
                ["LeaderboardName"] = board.Str("Name"),
                ["LeaderboardDescription"] = board.Str("Description"),
                ["LeaderboardType"] = board.Str("LeaderboardType"),
                ["NumInputs"] = board.Int("NumInputs"),
                ["NumInputsString"] = board.Int("NumInputs").ToString(CultureInfo.InvariantCulture),
                ["InputType"] = board.Str("InputType") ?? "Number",
                ["ScoreType"] = board.Str("ScoreType"),
                ["ScoreBest"] = board.Str("ScoreBest"),
                ["ScoreLabel"] = board.Str("ScoreLabel"),
                ["TargetValue"] = board.Str("TargetValue"),
                ["TargetLabel"] = board.Str("TargetLabel"),
                ["LinkedLeaderboards"] = board["LinkedLeaderboards"]?.DeepClone(),
                ["NumQualifiers"] = board.Int("NumQualifiers"),
                ["LeaderboardRowsForDisplay"] = Array(page),
                ["MembersCountForApp"] = rows.Select(r => r.Str("ParticipantId")).Distinct().Count(),
                ["IsUserMember"] = member != null,
                ["IsUserAdministrator"] = IsOrganiser(board, member),
                ["IsFavourite"] = IsFavourite(store, input.Str("Username"), board.Str("LeaderboardId")),
                ["DisableSaveLeaderboard"] = IsFinished(board),
                ["Errors"] = new JsonArray()
            };
            for (int i = 1; i <= 6; i++)
            {
                view["InputLabel" + i] = board.Str("InputLabel" + i);
            }
            return Reply("LeaderboardDispaly", view);
        }

        /// <summary>
        /// Saves results: an organiser any row, a member their own rows. An organiser may also set
        /// a new target (a multi-row board gets a new row per participant at it) or start the board
        /// from the qualifiers (the best NumQualifiers) of its linked leaderboards.
        /// </summary>
        static JsonNode LeaderboardSave(RouteRequest request)
        {
            var input = request.Input("DisplayLeaderboardView");
            var store = request.Store;
            var board = FindId(store, "Leaderboards", "LeaderboardId", input.Str("LeaderboardId"));
            if (board == null)
            {
                return Reply("LeaderboardSave", "Leaderboard not found");
            }
            var member = CurrentMember(store, input.Str("Username"), board.Str("CommunityId"));
            var organiser = IsOrganiser(board, member);
            var rows = board["Rows"].AsArray();
            if (IsFinished(board))
            {
                return Reply("LeaderboardSave", "This leaderboard has finished");
            }
            if ((input.Bool("IsStartLeaderboard") || input.Bool("IsNewTarget")) && !organiser)
            {
                return Reply("LeaderboardSave", "Only an organiser can do this");
            }
            if (input.Bool("IsStartLeaderboard"))
            {
                var qualifiers = board.Strings("LinkedLeaderboards").Select(id => FindId(store, "Leaderboards", "LeaderboardId", id)).Where(b => b != null)
                    .SelectMany(b => Ranked(store, b, null).Where(r => r.Int("ParticipantPosition") <= board.Int("NumQualifiers")).Select(r => r.Str("ParticipantId")))
                    .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                board["Rows"] = Array(qualifiers.Select(p => (JsonNode)new JsonObject { ["Id"] = store.NewId("rows"), ["ParticipantId"] = p, ["TargetValueForRow"] = board.Str("TargetValue") }));
                return Reply("LeaderboardSave", "Success");
            }
            if (input.Bool("IsNewTarget"))
            {
                if (!Value(input.Str("TargetValue")).HasValue)
                {
                    return Reply("LeaderboardSave", "Please enter a target");
                }
                board["TargetValue"] = input.Str("TargetValue");
                if (Store.Same(board.Str("LeaderboardType"), "MultipleRows"))
                {
                    foreach (var participant in rows.OfType<JsonObject>().Select(r => r.Str("ParticipantId")).Distinct(StringComparer.OrdinalIgnoreCase).ToList())
                    {
                        rows.Add(new JsonObject { ["Id"] = store.NewId("rows"), ["ParticipantId"] = participant, ["TargetValueForRow"] = input.Str("TargetValue") });
                    }
                }
            }
            var sent = (input["LeaderboardRowsForDisplay"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();
            foreach (var update in sent)
            {
                var row = rows.OfType<JsonObject>().FirstOrDefault(r => Store.Same(r.Str("Id"), update.Str("Id")));
                if (row == null)
                {
                    return Reply("LeaderboardSave", "Row not found");
                }
            }
            // A member's save carries every row of the board: their own are kept, the others stay as they are.
            var mine = sent.Where(update => organiser || SameId(rows.OfType<JsonObject>().First(r => Store.Same(r.Str("Id"), update.Str("Id"))).Str("ParticipantId"), member?.Str("MemberId"))).ToList();
            if (sent.Count > 0 && mine.Count == 0)
            {
                return Reply("LeaderboardSave", "You can only enter your own results");
            }
            sent = mine;
            foreach (var update in sent)
            {
                var row = rows.OfType<JsonObject>().First(r => Store.Same(r.Str("Id"), update.Str("Id")));
                for (int i = 1; i <= 6; i++)
                {
                    row["InputValue" + i] = update.Str("InputValue" + i);
                }
                row["ResultValue"] = Result(board, row);
                if (update["RowState"] != null)
                {
                    row["RowState"] = update["RowState"].DeepClone();
                }
            }
            return Reply("LeaderboardSave", "Success");
        }
    }
}
