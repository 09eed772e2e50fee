using System.Collections.Generic;

namespace RenraRix.Common.Models.PlayerStats
{
    /// <summary>
    /// One statistic of a competition with its participants, best first.
    /// </summary>
    public class StatsWidget
    {
        public StatsWidget()
        {
            StatsList = new List<StatsList>();
        }

        public string StatisticName { get; set; }

        public List<StatsList> StatsList { get; set; }
    }
}
