namespace RenraRix.Common.Models.Leaderboard
{
    /// <summary>
    /// The community's leaderboards for the partnership leaderboard list.
    /// </summary>
    public class LeaderboardsCategoryModel
    {
        public LeaderboardListsV2 LeaderboardListsV2 { get; set; }
    }
}
