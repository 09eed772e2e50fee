// Backend stand-in: the routes of 004's MemberServices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's MemberServices: adding members, joining a community, taking over an
    /// inactive member record, the member list, a member's profile and a merchant's members.
    /// A community's LinkedDataFields are the custom fields its members fill in; a member's
    /// answers are kept in the member's LinkedData.
    /// </summary>
    public class MemberServicesRoutes : IRoutes
    {
        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Member/AddMember", AddMember);
            routes.Post(RouteTable.ServicePath + "Member/UserActivationMemberSearch", UserActivationMemberSearch);
            routes.Post(RouteTable.ServicePath + "Member/CheckSelectedMemberValidate", CheckSelectedMemberValidate);
            routes.Post(RouteTable.ServicePath + "Member/SelectedMemberOverride", SelectedMemberOverride);
            routes.Post(RouteTable.ServicePath + "Member/RequestMembership", RequestMembership);
            routes.Post(RouteTable.ServicePath + "Member/GetCommuinityMembers", GetCommuinityMembers);
            routes.Post(RouteTable.ServicePath + "Member/GetMemberDetail", GetMemberDetail);
            routes.Post(RouteTable.ServicePath + "Member/MembersForMerchant", MembersForMerchant);
        }

        /// <summary>
        /// A member of the community adds someone: an adult (Name, EmailAddress), a child with a
        /// parent's email (ChildName, ParentEmailAddress) or a child alone (OnlyChildName). The
        /// reply is the input with what stops the adding (an account with the email, people of the
        /// same name, the community's linked data to fill) or the created member.
        /// </summary>
        static JsonNode AddMember(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("AddMemberInput");
            var reply = input.DeepClone().AsObject();
            var community = Communities.Find(store, input.Str("CurrentCommunityId"));
            if (community == null)
            {
                reply["ErrorMessage"] = "Community not found";
                return new JsonObject { ["Result"] = reply };
            }
            if (Communities.Member(store, input.Str("CurrentUserName"), community.Str("Id")) == null)
            {
                reply["ErrorMessage"] = "You are not a member of this community";
                return new JsonObject { ["Result"] = reply };
            }
            var type = input.Str("CreatedMemberType");
            var name = type == "Parent" || type == "0" ? input.Str("Name") : type == "ChildWithParentWithEmail" || type == "2" ? input.Str("ChildName") : input.Str("OnlyChildName");
            var email = type == "Parent" || type == "0" ? input.Str("EmailAddress") : type == "ChildWithParentWithEmail" || type == "2" ? input.Str("ParentEmailAddress") : null;
            if (string.IsNullOrWhiteSpace(name))
            {
                reply["ErrorMessage"] = "Please enter the member's name";
                return new JsonObject { ["Result"] = reply };
            }
            reply["IsEmailValid"] = email == null || email.Contains("@");
            if (!reply.Bool("IsEmailValid"))
            {
                reply["ErrorMessage"] = "Please enter a valid email address";
                return new JsonObject { ["Result"] = reply };
            }
            var decided = input.Bool("IsAddNewUser") || input.Bool("IsExistingUserSelected");
            if (!decided && email != null)
            {
                var accounts = store.Where("Members", m => Store.Same(m.Str("UserName"), email) || Store.Same(m.Str("EmailAddress"), email)).ToList();
                if (accounts.Any(m => Communities.Same(m.Str("CommunityId"), community.Str("Id")) && Store.Same(m.Str("Name"), name)))
                {
                    reply["ErrorMessage"] = name + " is already a member of this community";
                    return new JsonObject { ["Result"] = reply };
                }
                if (accounts.Any() || store.Find("Users", "UserName", email) != null)
                {
                    reply["IsEmailAddressAlreadyExists"] = true;
                    reply["Name"] = accounts.Select(m => m.Str("Name")).FirstOrDefault() ?? name;
                    reply["UserCommunities"] = CommunitiesOf(store, accounts);
                    reply["HasNoCommunityMessage"] = accounts.Any() ? null : "An account with this email address exists but is in no community yet";
                    return new JsonObject { ["Result"] = reply };
                }
            }
            if (!decided && email == null)
            {
                var sameName = store.Where("Members", m => Store.Same(m.Str("Name"), name) && !Communities.Same(m.Str("CommunityId"), community.Str("Id"))).ToList();
                if (sameName.Any())
                {
                    reply["IsDuplicateNameFound"] = true;
                    reply["ExistingChildMembersCommunities"] = Communities.Array(sameName.GroupBy(m => m.Str("EmailAddress") ?? m.Str("MemberId")).Select(g => (JsonNode)new JsonObject
                    {
                        ["Name"] = g.First().Str("Name"),
                        ["EmailAddress"] = g.First().Str("EmailAddress"),
                        ["UserCommunities"] = CommunitiesOf(store, g)
                    }));
                    return new JsonObject { ["Result"] = reply };
                }
            }
            var fields = community["LinkedDataFields"] as JsonArray;
            var linkedDataFilled = request.Value("linkedDataFilled") == "true";
            if (fields != null && fields.Count > 0 && !linkedDataFilled)
            {
                reply["IsLinkedDataEnable"] = true;
                reply["CommunityLinkedData"] = new JsonObject
                {
                    ["CommunityId"] = community.Str("Id"),
                    ["Name"] = community.Str("Name"),
                    ["UserDataForMobile"] = fields.DeepClone(),
                    ["ListOfValidLists"] = new JsonArray()
                };
                return new JsonObject { ["Result"] = reply };
            }

            var memberId = Communities.NewId(store, "members");
            var member = store.Insert("Members", new JsonObject
            {
                ["MemberId"] = memberId,
                ["UserName"] = type == "Parent" || type == "0" ? email : null,
                ["Name"] = name.Trim(),
                ["EmailAddress"] = email,
                ["DateOfBirth"] = input.Str("ChildDateOfBirth") ?? input.Str("OnlyChildDateOfBirth"),
                ["ParentName"] = input.Str("ParentName"),
                ["CommunityId"] = community.Str("Id")
            });
            if (linkedDataFilled)
            {
                member["LinkedData"] = Answers(input["CommunityLinkedData"]?["UserDataForMobile"]);
            }
            var group = store.Find("Groups", "GroupId", input.Str("TeamId") ?? input.Str("GPMGroupId") ?? input.Str("GroupPlayManagerId"));
            if (group != null)
            {
                (group["MemberIds"] as JsonArray ?? (JsonArray)(group["MemberIds"] = new JsonArray())).Add(memberId);
            }
            reply["IsLinkedDataEnable"] = false;
            reply["CreatedMemberId"] = memberId;
            reply["LinkedMemberUserName"] = email;
            reply["SuccessMsg"] = name.Trim() + " has been added to " + community.Str("Name");
            reply["ErrorMessage"] = null;
            return new JsonObject { ["Result"] = reply };
        }

        /// <summary>
        /// The community's inactive member records whose name holds Name, which the user may take
        /// over.
        /// </summary>
        static JsonNode UserActivationMemberSearch(RouteRequest request)
        {
            var input = request.Input("CheckUserInActiveInput");
            var community = Communities.Find(request.Store, input.Str("CommunityId"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var name = (input.Str("Name") ?? "").Trim();
            var inactive = request.Store.Where("Members", m => Communities.Same(m.Str("CommunityId"), community.Str("Id")) && m.Str("State") == "Inactive"
                && (m.Str("Name") ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var reply = input.DeepClone().AsObject();
            reply["CommunityType"] = community.Str("CommunityType");
            reply["InActiveChildMember"] = Communities.Array(inactive.Where(m => m.Str("DateOfBirth") != null && m.Str("ParentName") != null).Select(m => Details(m, true)));
            reply["InActiveStandardMember"] = Communities.Array(inactive.Where(m => !(m.Str("DateOfBirth") != null && m.Str("ParentName") != null)).Select(m => Details(m, false)));
            reply["IsDuplicateNotFound"] = inactive.Count == 0;
            reply["UserDataForApp"] = (community["LinkedDataFields"] as JsonArray)?.DeepClone() ?? new JsonArray();
            return new JsonObject { ["Result"] = reply };
        }

        /// <summary>
        /// Compares the answers given for the selected inactive member with those on the record.
        /// </summary>
        static JsonNode CheckSelectedMemberValidate(RouteRequest request)
        {
            var input = request.Input("InActiveMemberDetails");
            var member = request.Store.Find("Members", "MemberId", input.Str("UserId"));
            if (member == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var stored = member["LinkedData"];
            var reply = input.DeepClone().AsObject();
            reply["IsAllDataValid"] = (input["UserDataForApp"] as JsonArray ?? new JsonArray())
                .All(field => string.Equals((field.Str("UsersValue") ?? "").Trim(), (stored.Str(field.Str("FieldName")) ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            return new JsonObject { ["Result"] = reply };
        }

        /// <summary>
        /// The user takes over the selected inactive member record.
        /// </summary>
        static JsonNode SelectedMemberOverride(RouteRequest request)
        {
            var input = request.Input("MemberOverrideInput");
            var member = request.Store.Find("Members", "MemberId", input.Str("SelectedMemberUserId"));
            var userName = input.Str("CurrentUserName");
            if (member == null || member.Str("State") != "Inactive" || string.IsNullOrEmpty(userName)
                || Communities.Member(request.Store, userName, member.Str("CommunityId")) != null)
            {
                return new JsonObject { ["Result"] = false };
            }
            member["UserName"] = userName;
            member.Remove("State");
            return new JsonObject { ["Result"] = true };
        }

        /// <summary>
        /// The user asks to join: a community that approves requests records a request, others a
        /// member at once; a community whose linked data the user has not given asks for it first.
        /// </summary>
        static JsonNode RequestMembership(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("MembershipRequestInput");
            var userName = input.Str("UserName");
            var community = Communities.Find(store, input.Str("CommunityId"))
                ?? store.Where("Communities", c => Store.Same(c.Str("CommunityCode"), input.Str("CommunityCode"))).FirstOrDefault();
            var reply = new JsonObject();
            var record = community == null ? null : Communities.MemberRecord(store, userName, community.Str("Id"));
            if (community == null)
            {
                reply["Message"] = "Community not found";
            }
            else if (string.IsNullOrEmpty(userName))
            {
                reply["Message"] = "Please log in to join this community";
            }
            else if (record != null && Communities.IsActive(record))
            {
                reply["Message"] = "You are already a member of this community";
            }
            else if (record != null)
            {
                reply["Message"] = "Success";
                reply["IsRequester"] = true;
            }
            else if (UserServicesRoutes.MissingLinkedData(store, community.Str("Id"), userName))
            {
                reply["Message"] = "LinkedDataPopup";
            }
            else
            {
                var requested = community.Bool("AllowRequests");
                var member = store.Insert("Members", new JsonObject
                {
                    ["MemberId"] = Communities.NewId(store, "members"),
                    ["UserName"] = userName,
                    ["Name"] = Communities.NameOf(store, userName),
                    ["EmailAddress"] = userName,
                    ["CommunityId"] = community.Str("Id")
                });
                if (requested)
                {
                    member["State"] = "Requested";
                }
                var followers = store.All("CommunityFollowers");
                followers.RemoveAll(f => Store.Same(f.Str("UserName"), userName) && Communities.Same(f.Str("CommunityId"), community.Str("Id")));
                reply["Message"] = "Success";
                reply["IsRequester"] = requested;
            }
            return new JsonObject { ["Result"] = reply };
        }

        /// <summary>
        /// A page of the community's active members for one of them.
        /// </summary>
        static JsonNode GetCommuinityMembers(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("SearchMemberInput");
            var community = Communities.Find(store, input.Str("RavenId"));
            var view = new JsonObject { ["Errors"] = new JsonArray() };
            var userName = input.Str("Username");
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
                return new JsonObject { ["Result"] = view };
            }
            var members = Search(Communities.ActiveMembers(store, community.Str("Id")), input);
            var page = Page(members, input, out var remaining);
            var merchant = MerchantRoutes.CurrentMerchant(store, userName, community.Str("Id"));
            view["PagedMembers"] = Communities.Array(page.Select(m => ListItem(m, 0)));
            view["RemainingMemberCount"] = remaining;
            view["IsUserAdministrator"] = Communities.IsAdmin(community, userName);
            view["HideMemberNames"] = community.Bool("HideMemberNames");
            view["IsMerchant"] = merchant != null;
            view["MerchantId"] = merchant?.Str("MerchantId");
            view["MerchantList"] = Merchants(store, community);
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// A member's profile as a member of the same community sees it; personal details only for
        /// administrators when the community hides them.
        /// </summary>
        static JsonNode GetMemberDetail(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("MemberLicenseCardViewInput");
            var view = new JsonObject { ["Errors"] = new JsonArray() };
            var community = Communities.Find(store, input.Str("Id"));
            var member = store.Find("Members", "MemberId", input.Str("MemberId"));
            var userName = input.Str("Username");
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                view["Errors"].AsArray().Add("You are not a member of this community");
                return new JsonObject { ["Result"] = view };
            }
            if (member == null || !Communities.Same(member.Str("CommunityId"), community.Str("Id")))
            {
                view["Errors"].AsArray().Add("Member not found");
                return new JsonObject { ["Result"] = view };
            }
            var showPersonal = !community.Bool("HidePersonalDetails") || Communities.IsAdmin(community, userName) || Store.Same(member.Str("UserName"), userName);
            var team = store.Find("Groups", "GroupId", input.Str("TeamId"));
            var merchant = MerchantRoutes.CurrentMerchant(store, userName, community.Str("Id"));
            var messaging = community["Settings"]?["EnablePrivateMessaging"];
            view["MemberId"] = member.Str("MemberId");
            view["Name"] = member.Str("Name");
            view["ProfilePhoto"] = member.Str("ProfilePhotoUrl") == null ? null : new JsonObject { ["Url"] = member.Str("ProfilePhotoUrl") };
            view["TeamName"] = team?.Str("GroupName");
            view["IsMerchant"] = merchant != null;
            view["MerchantId"] = merchant?.Str("MerchantId");
            foreach (var link in new[] { "Facebook", "Twitter", "Instagram", "Linkedin", "Youtube", "Bio" })
            {
                view[link] = member.Str(link);
            }
            view["EnablePrivateMessaging"] = (messaging == null || community["Settings"].Bool("EnablePrivateMessaging")) && member.Str("UserName") != null && !Store.Same(member.Str("UserName"), userName);
            view["BasicInfoTitle"] = "Basic Info";
            view["BasicFields"] = Fields(showPersonal
                ? new[] { ("Name", member.Str("Name")), ("Email", member.Str("EmailAddress") ?? member.Str("UserName")), ("Date of birth", member.Str("DateOfBirth") ?? UserServicesRoutes.User(store, member.Str("UserName"))?.Str("DateOfBirth")) }
                : new[] { ("Name", member.Str("Name")) });
            view["LicenseCardTitle"] = "Licence Cards";
            view["LicenseCardFields"] = new JsonArray();
            view["LinkDataTitle"] = community.Str("Name") + " details";
            view["LinkedDataFields"] = Fields(showPersonal && member["LinkedData"] is JsonObject data
                ? data.Select(f => (f.Key, f.Value?.ToString())).ToArray()
                : new (string, string)[0]);
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The members a merchant (the user) can charge, with each one's balance with the merchant.
        /// </summary>
        static JsonNode MembersForMerchant(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("SearchMemberInput");
            var view = new JsonObject { ["Errors"] = new JsonArray() };
            var community = Communities.Find(store, input.Str("RavenId"));
            var merchant = community == null ? null
                : MerchantRoutes.CurrentMerchant(store, input.Str("Username"), community.Str("Id"));
            if (merchant == null)
            {
                view["Errors"].AsArray().Add("You are not a merchant in this community");
                return new JsonObject { ["Result"] = view };
            }
            var members = Search(Communities.ActiveMembers(store, community.Str("Id")), input);
            view["MerchantId"] = merchant.Str("MerchantId");
            view["IsMerchant"] = true;
            view["HasStripeDetails"] = !string.IsNullOrEmpty(merchant.Str("StripePublishableKey")) || !string.IsNullOrEmpty(merchant.Str("StripeAccountId"));
            view["PagedMembers"] = Communities.Array(Page(members, input, out _).Select(m => ListItem(m, ActivityData.Balance(store, m.Str("MemberId"), merchant.Str("MerchantId")))));
            return new JsonObject { ["Result"] = view };
        }

        static List<JsonObject> Search(IEnumerable<JsonObject> members, JsonObject input)
        {
            var key = (input.Str("SearchKey") ?? "").Trim();
            var found = members.Where(m => (m.Str("Name") ?? "").IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
            return (input.Bool("AscOrder") || input["AscOrder"] == null
                ? found.OrderBy(m => m.Str("Name"), StringComparer.OrdinalIgnoreCase)
                : found.OrderByDescending(m => m.Str("Name"), StringComparer.OrdinalIgnoreCase)).ToList();
        }

        static List<JsonObject> Page(List<JsonObject> members, JsonObject input, out int remaining)
        {
            var size = input.Int("PageSize") > 0 ? input.Int("PageSize") : members.Count;
            var skip = Math.Max(input.Int("PageNumber") - 1, 0) * size;
            var page = members.Skip(skip).Take(size).ToList();
            remaining = Math.Max(members.Count - skip - page.Count, 0);
            return page;
        }

        static JsonNode ListItem(JsonObject member, double balance)
        {
            return new JsonObject
            {
                ["MemberId"] = member.Str("MemberId"),
                ["Name"] = member.Str("Name"),
                ["EmailAddress"] = member.Str("EmailAddress"),
                ["ProfilePhotoUrl"] = member.Str("ProfilePhotoUrl"),
                ["BalanceAmount"] = balance
            };
        }

        static JsonArray Merchants(Store store, JsonObject community)
        {
            return Communities.Array(store.Where("Merchants", m => Communities.Same(m.Str("CommunityId"), community.Str("Id")))
                .Select(m => (JsonNode)new JsonObject { ["Text"] = m.Str("Name"), ["Value"] = m.Str("MerchantId") }));
        }

        static JsonArray CommunitiesOf(Store store, IEnumerable<JsonObject> members)
        {
            return Communities.Array(members.Select(m => Communities.Find(store, m.Str("CommunityId"))).Where(c => c != null)
                .Select(c => (JsonNode)new JsonObject { ["Id"] = c.Str("Id"), ["Name"] = c.Str("Name") }));
        }

        static JsonNode Details(JsonObject member, bool child)
        {
            return new JsonObject
            {
                ["UserId"] = member.Str("MemberId"),
                ["Name"] = member.Str("Name"),
                ["EmailAddress"] = member.Str("EmailAddress"),
                ["DateOFBirth"] = member.Str("DateOfBirth"),
                ["IsChildMember"] = child,
                ["IsStandardMember"] = !child,
                ["UserLinkedDataId"] = member.Str("MemberId"),
                ["ProfileURL"] = member.Str("ProfilePhotoUrl")
            };
        }

        /// <summary>
        /// The answers of linked data fields (FieldName, UsersValue) as one record.
        /// </summary>
        static JsonObject Answers(JsonNode fields)
        {
            var answers = new JsonObject();
            foreach (var field in fields as JsonArray ?? new JsonArray())
            {
                if (field.Str("FieldName") != null)
                {
                    answers[field.Str("FieldName")] = field.Str("UsersValue");
                }
            }
            return answers;
        }

        static JsonArray Fields(IEnumerable<(string Key, string Value)> fields)
        {
            return Communities.Array(fields.Select(f => (JsonNode)new JsonObject { ["Key"] = f.Key, ["Value"] = f.Value }));
        }
    }
}
