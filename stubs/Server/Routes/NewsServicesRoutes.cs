// Backend stand-in: the routes of 004's NewsServices (and the news form ManageNews posts itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's NewsServices: a community's news (News records with their Comments),
    /// posting (with photos and videos), commenting, deleting and the groups a news item can be sent
    /// to. Posted by ids are member ids.
    /// </summary>
    public class NewsServicesRoutes : IRoutes
    {
        const string AllMembers = "All Members";

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "News/GetPagedNews", GetPagedNews);
            routes.Post(RouteTable.ServicePath + "News/SaveCommentNews", SaveCommentNews);
            routes.Post(RouteTable.ServicePath + "News/DeleteNewsItem", DeleteNewsItem);
            routes.Post(RouteTable.ServicePath + "News/GetEditNewsOtherDetails", GetEditNewsOtherDetails);
            routes.Post(RouteTable.ServicePath + "SaveNewsItem/CommentNewsV1", CommentNewsV1);
        }

        /// <summary>
        /// A member posts a news item to the community (an administrator, unless the community lets
        /// anyone post news); each file sent is kept with it as an attachment (a data URL).
        /// </summary>
        static JsonNode CommentNewsV1(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("NewsModel");
            var community = Communities.Find(store, input.Str("RavenId") ?? input.Str("Id"));
            var member = community == null ? null : Communities.Member(store, input.Str("Username"), community.Str("Id"));
            if (member == null || (!community.Bool("AllowAnyonePostNews") && !Communities.IsAdmin(community, input.Str("Username"))))
            {
                return new JsonObject { ["Result"] = false };
            }
            var attachments = new JsonArray();
            foreach (var file in request.Files)
            {
                var url = DataUrl(file, out var contentType);
                attachments.Add(new JsonObject { ["URL"] = url, ["ContentType"] = contentType });
            }
            store.Insert("News", new JsonObject
            {
                ["Id"] = Communities.NewId(store, "news"),
                ["CommunityId"] = community.Str("Id"),
                ["Title"] = input.Str("Title"),
                ["Body"] = input.Str("Body"),
                ["CreatedDate"] = Communities.Now(),
                ["PostedByUserId"] = member.Str("MemberId"),
                ["PostedByUsername"] = member.Str("Name"),
                ["Attachments"] = attachments,
                ["Comments"] = new JsonArray()
            });
            return new JsonObject { ["Result"] = true };
        }

        /// <summary>
        /// An uploaded file as a data URL, its type taken from its name.
        /// </summary>
        internal static string DataUrl(IFormFile file, out string contentType)
        {
            if (!new FileExtensionContentTypeProvider().TryGetContentType(file.FileName, out contentType))
            {
                contentType = "application/octet-stream";
            }
            using (var bytes = new MemoryStream())
            {
                file.CopyTo(bytes);
                return "data:" + contentType + ";base64," + Convert.ToBase64String(bytes.ToArray());
            }
        }

        /// <summary>
        /// A page of the community's news, newest first, for a member or a follower (anyone for a
        /// community that is not private).
        /// </summary>
        static JsonNode GetPagedNews(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("GetPagedNewsInput");
            var community = Communities.Find(store, input.Str("CommunityId"));
            var userName = input.Str("UserName");
            var member = community == null ? null : Communities.Member(store, userName, community.Str("Id"));
            if (community == null || (community.Bool("IsPrivate") && member == null && !Communities.IsFollower(store, userName, community.Str("Id"))))
            {
                return new JsonObject { ["Result"] = null };
            }
            var news = store.Where("News", n => Communities.Same(n.Str("CommunityId"), community.Str("Id")))
                .OrderByDescending(n => n.Str("CreatedDate"), StringComparer.Ordinal)
                .ToList();
            var size = input.Int("PageSize") > 0 ? input.Int("PageSize") : news.Count;
            var skip = Math.Max(input.Int("PageNumber") - 1, 0) * size;
            var page = news.Skip(skip).Take(size).ToList();
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["Id"] = Communities.Bare(community.Str("Id")),
                    ["Name"] = community.Str("Name"),
                    ["News"] = Communities.Array(page.Select(n => n.DeepClone())),
                    ["RemainingItems"] = Math.Max(news.Count - skip - page.Count, 0),
                    ["CommunityGroups"] = Communities.Array(store.Where("Groups", g => Communities.Same(g.Str("CommunityId"), community.Str("Id"))).Select(g => (JsonNode)g.Str("GroupName"))),
                    ["CurrentLoggedMemeberId"] = member?.Str("MemberId"),
                    ["IsUserMember"] = member != null,
                    ["IsUserAdministrator"] = Communities.IsAdmin(community, userName),
                    ["AllowAnyonePostNews"] = community.Bool("AllowAnyonePostNews")
                }
            };
        }

        /// <summary>
        /// A member comments on a news item of the community.
        /// </summary>
        static JsonNode SaveCommentNews(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("SaveCommentInput");
            var news = store.Find("News", "Id", input.Str("NewsItemId"));
            var member = news == null ? null : Communities.Member(store, input.Str("UserName"), news.Str("CommunityId"));
            if (news == null || member == null || string.IsNullOrWhiteSpace(input.Str("Body")) || !Communities.Same(news.Str("CommunityId"), input.Str("CommunityId")))
            {
                return new JsonObject { ["Result"] = false };
            }
            if (!(news["Comments"] is JsonArray comments))
            {
                comments = new JsonArray();
                news["Comments"] = comments;
            }
            comments.Add(new JsonObject
            {
                ["Body"] = input.Str("Body"),
                ["DatePosted"] = Communities.Now(),
                ["PostedByName"] = member.Str("Name"),
                ["PostedByUserId"] = member.Str("MemberId")
            });
            return new JsonObject { ["Result"] = true };
        }

        /// <summary>
        /// The news item's poster or an administrator deletes it.
        /// </summary>
        static JsonNode DeleteNewsItem(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("DeleteNewsModel");
            var news = store.Find("News", "Id", input.Str("NewsId"));
            if (news == null || !Communities.Same(news.Str("CommunityId"), input.Str("RavenId")))
            {
                return new JsonObject { ["Result"] = "News not found" };
            }
            var community = Communities.Find(store, news.Str("CommunityId"));
            var member = Communities.Member(store, input.Str("UserName"), news.Str("CommunityId"));
            if (!Communities.IsAdmin(community, input.Str("UserName")) && (member == null || !Store.Same(member.Str("MemberId"), news.Str("PostedByUserId"))))
            {
                return new JsonObject { ["Result"] = "Only the poster or an administrator can delete this news" };
            }
            store.All("News").Remove(news);
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The groups of the community a news item can be sent to, all members first.
        /// </summary>
        static JsonNode GetEditNewsOtherDetails(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("EditNewsInputModel");
            var community = Communities.Find(store, input.Str("Id") ?? input.Str("RavenId"));
            var view = new JsonObject { ["Errors"] = new JsonArray() };
            if (community == null || Communities.Member(store, input.Str("Username"), community.Str("Id")) == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
                return new JsonObject { ["Result"] = view };
            }
            var groups = store.Where("Groups", g => Communities.Same(g.Str("CommunityId"), community.Str("Id"))).ToList();
            view["CommunityGroups"] = Communities.Array(new[] { (JsonNode)new JsonObject { ["Text"] = AllMembers, ["Value"] = AllMembers, ["Selected"] = true } }
                .Concat(groups.Select(g => (JsonNode)new JsonObject { ["Text"] = g.Str("GroupName"), ["Value"] = g.Str("GroupName"), ["Selected"] = false })));
            var active = Communities.ActiveMembers(store, community.Str("Id")).ToList();
            view["CommunityGroupsDetails"] = Communities.Array(new[] { (JsonNode)new JsonObject { ["GroupName"] = AllMembers, ["MemberCount"] = active.Count, ["SendMessageMembers"] = Recipients(active) } }
                .Concat(groups.Select(g => (JsonNode)new JsonObject
                {
                    ["GroupId"] = g.Str("GroupId"),
                    ["GroupName"] = g.Str("GroupName"),
                    ["GroupDescription"] = g.Str("GroupDescription"),
                    ["MemberCount"] = g.Strings("MemberIds").Count(),
                    ["SendMessageMembers"] = Recipients(active.Where(m => g.Strings("MemberIds").Any(id => Store.Same(id, m.Str("MemberId")))))
                })));
            view["IsUserAdministrator"] = Communities.IsAdmin(community, input.Str("Username"));
            view["AllowAnyonePostNews"] = community.Bool("AllowAnyonePostNews");
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The members a news item to a group notifies (ManageNews counts them).
        /// </summary>
        static JsonArray Recipients(IEnumerable<JsonObject> members)
        {
            return Communities.Array(members.Select(m => (JsonNode)new JsonObject { ["MemberId"] = m.Str("MemberId"), ["MemberName"] = m.Str("Name"), ["MemberEmailAddress"] = m.Str("EmailAddress") }));
        }
    }
}
