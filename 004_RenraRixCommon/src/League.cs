/*
 * Data shapes for leagues. A display model carries a league's settings, divisions, standings rows
 * and match lists. Input models carry match saves, season queries and fixture queries, and
 * one-property wrapper classes enclose a single payload. None of the types has logic beyond
 * constructors that pre-create some collections, so callers fill in every value. DisplayLeagueView
 * holds LeagueDivisionView entries, each division holds DivisionListItem rows, and each row
 * carries a ScoreBreakDown and a TieBreakerAdjustment. Match1 pairs a Home side with an Away side.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using RenraRix.Common;

namespace RenraRix.Common
{
    /// <summary>
    /// Minimal league settings with only two values. DisplayLeagueView repeats both of them, but
    /// its scorecard flag is spelled IncludeScoreCard, with a capital C.
    /// </summary>
    public class League
    {
        public LeagueType LeagueType { get; set; }
        public bool IncludeScorecard { get; set; }
    }

    /// <summary>
    /// League page view model. The constructor makes all eleven list properties empty, so callers
    /// can add items or enumerate without null checks. Single-object properties such as Group,
    /// Division and SignupSheet stay null until a caller assigns them.
    /// </summary>
    public class DisplayLeagueView : BaseCommunityView
    {
        public int LeagueIndex { get; set; }
        public DisplayLeagueView()
        {
            // Only list-typed properties are initialised here. If you add a new collection
            // property, create it here as well, or readers of a fresh instance will get null for
            // it.
            PaymentRequestMembers = new List<PaymentRequestMember>();
            Divisions = new List<LeagueDivisionView>();
            Groups = new List<string>();
            ParticipantQueryList = new List<SelectListItem>();
            CommunityGroups = new List<CommunityGroup>();
            Seasons = new List<SelectListItem>();
            SendMessageMembers = new List<SendMessageMember>();
            SendMessageMemberList = new List<List<SendMessageMember>>();
            Matches = new List<LeagueMatchListItem>();
            MessageModals = new List<ModalProperties>();
            KnockoutTournaments = new List<KnockoutTournamentsDetails>();
        }
        public string LeagueId { get; set; }
        public string LeagueName { get; set; }
        public string LeagueDescription { get; set; }
        /// <summary>
        /// Stored separately from IsLeagueFinished. Nothing in this class keeps the two consistent,
        /// so whoever fills the view must set both.
        /// </summary>
        public ActivityState LeagueState { get; set; }
        public bool IsLeagueFinished { get; set; }
        public bool IsSingleMatchSport { get; set; }
        public string SeasonId { get; set; }
        /// <summary>
        /// An int here, while the input models in this file carry Season as a string. Values
        /// passing between the two shapes need an explicit conversion.
        /// </summary>
        public int Season { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int NumberOfMRU { get; set; }
        public TeamType TeamType { get; set; }
        public bool RequiresChampionshipTieBreak { get; set; }
        /// <summary>
        /// The nullable bool lets null mean "not set", which is a separate state from an explicit
        /// false. RequiresChampionshipTieBreak, the line above, has no such state.
        /// </summary>
        public bool? HasChampionshipTieBreak { get; set; }
        public string MRU { get; set; }
        public string MRUPlural { get; set; }
        public string MRUValue { get; set; }
        public string MRUValuePlural { get; set; }
        public string PlayerTerm { get; set; }
        public string PlayerTermPlural { get; set; }
        public string SubMatchPlural { get; set; }
        public bool HasDraws { get; set; }
        public bool HasWalkovers { get; set; }
        public IList<string> Groups { get; set; }
        public IList<CommunityGroup> CommunityGroups { get; set; }
        public List<SelectListItem> ParticipantQueryList { get; set; }
        public List<LeagueDivisionView> Divisions { get; set; }
        public List<SelectListItem> Seasons { get; set; }

        /// <summary>
        /// The win, draw, playing and MRU point values are whole numbers. The conceded and MRUValue
        /// variants below are decimals, so they can hold fractions such as 0.5.
        /// </summary>
        public int PointsForWin { get; set; }
        public int PointsForDraw { get; set; }
        public int PointsForPlaying { get; set; }
        public int PointsForMRU { get; set; }
        /// <summary>
        /// Decimal, so one adjustment can be fractional. For example, -1.5 stored here stays -1.5
        /// and is not rounded.
        /// </summary>
        public decimal PointsAdjustment { get; set; }
        public List<SendMessageMember> SendMessageMembers { get; set; }
        /// <summary>
        /// A list of lists. The constructor creates only the outer list, so each inner list must be
        /// created by whoever adds it.
        /// </summary>
        public List<List<SendMessageMember>> SendMessageMemberList { get; set; }
        public decimal PointsForWinnerConcededMRU { get; set; }
        public decimal PointsForMRUValue { get; set; }
        public decimal PointsForWinnerConcededMRUValue { get; set; }
        public int PointsForWalkover { get; set; }
        public int PointsForWalkoverLoss { get; set; }
        public string ActiveLeagueTab { get; set; }
        public bool DisplayMRUColumn { get; set; }
        public bool DisplayMRUValueColumn { get; set; }
        public bool DisplaySubMatchColumn { get; set; }
        public string HeaderLabelIfSingleMRU { get; set; }
        /// <summary>
        /// Typed as MatchElement. What it selects depends on that type's definition.
        /// </summary>
        public MatchElement IncludeMatchElementsInMatchScreen { get; set; }
        public bool RequiresPointsForPlaying { get; set; }
        public bool RequiresPointsForMRU { get; set; }
        public bool RequiresPointsForMRUValue { get; set; }
        public string HostId { get; set; }
        public string HostSlug { get; set; }
        public SignupSheet SignupSheet { get; set; }
        public bool AlreadySignedUp { get; set; }
        public bool IsGroupMember { get; set; }
        public int ModalId { get; set; }
        public string JoinUpUrl { get; set; }
        public string EmbedUrl { get; set; }
        public string AddParticipantUrl { get; set; }
        /// <summary>
        /// Declared as IList but initialised with a List. Callers that need List-only methods must
        /// cast it or work through the interface.
        /// </summary>
        public IList<LeagueMatchListItem> Matches { get; set; }
        public bool IsSingleMRUSport { get; set; }
        public string TeamId { get; set; }
        public string TagId { get; set; }
        public List<PaymentRequestMember> PaymentRequestMembers { get; set; }
        public bool RecordPlayers { get; set; }
        public int PlayersPerTeam { get; set; }
        public List<ModalProperties> MessageModals { get; set; }
        public bool HasMatches { get; set; }
        public string Date { get; set; }
        public int SeasonNumber { get; set; }
        
        /// <summary>
        /// Group and Division refer to one chosen group and one chosen division, separate from the
        /// Groups, CommunityGroups and Divisions collections. The constructor leaves both of them
        /// null.
        /// </summary>
        public CommunityGroup Group { get; set; }
        public LeagueDivisionView Division { get; set; }
        public int DivisionCount { get; set; }
        public bool IncludeScoreCard { get; set; }
        public LeagueType LeagueType { get; set; }
        /// <summary>
        /// Read together with HasPlayOffPromotion, HasPlayOffDemotion and NumPlayOffPlaces. This
        /// class does not relate them to one another, so the meaning of each count is set by
        /// whoever fills them.
        /// </summary>
        public int PromotionCount { get; set; }
        public bool HasPlayOffPromotion { get; set; }
        public bool HasPlayOffDemotion { get; set; }
        public int NumPlayOffPlaces { get; set; }
        public bool IsKnockOutStage { get; set; }
        public List<KnockoutTournamentsDetails> KnockoutTournaments { get; set; }
        public int TotalParticipants { get; set; }
    }
    /// <summary>
    /// Envelope whose only member, Result, holds a full DisplayLeagueView.
    /// </summary>
    public class LeagueObj 
    {
        public DisplayLeagueView Result { get; set; }
    }
    /// <summary>
    /// Same envelope shape as LeagueObj, except that Result is a plain string. Any structured
    /// content inside it must be parsed separately.
    /// </summary>
    public class LeagueStringObj 
    {
       public string Result { get; set; }
    }
    /// <summary>
    /// One division of a league. The constructor creates the League list of standings rows empty,
    /// and every other member keeps its type default: null strings and dates, false, and 0.
    /// </summary>
    public class LeagueDivisionView
    {
        public string DivisionName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Despite its name, this holds the division's table rows (DivisionListItem), not a League
        /// object.
        /// </summary>
        public List<DivisionListItem> League { get; set; }
        public bool MemberIsInDivision { get; set; }
        /// <summary>
        /// Typed as object with an internal setter, so only code in this assembly can assign it.
        /// Readers must cast it to whatever shape was stored.
        /// </summary>
        public object ParticipantIds { get; internal set; }
        public int DivisionNumber { get; set; }
        /// <summary>
        /// The promotion and demotion counts and boundaries default to 0. Here 0 is
        /// indistinguishable from "not configured".
        /// </summary>
        public int AutoPromoteCount { get; set; }
        public int PlayOffPromoteBoundary { get; set; }
        public int PlayOffDemoteBoundary { get; set; }
        public int AutoDemoteCount { get; set; }
        public string PromoteTournamentId { get; set; }
        public string DemoteTournamentId { get; set; }
        public string PromoteTournamentName { get; set; }
        public string DemoteTournamentName { get; set; }
        public LeagueDivisionView()
        {
            League = new List<DivisionListItem>();
        }
    }
    /// <summary>
    /// One participant's row in a division table. The constructor makes Team, ScoreBreakDown and
    /// TieBreakerAdjustment non-null, but LeagueTeam and PlayerNames stay null until assigned.
    /// </summary>
    public class DivisionListItem
    {
        public string ParticipantId { get; set; }
        public IList<LeagueTeam> LeagueTeam { get; set; }
        public IList<PlayerInput> Team { get; set; }
        public List<string> PlayerNames { get; set; }
        public int Won { get; set; }
        public int Lost { get; set; }
        public int Drawn { get; set; }
        /// <summary>
        /// The For, Against and Difference members are each stored independently for MRU, MRUValue
        /// and SubMatch. Nothing here derives the difference from the other two, so all three must
        /// be written together.
        /// </summary>
        public decimal ScoreMRUForTally { get; set; }
        public decimal ScoreMRUAgainstTally { get; set; }
        public decimal ScoreMRUDifference { get; set; }
        public decimal ScoreMRUValueForTally { get; set; }
        public decimal ScoreMRUValueAgainstTally { get; set; }
        public decimal ScoreMRUValueDifference { get; set; }
        public decimal PointsAdjustment { get; set; }
        public decimal Points { get; set; }
        public int MatchesPlayed { get; set; }
        public ScoreBreakDown ScoreBreakDown { get; set; }
        public bool HasMatchBeenPlayed { get; set; }
        public bool IsPlayOffPlace { get; set; }
        public bool IsPlayOffDemotionPlace { get; set; }
        public int WalkOversConceded { get; set; }
        /// <summary>
        /// Position, IsTied, TiedWins, TiedPoints and HeadToHead are all plain stored values. Any
        /// ranking that produces them happens outside this class.
        /// </summary>
        public int Position { get; set; }
        public int TiedWins { get; set; }
        public bool IsTied { get; set; }
        public decimal HeadToHead { get; set; }
        public int GroupNumber { get; set; }
        /// <summary>
        /// The setter is internal, so code outside this assembly can read TiedPoints but cannot
        /// assign it.
        /// </summary>
        public int TiedPoints { get; internal set; }
        public decimal UnitsFor { get; set; }
        public decimal UnitsDifference { get; set; }
        public decimal ScoreSubMatchForTally { get; set; }
        public decimal ScoreSubMatchAgainstTally { get; set; }
        public decimal ScoreSubMatchDifference { get; set; }
        public decimal NetRunRate { get; set; }
        public string PointAdjustmentComment { get; set; }
        /// <summary>
        /// Created in the constructor, so a new row has all three adjustments at 0 and can be read
        /// without a null check.
        /// </summary>
        public TieBreakerAdjustment TieBreakerAdjustment { get; set; }
        public string TieBreak { get; set; }
        public DivisionListItem()
        {
            Team = new List<PlayerInput>();
            ScoreBreakDown = new ScoreBreakDown();
            TieBreakerAdjustment = new TieBreakerAdjustment();
        }
    }
    /// <summary>
    /// Three decimal adjustments, one each for SubMatch, MRU and MRUValue. The empty constructor
    /// leaves all three at 0.
    /// </summary>
    public class TieBreakerAdjustment
    {
        public decimal SubMatch { get; set; }
        public decimal MRU { get; set; }
        public decimal MRUValue { get; set; }
        public TieBreakerAdjustment()
        {

        }

    }
    /// <summary>
    /// One player entry, an id and a name, used by DivisionListItem.LeagueTeam.
    /// </summary>
    public class LeagueTeam
    {
        public string PlayerId { get; set; }
        public string PlayerName { get; set; }
    }
    /// <summary>
    /// Each value here, from Drawn onwards, is paired with a Show flag, except Won and
    /// PointsAdjustment, which have none. All flags default to false, so a fresh breakdown shows
    /// nothing beyond those two until a caller turns the flags on.
    /// </summary>
    public class ScoreBreakDown
    {
        public int Won { get; set; }
        public bool ShowDrawn { get; set; }
        public int Drawn { get; set; }
        public bool ShowPlaying { get; set; }
        public int Playing { get; set; }
        public bool ShowWalkoverWin { get; set; }
        public int WalkoverWin { get; set; }
        public bool ShowWalkoverLoss { get; set; }
        public int WalkoverLoss { get; set; }
        public bool ShowMRU { get; set; }
        /// <summary>
        /// The MRU and MRUValue amounts are decimals, while the win, draw, playing and walkover
        /// amounts are ints. Fractional contributions are only possible in the decimal ones.
        /// </summary>
        public decimal MRU { get; set; }
        public bool ShowMRULoss { get; set; }
        public decimal MRULoss { get; set; }
        public bool ShowMRUValue { get; set; }
        public decimal MRUValue { get; set; }
        public bool ShowMRUValueLoss { get; set; }
        public decimal MRUValueLoss { get; set; }
        public decimal PointsAdjustment { get; set; }
        
        public ScoreBreakDown()
        {
        }
    }

    /// <summary>
    /// League-specific match input. It inherits the participant names, ids, set arrays, Result,
    /// PlayedOn and Notes from MatchInput and adds fixture placement and ownership ids.
    /// </summary>
    public class LeagueMatchInput : MatchInput
    {
        public string MatchId { get; set; }
        public int DivisionTab { get; set; }
        public string DivisionId { get; set; }
        public string Season { get; set; }
        public bool IsReset { get; set; }
        public bool IsDateOnly { get; set; }
        public string Source { get; set; }
        public string HomeParticipantId { get; set; }
        public string Time { get; set; }
        public string Venue { get; set; }
        public string CategoryId { get; set; }
        public string TeamId { get; set; }
        public string TagId { get; set; }
        public string LeagueId { get; set; }
        public string TournamentId { get; set; }
        public string Username { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// Held as the ActivityType enum here. DisplayLeagueFixtureDetail, further down, carries
        /// its ActivityType as an int, so moving a value between the two needs a cast.
        /// </summary>
        public ActivityType Type { get; set; }
    }
    /// <summary>
    /// Base match payload: two participants, each identified by a display string and an id, plus a
    /// per-participant array of scores.
    /// </summary>
    public class MatchInput
    {
        public MatchResult Result { get; set; }
        public string ParticipantOne { get; set; }
        public string ParticipantOneId { get; set; }

        /// <summary>
        /// The elements are nullable decimals, so any position in the array can be null.
        /// </summary>
        public decimal?[] ParticipantOneSet { get; set; }
        public string ParticipantTwo { get; set; }
        public string ParticipantTwoId { get; set; }
        public decimal?[] ParticipantTwoSet { get; set; }
        public DateTime? PlayedOn { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// PlayedOn is a nullable DateTime, while PlayedOnForMobile is a separate string. This
        /// class does not keep the two in step.
        /// </summary>
        public string PlayedOnForMobile { get; set; }
    }
    /// <summary>
    /// Season query parameters, all strings, including Season and FilterMatchDate. Callers must
    /// format these values themselves, and parse them when reading.
    /// </summary>
    public class LeagueSeasonInputModel
    {

        public LeagueSeasonInputModel()
        {

        }

        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string Id { get; set; }
        public string Season { get; set; }
        public string ActiveLeagueTab { get; set; }
        public string TeamId { get; set; }
        public string DivisionId { get; set; }
        public string FilterMatchDate { get; set; }
    }
    public class LeagueSeasonDetails
    {
        /// <summary>
        /// Despite its name, this holds a LeagueSeasonInputModel and is null until set.
        /// </summary>
        public LeagueSeasonInputModel DisplayLeagueDetail { get; set; }

        public LeagueSeasonDetails()
        { }
    }




    /// <summary>
    /// Paging and selection numbers for displaying a league. As ints, SeasonNumber, DivisionNumber
    /// and PageNo default to 0 when a payload omits them.
    /// </summary>
    public class DisplayLeagueInput
    {
        public int SeasonNumber { get; set; }
        public int DivisionNumber { get; set; }
        public string Message { get; set; }
        public int PageNo { get; set; }
        public string SeasonId { get; set; }
    }
    public class DisplayLeagueDetail
    {
        public string Id { get; set; }
        public string InnerId { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Lower-case property name, unlike every other member in this file.
        /// </summary>
        public DisplayLeagueInput displayLeagueInput { get; set; }
    }
    public class DisplayLeagueResultData
    {
        public DisplayLeagueDetail DisplayLeagueDetail { get; set; }
    }

    /// <summary>
    /// Wide fixture query that mixes season, division, team, paging and filter fields. Errors is
    /// not initialised, so it stays null until a caller assigns a list.
    /// </summary>
    public class DisplayLeagueFixtureDetail
    {
        public string Season { get; set; }
        public string MatchId { get; set; }
        public string ActiveLeagueTab { get; set; }
        public string TeamId { get; set; }
        public string DivisionId { get; set; }
        public string TeamType { get; set; }
        public string FilterMatchDate { get; set; }
        public int SeasonNumber { get; set; }
        public int DivisionNumber { get; set; }
        public string Id { get; set; }

        public string RavenId { get; set; }
        public string Slug { get; set; }
        public string InnerId { get; set; }
        public string InnerName { get; set; }
        public string ViewTab { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public string Username { get; set; }
        public string MemberId { get; set; }
        public string Message { get; set; }
        public List<string> Errors { get; set; }
        public string NameFilter { get; set; }
        public string LdbTemplate { get; set; }
        public int ActivityType { get; set; }
    }
    public class DisplayLeagueFixtureResultData
    {
        /// <summary>
        /// Despite its name, this member is typed MatchResultView, not DisplayLeagueDetail.
        /// </summary>
        public MatchResultView DisplayLeagueDetail { get; set; }
    }

    /// <summary>
    /// Match-state update that adds approval, protest and team-membership fields to
    /// BaseCommunityInput. The two membership flags are separate bools, so both can be true at once
    /// or both false.
    /// </summary>
    public class SaveMatchStateDetailInput : BaseCommunityInput
    {
        public string ResultApprove { get; set; }
        public string OpposingTS { get; set; }
        public string PlayUnderProtest { get; set; }
        public string ActivityId { get; set; }
        public string OppositionTeamId { get; set; }
        public bool IsHomeTeamMember { get; set; }
        public bool IsAwayTeamMember { get; set; }
    }
    public class SaveMatchStateDetailInputObj
    {
        public SaveMatchStateDetailInput SaveMatchStateDetailInput { get; set; }
    }

    /// <summary>
    /// The constructor makes both the active and finished league lists empty, so a view with no
    /// leagues enumerates cleanly.
    /// </summary>
    public class ListLeaguesView : BaseCommunityView
    {
        public ListLeaguesView()
        {
            ActiveLeagues = new List<LeagueListItem>();
            FinishedLeagues = new List<LeagueListItem>();
        }
        public IList<LeagueListItem> ActiveLeagues { get; set; }
        public IList<LeagueListItem> FinishedLeagues { get; set; }
        public int ModalId { get; set; }
    }
    public class GetLeagueListResultModel
    {
         public ListLeaguesView GetLeagueListResult { get; set; }
    }
    /// <summary>
    /// CurrentLeagues starts empty, but CurrentMember stays null until assigned.
    /// </summary>
    public class ListMyLeagueView : BaseCommunityView
    {
        public ListMyLeagueView()
        {
            CurrentLeagues = new List<LeagueFixturesView>();
        }
        public MemberView CurrentMember { get; set; }
        public List<LeagueFixturesView> CurrentLeagues { get; set; }
    }
    public class GetMyLeagueListResultModel
    { 
        /// <summary>
        /// The result is held as a string, not a ListMyLeagueView, so a caller that wants the
        /// structured view must deserialize it separately.
        /// </summary>
        public string GetMyLeagueListResult { get; set; }
    }

    /// <summary>
    /// Save payload for a league match. Unlike MatchInput, it uses int?[] for the set scores, so
    /// fractional scores cannot be carried here, and PlayedOn is a string rather than a DateTime.
    /// </summary>
    public class SaveLeagueMatchInputModel
    {

        public SaveLeagueMatchInputModel()
        {
            
        }

        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string LeagueId { get; set; }
        public string MatchId { get; set; }
        public MatchResult Result { get; set; }
        public string ParticipantOne { get; set; }
        public int?[] ParticipantOneSet { get; set; }
        public string ParticipantTwo { get; set; }
        public int?[] ParticipantTwoSet { get; set; }
        public string PlayedOn { get; set; }
        public string Notes { get; set; }
        public int DivisionTab { get; set; }
        public string DivisionId { get; set; }
        public string Season { get; set; }
        public bool IsReset { get; set; }
        public bool IsDateOnly { get; set; }
        /// <summary>
        /// Optional scorecard for the match; it is null unless supplied.
        /// </summary>
        public PlayerLeagueScoreCard ScoreCard { get; set; }
        public string HomeParticipantId { get; set; }
        public string Time { get; set; }
        public string Venue { get; set; }
    }
    public class SaveLeagueMatchObj
    {
        public SaveLeagueMatchInputModel SaveLeagueMatchInputModel { get; set; }
    }

    /// <summary>
    /// One side of a match. Its members exactly match Away's, so a change to one should normally be
    /// mirrored in the other. Members, Scores and PlayerRecords are not initialised and stay null
    /// until set.
    /// </summary>
    public class Home
    {
        public string ParticipantId { get; set; }
        public string PreviousMatchId { get; set; }
        public string Seed { get; set; }
        public List<string> Members { get; set; }
        /// <summary>
        /// A list of decimal scores alongside a string ManualScore. This class does not relate the
        /// two.
        /// </summary>
        public List<decimal> Scores { get; set; }
        public string ManualScore { get; set; }
        public string MRU { get; set; }
        public string MRUValue { get; set; }
        public string MRUValuePlural { get; set; }
        public string SubMatch { get; set; }
        public List<string> PlayerRecords { get; set; }
    }

    /// <summary>
    /// Away side, member-for-member the same shape as Home.
    /// </summary>
    public class Away
    {
        public string ParticipantId { get; set; }
        public string PreviousMatchId { get; set; }
        public string Seed { get; set; }
        public List<string> Members { get; set; }
        public List<decimal> Scores { get; set; }
        public string ManualScore { get; set; }
        public string MRU { get; set; }
        public string MRUValue { get; set; }
        public string MRUValuePlural { get; set; }
        public string SubMatch { get; set; }
        public List<string> PlayerRecords { get; set; }
    }
    /// <summary>
    /// A stored match record with a Home and an Away side. Type and FixtureState are plain ints,
    /// and the scorecards, approvals and PlayedOn are strings, so every conversion to enums or
    /// dates happens outside this class.
    /// </summary>
    public class Match1
    {
        public string Id { get; set; }
        public int Type { get; set; }
        public ResultData Result { get; set; }
        public Home Home { get; set; }
        public Away Away { get; set; }
        /// <summary>
        /// Stored only as a flag. Nothing in this type enforces it.
        /// </summary>
        public bool Locked { get; set; }
        public string PlayedOn { get; set; }
        public string Time { get; set; }
        public string Notes { get; set; }
        public string HomeParticipantId { get; set; }
        public string TournamentScoreCard { get; set; }
        public string VenueId { get; set; }
        public bool IsTournamentMatch { get; set; }
        public string TournamentName { get; set; }
        public string ScoreCard { get; set; }
        public string LeagueScoreCard { get; set; }
        public int FixtureState { get; set; }
        public string ChangeRequest { get; set; }
        public string HomeApproval { get; set; }
        public string AwayApproval { get; set; }
        public string DivisionId { get; set; }
        public string SeasonId { get; set; }
        /// <summary>
        /// DivisionId, SeasonId and LadderId can all be set on one record. This class does not
        /// require exactly one of them.
        /// </summary>
        public string LadderId { get; set; }
    }

}
