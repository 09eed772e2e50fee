// Backend stand-in: the routes of 004's PointsTableService.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static RenraRix.Server.Routes.SportData;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// Points tables ("PointsTables": sports and entries of points won by a team, each team under
    /// its institution, i.e. its team category). Totals and ranks are summed from the entries.
    /// </summary>
    public class PointsTableServiceRoutes : IRoutes
    {
        const int PageSize = 10;

        public void Add(RouteTable routes)
        {
            var area = RouteTable.ServicePath + "PointsTable/";
            routes.Post(area + "GetPointsTableList", GetPointsTableList);
            routes.Post(area + "GetPointsTableDetail", r => Reply("GetPointsTableDetail", Detail(r.Store, r.Input("DisplayTableInput"), false)));
            routes.Post(area + "GetPointsTableDetailByFilter", r => Reply("GetPointsTableDetailByFilter", Detail(r.Store, r.Input("DisplayTableInput"), true)));
            routes.Post(area + "GetTeamPointsByInstitution", GetTeamPointsByInstitution);
        }

        static JsonNode GetPointsTableList(RouteRequest request)
        {
            var body = request.Body;
            var store = request.Store;
            if (Community(store, body.Str("CommunityId")) == null)
            {
                return Reply("GetPointsTableList", new JsonObject { ["Errors"] = new JsonArray("Community not found") });
            }
            var tables = store.Where("PointsTables", t => SameId(t.Str("CommunityId"), body.Str("CommunityId"))).ToList();
            var favourites = store.Where("Favourites", f => Store.Same(f.Str("UserName"), body.Str("Username"))).Select(f => f.Str("ActivityId")).ToList();
            JsonNode Option(JsonObject t) => new JsonObject { ["Text"] = t.Str("Name"), ["Value"] = t.Str("Id"), ["IsFavourite"] = favourites.Any(id => SameId(id, t.Str("Id"))) };
            return Reply("GetPointsTableList", new JsonObject
            {
                ["PointTables"] = Array(tables.Where(t => !IsFinished(t)).Select(Option)),
                ["FinishedPointTables"] = Array(tables.Where(IsFinished).Select(Option)),
                ["TableResults"] = Array(tables.Select(t => (JsonNode)new JsonObject { ["Id"] = t.Str("Id"), ["Name"] = t.Str("Name"), ["IsFavourite"] = favourites.Any(id => SameId(id, t.Str("Id"))) })),
                ["Errors"] = new JsonArray()
            });
        }

        static IEnumerable<JsonObject> Entries(JsonObject table, string categoryId, string sportId)
        {
            return table["Entries"].AsArray().OfType<JsonObject>()
                .Where(e => (string.IsNullOrEmpty(categoryId) || SameId(e.Str("CategoryId"), categoryId)) && (string.IsNullOrEmpty(sportId) || SameId(e.Str("SportId"), sportId)));
        }

        /// <summary>
        /// Rows of summed points, ranked highest first (equal points share a rank).
        /// </summary>
        static List<JsonObject> Ranked(IEnumerable<IGrouping<string, JsonObject>> groups, Func<IGrouping<string, JsonObject>, JsonObject> row)
        {
            var rows = groups.Select(g =>
            {
                var r = row(g);
                r["Points"] = g.Sum(e => e.Num("Points"));
                return r;
            }).OrderByDescending(r => r.Num("Points")).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]["Rank"] = i > 0 && rows[i].Num("Points") == rows[i - 1].Num("Points") ? rows[i - 1].Int("Rank") : i + 1;
            }
            return rows;
        }

        /// <summary>
        /// A page of the table: points per institution; narrowed to one institution it shows that
        /// institution's points per sport, narrowed to a sport the institutions' points in it.
        /// </summary>
        static JsonObject Detail(Store store, JsonNode input, bool filtered)
        {
            var table = FindId(store, "PointsTables", "Id", input.Str("ActivityId"));
            if (table == null)
            {
                return null;
            }
            var categoryId = filtered ? input.Str("CategoryId") : null;
            var sportId = filtered ? input.Str("SportId") : null;
            var sports = table["Sports"].AsArray().OfType<JsonObject>().ToList();
            var entries = Entries(table, categoryId, sportId).ToList();
            List<JsonObject> rows;
            if (!string.IsNullOrEmpty(categoryId))
            {
                rows = Ranked(entries.GroupBy(e => e.Str("SportId")), g => new JsonObject
                {
                    ["TeamCategoryName"] = sports.FirstOrDefault(s => SameId(s.Str("Id"), g.Key))?.Str("Name"),
                    ["Sport"] = g.Key,
                    ["TeamCatId"] = categoryId,
                    ["NumEntries"] = g.Count(),
                    ["HasTeamView"] = true
                });
            }
            else
            {
                rows = Ranked(entries.GroupBy(e => e.Str("CategoryId")), g => new JsonObject
                {
                    ["TeamCategoryName"] = g.First().Str("CategoryName"),
                    ["TeamCatId"] = g.Key,
                    ["NumEntries"] = g.Count(),
                    ["HasTeamView"] = true,
                    ["TeamPointDetails"] = Array(g.GroupBy(e => e.Str("TeamId")).Select(t => (JsonNode)new JsonObject { ["TeamName"] = TeamName(store, t.Key), ["Points"] = t.Sum(e => e.Num("Points")) }))
                });
            }
            var pageNumber = Math.Max(input.Int("PageNumber"), 1);
            var updated = Date(table, "LastUpdated");
            return new JsonObject
            {
                ["Id"] = table.Str("Id"),
                ["ActivityId"] = table.Str("Id"),
                ["Name"] = table.Str("Name"),
                ["View"] = input.Int("View"),
                ["SportId"] = sportId,
                ["CategoryPoints"] = Array(rows.Skip((pageNumber - 1) * PageSize).Take(PageSize)),
                ["Sports"] = Array(sports.Select(s => (JsonNode)new JsonObject { ["Text"] = s.Str("Name"), ["Value"] = s.Str("Id"), ["Selected"] = SameId(s.Str("Id"), sportId) })),
                ["Institutions"] = Array(table["Entries"].AsArray().OfType<JsonObject>().GroupBy(e => e.Str("CategoryId"))
                    .Select(g => (JsonNode)new JsonObject { ["Text"] = g.First().Str("CategoryName"), ["Value"] = g.Key, ["Selected"] = SameId(g.Key, categoryId) })),
                ["Pagination"] = new JsonObject { ["TotalItems"] = rows.Count, ["PageNumber"] = pageNumber, ["ItemsPerPage"] = PageSize },
                ["Headers"] = Strings(new[] { "Position", "Name", "Points" }),
                ["LastUpdated"] = updated.HasValue ? Iso(updated.Value) : null,
                ["LastUpdatedText"] = updated.HasValue ? "Last updated " + updated.Value.ToString("dd MMM yyyy", CultureInfo.InvariantCulture) : null
            };
        }

        /// <summary>
        /// The teams of one institution with their points (in one sport when SportId is given).
        /// </summary>
        static JsonNode GetTeamPointsByInstitution(RouteRequest request)
        {
            var input = request.Input("DisplayTeamPointsInput");
            var table = FindId(request.Store, "PointsTables", "Id", input.Str("ActivityId"));
            if (table == null)
            {
                return Reply("GetTeamPointsByInstitution", null);
            }
            var rows = Ranked(Entries(table, input.Str("CategoryId"), input.Str("SportId")).GroupBy(e => e.Str("TeamId")), g => new JsonObject
            {
                ["Name"] = TeamName(request.Store, g.Key),
                ["TeamCategoryName"] = g.First().Str("CategoryName")
            });
            return Reply("GetTeamPointsByInstitution", new JsonObject
            {
                ["Id"] = table.Str("Id"),
                ["Name"] = table.Str("Name"),
                ["InstitutionName"] = input.Str("InstitutionName"),
                ["PointDetails"] = Array(rows)
            });
        }
    }
}
