/*
 * Filter input for fetching one team: category and team ids, name, a free-form flag and an AddNew
 * switch on top of the base community input.
 */
namespace RenraRix.Common
{
    public class FilterTeamListInputForSingleTeam : BaseCommunityInput
    {
        public string CategoryId { get; set; }
        public string TeamId { get; set; }
        public string TeamName { get; set; }
        public string flag { get; set; }
        public bool AddNew { get; set; }
        public string CategoryIdForSports { get; set; }
        public string TeamTypeIdForSports { get; set; }
    }
}
