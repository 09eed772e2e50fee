/*
 * Carries a month and year as text, with community, team, match status, activity and category ids
 * for finding a team's fixture dates.
 */
namespace RenraRix.Common
{
    public class TeamFixturesDateInput
    {
        public string CommunityId { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string TeamId { get; set; }
        public MatchStatus MatchStatus { get; set; }
        public string ActivityId { get; set; }
        public ActivityType ActivityType { get; set; }
        public System.Collections.Generic.List<string> CategoryIdList { get; set; }
    }
}
