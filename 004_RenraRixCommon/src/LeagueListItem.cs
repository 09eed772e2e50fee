/*
 * One league in a list: its ids, name and activity state, with flags for opening it, showing enter
 * and marking a favourite.
 */
namespace RenraRix.Common
{
    public class LeagueListItem
    {
        public string LeagueId { get; set; }
        public string Name { get; set; }
        public ActivityState LeagueState { get; set; }
        public string GroupPlayId { get; set; }
        public bool CanOpenItem { get; set; }
        public bool ShowEnterButton { get; set; }
        public bool IsFavourite { get; set; }
    }
}
