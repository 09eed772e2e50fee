/*
 * Holds view data for fixtures: FixtureListItem gathers what is shown for one match, from
 * participants, venues, captains and scores to team sheet counts, change requests and permission
 * flags. Its constructor creates ParticipantList, Venues and SendChangeRequestToList empty, while
 * every other list and object property starts null, so readers must check those. Change requests
 * use IdNamePair for who asked and who answered, StatusCalendarId carries team sheet counts, and
 * ModalProperties describes a message dialog with its recipient list created empty. Small wrappers
 * such as FixtureListItemObj, FixtureResult and ResultFixtureDataObj each carry a single value or
 * list.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// An Id and Name pair with the same shape as IdNamePair, used by FixtureListItem.MyTeam.
    /// </summary>
    public class MyTeam
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Team sheet summary for one calendar match: a status plus a separate int count per state,
    /// each starting at 0; no total is stored, so a caller wanting one adds the counts itself.
    /// </summary>
    public class StatusCalendarId
    {
        public TeamsheetStatus TeamsheetStatus { get; set; }

        public string CalendarMatchId { get; set; }

        public int AvailableCount { get; set; }

        public int PendingCount { get; set; }

        public int NotAvailableCount { get; set; }

        public int SelectedCount { get; set; }

        public int ReservedCount { get; set; }

        public string TeamManagerId { get; set; }

        public string TeamId { get; set; }
    }
    
    /// <summary>
    /// Nothing in this class derives one property from another, so every value must be filled in by
    /// the code that builds the item.
    /// </summary>
    public class FixtureListItem
    {
        public string ParticipantOne { get; set; }

        public string ParticipantTwo { get; set; }

        /// <summary>
        /// Nullable, while Time is separate text, so a date can be present without a time and a
        /// time without a date.
        /// </summary>
        public DateTime? PlayedOn { get; set; }

        public string Time { get; set; }

        public string HomeParticipantId { get; set; }
        
        public TeamCategory TeamCategory1 { get; set; }
        
        public TeamCategory TeamCategory2 { get; set; }
        
        public IList<SelectListItem> Venues { get; set; }
        
        public string TeamGender1 { get; set; }
        
        public string TeamGender2 { get; set; }
        
        public string VenueNotes { get; set; }
        
        public string ParticipantOneId { get; set; }
        
        public string ParticipantTwoId { get; set; }
        
        public string DivisionId { get; set; }
        
        public string MatchId { get; set; }
        
        public string Venue{ get; set; }

        public string VenueAddress { get; set; }
        
        public IList<SelectListItem> ParticipantList { get; set; }
        
        public string ActivityId { get; set; }
        
        public bool IsCaptain { get; set; }
        
        public int RoundIndex { get; set; }
        
        public int MatchIndex { get; set; }
        
        /// <summary>
        /// One captain per side; Captains1 and Captains2 hold lists and are filled separately.
        /// </summary>
        public MemberListItem Captain1 { get; set; }
        
        public MemberListItem Captain2 { get; set; }
        
        public int DivisionNumber { get; set; }
        
        public string SeasonId { get; set; }
        
        public string HomeTeamID { get; set; }
        
        public string AwayTeamID { get; set; }
        
        public bool LockFixtureDates { get; set; }
        
        public string HomeTeamColor { get; set; }
        
        public string AwayTeamColor { get; set; }
        
        public bool TeamApproved { get; set; }

        public ModalProperties MessageModal { get; set; }
        
        public ActivityType ActivityType { get; set; }
        
        public string ActivityName { get; set; }
        
        public string ControllerName { get; set; }
        
        public int Count { get; set; }
        
        public string CommunityId { get; set; }
        
        public string CategoryId { get; set; }
        
        public string TeamId { get; set; }
        
        public string ParticipantOnePartnerName { get; set; }
        
        public string ParticipantTwoPartnerName { get; set; }
        
        public TeamType TeamType { get; set; }
        
        public string AwayTeamID1 { get; set; }
        
        public string HomeTeamID1 { get; set; }
        
        public string VenueName { get; set; }
        
        public ActivityType ActivitySource { get; set; }
        
        public bool CanEdit { get; set; }
        
        public bool CanEditDate { get; set; }
        
        public bool CanRespond { get; set; }
        
        public FixtureState FixtureState { get; set; }
        
        public ChangeRequest ChangeRequest { get; set; }
        
        public bool CanUseChangeRequest { get; set; }
        
        public MatchResult MatchResult { get; set; }
        
        public string UserName { get; set; }

        public MyTeam MyTeam { get; set; }
        
        /// <summary>
        /// Held as text rather than DateTime, like ProposedTime, so this class enforces no format.
        /// </summary>
        public string ProposedDate { get; set; }
        
        public string ProposedTime { get; set; }

        public string SendChangeRequestTo { get; set; }
        
        public string MessageText { get; set; }
        
        public string FirstName { get;  set; }
        
        public string CurrentCommunityName { get; set; }

        public string PlayedOnForMobile { get; set; }
        
        public TeamImageData HomeTeamImage { get; set; }
        
        public TeamImageData AwayTeamImage { get; set; }
        
        //for team sheet

        public string UserTMStatus { get; set; }
        
        public TeamsheetStatus TeamsheetStatus { get; set; }

        public string CalendarMatchId { get; set; }

        public StatusCalendarId TeamsheetDetails { get; set; }
        
        //Score Card
        public decimal? HomeScore { get; set; }

        /// <summary>
        /// Nullable like HomeScore, so a fixture with no result can be told apart from a score of
        /// 0.
        /// </summary>
        public decimal? AwayScore { get; set; }
        
        public string ParticipantOneImage { get; set; }
        
        /// <summary>
        /// This is for ProfileImage Of The Partner of ParticipantOne.
        /// </summary>
        public string ParticipantOnePartnerImage { get; set; }
        
        public string ParticipantTwoImage { get; set; }
        
        /// <summary>
        /// This is for ProfileImage Of The Partner of ParticipantTwo.
        /// </summary>
        public string ParticipantTwoPartnerImage { get; set; }
        
        /// <summary>
        /// The MRU figures are four independent nullable decimals; this class neither computes the
        /// Value forms nor checks them against each other.
        /// </summary>
        public decimal? HomeMRU { get; set; }

        public decimal? AwayMRU { get; set; }
        
        public decimal? HomeMRUValue { get; set; }

        public decimal? AwayMRUValue { get; set; }

        public string SportType { get; set; }
        
        public bool CanChangeAfterEntryDatePassed { get; set; }
        
        /// <summary>
        /// Nullable, so a fixture without a play-by date carries null rather than a default date.
        /// </summary>
        public DateTime? PlayByDate { get; set; }
        
        public DateTime? LeagueEndDate { get; set; }
        
        public string DateErrorMsgForApp { get; set; }
        
        public DateTime? EndDateForApp { get; set; }
        
        public bool CanEditVenue { get; set; }
        
        /// <summary>
        /// Not created by the constructor, so null until set; unlike HomeScore this holds a list of
        /// values.
        /// </summary>
        public List<decimal> HomeScoresValues { get; set; }
        
        public List<decimal> AwayScoresValues { get; set; }
        
        public string EncodedVenueAddress { get; set; }
        
        public string DivisionName { get; set; }
        
        public bool CanSelectTeamSheet { get; set; }
        
        /// <summary>
        /// Separate team sheet summaries per side, kept alongside the single TeamsheetDetails.
        /// </summary>
        public StatusCalendarId HomeTeamsheetDetails { get; set; }

        public StatusCalendarId AwayTeamsheetDetails { get; set; }
        
        /// <summary>
        /// Created empty by the constructor, so options can be added without a null check.
        /// </summary>
        public List<SelectListItem> SendChangeRequestToList { get; set; }
        
        public List<MemberListItem> Captains1 { get; set; }
        
        public List<MemberListItem> Captains2 { get; set; }
        
        public List<MemberListItem> Support1 { get; set; }
        
        public List<MemberListItem> Support2 { get; set; }
        
        public string HomeTeamUrl { get; set; }
        
        public string AwayTeamUrl { get; set; }
        
        public string AvtarImageUrl { get; set; }
        
        public PublishModal MessagePublishModal { get; set; }
        
        public ActivityType Type { get; set; }
        
        public bool HasScoreCard { get; set; }

        public string ResultString { get; set; }
        
        /// <summary>
        /// Null until set, like every list the constructor does not create.
        /// </summary>
        public List<string> OpposingTeamIds { get; set; }
        
        public string Body { get; set; }
        
        public List<string> OpposingContacts { get; set; }
        
        public MemberView CurrentMember { get; set; }
        
        public IdNamePair TheirTeam { get; set; }
        public string Accept { get; set; }
        public string CommunitySlug { get; set; }
        public string CommunityName { get; set; }
        public bool IsDashboard { get; set; }
        public bool IsHide { get; set; }
        public string CommunityCategory { get; set; }
        public bool LockFixturesAfterPlayByDate { get; set; }
        public bool IsCM { get; set; }
        public string LeagueId { get; set; }
        public bool IsFromApp { get; set; }
        public bool ShowScores { get; set; }
        /// <summary>
        /// Nullable, so a missing team sheet deadline reads as null.
        /// </summary>
        public DateTime? TeamSheetDeadline { get; set; }
        public bool FromFeed { get; set; }
        public string CommunityCode { get; set; }
        
        /// <summary>
        /// Creates only the three select lists; Captains1, Support1, the score lists and all object
        /// properties stay null.
        /// </summary>
        public FixtureListItem()
        {
            ParticipantList = new List<SelectListItem>();
            Venues = new List<SelectListItem>();
            SendChangeRequestToList = new List<SelectListItem>();
        }
    }

    /// <summary>
    /// Id and Name as strings, the same shape as IdNamePair.
    /// </summary>
    public class RequestedByTeamKBackingField
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class RequestedByUserKBackingField
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Unlike the two classes above, Id and Name are typed as object, so readers must cast or
    /// convert them before using them as text.
    /// </summary>
    public class RespondedByUserKBackingField
    {
        public Object Id { get; set; }

        public Object Name { get; set; }
    }

    /// <summary>
    /// Who asked, who answered and the proposed date and time as text; no constructor runs, so
    /// RespondedByUser and the others stay null until set.
    /// </summary>
    public class ChangeRequest
    {
        public string Id { get; set; }

        public IdNamePair RequestedByTeam { get; set; }

        public IdNamePair RequestedByUser { get; set; }

        public string ProposedDate { get; set; }

        public string ProposedTime { get; set; }

        public IdNamePair RespondedByUser { get; set; }

        public string ProposedDateForMobile { get; set; }

        public string Message { get; set; }
    }

    public class IdNamePair
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class FixtureListItemObj
    {
        public FixtureListItem FixtureListItem { get; set; }
    }

    /// <summary>
    /// Carries a list of strings under Result; the list is not created here, so it is null until
    /// set.
    /// </summary>
    public class FixtureResult
    {
        public List<string> Result { get; set; }
    }
    
    //player app
    public class ResultFixtureData
    {
        /// <summary>
        /// Lower-case name, unlike ResultFixtureDataObj.Result, which wraps this class; an unset
        /// value reads as 0.
        /// </summary>
        public int result { get; set; }
    }
    
    public class ResultFixtureDataObj
    {
        public ResultFixtureData Result { get; set; }
    }
    
    /// <summary>
    /// Describes one message dialog; the constructor creates SendMessageMemberList empty, and every
    /// other property starts at its default.
    /// </summary>
    public class ModalProperties
    {
        public MessageModalTypes MessageType { get; set; }

        public string ModalId { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string ShareUrl { get; set; }

        public List<SendMessageMember> SendMessageMemberList { get; set; }

        public string Heading { get; set; }

        public string Name { get; set; }

        public string ActivityName { get; set; }

        public ActivityType ActivityType { get; set; }

        public string ActivityId { get; set; }
        
        public string CommunityId { get; set; }
        
        public string CurrentUser { get; set; }
        
        public string MatchId { get; set; }
        
        public string MessageSource { get; set; }

        public bool JustImport { get; set; }

        public ModalProperties()
        {
            SendMessageMemberList = new List<SendMessageMember>();
        }
    }
}
