/*
 * Holds one sign-up for display, using only auto-properties and no constructor. Every list, string
 * and nested object is therefore null, every number zero and every flag false until something
 * assigns it. This differs from CreateCommunityView, whose constructor fills its lists. Player
 * lists come with separate count properties, and several values appear both as text and as a
 * number or DateTime. Nothing in the class keeps the members of such a pair in step.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One sign-up (group play manager) as its detail, player list and team entry screens show it.
    /// </summary>
    public class DisplayGroupPlayManagerView
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Kept separately from UserId and Username; nothing here derives one from another.
        /// </summary>
        public string LoggedOnUserId { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string GroupPlayManagerName { get; set; }
        public string Name { get; set; }
        public string Slug { get; set; }
        public string CommunityCode { get; set; }
        public bool IsUserAdministrator { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public GpType GpType { get; set; }
        public Models.GroupPlay.SessionType SessionType { get; set; }
        public ActivityType ActivityType { get; set; }
        public OnlineStatus OnlineStatus { get; set; }
        public ActivityState StateSafe { get; set; }
        public Group Group { get; set; }
        public Venue GPVenue { get; set; }
        /// <summary>
        /// Text, unlike the numeric CustomFinderBaseLocation.Distance, so it must be parsed before
        /// it can be compared or sorted.
        /// </summary>
        public string Distance { get; set; }
        public string OtherSubCommunityName { get; set; }
        public string JoinUpUrl { get; set; }
        public string BookingUrl { get; set; }
        public string ChallengeId { get; set; }
        /// <summary>
        /// Null for a signup that is no challenge.
        /// </summary>
        public Models.ChallengeType? ChallengeType { get; set; }
        /// <summary>
        /// Text form of the selected day; SessionSelectedDate holds it as a DateTime, and the two
        /// are set independently.
        /// </summary>
        public string SelectedDate { get; set; }
        /// <summary>
        /// Not nullable: when unset it holds DateTime.MinValue rather than null, so test against
        /// that default to detect a missing date.
        /// </summary>
        public DateTime SessionSelectedDate { get; set; }
        public string CurrentGroupPlay { get; set; }
        public string PreviousGroupPlay { get; set; }
        public string NextGroupPlay { get; set; }
        public string NextSessionDate { get; set; }
        public string NextSessionTime { get; set; }
        public string GPRepeatSchedule { get; set; }
        public string GPDateForApp { get; set; }
        public GroupPlayInput GroupPlayInput { get; set; }
        public List<InstanceDetail> InstanceDetailsForApp { get; set; }
        public SharedUserMembership SharedUserMembership { get; set; }
        public List<TeamLinkedDataInputField> TeamLinkedDataInputFields { get; set; }
        /// <summary>
        /// Each role flag is its own bool and none is computed from another here. Whoever fills the
        /// view must keep IsAdminOrOrganiser consistent with IsUserAdministrator and
        /// IsUserOrganiser.
        /// </summary>
        public bool IsAdminOrOrganiser { get; set; }
        public bool IsUserOrganiser { get; set; }
        public bool IsUserNetworkAdmin { get; set; }
        public bool CanEditStatus { get; set; }
        public bool IsLadderSignup { get; set; }
        public bool CanSignupTeam { get; set; }
        public bool Bookable { get; set; }
        public bool AutoAvailable { get; set; }
        public bool AlreadyGroupMember { get; set; }
        public bool IsAlreadyMember { get; set; }
        public bool EnableParticipantNotifySafe { get; set; }
        /// <summary>
        /// Reads zero both when unset and when explicitly set to zero; nothing here tells the two
        /// apart.
        /// </summary>
        public int MaxSpaces { get; set; }
        /// <summary>
        /// The number and RemainingSportString are separate properties, so changing one does not
        /// update the other.
        /// </summary>
        public int RemainingSport { get; set; }
        public string RemainingSportString { get; set; }
        public string PlacesFullString { get; set; }
        public string AttendingCountString { get; set; }
        public int BookingWindowCompareVal { get; set; }
        public List<MemberWithProfilePic> MembersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> AllPlayersWithProfilePic { get; set; }
        public List<MemberWithProfilePic> AvailablePlayersWithProfilePic { get; set; }
        /// <summary>
        /// Each ...Count property is independent of its list's Count. For example, a list left null
        /// can sit beside a count of 5, so iterate the list itself and treat the count as a display
        /// value.
        /// </summary>
        public int AvailablePlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> NotAvailablePlayersWithProfilePic { get; set; }
        public int NotAvailablePlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> ReservedPlayersWithProfilePic { get; set; }
        public int ReservedPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> AttendedPlayersWithProfilePic { get; set; }
        public int AttendedPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> PassedPlayersWithProfilePic { get; set; }
        public int PassedPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> TeamPlayersWithProfilePic { get; set; }
        public int TeamPlayersWithProfilePicCount { get; set; }
        public List<MemberWithProfilePic> NotifyParticipantWithPic { get; set; }
        public int NotifyParticipantWithPicCount { get; set; }
        public List<MemberWithProfilePic> PendingParticipantsWithPic { get; set; }
        public int PendingParticipantsWithPicCount { get; set; }
        /// <summary>
        /// Holds Member objects with their state, unlike the MemberWithProfilePic lists above.
        /// </summary>
        public List<Member> AllPlayersWithState { get; set; }
        public List<DisplayPair> AvailablePlayersPair { get; set; }
        public List<ChatItem> ChatPosts { get; set; }
        public List<MembershipProduct> MembershipProductList { get; set; }
        public List<SelectListItem> MemberList { get; set; }
        public List<SelectListItem> AllMembers { get; set; }
        public List<SelectListItem> ExistingTeams { get; set; }
        public List<SelectListItem> Categories { get; set; }
        public List<SelectListItem> TeamTypes { get; set; }
        public CommunitySettings Settings { get; set; }
        public CompetitionManagementSettings CompetitionManagementSettings { get; set; }
        /// <summary>
        /// Null unless set, so check for null before counting or reading errors.
        /// </summary>
        public List<string> Errors { get; set; }
    }
}
