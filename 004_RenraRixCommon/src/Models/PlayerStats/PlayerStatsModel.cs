using System.Collections.Generic;

namespace RenraRix.Common.Models.PlayerStats
{
    /// <summary>
    /// A competition's statistics, one widget per statistic.
    /// </summary>
    public class PlayerStatsModel
    {
        public PlayerStatsModel()
        {
            StatsWidgets = new List<StatsWidget>();
        }

        public List<StatsWidget> StatsWidgets { get; set; }
    }
}
