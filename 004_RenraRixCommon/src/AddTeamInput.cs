/*
 * Defines plain data classes for competition setup and team entry: settings flags and permission
 * roles, stored teams and their players, and inputs for adding teams, categories and venues or
 * filtering a team list. None of them holds logic beyond constructors. Only AddTeamInput,
 * AddVenueInput and EligibleGroups create lists, and only the lists those constructors name start
 * non-null; every other list property starts null. FilterTeamListInput derives from
 * BaseCommunityInput and is carried inside FilterTeamListInputObj, and
 * FilterTeamListInputStringObj holds a single string Result.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// No constructor sets anything here, so every bool flag starts false and every string, role
    /// and list property starts at its default until assigned.
    /// </summary>
    public class CompetitionManagementSettings
    {
        public bool ControlledTeamEntry { get; set; }

        public bool SUNameEntry { get; set; }

        public bool OnlyTeamEntryWithTSU { get; set; }

        public bool UseTCPrefix { get; set; }

        public bool UseTeamCategories { get; set; }

        public bool UseTeamTypes { get; set; }

        public bool UseTTSuffix { get; set; }

        public bool LetTeamsChangeTeamType { get; set; }

        public bool PlayersCanJoinThemselves { get; set; }

        public bool Initialised { get; set; }

        public bool PlayerRankings { get; set; }

        public bool LockFixturesAfterPlayByDate { get; set; }

        public bool OppositionApproves { get; set; }

        public bool ResultChangeRequest { get; set; }
        public bool TeamSheetApprovals { get; set; }

        public bool PlayUnderProtest { get; set; }

        public bool ResultApproval { get; set; }

        public bool EnableWalkoverReason { get; set; }

        public bool EnableVoidReason { get; set; }

        public bool UseTeamPricing { get; set; }

        public string ResultChangeRequestApprover { get; set; }

        public string CheckEligibleString { get; set; }

        public string ApplyForTeamString { get; set; }

        public string PaymentRecipientId { get; set; }

        public string PaymentTag { get; set; }

        /// <summary>
        /// Nullable, so a settings object can carry no default price at all; code reading it must
        /// handle null rather than treat it as zero.
        /// </summary>
        public double? DefaultTeamPrice { get; set; }

        public RenraRix.Common.Models.Community.TeamCountSuffix
            TeamCountSuffix { get; set; }

        public RenraRix.Common.Models.Community.CustomNaming
            CustomPrefix { get; set; }

        public RenraRix.Common.Models.Community.CustomNaming
            CustomSuffix { get; set; }

        public FixturePermissionRoles WhoCanAddTeams { get; set; }

        public FixturePermissionRoles WhoCanEnterTeamsForTeamSignups { get; set; }

        public FixturePermissionRoles WhoCanRaiseChangeRequests { get; set; }

        public FixturePermissionRoles WhoCanManageSquads { get; set; }

        public FixturePermissionRoles WhoCanManageTeamsheets { get; set; }

        public FixturePermissionRoles WhoCanViewLicenseCards { get; set; }

        public FixturePermissionRoles WhoCanSeeAllTeams { get; set; }

        /// <summary>
        /// Neither this list nor VoidReasons is created by the class, so both are null until
        /// assigned; a caller adding a reason must create the list first.
        /// </summary>
        public List<string> WalkoverReasons { get; set; }

        public List<string> VoidReasons { get; set; }

        public FixturePaymentNotificationRoles EmailNotificationforTeam { get; set; }
    }

    /// <summary>
    /// AppliedMembers and Players are not created by this class and stay null until set, so readers
    /// must check them before iterating.
    /// </summary>
    public class Team
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Captain { get; set; }

        public string GroupId { get; set; }

        public string TeamCategoryId { get; set; }

        public string TeamGender { get; set; }

        public string RelatedCommunityId { get; set; }

        public bool IsChildTeam { get; set; }

        public ColorConfiguration TeamColor { get; set; }

        public string VenueId { get; set; }

        public string TeamTypeId { get; set; }

        public List<string> AppliedMembers { get; set; }

        public TeamStatus TeamStatus { get; set; }

        /// <summary>
        /// Nullable, unlike AddTeamInput.CurrentTeamRank, so a team can exist with no rank at all.
        /// </summary>
        public int? Rank { get; set; }

        public bool CanCaptainEnterResult { get; set; }
        
        public string InvitedCaptain { get; set; }
        
        public List<Player> Players { get; set; }
    }

    /// <summary>
    /// One entry in Team.Players, identified by MemberId; Count starts at 0 and Normal at false
    /// unless set.
    /// </summary>
    public class Player
    {
        public string MemberId { get; set; }

        public int Count { get; set; }

        public bool Normal { get; set; }
    }

    /// <summary>
    /// The constructor gives MemberIds an empty list so members can be appended without a null
    /// check; every other property starts at its default.
    /// </summary>
    public class AddTeamInput
    {
        public string Name { get; set; }

        public string Captain { get; set; }

        public string MasterCaptain { get; set; }

        public string CaptainEmail { get; set; }

        public List<string> MemberIds { get; set; }

        public string Group { get; set; }

        public bool CreateTeamManager { get; set; }

        public bool IsCaptain { get; set; }

        public bool InviteCaptain { get; set; }

        public string TeamCategory { get; set; }

        public string Venue { get; set; }

        public string VenueNotes { get; set; }

        public string TeamGender { get; set; }

        public bool OpenToAll { get; set; }

        public string DefaultHomeLocation { get; set; }

        public string Flag { get; set; }
        
        public ColorConfiguration TeamColor { get; set; }

        public string TeamType { get; set; }

        /// <summary>
        /// A plain int, so an unset rank reads as 0 and cannot be told apart from an explicit 0.
        /// </summary>
        public int CurrentTeamRank { get; set; }
        
        public bool IsFromMultiple { get; set; } 
        
        public string TeamTypeName { get; set; }
        
        public string TeamCategoryName { get; set; }
        
        /// <summary>
        /// Defaults to 0 when the caller does not set it; this class does not check the value.
        /// </summary>
        public int NumberOfTeamsToAdd { get; set; }
        
        public AddTeamInput()
        {
            MemberIds = new List<string>();
        }
    }

    public class AddCategoryInput
    {
        public string CategoryName { get; set; }

        public string CategoryId { get; set; }

        public string ContactId { get; set; }

        public string CatTagId { get; set; }
    }

    /// <summary>
    /// Carries one venue in Address, Notes and VenueId and also a list form of each; the
    /// constructor creates the three lists empty, and nothing here keeps them the same length.
    /// </summary>
    public class AddVenueInput
    {
        public string Address { get; set; }

        public string Notes { get; set; }

        public string VenueId { get; set; }

        public string CategoryId { get; set; }
        public List<string> AddressList { get; set; }
        public List<string> NotesList { get; set; }
        public List<string> VenueIdList { get; set; }

        public AddVenueInput()
        {
            AddressList = new List<string>();
            NotesList = new List<string>();
            VenueIdList = new List<string>();
        }
    }

    public class ETAMemberDetails
    {
        public string MemberId { get; set; }

        public string UserId { get; set; }

        public string EmailAddress { get; set; }

        public string Name { get; set; }

        public string ETANumber { get; set; }

        public string Status { get; set; }

    }

    /// <summary>
    /// The constructor creates GroupList only; GroupListAll and GroupListAny stay null until
    /// assigned.
    /// </summary>
    public class EligibleGroups
    {
        public List<SelectListItem> GroupList { get; set; }

        public List<string> GroupListAll { get; set; }

        public List<string> GroupListAny { get; set; }
        
        public EligibleGroups()
        {
            GroupList = new List<SelectListItem>();
        }

    }
    
    /// <summary>
    /// Adds team filter values to the fields inherited from BaseCommunityInput.
    /// </summary>
    public class FilterTeamListInput:BaseCommunityInput
    {
        public string CategoryId { get; set; }
        
        public string TeamId { get; set; }
        
        public string TeamName { get; set; }
        
        public string flag { get; set; }
        
        public bool AddNew { get; set; }
        
        public string CategoryIdForSports { get; set; }
        
        public string TeamTypeIdForSports { get; set; }
        
        public string SearchTerm { get; set; }
        
        public bool CanEditSquad { get; set; }
        
        public bool IsFromApp { get; set; }
    }

    /// <summary>
    /// Wraps one FilterTeamListInput in a property of the same name.
    /// </summary>
    public class FilterTeamListInputObj
    {
        public FilterTeamListInput FilterTeamListInput { get; set; }
    }
    
    
    
    public class FilterTeamListInputStringObj
    {
        public string Result { get; set; }

    }
    
    
}
