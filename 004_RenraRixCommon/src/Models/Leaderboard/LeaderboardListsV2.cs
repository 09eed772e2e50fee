using System.Collections.Generic;

namespace RenraRix.Common.Models.Leaderboard
{
    /// <summary>
    /// The leaderboards of a category container; the lower-case name is the reply's key.
    /// </summary>
    public class LeaderboardListsV2
    {
        public List<Leaderboard> leaderboards { get; set; }
    }
}
