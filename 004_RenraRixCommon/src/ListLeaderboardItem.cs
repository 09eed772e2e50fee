using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The leaderboard list: its request, its reply and one leaderboard as listed and saved. The
    /// request carries the same fields as DisplayLeaderboard.BaseCommunityInputData.
    /// </summary>
    public class ListLeaderboardItem
    {
        public class ListLeaderboardInput
        {
            /// <summary>
            /// The property name is the JSON key enclosing the request fields.
            /// </summary>
            public DisplayLeaderboard.BaseCommunityInputData BaseCommunityInput { get; set; }
        }

        /// <summary>
        /// The community's running and finished leaderboards.
        /// </summary>
        public class ListLeaderboardsView : BaseCommunityView
        {
            public ListLeaderboardsView()
            {
                Leaderboards = new List<DisplayLeaderboardView>();
                FinishedLeaderboards = new List<DisplayLeaderboardView>();
            }

            public List<DisplayLeaderboardView> Leaderboards { get; set; }

            public List<DisplayLeaderboardView> FinishedLeaderboards { get; set; }
        }

        /// <summary>
        /// One leaderboard as the list shows it, and the rows of results sent back when saving
        /// (Id is then the community, LeaderboardId the leaderboard).
        /// </summary>
        public class DisplayLeaderboardView
        {
            public string Id { get; set; }

            public string Name { get; set; }

            public string LeaderboardId { get; set; }

            /// <summary>
            /// "MultipleRows" for a board with a row per attempt; anything else is a single row per
            /// participant.
            /// </summary>
            public string LeaderboardType { get; set; }

            public bool IsFavourite { get; set; }

            public bool CanOpenItem { get; set; }

            public string Username { get; set; }

            public string LeaderboardDate { get; set; }

            public List<DisplayLeaderboard.LeaderboardRow> LeaderboardRowsForDisplay { get; set; }

            public bool IsNewTarget { get; set; }

            public string TargetValue { get; set; }

            public bool CanEditResult { get; set; }

            /// <summary>
            /// Fills the board with the qualifiers of its linked leaderboards, replacing its rows.
            /// </summary>
            public bool IsStartLeaderboard { get; set; }
        }
    }
}
