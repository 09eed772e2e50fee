/*
 * Carries fixtures for a list page along with paging and filter data. The constructor creates
 * Matches empty, while Errors, ParticipantQueryList, CategoryList and DivisionsForMobile start
 * null. Id has an internal setter, so only code in this assembly can assign it.
 */
namespace RenraRix.Common
{
    using System.Collections.Generic;

    public class FixtureListView
    {
        public IList<FixtureListItem> Matches { get; set; }

        /// <summary>
        /// Stored on its own and not derived from Matches.Count.
        /// </summary>
        public int TotalFixtures { get; set; }

        public int PageNumber { get; set; }

        public bool IsUserAdministrator { get; set; }
        
        public string Date { get; set; }
        
        public List<SelectListItem> ParticipantQueryList { get; set; }
        
        public ActivityType Source { get; set; }
        
        public string Id { get; internal set; }
        
        public List<string> Errors { get; set; }
        
        public DisplayLeagueView DisplayLeagueData { get; set; }
        
        public string TournamentMessage { get; set; }
        
        public string LeagueMessage { get; set; }

        public List<LeagueDivisionView> DivisionsForMobile { get; set; }
        public string CommunityName { get; set; }
        public List<SelectListItem> CategoryList { get; set; }
        public string TeamCategoryPluralString { get; set; }
        public string TeamCategoryPlaceHolderString { get; set; }
        

        public FixtureListView()
        {
            Matches = new List<FixtureListItem>();
        }
    }
    
}
