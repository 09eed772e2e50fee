using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// An item (a tournament, a team, a session...) listed under a feature tile.
    /// </summary>
    public class FeatureSubItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public bool IsFavourite { get; set; }

        public string LeaderboardType { get; set; }

        public ActivityState ActivityState { get; set; }

        public string GroupPlayManagerId { get; set; }

        public List<Models.PlayerStats.StatsList> StatsList { get; set; }
    }
}
