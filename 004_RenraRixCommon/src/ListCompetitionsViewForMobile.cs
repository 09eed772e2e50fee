/*
 * Mobile view of one event with its venue, organiser, membership and administrator flags, and its
 * competitions.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One event with its venue, organiser and competitions, as seen by the user.
    /// </summary>
    public class ListCompetitionsViewForMobile
    {
        public EventDetail Event { get; set; }
        /// <summary>
        /// EventDate and Distance arrive as text ready to show, not as a date or a number.
        /// </summary>
        public string EventDate { get; set; }
        /// <summary>
        /// The description comes in two strings, a plain-text one and the text behind read more.
        /// </summary>
        public string DescriptionPlainText { get; set; }
        public string DescriptionReadMoreText { get; set; }
        public Venue Venue { get; set; }
        public string Distance { get; set; }
        public string OrganiserName { get; set; }
        public string OrganiserTitle { get; set; }
        public string CommunityBookUrl { get; set; }
        public bool IsMember { get; set; }
        public bool IsUserAdministrator { get; set; }
        public List<CompetitionForMobile> Competitions { get; set; }
    }
}
