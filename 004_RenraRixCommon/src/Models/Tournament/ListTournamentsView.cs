using System.Collections.Generic;

namespace RenraRix.Common.Models.Tournament
{
    /// <summary>
    /// The community's tournaments for the tournament list.
    /// </summary>
    public class ListTournamentsView : BaseCommunityView
    {
        public ListTournamentsView()
        {
            CurrentTournaments = new List<TournamentListItem>();
        }

        public List<TournamentListItem> CurrentTournaments { get; set; }
    }
}
