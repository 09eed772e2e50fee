/*
 * Splits leagues into ActiveLeagues and FinishedLeagues, both created empty; nothing here stops a
 * league from appearing in both.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ListTeamLeaguesView : BaseCommunityView
    {
        public IList<LeagueListItem> ActiveLeagues { get; set; }

        public IList<LeagueListItem> FinishedLeagues { get; set; }
        public ListTeamLeaguesView()
        {
            ActiveLeagues = new List<LeagueListItem>();
            FinishedLeagues = new List<LeagueListItem>();
        }
    }
}
