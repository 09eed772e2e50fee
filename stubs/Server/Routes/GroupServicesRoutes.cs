// Backend stand-in: the routes of 004's GroupServices.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's GroupServices. A Groups record is a community's group of members (a
    /// team's squad, a session's players): MemberIds, the RequestedIds asking to join and the
    /// CaptainIds who may change it besides the community's administrators.
    /// </summary>
    public class GroupServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Group/GetEditGroupMemberDetails", GetEditGroupMemberDetails);
            routes.Post(RouteTable.ServicePath + "Group/AddMembersInGroup", AddMembersInGroup);
            routes.Post(RouteTable.ServicePath + "Group/EditMemberForGroup", EditMemberForGroup);
            routes.Post(RouteTable.ServicePath + "Group/EditGroupMember", EditGroupMember);
        }

        /// <summary>
        /// The group with its members and the community's other members.
        /// </summary>
        static JsonNode GetEditGroupMemberDetails(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Body?["GetGroupMemberDetail"];
            var view = new JsonObject { ["Errors"] = new JsonArray() };
            var community = Communities.Find(store, input.Str("Id"));
            var group = store.Find("Groups", "GroupId", input.Str("GroupId") ?? input.Str("InnerId"));
            var userName = input.Str("UserName");
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
            }
            else if (group == null || !Communities.Same(group.Str("CommunityId"), community.Str("Id")))
            {
                view["Errors"].AsArray().Add("Group not found");
            }
            else
            {
                var memberIds = group.Strings("MemberIds").ToList();
                var members = Communities.ActiveMembers(store, community.Str("Id")).OrderBy(m => m.Str("Name")).ToList();
                var merchant = MerchantRoutes.CurrentMerchant(store, userName, community.Str("Id"));
                view["GroupId"] = group.Str("GroupId");
                view["GroupName"] = group.Str("GroupName");
                view["GroupDescription"] = group.Str("GroupDescription");
                view["CommunitySelectMembers"] = Communities.Array(members.Where(m => memberIds.Contains(m.Str("MemberId"))).Select(m => Details(m, true)));
                view["CommunityNotSelectMembers"] = Communities.Array(members.Where(m => !memberIds.Contains(m.Str("MemberId"))).Select(m => Details(m, false)));
                view["IsUserAdministrator"] = Communities.IsAdmin(community, userName);
                view["IsPayAdministrator"] = merchant != null;
                view["IsMerchant"] = merchant != null;
                view["MerchantId"] = merchant?.Str("MerchantId");
                view["MerchantList"] = Communities.Array(store.Where("Merchants", m => Communities.Same(m.Str("CommunityId"), community.Str("Id")))
                    .Select(m => (JsonNode)new JsonObject { ["Text"] = m.Str("Name"), ["Value"] = m.Str("MerchantId") }));
            }
            return new JsonObject { ["GroupMemberDeatils"] = view };
        }

        /// <summary>
        /// Adds (Flag "AddMember") or removes ("RemoveMember") the members of an activity's group,
        /// and of its session first when GroupPlayId names one (the organiser's "Add new" attendees):
        /// the session's refusal, else the group's answer.
        /// </summary>
        static JsonNode AddMembersInGroup(RouteRequest request)
        {
            var input = request.Input("AddMembersInGroupInput");
            var attendees = GroupPlayRoutes.ChangeAttendees(request.Store, input);
            if (attendees != null && attendees != "Success")
            {
                return new JsonObject { ["Result"] = attendees };
            }
            var group = request.Store.Find("Groups", "GroupId", input.Str("GroupId") ?? input.Str("ActivityId"));
            return new JsonObject { ["Result"] = Change(request.Store, group, input.Str("Username"), input.Str("Flag"), input.Strings("MembersId").ToList()) };
        }

        /// <summary>
        /// The group's members become the selected ones.
        /// </summary>
        static JsonNode EditMemberForGroup(RouteRequest request)
        {
            var input = request.Body?["EditGroupMemberDetail"];
            var group = request.Store.Find("Groups", "GroupId", input.Str("GroupId"));
            return new JsonObject { ["Result"] = Change(request.Store, group, input.Str("CurrentUser"), "SetMembers", input.Strings("Members").ToList()) };
        }

        /// <summary>
        /// Adds ("AddMember"), removes ("RemoveMember") or turns down ("rejectmember") members of a
        /// group, or of a team's squad when the id is a team's (the team hub sends its team's id).
        /// </summary>
        static JsonNode EditGroupMember(RouteRequest request)
        {
            var input = request.Body?["EditGroupMemberDetail"];
            var group = request.Store.Find("Groups", "GroupId", input.Str("GroupId"));
            var team = group == null ? SportData.Team(request.Store, input.Str("GroupId")) : null;
            return new JsonObject { ["Result"] = team != null
                ? Change(request.Store, team, input.Str("CurrentUser"), input.Str("Flag"), input.Strings("Members").ToList(), "Members", "Applied", "Captains")
                : Change(request.Store, group, input.Str("CurrentUser"), input.Str("Flag"), input.Strings("Members").ToList()) };
        }

        /// <summary>
        /// Applies a change to the group for a community administrator or one of its captains:
        /// "Success" or why not. A team keeps its members, applicants and captains under other keys.
        /// </summary>
        static string Change(Store store, JsonObject group, string userName, string flag, List<string> memberIds,
            string membersKey = "MemberIds", string requestedKey = "RequestedIds", string captainsKey = "CaptainIds")
        {
            if (group == null)
            {
                return "Group not found";
            }
            var community = Communities.Find(store, group.Str("CommunityId"));
            var user = Communities.Member(store, userName, group.Str("CommunityId"));
            if (user == null || !(Communities.IsAdmin(community, userName) || group.Strings(captainsKey).Contains(user.Str("MemberId"))))
            {
                return "Only an administrator or a captain can change this group";
            }
            if ((memberIds.Count == 0 && flag != "SetMembers") || memberIds.Any(id => store.Find("Members", "MemberId", id) == null))
            {
                return "Please select the members";
            }
            var members = group.Strings(membersKey).ToList();
            var requested = group.Strings(requestedKey).ToList();
            switch ((flag ?? "").ToLowerInvariant())
            {
                case "addmember":
                    members.AddRange(memberIds.Where(id => !members.Contains(id)));
                    requested.RemoveAll(memberIds.Contains);
                    break;
                case "removemember":
                    members.RemoveAll(memberIds.Contains);
                    break;
                case "rejectmember":
                    requested.RemoveAll(memberIds.Contains);
                    break;
                case "setmembers":
                    members = memberIds.Distinct().ToList();
                    break;
                default:
                    return "Unknown change: " + flag;
            }
            group[membersKey] = Communities.Array(members.Select(id => (JsonNode)id));
            group[requestedKey] = Communities.Array(requested.Select(id => (JsonNode)id));
            return "Success";
        }

        static JsonNode Details(JsonObject member, bool selected)
        {
            return new JsonObject
            {
                ["Selected"] = selected,
                ["Text"] = member.Str("Name"),
                ["Value"] = member.Str("MemberId"),
                ["UserId"] = member.Str("UserName"),
                ["ProfilePhoto"] = member.Str("ProfilePhotoUrl") == null ? null : new JsonObject { ["Url"] = member.Str("ProfilePhotoUrl") }
            };
        }
    }
}
