/*
 * View data for listing fixtures: filter choices (participants, seasons, venues, genders),
 * divisions and the match list, plus the league, category and team ids. GetTeamFixtureObj nests a
 * whole view as input under GetTeamFixtureInput. CategoryInputObj wraps just a string.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DisplayFixturesView : BaseCommunityView
    {
        /// <summary>
        /// Each of the six lists starts empty, so code can enumerate or add to them at once. A
        /// setter can still replace any of them with null.
        /// </summary>
        public DisplayFixturesView()
        {
            ParticipantQueryList = new List<SelectListItem>();
            Divisions = new List<LeagueDivisionView>();
            Seasons = new List<SelectListItem>();
            Matches = new List<LeagueMatchListItem>();
            VenueQueryList = new List<string>();
            GenderQueryList = new List<SelectListItem>();
        }

        public IList<SelectListItem> ParticipantQueryList { get; set; }
        public IList<LeagueDivisionView> Divisions { get; set; }
        public IList<SelectListItem> Seasons { get; set; }
        public IList<LeagueMatchListItem> Matches { get; set; }
        public IList<string> VenueQueryList { get; set; }
        public IList<SelectListItem> GenderQueryList { get; set; }

        public string LeagueId { get; set; }

        public string CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string TeamId { get; set; }
    }

    public class GetTeamFixtureObj
    {
        public DisplayFixturesView GetTeamFixtureInput { get; set; }
    }

    /// <summary>
    /// Unlike the other wrappers, this one carries a bare string rather than a model.
    /// </summary>
    public class CategoryInputObj
    {
        public string GetCategoryInput { get; set; }
    }
}
