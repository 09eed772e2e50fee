using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A team type of a category with its teams.
    /// </summary>
    public class DashTeamTypeItem
    {
        public string Id { get; set; }
        public CompetitionEntryType? EntryType { get; set; }
        public bool ShowPayBadges { get; set; }
        public EventImage CompetitionImage { get; set; }
        public List<DashTeamItem> DashTeams { get; set; }
    }
}
