/*
 * View models for entering and showing a match result. MatchResultView gathers what a result
 * screen works with: both sides' teams, players, captains and approvals, the sport's configuration
 * and wording, the league or tournament, scorecard and Duckworth-Lewis data, permission flags and
 * payment state. SaveLeagueMatch and MatchResultViewObj each wrap one of these under a single
 * property. ActivitySettings and Tournament hold competition rules. ScoreComponent and
 * AutoBonusPoint describe scoring parts, and PlayerRecord with PlayerActionResult holds per-player
 * statistics alongside the PlayerAction definitions. The types only hold data; their only logic is
 * constructors that create empty lists.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MatchResultView
             {
        
        public bool Reset { get; set; }

        public string MRUPlural { get; set; }

        public string ActivityId { get; set; }

        public string MatchId { get; set; }

        public List<SelectListItem> ParticipantList { get; set; }
        
        public List<SelectListItem> VenueList { get; set; }
        
        public string VenueNotes { get; set; }

        /// <summary>
        /// Single captains per side; HomeCaptains and AwayCaptains below hold lists, and nothing
        /// here keeps the two forms in step.
        /// </summary>
        public Member HomeCaptain { get; set; }
        public Member AwayCaptain { get; set; }

        //used to output text on the screen
        public string MRU { get; set; }
        public string SubMatchPlural { get; set; }
        public string SubMatch { get; set; }
        public string MRUValuePlural { get; set; }

        public bool IsOrganiser { get; set; }

        public Teams AwayTeam { get; set; }
        public Teams HomeTeam { get; set; }
        public bool CanEdit { get; set; }
        public string ActivityType { get; set; }

        public string PlayerTermPlural { get; set; }

        public SportConfigurationDocument SportsConfig { get; set; }

        public bool IsCompMgmt { get; set; }

        public Match Match { get; set; }

        public string HomeName { get; set; }

        public string AwayName { get; set; }

        /// <summary>
        /// Players and reserves per side, each a name and id pair with its statistic values; the
        /// constructor creates all four lists empty.
        /// </summary>
        public List<PlayerRecord> HomePlayers { get; set; }

        public List<PlayerRecord> HomeReserves { get; set; }

        public List<PlayerRecord> AwayPlayers { get; set; }

        public List<PlayerRecord> AwayReserves { get; set; }

        public string HomeTmId { get; set; }

        public string AwayTmId { get; set; }

        public bool IsLinkedTeamManager { get; set; }

        public League League { get; set; }

        public string ResultHeading { get; set; }

        public bool IsHomeCaptainOrTm { get; set; }

        public bool IsAwayCaptainOrTm { get; set; }

        /// <summary>
        /// Approval state of each side's team sheet; null until assigned.
        /// </summary>
        public TeamSheetApproval HomeApproval { get; set; }

        public TeamSheetApproval AwayApproval { get; set; }

        /// <summary>
        /// PlayerAction and PlayerActionResult both carry an ActionName, the only field that can
        /// pair a recorded value with its action definition.
        /// </summary>
        public List<PlayerAction> PlayerActions { get; set; }

        public string Id { get; set; }

        public string Username { get; set; }

        public string ErrorMessage { get; set; }

        public string PlayedOnforMobile { get; set; }

        public bool CurrentUserCanEditDate { get; set; }

        public bool CurrentUserCanEditResult { get; set; }

        public bool ReadOnly { get; set; }

        public bool ScoreCardInitialised { get; set; }

        public ScoreCard ScoreCard { get; set; }

        public List<SelectListItem> AllHomeTeamMembers { get; set; }

        public List<SelectListItem> AllAwayTeamMembers { get; set; }

        public bool Approve { get; set; }

        public bool IsUserAdministrator { get; set; }

        public bool CanApprove { get; set; }

        public Tournament Tournament { get; set; }

        public ActivitySettings ActivitySettings { get; set; }

        /// <summary>
        /// RoundIndex and MatchIndex default to 0, which is also a valid first position, so 0 alone
        /// does not show that they were set.
        /// </summary>
        public int RoundIndex { get; set; }

        public int MatchIndex { get; set; }

        public string Slug { get; set; }

        public List<SelectListItem> HomeParticipantList { get; set; }

        public List<ScoreComponent> ScoreComponents { get; set; }

        public List<AutoBonusPoint> AutoBonusPoints { get; set; }

        public List<SelectListItem> ParticipantOneList { get; set; }

        public List<SelectListItem> ParticipantTwoList { get; set; }

        public CommunityGroup AwayGroup { get; set; }

        public CommunityGroup HomeGroup { get; set; }

        public string HeaderLabelIfSingleMRU { get; set; }

        /// <summary>
        /// Null unless Duckworth-Lewis data is assigned to this view.
        /// </summary>
        public DuckworthLewisDocument DLDocument { get; set; }

        public bool IsSingleMRUSport { get; set; }

        public bool IsDeleteMatchCard { get; set; }

        public string MatchCardFormApp { get; set; }

        /// <summary>
        /// Not created by the constructor, so these are null until assigned, unlike the single
        /// HomeCaptain and AwayCaptain.
        /// </summary>
        public List<Member> HomeCaptains { get; set; }

        public List<Member> AwayCaptains { get; set; }

        /// <summary>
        /// Nullable, so null means no end date rather than DateTime.MinValue.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public string LeagueMessage { get; set; }

        public string DatePassedMessage { get; set; }

        public string TournamentMessage { get; set; }

        public MatchStateDetail MatchResultStateDetails { get; set; }

        public bool CanViewLicenseCards { get; set; }

        public bool IsEntryDatePassed { get; set; }

        public bool LockFixturesAfterPlayByDate { get; set; }

        public MatchPayments MatchPayments { get; set; }

        /// <summary>
        /// Two separate payment flags; both default to false until the code building the view sets
        /// them.
        /// </summary>
        public bool IsPaymentRuleSatisfiedForEachParticipant { get; set; }

        public bool IsPaymentRuleSatisfiedForEitherParticipant { get; set; }
        
        public string PaymentMessage { get; set; }

        public string CurrentMemberId { get; set; }
        
        public string StripePublishableKey { get; set; }
        
        /// <summary>
        /// A plain double that reads 0 when not set.
        /// </summary>
        public double MemberBalanceForMerchant { get; set; }
        
        public string ActivityName { get; set; }

        public bool CurrentUserCanEditVenuesAndTime { get; set; }

        public string MRUValueHelpText { get; set; }

        public string SubMatchHelpText  { get; set; }

        public string MRUHelpText   { get; set; }

        /// <summary>
        /// Not created by the constructor, so it is null until assigned.
        /// </summary>
        public List<SelectListItem> WalkoverReasons { get; set; }

        public bool CurrentUserCanEditStats { get; set; }

        /// <summary>
        /// Set by the result screens: save only the players' statistics, or only edit them.
        /// </summary>
        public bool OnlySaveStats { get; set; }

        public bool OnlyEditStats { get; set; }

        /// <summary>
        /// The players' names with their user ids, sent back unchanged with a save.
        /// </summary>
        public List<NameIdPair> NameUserIdPair { get; set; }

        /// <summary>
        /// The key of the match card image in blob storage.
        /// </summary>
        public string Uniqueid { get; set; }

        public bool HasMatchCardDeleted { get; set; }

        /// <summary>
        /// Creates 14 lists empty, so screens can enumerate or add without null checks.
        /// HomeCaptains, AwayCaptains, WalkoverReasons and NameUserIdPair are not among them and
        /// stay null.
        /// </summary>
        public MatchResultView()
        {
            ParticipantList = new List<SelectListItem>();
            VenueList = new List<SelectListItem>();
            HomePlayers = new List<PlayerRecord>();
            HomeReserves = new List<PlayerRecord>();
            AwayPlayers = new List<PlayerRecord>();
            AwayReserves = new List<PlayerRecord>();
            PlayerActions = new List<PlayerAction>();
            AllHomeTeamMembers = new List<SelectListItem>();
            AllAwayTeamMembers = new List<SelectListItem>();
            HomeParticipantList = new List<SelectListItem>();
            ScoreComponents = new List<ScoreComponent>();
            AutoBonusPoints = new List<AutoBonusPoint>();
            ParticipantOneList = new List<SelectListItem>();
            ParticipantTwoList = new List<SelectListItem>();
        }
    }

    /// <summary>
    /// Per-activity rules for the result screen: team size, rubbers and sets, which outcomes are
    /// allowed, and who may change dates or enter results.
    /// </summary>
    public class ActivitySettings
    {
        public int PlayersPerTeam { get; set; }

        public bool FixedPairings { get; set; }

        public int NumberDoublesRubbers { get; set; }

        public int NumberSinglesRubbers { get; set; }

        public int NumberSetsInRubber { get; set; }

        public MatchElement IncludeMatchElementsInMatchScreen { get; set; }

        public bool HasDraws { get; set; }

        public bool HasWalkovers { get; set; }

        public bool HasVoids { get; set; }

        public bool HasAbandoned { get; set; }

        public bool ManualScore { get; set; }

        public int NumberOfMRU { get; set; }

        public Team HomeTeam { get; set; }

        public Team AwayTeam { get; set; }

        public bool SelectFromTeamSheets { get; set; }

        public bool AllowManualPlayerEntry { get; set; }

        public bool IncludeScorecard { get; set; }

        /// <summary>
        /// The setter is internal, so only this assembly can set RequireApproval; elsewhere it is
        /// read-only and stays false unless assigned.
        /// </summary>
        public bool RequireApproval { get; internal set; }

        public string Organiser { get; set; }

        public ActivityState State { get; set; }

        public FixturePermissionRoles WhoCanChangeDates { get; set; }

        public FixturePermissionRoles WhoCanEnterResults { get; set; }

        public string GroupId { get; set; }

        public TeamType TeamType { get; set; }

        public bool HasInvoluntaryWalkovers { get; set; }
    }

    /// <summary>
    /// One scoring part with a label, a point cap and bonus settings; this class only stores the
    /// values, and nothing here applies them.
    /// </summary>
    public class ScoreComponent
    {
        public bool DisplayComponent { get; set; }

        public string Label { get; set; }

        public int MaxPoints { get; set; }

        public bool HasBonusPoints { get; set; }

        public int BonusPoints { get; set; }

        public int BonusPointsAboveEqualTo { get; set; }
    }

    /// <summary>
    /// ParticpantString holds an AutoBonusTypes value, not text.
    /// </summary>
    public class AutoBonusPoint
    {
        public AutoBonusTypes ParticpantString { get; set; }

        public bool HasBonusPoints { get; set; }

        public int ScoreSpan { get; set; }

        public int BonusPoints { get; set; }
    }

    /// <summary>
    /// A tournament's settings, rounds and winners, repeating many of the rule fields found on
    /// ActivitySettings.
    /// </summary>
    public class Tournament
    {
        public string Id { get; set; }

        public ActivityState TournamentState { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public TeamType TeamType { get; set; }

        public int NumberOfMRU { get; set; }

        public bool SupportThirdFourthPlacePlayoff { get; set; }

        /// <summary>
        /// Nullable bool with three states: true, false, and null for not set.
        /// </summary>
        public bool? HasChampionshipTieBreak { get; set; }

        public DateTime? StartDate { get; set; }

        public List<TournamentRound> Rounds { get; set; }

        /// <summary>
        /// A list, so it can hold more than one entry; the constructor creates it empty.
        /// </summary>
        public List<string> Winner { get; set; }

        /// <summary>
        /// Nullable, so null means no seed.
        /// </summary>
        public int? Seed { get; set; }

        public int NumberOfParticipants { get; set; }

        public List<string> AllowedGroupsOrTeams { get; set; }

        public bool AllowDuplicateParticipantsInDoubles { get; set; }

        public MatchElement IncludeMatchElementsInMatchScreen { get; set; }

        public bool? EnableSignUpSheet { get; set; }

        public bool IsAutoDraw { get; set; }

        public bool MatchReminder { get; set; }

        public int NumMatchReminderDays { get; set; }

        public bool IncludeScoreCard { get; set; }

        public bool FixedPairings { get; set; }

        public int NumberOfPlayers { get; set; }

        public int NumberDoublesRubbers { get; set; }

        public int NumberSinglesRubbers { get; set; }

        public int NumberSetsInRubber { get; set; }

        public List<AutoDrawParticipant> AutoDrawParticipants { get; set; }

        public bool RecordPlayers { get; set; }

        public int PlayersPerTeam { get; set; }

        public string UpdateResultBy { get; set; }

        public FixturePermissionRoles WhoCanEnterResults { get; set; }

        public FixturePermissionRoles WhoCanChangeDates { get; set; }

        public bool? LockFixtureDates { get; set; }

        public LeagueLinkedTo LeagueLinkedTo { get; set; }

        public string CommunityId { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated { get; set; }

        public List<ScoreComponent> ScoreComponents { get; set; }

        public List<AutoBonusPoint> AutoBonusPoints { get; set; }

        /// <summary>
        /// Creates six lists empty; StartDate, the nullable flags and LeagueLinkedTo stay null
        /// until assigned.
        /// </summary>
        public Tournament()
        {
            Rounds = new List<TournamentRound>();
            Winner = new List<string>();
            AllowedGroupsOrTeams = new List<string>();
            ScoreComponents = new List<ScoreComponent>();
            AutoBonusPoints = new List<AutoBonusPoint>();
            AutoDrawParticipants = new List<AutoDrawParticipant>();
        }
    }

    /// <summary>
    /// Links a tournament to a league, season and division; SeasonNo is an int while DivNo is a
    /// string.
    /// </summary>
    public class LeagueLinkedTo
    {
        public string LeagueId { get; set; }

        public int SeasonNo { get; set; }

        public string DivNo { get; set; }
    }

    public class AutoDrawParticipant
    {
        public string Participant1Id { get; set; }

        public string Participant2Id { get; set; }

        public int? Seed { get; set; }

        public bool IsPlaced { get; set; }

        /// <summary>
        /// Sets all four properties at once; for example ("a", null, 2, false) gives one
        /// participant id, seed 2 and IsPlaced false.
        /// </summary>
        public AutoDrawParticipant(string participant1Id, string participant2Id, int? seed, bool isPlaced)
        {
            Participant1Id = participant1Id;
            Participant2Id = participant2Id;
            Seed = seed;
            IsPlaced = isPlaced;
        }

        /// <summary>
        /// Leaves every property at its default, so the type can be created empty and filled
        /// through its setters, as many serializers require.
        /// </summary>
        public AutoDrawParticipant()
        {
        }
    }

    /// <summary>
    /// A player on a result sheet with their per-action values; the constructor creates the list
    /// empty, while Player stays null.
    /// </summary>
    public class PlayerRecord
    {
        public NameIdPair Player { get; set; }

        public List<PlayerActionResult> PlayerActionResults { get; set; }

        public PlayerRecord()
        {
            PlayerActionResults = new List<PlayerActionResult>();
        }
    }

    /// <summary>
    /// Keeps a bool, an int and a string slot side by side with VariableType; nothing here checks
    /// that only the slot matching VariableType is used.
    /// </summary>
    public class PlayerActionResult
    {
        public string ActionName { get; set; }

        public bool BoolValue { get; set; }

        public int IntValue { get; set; }

        public string StringValue { get; set; }

        public VariableType VariableType { get; set; }
    }

    public class PlayerAction
    {
        public string ActionName { get; set; }

        public VariableType VariableType { get; set; }
    }

    /// <summary>
    /// Per-sport configuration: feature switches, wording for players, MRU and sub-matches, and
    /// default counts. With no constructor, Leaderboards and PlayerActions are null until assigned.
    /// </summary>
    public class SportConfigurationDocument
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsAvailable { get; set; }

        public bool IsSingleMRUSport { get; set; }

        public string PlayerTerm { get; set; }

        public string PlayerTermPlural { get; set; }

        public bool HasSingles { get; set; }

        public bool HasDoubles { get; set; }

        public bool HasTeams { get; set; }

        public bool HasDraws { get; set; }

        public bool HasWalkovers { get; set; }

        public bool DisablePrivateMessaging { get; set; }

        public string PlayArea { get; set; }

        public bool WinningHasMorePoints { get; set; }

        public bool IsPlayboardSport { get; set; }

        public bool AllowDuplicateParticipantsInDoubles { get; set; }

        public bool? HasChampionshipTieBreak { get; set; }

        public bool HasTeamLeagues { get; set; }

        public string QuickPlayString { get; set; }

        public string GroupPlayString { get; set; }

        public bool HasLeagues { get; set; }

        public bool HasTournaments { get; set; }

        public bool HasLadders { get; set; }

        public bool HasGroupPlay { get; set; }

        public bool HasTeamManager { get; set; }

        public bool HasQuickPlay { get; set; }

        public bool HasBookings { get; set; }

        public bool HasProgressPath { get; set; }

        public bool HasFixtures { get; set; }

        public bool HasLeaderboards { get; set; }

        public List<string> Leaderboards { get; set; }

        public string MRU { get; set; }

        public string MRUPlural { get; set; }

        public string MRUValue { get; set; }

        public string MRUValuePlural { get; set; }

        public string SubMatch { get; set; }

        public string SubMatchPlural { get; set; }

        public bool CanEditNumberOfMRU { get; set; }

        public int NumberOfMRU { get; set; }

        public string QuickPlayNoun { get; set; }

        public List<PlayerAction> PlayerActions { get; set; }

        public int PlayersPerTeam { get; set; }

        public bool HasArrivalRegisters { get; set; }

        public string MRUValueHelpText { get; set; }

        public string SubMatchHelpText { get; set; }

        public string MRUHelpText { get; set; }
    }

    /// <summary>
    /// Wraps one MatchResultView under a property of the same name.
    /// </summary>
    public class SaveLeagueMatch
    {
        public MatchResultView MatchResultView { get; set; }
    }

    /// <summary>
    /// Wraps one MatchResultView under a property named DisplayLeagueDetail.
    /// </summary>
    public class MatchResultViewObj
    {
        public MatchResultView DisplayLeagueDetail { get; set; }
    }

    public class MatchResultViewResultClass
    {
        public string Result { get; set; }
    }

    /// <summary>
    /// Request fields for fetching venues for a match and participant; Id, RavenId, Slug and
    /// InnerId are separate strings, and nothing here relates them.
    /// </summary>
    public class VenueInput
    {
        public string ParticipantId { get; set; }
        public string MatchId { get; set; }
        public string Id { get; set; }
        public string RavenId { get; set; }
        public string Slug { get; set; }
        public string Username { get; set; }
        public string InnerId { get; set; }
        public string ActivityTypeName { get; set; }
    }

    public class VenueInputObj
    {
        public VenueInput GetVenuesInput { get; set; }
    }

    /// <summary>
    /// The same fields as VenueInput plus VenueId.
    /// </summary>
    public class VenueNotesInput
    {
        public string VenueId { get; set; }
        public string ParticipantId { get; set; }
        public string MatchId { get; set; }
        public string Id { get; set; }
        public string RavenId { get; set; }
        public string Slug { get; set; }
        public string Username { get; set; }
        public string InnerId { get; set; }
        public string ActivityTypeName { get; set; }
    }

    /// <summary>
    /// The wrapper's property is named GetVenuesInput, like VenueInputObj's, though it holds a
    /// VenueNotesInput.
    /// </summary>
    public class VenueNotesInputObj
    {
        public VenueNotesInput GetVenuesInput { get; set; }
    }

    /// <summary>
    /// Wraps a list of select items under Result.
    /// </summary>
    public class VenueList
    {
        public List<SelectListItem> Result { get; set; }
    }
}
