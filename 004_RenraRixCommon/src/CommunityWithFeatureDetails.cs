using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A community's home page: its roles and settings (from BaseCommunityView), banner, feature tiles, quick links, sponsors, categories and pinned communities of a network, and its subscription: HasUpgradedFeature and FreeInstanceIds, HasUpgradedData and FeatureListData per feature, ChallengeSubscriptionValues for challenges.
    /// </summary>
    public class CommunityWithFeatureDetails : BaseCommunityView
    {
        public string NetworkCode { get; set; }

        public string CommunityBanner { get; set; }

        public string CommunityLogo { get; set; }

        public string CommunityBookUrl { get; set; }

        public int MemberCount { get; set; }

        public List<FeatureItem> FeatureList { get; set; }

        public List<Models.Community.QuickLink> QuickLinks { get; set; }

        public DisplaySponsor DisplaySponsor { get; set; }

        public List<Promotion> Promotions { get; set; }

        public List<MyPinnedCommunityDetailForApp> PinnedCommunities { get; set; }

        public List<CommunityCategorySettings> CommunityCategories { get; set; }

        public List<Models.Community.PartialChallengeModel> ChallengeList { get; set; }

        public Models.Community.ChallengeSubscriptionValues ChallengeSubscriptionValues { get; set; }

        public HasUpgradedData HasUpgradedData { get; set; }

        public FeatureListData FeatureListData { get; set; }
    }
}
