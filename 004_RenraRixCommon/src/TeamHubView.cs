/*
 * Holds the data for a team hub page on top of BaseCommunityView: the team itself, permission and
 * state flags, label strings, fixture dates and contact details. The constructor sets the
 * inherited Errors to an empty list so errors can be appended at once, while the lists declared
 * here start null.
 */
using System.Collections.Generic;
using RenraRix.Common.Models.Community;

namespace RenraRix.Common
{
    public class TeamHubView : BaseCommunityView
    {
        public bool IsCompMgmt { get; set; }
        
        public bool CanEditSquad { get; set; }
        
        public bool IsPastDeadline { get; set; }
        
        public bool IsPastJoinDeadline { get; set; }
     
        public TeamListItem Team { get; set; }
        
        public string InvitationLink { get; set; }
        
        public bool IsControlTeamEntry { get; set; }
        
        public string SearchTerm { get; set; }
        
        public string TeamCaptainSingleString { get; set; }
        
        public string TeamSupportString { get; set; }
        
        public string Flag { get; set; }
        
        /// <summary>
        /// The setter is internal, so only code in this assembly can set it; outside callers can
        /// only read it.
        /// </summary>
        public bool LateEntryActive { get; internal set; }
        
        public bool CanEditVenues { get; set; }
        
        public bool CanAddMembers { get; set; }
        
        public bool IsPrimaryContact { get; set; }
        
        public string TeamCaptainPluralString { get; set; }
        
        public bool CaptainResultEntryFlag { get; set; }
        public int PageNumber { get; set; }
        
        public string CatString { get; set; }

        public string CatContactString { get; set; }
        
        /// <summary>
        /// A list of pairs rather than a dictionary, so the same key may appear more than once and
        /// the order is kept.
        /// </summary>
        public List<KeyValuePair<string,string>> TeamFixturesDates { get; set; }
        
        public bool ShowJoin { get; set; }
                
        public TeamPlayerRank TeamPlayerRank { get; set; }
        
        /// <summary>
        /// Not created by the constructor, so null until set.
        /// </summary>
        public List<string> CurrentMonthFixtureDates { get; set; }
        
        public string TeamAdminCantactString { get; set; }
        public string PrimaryContactId { get; set; }
        public string WhoCanRecivePayments { get; set; }
        public string MemberId { get; set; }
        public bool CanSendMessage { get; set; }
        public bool ShowCMView { get; set; }
        public bool ShowKit { get; set; }
        public bool ShowPayBadges { get; set; }
        public bool ShowVerifyTeamButton { get; set; }
        public string BookingUrl { get; set; }

        public TeamHubView()
        {
            Errors = new List<string>();
        }
    }
}
