namespace RenraRix.Common
{
    /// <summary>
    /// The user's entries in an event's competitions: the categories with the teams they applied
    /// to, play in or captain.
    /// </summary>
    public class EventMyEntriesView
    {
        public TeamsForDash CommunityItem { get; set; }
        public bool IsTeamAdmin { get; set; }
    }
}
