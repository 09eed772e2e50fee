// Backend stand-in: the routes of 004's RewardServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace RenraRix.Server.Routes
{
    /// <summary>
    /// The routes of 004's RewardServices. Rewards are a community's rewards (Points to spend);
    /// RewardPoints are the members' statement lines: points earned by taking part (Action "EARN")
    /// and spent on rewards (Action "REDEEM", with the RewardId). A reward can be redeemed when the
    /// community's subscription has upgraded its rewards or lists it as free.
    /// </summary>
    public class RewardServicesRoutes : IRoutes
    {
        const int PageSize = 10;
        const string Redeem = "REDEEM";

        public void Add(RouteTable routes)
        {
            routes.Post(RouteTable.ServicePath + "Reward/GetCommunityRewards", GetCommunityRewards);
            routes.Post(RouteTable.ServicePath + "Reward/GetRewardByUser", GetRewardByUser);
            routes.Post(RouteTable.ServicePath + "Reward/RedeemReward", RedeemReward);
        }

        /// <summary>
        /// The community's rewards (those the user redeemed with IsRedeemed, one with RewardId), the
        /// user's points and the rewards' subscription.
        /// </summary>
        static JsonNode GetCommunityRewards(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("RewardsView");
            var community = Communities.Find(store, input.Str("Id"));
            var userName = input.Str("Username");
            var view = new JsonObject();
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                view["ErrorMessage"] = "You are not a member of this community";
                return new JsonObject { ["Result"] = view };
            }
            var lines = Lines(store, community, userName);
            var redeemed = lines.Where(l => l.Str("Action") == Redeem).Select(l => l.Str("RewardId")).ToList();
            var rewards = store.Where("Rewards", r => Communities.Same(r.Str("CommunityId"), community.Str("Id")))
                .Where(r => input.Str("RewardId") == null || Store.Same(Communities.StripCollection(r.Str("RewardId")), Communities.StripCollection(input.Str("RewardId"))))
                .Where(r => !input.Bool("IsRedeemed") || redeemed.Contains(r.Str("RewardId"), StringComparer.OrdinalIgnoreCase))
                .OrderBy(r => r.Num("Points"))
                .ToList();
            var page = Math.Max(input.Int("PageNumber"), 1);
            var subscription = Communities.FeatureSubscription(community, "Rewards");
            view["Id"] = Communities.Bare(community.Str("Id"));
            view["CommunityName"] = community.Str("Name");
            view["IsRewardsEnable"] = community["Settings"].Bool("EnableRewardsFeature");
            view["RewardsList"] = Communities.Array(rewards.Skip((page - 1) * PageSize).Take(PageSize).Select(r => (JsonNode)new JsonObject
            {
                ["RewardId"] = r.Str("RewardId"),
                ["Title"] = r.Str("Title"),
                ["Description"] = r.Str("Description"),
                ["Url"] = r.Str("Url"),
                ["Points"] = r.Int("Points"),
                ["Image"] = r.Str("ImageUrl") == null ? null : new JsonObject { ["Url"] = r.Str("ImageUrl") }
            }));
            view["PageNumber"] = page;
            view["TotalPages"] = (rewards.Count + PageSize - 1) / PageSize;
            view["UserPoints"] = lines.Sum(l => l.Int("Points"));
            view["HasUpgradedFeature"] = subscription["HasUpgradedFeature"].DeepClone();
            view["FreeInstanceIds"] = subscription["FreeInstanceIds"].DeepClone();
            view["AllRewardMessage"] = "No rewards yet";
            view["RedeemMessage"] = "You have not redeemed any rewards yet";
            view["StatementMessage"] = "Take part in activities to earn points";
            return new JsonObject { ["Result"] = view };
        }

        /// <summary>
        /// A page of the user's points statement, newest first.
        /// </summary>
        static JsonNode GetRewardByUser(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("RewardsView");
            var community = Communities.Find(store, input.Str("Id"));
            var userName = input.Str("Username");
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                return new JsonObject { ["Result"] = null };
            }
            var lines = Lines(store, community, userName).OrderByDescending(l => l.Str("Date"), StringComparer.Ordinal).ToList();
            var page = Math.Max(input.Int("PageNumber"), 1);
            return new JsonObject
            {
                ["Result"] = new JsonObject
                {
                    ["CommunityId"] = community.Str("Id"),
                    ["Username"] = userName,
                    ["RewardPoints"] = lines.Sum(l => l.Int("Points")),
                    ["TotalRewardPoints"] = lines.Where(l => l.Int("Points") > 0).Sum(l => l.Int("Points")),
                    ["PageNumber"] = page,
                    ["TotalPages"] = (lines.Count + PageSize - 1) / PageSize,
                    ["Rewards"] = Communities.Array(lines.Skip((page - 1) * PageSize).Take(PageSize).Select(l => (JsonNode)new JsonObject
                    {
                        ["ActivityId"] = l.Str("ActivityId") ?? l.Str("RewardId"),
                        ["ActivityName"] = l.Str("ActivityName"),
                        ["DateInCultureInfo"] = DateTime.Parse(l.Str("Date"), CultureInfo.InvariantCulture).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        ["Context"] = l.Str("Context"),
                        ["Action"] = l.Str("Action"),
                        ["Points"] = l.Int("Points"),
                        ["IsActivityRedeem"] = l.Str("Action") == Redeem,
                        ["Label"] = l.Str("Label")
                    }))
                }
            };
        }

        /// <summary>
        /// Spends the user's points on an open reward they have not redeemed yet.
        /// </summary>
        static JsonNode RedeemReward(RouteRequest request)
        {
            var store = request.Store;
            var input = request.Input("RewardsView");
            var community = Communities.Find(store, input.Str("Id"));
            var userName = input.Str("Username");
            var reward = community == null ? null : store.Where("Rewards", r => Communities.Same(r.Str("CommunityId"), community.Str("Id"))
                && Store.Same(Communities.StripCollection(r.Str("RewardId")), Communities.StripCollection(input.Str("RewardId")))).FirstOrDefault();
            string result;
            if (community == null || Communities.Member(store, userName, community.Str("Id")) == null)
            {
                result = "You are not a member of this community";
            }
            else if (reward == null)
            {
                result = "Reward not found";
            }
            else
            {
                var lines = Lines(store, community, userName);
                var subscription = Communities.FeatureSubscription(community, "Rewards");
                var open = subscription.Bool("HasUpgradedFeature") || subscription.Strings("FreeInstanceIds").Contains(Communities.StripCollection(reward.Str("RewardId")));
                if (!open)
                {
                    result = "This reward needs an upgraded subscription";
                }
                else if (lines.Any(l => l.Str("Action") == Redeem && Store.Same(l.Str("RewardId"), reward.Str("RewardId"))))
                {
                    result = "You have already redeemed this reward";
                }
                else if (lines.Sum(l => l.Int("Points")) < reward.Int("Points"))
                {
                    result = "You do not have enough points for this reward";
                }
                else
                {
                    store.Insert("RewardPoints", new JsonObject
                    {
                        ["CommunityId"] = community.Str("Id"),
                        ["UserName"] = userName,
                        ["RewardId"] = reward.Str("RewardId"),
                        ["ActivityName"] = reward.Str("Title"),
                        ["Date"] = Communities.Now(),
                        ["Context"] = "Reward",
                        ["Action"] = Redeem,
                        ["Points"] = -reward.Num("Points"),
                        ["Label"] = "Redeemed"
                    });
                    result = "Success";
                }
            }
            return new JsonObject { ["Result"] = result };
        }

        static List<JsonObject> Lines(Store store, JsonObject community, string userName)
        {
            return store.Where("RewardPoints", l => Communities.Same(l.Str("CommunityId"), community.Str("Id")) && Store.Same(l.Str("UserName"), userName)).ToList();
        }
    }
}
