namespace RenraRix.Common
{
    /// <summary>
    /// Per feature, the items that are open without an upgrade (FreeInstanceIds).
    /// </summary>
    public class FeatureListData
    {
        public BaseCommunityView TournamentListData { get; set; }

        public BaseCommunityView LadderListData { get; set; }

        public BaseCommunityView LeaguesListData { get; set; }

        public BaseCommunityView LeaderboardListData { get; set; }
    }
}
