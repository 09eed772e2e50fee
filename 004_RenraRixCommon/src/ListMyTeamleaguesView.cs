/*
 * Lists team league entries under CurrentTeamLeagues, which is created empty so it can be
 * enumerated before being filled.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class ListMyTeamLeaguesView : BaseCommunityView
    {
        public IList<MyActivitiesTeamleagueView> CurrentTeamLeagues { get; set; }
        public ListMyTeamLeaguesView()
        {
            CurrentTeamLeagues = new List<MyActivitiesTeamleagueView>();
        }
    }
}
