/*
 * Carries a team fixture query: community, user, category, team and a match date held as text,
 * plus category ids and team options; GetTeamFixtureDetails wraps one model.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GetTeamFixtureInputModel
    {
        public string CommunityId { get; set; }
        public string UserName { get; set; }
        public string CategoryId { get; set; }
        public string TeamId { get; set; }
        public string FilterMatchDate { get; set; }
        public List<string> TeamCategories { get; set; }
        public List<SelectListItem> TeamList { get; set; }
    }
    public class GetTeamFixtureDetails
    {
        public GetTeamFixtureInputModel GetTeamFixtureInputModel { get; set; }
    }
}
