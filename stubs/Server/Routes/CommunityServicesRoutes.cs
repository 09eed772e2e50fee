// Backend stand-in: the routes of 004's CommunityServices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's CommunityServices: the user's communities and networks, search, a
    /// community's home and about page, following, leaving, creating and editing communities,
    /// invitations, member search and promotions. A community's subscription (its Subscription
    /// record: HasUpgradedFeature, the Upgraded features and FreeInstanceIds per feature) is sent
    /// with its home page as it is stored.
    /// </summary>
    public class CommunityServicesRoutes : IRoutes
    {
        const int CommunitiesPageSize = 10;
        const string CreateCommunityRow = "Create a community";
        const int MembersPageSize = 20;

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Community/NewGetMyCommunitiesDetail", NewGetMyCommunitiesDetail);
            routes.Post(RouteTable.ServicePath + "Community/NewMyCommunitiesWithNetworkDetail", NewMyCommunitiesWithNetworkDetail);
            routes.Post(RouteTable.ServicePath + "Community/FindCommunity", FindCommunity);
            routes.Post(RouteTable.ServicePath + "Community/GetCommunityWithFeatureDetails", GetCommunityWithFeatureDetails);
            routes.Post(RouteTable.ServicePath + "Community/GetCommunitiesByCategory", GetCommunitiesByCategory);
            routes.Post(RouteTable.ServicePath + "Community/IsUserMemberOrFollowerOfCommunity", IsUserMemberOrFollowerOfCommunity);
            routes.Post(RouteTable.ServicePath + "Community/GetNewCommunityAboutDetails", GetNewCommunityAboutDetails);
            routes.Post(RouteTable.ServicePath + "Community/FollowCommunity", FollowCommunity);
            routes.Post(RouteTable.ServicePath + "Community/UnfollowCommunity", UnfollowCommunity);
            routes.Post(RouteTable.ServicePath + "Community/LeaveCommunity", LeaveCommunity);
            routes.Post(RouteTable.ServicePath + "Community/CreateCommunity", CreateCommunity);
            routes.Post(RouteTable.ServicePath + "Community/EditCommunity", EditCommunity);
            routes.Post(RouteTable.ServicePath + "Community/GetCommunityDetailsById", GetCommunityDetailsById);
            routes.Post(RouteTable.ServicePath + "Community/GetCreateCommunityDetails_V1", GetCreateCommunityDetails_V1);
            routes.Post(RouteTable.ServicePath + "Community/GetConfirmInvitationDetails", GetConfirmInvitationDetails);
            routes.Post(RouteTable.ServicePath + "Community/SearchMemberInCommunity", SearchMemberInCommunity);
            routes.Post(RouteTable.ServicePath + "Community/GetTeamCategoriesAndCommunityMembersV2", GetTeamCategoriesAndCommunityMembersV2);
            routes.Post(RouteTable.ServicePath + "Community/ClosePromotion", ClosePromotion);
        }

        /// <summary>
        /// A page of the user's communities (or, with IsForNetwork, of their networks), filtered by
        /// SearchTerm; a search sends page 0 for the first page.
        /// </summary>
        static JsonNode NewGetMyCommunitiesDetail(RouteRequest request)
        {
            var input = request.Input("MyCommunitiesAndNetworksLoadMoreSearchInput");
            var page = Math.Max(input.Int("PageNumber"), 1);
            var list = input.Bool("IsForNetwork")
                ? MyNetworks(request.Store, input.Str("Username"))
                : MyCommunities(request.Store, input.Str("Username"));
            var term = input.Str("SearchTerm");
            if (!string.IsNullOrWhiteSpace(term))
            {
                list = list.Where(c => (c.Str("Name") ?? "").IndexOf(term.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            var items = Communities.Array(list.Skip((page - 1) * CommunitiesPageSize).Take(CommunitiesPageSize).Select(ListItem));
            var view = input.Bool("IsForNetwork")
                ? new JsonObject { ["MyCommunities"] = new JsonArray(), ["MyNetworkCommunities"] = items }
                : new JsonObject { ["MyCommunities"] = items, ["MyNetworkCommunities"] = new JsonArray() };
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The first page of the user's communities, ending with the row that opens the
        /// create-community page (its id is the row's text, as MyCommunitiesPage reads it), and of
        /// their networks.
        /// </summary>
        static JsonNode NewMyCommunitiesWithNetworkDetail(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var userName = input.Str("Username");
            var create = new JsonObject { ["Id"] = CreateCommunityRow, ["Name"] = CreateCommunityRow };
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["MyCommunities"] = Communities.Array(MyCommunities(request.Store, userName).Take(CommunitiesPageSize).Select(ListItem).Append(create)),
                    ["MyNetworkCommunities"] = Communities.Array(MyNetworks(request.Store, userName).Take(CommunitiesPageSize).Select(ListItem))
                }
            };
        }

        /// <summary>
        /// Communities (not networks, not private) whose name holds NameFilter, a page at a time.
        /// </summary>
        static JsonNode FindCommunity(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var filter = (input.Str("NameFilter") ?? "").Trim();
            var view = new JsonObject();
            var found = request.Store.Where("Communities", c => !c.Bool("IsNetwork") && !c.Bool("IsPrivate") && (c.Str("Name") ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(c => c.Str("Name"), StringComparer.OrdinalIgnoreCase)
                .ToList();
            var page = Math.Max(input.Int("PageNumber"), 1);
            var userName = input.Str("Username");
            view["TotalPages"] = (found.Count + CommunitiesPageSize - 1) / CommunitiesPageSize;
            view["Results"] = Communities.Array(found.Skip((page - 1) * CommunitiesPageSize).Take(CommunitiesPageSize).Select(c =>
            {
                var member = Communities.MemberRecord(request.Store, userName, c.Str("Id"));
                return (JsonNode)new JsonObject
                {
                    ["Id"] = c.Str("Id"),
                    ["Name"] = c.Str("Name"),
                    ["Slug"] = c.Str("Slug"),
                    ["CommunityCode"] = c.Str("CommunityCode"),
                    ["SportId"] = c.Str("SportId"),
                    ["Country"] = c.Str("Country"),
                    ["County"] = c.Str("County"),
                    ["AlreadyMember"] = member != null && Communities.IsActive(member),
                    ["IsRequester"] = member != null && member.Str("State") == "Requested"
                };
            }));
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// A community's home for the user: roles, settings, tiles, links, sponsors, promotions, the
        /// network's categories and pinned communities, and the community's subscription.
        /// </summary>
        static JsonNode GetCommunityWithFeatureDetails(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var community = Communities.Find(request.Store, input.Str("Id"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var store = request.Store;
            var userName = input.Str("Username");
            var view = CommunityView(store, community, userName);
            var member = Communities.Member(store, userName, community.Str("Id"));
            var subscription = community["Subscription"];

            view["NetworkCode"] = community.Str("NetworkCode") ?? Communities.Find(store, community.Str("NetworkId"))?.Str("NetworkCode");
            view["CommunityBookUrl"] = community.Str("CommunityBookUrl");
            view["MemberCount"] = Communities.ActiveMembers(store, community.Str("Id")).Count();
            view["QuickLinks"] = community["QuickLinks"]?.DeepClone() ?? new JsonArray();
            view["FeatureList"] = Communities.Array((community["Features"] as JsonArray ?? new JsonArray()).Select(f => (JsonNode)new JsonObject
            {
                ["Activitytype"] = f.Str("Activitytype"),
                ["DisplayText"] = f.Str("DisplayText"),
                // The player stats tile lists each statistic with its leaders.
                ["FeatureSubItemList"] = f.Str("Activitytype") == "PlayerStats"
                    ? Communities.Array(PlayerStatsServicesRoutes.Widgets(store, community.Str("Id"), null).Select(w => (JsonNode)new JsonObject { ["Name"] = w.Str("StatisticName"), ["StatsList"] = w["StatsList"].DeepClone() }))
                    : f["Items"]?.DeepClone() ?? new JsonArray()
            }));
            view["Promotions"] = Communities.Array(store.Where("Promotions", p => Communities.Same(p.Str("CommunityId"), community.Str("Id"))).Select(p =>
            {
                var promotion = p.DeepClone().AsObject();
                promotion.Remove("ClosedBy");
                promotion["ShouldBePromoted"] = member != null && !p.Strings("ClosedBy").Any(id => Store.Same(id, member.Str("MemberId")));
                return (JsonNode)promotion;
            }));
            // One sponsor fills the full tile; more share two half tiles.
            var sponsors = store.Where("Sponsors", s => Communities.Same(s.Str("CommunityId"), community.Str("Id"))).ToList();
            view["DisplaySponsor"] = new JsonObject
            {
                ["IsFullTileActive"] = sponsors.Count == 1,
                ["Sponsors"] = Communities.Array(sponsors.Select(s => (JsonNode)new JsonObject { ["App"] = new JsonObject { ["Url"] = ApplicationServiceUrlServiceRoutes.OwnUrl(request, s.Str("ImageUrl")) }, ["Link"] = s.Str("Link") }))
            };
            view["PinnedCommunities"] = Communities.Array(store.Where("Communities", c => Communities.Same(c.Str("NetworkId"), community.Str("Id")) && c.Bool("Pinned")).Select(PinnedItem));
            view["CommunityCategories"] = Communities.Array(store.Where("CommunityCategories", k => Communities.Same(k.Str("NetworkId"), community.Str("Id"))).Select(k => (JsonNode)new JsonObject
            {
                ["Id"] = k.Str("Id"),
                ["Name"] = k.Str("Name"),
                ["CommunitiesCount"] = store.Where("Communities", c => Store.Same(c.Str("CategoryId"), k.Str("Id"))).Count()
            }));

            var upgraded = subscription.Strings("Upgraded").ToList();
            view["HasUpgradedData"] = new JsonObject
            {
                ["HasUpgradedTournament"] = upgraded.Contains("Tournaments"),
                ["HasUpgradedLadders"] = upgraded.Contains("Ladders"),
                ["HasUpgradedLeague"] = upgraded.Contains("Leagues"),
                ["HasUpgradedLeaderboards"] = upgraded.Contains("Leaderboards")
            };
            view["FeatureListData"] = new JsonObject
            {
                ["TournamentListData"] = Communities.FeatureSubscription(community, "Tournaments"),
                ["LadderListData"] = Communities.FeatureSubscription(community, "Ladders"),
                ["LeaguesListData"] = Communities.FeatureSubscription(community, "Leagues"),
                ["LeaderboardListData"] = Communities.FeatureSubscription(community, "Leaderboards")
            };
            var evidence = Communities.FeatureSubscription(community, "EvidenceBasedChallenges");
            var tracker = Communities.FeatureSubscription(community, "ActivityTrackerChallenges");
            view["ChallengeSubscriptionValues"] = new JsonObject
            {
                ["HasUpgradedEvidenceBased"] = evidence["HasUpgradedFeature"].DeepClone(),
                ["FreeInstanceIdsEvidenceBased"] = evidence["FreeInstanceIds"].DeepClone(),
                ["HasUpgradedActivityTracker"] = tracker["HasUpgradedFeature"].DeepClone(),
                ["FreeInstanceIdsActivityTracker"] = tracker["FreeInstanceIds"].DeepClone()
            };
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The communities of one category of a network.
        /// </summary>
        static JsonNode GetCommunitiesByCategory(RouteRequest request)
        {
            var input = request.Input("CommunityListInputForApp");
            var network = Communities.Find(request.Store, input.Str("Id"));
            var list = network == null ? Enumerable.Empty<JsonObject>()
                : request.Store.Where("Communities", c => Communities.Same(c.Str("NetworkId"), network.Str("Id")) && Store.Same(c.Str("CategoryId"), input.Str("CategoryId")));
            return new JsonObject { ["Result"] = Communities.Array(list.Select(PinnedItem)) };
        }

        static JsonNode IsUserMemberOrFollowerOfCommunity(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var community = Communities.Find(request.Store, input.Str("Id"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var member = Communities.MemberRecord(request.Store, input.Str("Username"), community.Str("Id"));
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["IsMember"] = member != null && Communities.IsActive(member),
                    ["IsRequester"] = member != null && member.Str("State") == "Requested",
                    ["IsFollower"] = Communities.IsFollower(request.Store, input.Str("Username"), community.Str("Id"))
                }
            };
        }

        static JsonNode GetNewCommunityAboutDetails(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var community = Communities.Find(request.Store, input.Str("Id"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var member = Communities.MemberRecord(request.Store, input.Str("Username"), community.Str("Id"));
            var about = community["About"];
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["NetworkId"] = community.Str("NetworkId"),
                    ["IsUserMember"] = member != null && Communities.IsActive(member),
                    ["IsUserRequester"] = member != null && member.Str("State") == "Requested",
                    ["AboutText"] = about.Str("AboutText") ?? community.Str("Description"),
                    ["HistoryText"] = about.Str("HistoryText"),
                    ["LocationText"] = about.Str("LocationText") ?? community.Str("Location"),
                    ["LinkedToOrganisationText"] = about.Str("LinkedToOrganisationText"),
                    ["PrivateText"] = community.Bool("IsPrivate") ? "This is a private community." : null
                }
            };
        }

        static JsonNode FollowCommunity(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var community = Communities.Find(request.Store, input.Str("Id") ?? input.Str("RavenId"));
            var userName = input.Str("Username");
            string result;
            if (community == null)
            {
                result = "Community not found";
            }
            else if (!community.Bool("EnableFollow"))
            {
                result = "This community cannot be followed";
            }
            else if (Communities.Member(request.Store, userName, community.Str("Id")) != null)
            {
                result = "You are already a member of this community";
            }
            else if (Communities.IsFollower(request.Store, userName, community.Str("Id")))
            {
                result = "You already follow this community";
            }
            else
            {
                request.Store.Insert("CommunityFollowers", new JsonObject { ["CommunityId"] = community.Str("Id"), ["UserName"] = userName });
                result = "Success";
            }
            return new JsonObject { ["Result"] = result };
        }

        static JsonNode UnfollowCommunity(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var community = Communities.Find(request.Store, input.Str("Id") ?? input.Str("RavenId"));
            var followers = request.Store.All("CommunityFollowers");
            var follow = community == null ? null
                : followers.FirstOrDefault(f => Store.Same(f.Str("UserName"), input.Str("Username")) && Communities.Same(f.Str("CommunityId"), community.Str("Id")));
            if (follow == null)
            {
                return new JsonObject { ["Result"] = "You do not follow this community" };
            }
            followers.Remove(follow);
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The user stops being a member (or withdraws a request to join).
        /// </summary>
        static JsonNode LeaveCommunity(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var member = Communities.MemberRecord(request.Store, input.Str("Username"), input.Str("Id"));
            if (member == null)
            {
                return new JsonObject { ["Result"] = "You are not a member of this community" };
            }
            request.Store.All("Members").Remove(member);
            var community = Communities.Find(request.Store, input.Str("Id"));
            var admins = community?["Administrators"] as JsonArray;
            var admin = admins?.FirstOrDefault(a => Store.Same(a?.GetValue<string>(), input.Str("Username")));
            if (admin != null)
            {
                admins.Remove(admin);
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// Creates a community with the user as its administrator and first member; a NetworkCode
        /// places it in that network.
        /// </summary>
        static JsonNode CreateCommunity(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Body?["CreateCommunityInput"] as JsonObject;
            var userName = request.Body.Str("UserName");
            var name = input.Str("Name")?.Trim();
            if (string.IsNullOrEmpty(userName))
            {
                return new JsonObject { ["Result"] = "Please log in to create a community" };
            }
            if (string.IsNullOrEmpty(name))
            {
                return new JsonObject { ["Result"] = "Please enter the community name" };
            }
            if (store.Where("Communities", c => Store.Same(c.Str("Name"), name)).Any())
            {
                return new JsonObject { ["Result"] = "A community with this name already exists" };
            }
            var networkCode = input.Str("NetworkCode");
            var network = string.IsNullOrEmpty(networkCode) ? null : store.Where("Communities", c => c.Bool("IsNetwork") && Store.Same(c.Str("NetworkCode"), networkCode)).FirstOrDefault();
            if (!string.IsNullOrEmpty(networkCode) && network == null)
            {
                return new JsonObject { ["Result"] = "The network code is not valid" };
            }
            var id = Communities.NewId(store, "CommunityDocuments");
            var bare = Communities.Bare(id);
            store.Insert("Communities", new JsonObject
            {
                ["Id"] = id,
                ["Name"] = name,
                ["Slug"] = Slug(name),
                ["CommunityCode"] = "C" + bare,
                ["NetworkId"] = network?.Str("Id"),
                ["Type"] = input.Str("Type"),
                ["Sport"] = input.Str("Sport"),
                ["Description"] = input.Str("Description"),
                ["Location"] = input.Str("CommunityLocation"),
                ["Latitude"] = input.Str("Latitude"),
                ["Longitude"] = input.Str("Longitude"),
                ["Country"] = input.Str("Country"),
                ["County"] = input.Str("County"),
                ["IsPrivate"] = input.Bool("IsPrivate"),
                ["EnableFollow"] = true,
                ["Administrators"] = new JsonArray(userName),
                ["Settings"] = new JsonObject(),
                ["Subscription"] = new JsonObject { ["HasUpgradedFeature"] = false }
            });
            var memberId = Communities.NewId(store, "members");
            store.Insert("Members", new JsonObject
            {
                ["MemberId"] = memberId,
                ["UserName"] = userName,
                ["Name"] = Communities.NameOf(store, userName),
                ["EmailAddress"] = userName,
                ["CommunityId"] = id
            });
            Communities.Find(store, id)["PrimaryContactId"] = memberId;
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// An administrator saves the community's settings.
        /// </summary>
        static JsonNode EditCommunity(RouteRequest request)
        {
            var input = request.Body?["EditCommunityInput"] as JsonObject;
            var community = Communities.Find(request.Store, input.Str("Id") ?? request.Body.Str("RavenId"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = "Community not found" };
            }
            if (!Communities.IsAdmin(community, request.Body.Str("UserName")))
            {
                return new JsonObject { ["Result"] = "Only an administrator can edit this community" };
            }
            if (string.IsNullOrWhiteSpace(input.Str("Name")))
            {
                return new JsonObject { ["Result"] = "Please enter the community name" };
            }
            var fields = new Dictionary<string, string>
            {
                ["Name"] = "Name", ["Description"] = "Description", ["Sport"] = "Sport", ["CommunityType"] = "CommunityType",
                ["CommunityLocation"] = "Location", ["PostCode"] = "PostCode", ["Latitude"] = "Latitude", ["Longitude"] = "Longitude",
                ["Country"] = "Country", ["County"] = "County", ["NetworkCode"] = "NetworkCode", ["Facebook"] = "Facebook",
                ["Twitter"] = "Twitter", ["Instagram"] = "Instagram", ["Website"] = "Website", ["QuickPlayString"] = "QuickPlayString",
                ["GroupPlayString"] = "GroupPlayString", ["ApproveRequests"] = "AllowRequests", ["IsPrivate"] = "IsPrivate",
                ["AllowAnyonePostNews"] = "AllowAnyonePostNews", ["IsKeepOldPosts"] = "IsKeepOldPosts", ["PlayDownConstant"] = "PlayDownConstant",
                ["PlayDownPercent"] = "PlayDownPercent", ["PlayDownType"] = "PlayDownType", ["TeamSheetDeadline"] = "TeamSheetDeadline",
                ["RequestReceiver"] = "RequestReceiver", ["PrimaryContact"] = "PrimaryContactId", ["whocanrecivepayments"] = "WhoCanRecivePayments"
            };
            foreach (var field in fields)
            {
                community[field.Value] = input[field.Key]?.DeepClone();
            }
            return new JsonObject { ["Result"] = "Success" };
        }

        /// <summary>
        /// The edit form of a community for one of its administrators.
        /// </summary>
        static JsonNode GetCommunityDetailsById(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var store = request.Store;
            var community = Communities.Find(store, input.Str("Id"));
            if (community == null || !Communities.IsAdmin(community, input.Str("Username")))
            {
                return new JsonObject { ["Result"] = null };
            }
            var view = CommunityView(store, community, input.Str("Username"));
            view["EditForm"] = new JsonObject
            {
                ["Id"] = Communities.Bare(community.Str("Id")),
                ["Slug"] = community.Str("Slug"),
                ["Name"] = community.Str("Name"),
                ["Description"] = community.Str("Description"),
                ["Sport"] = community.Str("Sport"),
                ["CommunityType"] = community.Str("CommunityType"),
                ["CommunityLocation"] = community.Str("Location"),
                ["PostCode"] = community.Str("PostCode"),
                ["Latitude"] = community.Str("Latitude"),
                ["Longitude"] = community.Str("Longitude"),
                ["Country"] = community.Str("Country"),
                ["County"] = community.Str("County"),
                ["NetworkCode"] = community.Str("NetworkCode") ?? Communities.Find(store, community.Str("NetworkId"))?.Str("NetworkCode"),
                ["Facebook"] = community.Str("Facebook"),
                ["Twitter"] = community.Str("Twitter"),
                ["Instagram"] = community.Str("Instagram"),
                ["Website"] = community.Str("Website"),
                ["QuickPlayString"] = community.Str("QuickPlayString"),
                ["GroupPlayString"] = community.Str("GroupPlayString"),
                ["ApproveRequests"] = community.Bool("AllowRequests"),
                ["IsPrivate"] = community.Bool("IsPrivate"),
                ["AllowAnyonePostNews"] = community.Bool("AllowAnyonePostNews"),
                ["IsKeepOldPosts"] = community.Bool("IsKeepOldPosts"),
                ["PlayDownConstant"] = community["PlayDownConstant"]?.DeepClone(),
                ["PlayDownPercent"] = community["PlayDownPercent"]?.DeepClone(),
                ["PlayDownType"] = community.Str("PlayDownType"),
                ["TeamSheetDeadline"] = community.Str("TeamSheetDeadline")
            };
            var members = Communities.ActiveMembers(store, community.Str("Id")).ToList();
            var admins = members.Where(m => Communities.IsAdmin(community, m.Str("UserName"))).ToList();
            view["Administrators"] = Communities.Array(admins.Select(m => Item(m.Str("Name"), m.Str("MemberId"), Store.Same(m.Str("MemberId"), community.Str("RequestReceiver")))));
            view["SecurityTypes"] = Communities.Array(admins.Select(m => Item(m.Str("Name"), m.Str("MemberId"), Store.Same(m.Str("MemberId"), community.Str("RequestReceiver")))));
            view["PrimaryContactList"] = Communities.Array(members.Select(m => Item(m.Str("Name"), m.Str("MemberId"), Store.Same(m.Str("MemberId"), community.Str("PrimaryContactId")))));
            view["PaymentRecivers"] = Communities.Array(new[] { "Disabled", "All" }.Select(p => Item(p, p, p == (community.Str("WhoCanRecivePayments") ?? "Disabled"))));
            view["CommunityTypes"] = Communities.Array(store.All("CommunityTypes").Select(t => Item(t.Str("Name"), t.Str("Name"), Store.Same(t.Str("Name"), community.Str("CommunityType")))));
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The sports the create form offers and the network a new community of the app joins.
        /// </summary>
        static JsonNode GetCreateCommunityDetails_V1(RouteRequest request)
        {
            var input = request.Input("BaseCommunityInput");
            var network = request.Store.Where("Communities", c => c.Bool("IsNetwork") && Store.Same(c.Str("Type"), input.Str("AppName"))).FirstOrDefault();
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["Sports"] = Communities.Array(request.Store.All("Sports").Select(s => Item(s.Str("Name"), s.Str("Name"), false))),
                    ["CreateForm"] = new JsonObject { ["NetworkCode"] = network?.Str("NetworkCode") }
                }
            };
        }

        /// <summary>
        /// The invitation whose code is in the link: a signed-in user who is not a member becomes
        /// one, and the reply names the community (and the activity) it leads to.
        /// </summary>
        static JsonNode GetConfirmInvitationDetails(RouteRequest request)
        {
            var input = request.Input("InvitationTokenForApp");
            var url = input.Str("CIUrl") ?? "";
            var invitation = request.Store.All("Invitations").FirstOrDefault(i => url.IndexOf(i.Str("Code"), StringComparison.OrdinalIgnoreCase) >= 0);
            var community = invitation == null ? null : Communities.Find(request.Store, invitation.Str("CommunityId"));
            if (community == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var userName = input.Str("Username");
            var member = Communities.MemberRecord(request.Store, userName, community.Str("Id"));
            if (!string.IsNullOrEmpty(userName) && member == null)
            {
                member = request.Store.Insert("Members", new JsonObject
                {
                    ["MemberId"] = Communities.NewId(request.Store, "members"),
                    ["UserName"] = userName,
                    ["Name"] = Communities.NameOf(request.Store, userName),
                    ["EmailAddress"] = userName,
                    ["CommunityId"] = community.Str("Id")
                });
            }
            else if (member != null && member.Str("State") == "Requested")
            {
                member.Remove("State");
            }
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["Id"] = Communities.Bare(community.Str("Id")),
                    ["Name"] = community.Str("Name"),
                    ["Slug"] = community.Str("Slug"),
                    ["CommunityCode"] = community.Str("CommunityCode"),
                    ["MemberId"] = member?.Str("MemberId"),
                    ["ActivityId"] = invitation.Str("ActivityId"),
                    ["ActivityType"] = invitation.Str("ActivityType") ?? "Club",
                    ["ActivityDateTime"] = invitation.Str("ActivityDateTime")
                }
            };
        }

        /// <summary>
        /// The activity's invitation link, in the form GetConfirmInvitationDetails resolves (the
        /// booking portal's signup address ending in the invitation's code); an activity without an
        /// invitation gets one.
        /// </summary>
        internal static string InvitationLink(Store store, string communityId, string activityId, string activityType)
        {
            var invitation = store.Where("Invitations", i => Store.Same(i.Str("ActivityId"), activityId)).FirstOrDefault()
                ?? store.Insert("Invitations", new JsonObject { ["Code"] = Guid.NewGuid().ToString("N"), ["CommunityId"] = communityId, ["ActivityId"] = activityId, ["ActivityType"] = activityType });
            return "https://activityportal.example/signup/" + invitation.Str("Code");
        }

        /// <summary>
        /// Active members whose name holds SearchTerm; with a GroupID of a known group, only that
        /// group's members.
        /// </summary>
        static JsonNode SearchMemberInCommunity(RouteRequest request)
        {
            var input = request.Input("searchInput");
            var term = (input.Str("SearchTerm") ?? "").Trim();
            var group = request.Store.Find("Groups", "GroupId", input.Str("GroupID"));
            var members = Communities.ActiveMembers(request.Store, input.Str("CommunityId"))
                .Where(m => (m.Str("Name") ?? "").IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(m => group == null || group.Strings("MemberIds").Any(id => Store.Same(id, m.Str("MemberId"))))
                .OrderBy(m => m.Str("Name"), StringComparer.OrdinalIgnoreCase);
            return new JsonObject { ["Result"] = Communities.Array(members.Select(m => Item(m.Str("Name"), m.Str("MemberId"), false))) };
        }

        static JsonNode GetTeamCategoriesAndCommunityMembersV2(RouteRequest request)
        {
            var input = request.Input("GetTeamCategoriesAndMembersInput");
            if (Communities.Find(request.Store, input.Str("CommunityId")) == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var view = new JsonObject();
            if (input.Bool("GetMembersFlag"))
            {
                var term = (input.Str("SearchTerm") ?? "").Trim();
                var page = Math.Max(input.Int("MembersPageNo"), 1);
                view["MembersProfile"] = Communities.Array(Communities.ActiveMembers(request.Store, input.Str("CommunityId"))
                    .Where(m => (m.Str("Name") ?? "").IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(m => m.Str("Name"), StringComparer.OrdinalIgnoreCase)
                    .Skip((page - 1) * MembersPageSize).Take(MembersPageSize)
                    .Select(m => (JsonNode)new JsonObject
                    {
                        ["MemberId"] = m.Str("MemberId"),
                        ["Name"] = m.Str("Name"),
                        ["EmailAddress"] = m.Str("EmailAddress"),
                        ["ProfilePhotoUrl"] = m.Str("ProfilePhotoUrl")
                    }));
            }
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// The member (UserId) has seen the promotions: they are no longer promoted to them.
        /// </summary>
        static JsonNode ClosePromotion(RouteRequest request)
        {
            var input = request.Input("ClosePromotionItemInput");
            var memberId = input.Str("UserId");
            var items = (input["ClosePromotionItems"] as JsonArray ?? new JsonArray()).ToList();
            var promotions = items.Select(i => request.Store.Where("Promotions", p => Store.Same(p.Str("PromotableItemId"), i.Str("PromotableItemId")) && Communities.Same(p.Str("CommunityId"), i.Str("CommunityId"))).FirstOrDefault()).ToList();
            if (string.IsNullOrEmpty(memberId) || request.Store.Find("Members", "MemberId", memberId) == null || promotions.Contains(null))
            {
                return new JsonObject { ["Result"] = false };
            }
            foreach (var promotion in promotions)
            {
                if (!(promotion["ClosedBy"] is JsonArray closed))
                {
                    closed = new JsonArray();
                    promotion["ClosedBy"] = closed;
                }
                closed.Add(memberId);
            }
            return new JsonObject { ["Result"] = true };
        }

        /// <summary>
        /// The fields of BaseCommunityView: the community, its settings (with the naming strings of
        /// SportData.Settings it has none of its own for) and theme, and the user's roles in it.
        /// </summary>
        static JsonObject CommunityView(Store store, JsonObject community, string userName)
        {
            var id = community.Str("Id");
            var record = Communities.MemberRecord(store, userName, id);
            var member = record != null && Communities.IsActive(record) ? record : null;
            var primary = store.Find("Members", "MemberId", community.Str("PrimaryContactId"));
            var subscription = community["Subscription"];
            var settings = community["Settings"]?.DeepClone().AsObject() ?? new JsonObject();
            foreach (var naming in SportData.Settings().Where(s => s.Key.EndsWith("String") && settings[s.Key] == null).ToList())
            {
                settings[naming.Key] = naming.Value.DeepClone();
            }
            return new JsonObject
            {
                ["Id"] = Communities.Bare(id),
                ["RavenId"] = Communities.Prefix + Communities.Bare(id),
                ["Name"] = community.Str("Name"),
                ["Slug"] = community.Str("Slug"),
                ["CommunityCode"] = community.Str("CommunityCode"),
                ["Description"] = community.Str("Description"),
                ["Sport"] = community.Str("Sport"),
                ["Type"] = community.Str("Type"),
                ["CommunityType"] = community.Str("CommunityType"),
                ["Country"] = community.Str("Country"),
                ["County"] = community.Str("County"),
                ["DefaultLocation"] = community.Str("Location"),
                ["IsPrivate"] = community.Bool("IsPrivate"),
                ["AllowRequests"] = community.Bool("AllowRequests"),
                ["AllowAnyonePostNews"] = community.Bool("AllowAnyonePostNews"),
                ["IsKeepOldPosts"] = community.Bool("IsKeepOldPosts"),
                ["HideMemberNames"] = community.Bool("HideMemberNames"),
                ["HidePersonalDetails"] = community.Bool("HidePersonalDetails"),
                ["DisablePrivateMessaging"] = settings["EnablePrivateMessaging"] != null && !settings.Bool("EnablePrivateMessaging"),
                ["WhoCanRecivePayments"] = community.Str("WhoCanRecivePayments") ?? "Disabled",
                ["PrimaryContact"] = primary?.Str("Name"),
                ["PrimaryContactId"] = primary?.Str("MemberId"),
                ["MemberId"] = member?.Str("MemberId"),
                ["IsUserMember"] = member != null,
                ["IsUserRequester"] = record != null && record.Str("State") == "Requested",
                ["IsUserAdministrator"] = Communities.IsAdmin(community, userName),
                ["IsUserFollower"] = Communities.IsFollower(store, userName, id),
                ["IsFavouriteCommunity"] = store.Where("Favourites", f => Store.Same(f.Str("UserName"), userName) && Communities.Same(f.Str("ActivityId"), id)).Any(),
                ["IsNetworkAdmin"] = community.Bool("IsNetwork") && Communities.IsAdmin(community, userName),
                ["Settings"] = settings,
                ["Theme"] = new JsonObject
                {
                    ["BannerColor"] = new JsonObject { ["BackgroundColor"] = community.Str("BackgroundColor"), ["ForgroundColor"] = community.Str("TextColor") }
                },
                ["HasUpgradedFeature"] = subscription.Bool("HasUpgradedFeature"),
                ["IsPremiumFeatureEnabled"] = subscription.Bool("HasUpgradedFeature"),
                ["FreeInstanceIds"] = new JsonArray(subscription?["FreeInstanceIds"].Strings("Community").Select(i => (JsonNode)i).ToArray() ?? new JsonNode[0])
            };
        }

        /// <summary>
        /// Communities the user is an active member of or follows, by name.
        /// </summary>
        static List<JsonObject> MyCommunities(Store store, string userName)
        {
            return store.Where("Communities", c => !c.Bool("IsNetwork") && (Communities.Member(store, userName, c.Str("Id")) != null || Communities.IsFollower(store, userName, c.Str("Id"))))
                .OrderBy(c => c.Str("Name"), StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// The networks of the user's communities and those the user administers.
        /// </summary>
        static List<JsonObject> MyNetworks(Store store, string userName)
        {
            var networkIds = MyCommunities(store, userName).Select(c => Communities.Bare(c.Str("NetworkId"))).ToList();
            return store.Where("Communities", c => c.Bool("IsNetwork") && (networkIds.Contains(Communities.Bare(c.Str("Id")), StringComparer.OrdinalIgnoreCase) || Communities.IsAdmin(c, userName)))
                .OrderBy(c => c.Str("Name"), StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        static JsonNode ListItem(JsonObject community)
        {
            return new JsonObject
            {
                ["Id"] = community.Str("Id"),
                ["Name"] = community.Str("Name"),
                ["CommunityCode"] = community.Str("CommunityCode"),
                ["CommunityAvtarImageUrl"] = community.Str("AvatarUrl"),
                ["BackgroundColor"] = community.Str("BackgroundColor"),
                ["TextColor"] = community.Str("TextColor")
            };
        }

        static JsonNode PinnedItem(JsonObject community)
        {
            return new JsonObject
            {
                ["Id"] = community.Str("Id"),
                ["Name"] = community.Str("Name"),
                ["Slug"] = community.Str("Slug"),
                ["CommunityCode"] = community.Str("CommunityCode"),
                ["CommunityAvtarImageUrl"] = community.Str("AvatarUrl"),
                ["CommunityBannerBackGroundColor"] = community.Str("BackgroundColor"),
                ["EnableFollow"] = community.Bool("EnableFollow")
            };
        }

        static JsonNode Item(string text, string value, bool selected)
        {
            return new JsonObject { ["Text"] = text, ["Value"] = value, ["Selected"] = selected };
        }

        static string Slug(string name)
        {
            var chars = name.ToLowerInvariant().Select(ch => char.IsLetterOrDigit(ch) ? ch : '-').ToArray();
            return string.Join("-", new string(chars).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
