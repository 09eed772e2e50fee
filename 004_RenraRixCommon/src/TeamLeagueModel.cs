/*
 * Plain data models for team-league fixtures and score cards, with no logic of their own. Views
 * carry a league's divisions, participants and matches out for display, and input models carry a
 * match result or a score card back in. TeamLeagueFixturesView holds
 * TeamLeagueDivisionFixturesInput entries. Each of those holds participant id/name pairs and one
 * TeamLeagueDivisionParticipantView row per match, and a row can embed a TeamLeagueScore built
 * from Rubber entries. SaveTeamLeaueObj and SaveScoreCardObj each wrap a single input model in one
 * property named after its type. Every value is set by callers, and nothing here validates or
 * computes anything.
 */
namespace RenraRix.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A team's name, id and captain as plain strings; all three stay null until a caller sets
    /// them.
    /// </summary>
    public class TeamDetails
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public string Captain { get; set; }
    }

    /// <summary>
    /// Input for saving one league match. Per-participant figures are nullable decimals, so null
    /// means "not supplied" and stays distinct from an entered 0. The played date and time are kept
    /// as strings, so whoever reads this model must parse and check them.
    /// </summary>
    public class SaveTeamLeagueMatchInputModel
    {
        /// <summary>
        /// The empty constructor creates no nested objects, so every string here starts null, every
        /// bool false and every nullable score null.
        /// </summary>
        public SaveTeamLeagueMatchInputModel()
        {
        }

        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string LeagueId { get; set; }

        public string MatchId { get; set; }

        public MatchResult Result { get; set; }

        public string ParticipantOne { get; set; }

        public string ParticipantTwo { get; set; }

        public string PlayedOn { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// DivisionTab is an int and DivisionId is a string. They are independent values, and
        /// nothing here keeps them in step.
        /// </summary>
        public int DivisionTab { get; set; }

        public string DivisionId { get; set; }

        public string Season { get; set; }

        public bool IsReset { get; set; }

        public bool IsDateOnly { get; set; }

        /// <summary>
        /// Sets, matches, rubbers and a manual score are held for each side. Any of them may be
        /// left null, for example when only a manual score is entered.
        /// </summary>
        public decimal? ParticipantOneSets { get; set; }

        public decimal? ParticipantOneMatches { get; set; }

        public decimal? ParticipantOneRubbers { get; set; }

        public decimal? ParticipantOneManualScore { get; set; }

        public decimal? ParticipantTwoSets { get; set; }

        public decimal? ParticipantTwoMatches { get; set; }

        public decimal? ParticipantTwoRubbers { get; set; }

        public decimal? ParticipantTwoManualScore { get; set; }

        /// <summary>
        /// Identifies which participant is at home as an id string. Nothing here checks it against
        /// ParticipantOne or ParticipantTwo.
        /// </summary>
        public string HomeParticipantId { get; set; }

        public string Time { get; set; }

        public string Venue { get; set; }
    }

    /// <summary>
    /// Wraps one SaveTeamLeagueMatchInputModel; the property is null until assigned, because the
    /// constructor sets nothing.
    /// </summary>
    public class SaveTeamLeaueObj
    {
        public SaveTeamLeaueObj()
        {
        }

        public SaveTeamLeagueMatchInputModel SaveTeamLeagueMatchInputModel { get; set; }
    }

    /// <summary>
    /// Wraps one TeamLeagueScoreCardInputModel; as with the match wrapper, the property starts
    /// null.
    /// </summary>
    public class SaveScoreCardObj
    {
        public SaveScoreCardObj()
        {
        }

        public TeamLeagueScoreCardInputModel TeamLeagueScoreCardInputModel { get; set; }
    }

    /// <summary>
    /// Page model for a league's fixtures. The constructor creates empty Input and Seasons lists so
    /// a view can enumerate them without null checks. Every other member keeps its type default
    /// until the caller fills it.
    /// </summary>
    public class TeamLeagueFixturesView : BaseCommunityView
    {
        public TeamLeagueFixturesView()
        {
            this.Input = new List<TeamLeagueDivisionFixturesInput>();
            this.Seasons = new List<SelectListItem>();
        }

        public List<TeamLeagueDivisionFixturesInput> Input { get; set; }

        public string LeagueName { get; set; }

        public string LeagueId { get; set; }

        public string SeasonId { get; set; }

        public bool IsCurrentSeason { get; set; }

        public ActivityState LeagueState { get; set; }

        public bool HasHomeAndAwayFixtures { get; set; }

        public bool HasDraws { get; set; }

        public bool HasWalkovers { get; set; }

        /// <summary>
        /// MRU and the related wording strings are set independently by the caller; nothing here
        /// derives a plural form from a singular one.
        /// </summary>
        public string MRU { get; set; }

        public string MRUPlural { get; set; }

        public string MRUValuePlural { get; set; }

        public string PlayerTerm { get; set; }

        public string PlayerTermPlural { get; set; }

        public bool WinningHasMorePoints { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool ManualScore { get; set; }

        public string ActiveLeagueTab { get; set; }

        public int Season { get; set; }

        /// <summary>
        /// The points settings are plain ints that default to 0. This class only carries them, and
        /// no result is scored here.
        /// </summary>
        public int PointsForWin { get; set; }

        public int PointsForDraw { get; set; }

        public int PointsForPlaying { get; set; }

        public int PointsForMRU { get; set; }

        public int PointsForLostMRU { get; set; }

        public int PointsForWalkoverWin { get; set; }

        public int PointsForWalkoverLoss { get; set; }

        public bool IsSingleMRUSport { get; set; }

        public bool CurrentMemberIsParticipant { get; set; }

        /// <summary>
        /// Season choices as select-list items, starting empty. The chosen season is kept
        /// separately in SeasonId and Season.
        /// </summary>
        public List<SelectListItem> Seasons { get; set; }

        public MatchElement MatchElement { get; set; }

        public int PointsForLostSubMatch { get; set; }

        public int PointsForSubMatch { get; set; }

        public string SubMatchPlural { get; set; }

        /// <summary>
        /// MRUValuePlura and MRUValuePlural are two separate properties, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public string MRUValuePlura { get; set; }

        public string SubMatch { get; set; }

        public string SubMatchIdentifier { get; set; }

        public string MRUIdentifier { get; set; }

        public string MRUValueIdentifier { get; set; }

        public string HostId { get; set; }

        public string HostSlug { get; set; }

        public bool IncludeScorecard { get; set; }

        public bool RequireApproval { get; set; }

        public bool NotifyOrganiser { get; set; }

        /// <summary>
        /// The player, rubber and set counts default to 0 and are not tied to the size of any
        /// scorecard list.
        /// </summary>
        public int NumberOfPlayers { get; set; }

        public int NumberDoublesRubbers { get; set; }

        public int NumberSinglesRubbers { get; set; }

        public int NumberSetsInRubber { get; set; }

        public string Organiser { get; set; }

        public bool IsOrganiser { get; set; }

        public bool IsCaptain { get; set; }

        public bool FixedPairings { get; set; }
    }

    /// <summary>
    /// One division's fixtures. The constructor starts both lists empty, so a division with no
    /// teams or matches still yields empty lists rather than null.
    /// </summary>
    public class TeamLeagueDivisionFixturesInput
    {
        public TeamLeagueDivisionFixturesInput()
        {
            this.ParticipantMatches = new List<TeamLeagueDivisionParticipantView>();
            this.Participants = new List<TeamLeagueDivisionParticipantItem>();
        }

        public string LeagueId { get; set; }

        public string DivisionId { get; set; }

        public string DivisionName { get; set; }

        public List<TeamLeagueDivisionParticipantItem> Participants { get; set; }

        public List<TeamLeagueDivisionParticipantView> ParticipantMatches { get; set; }
    }

    public class TeamLeagueDivisionParticipantItem
    {
        /// <summary>
        /// The only constructor takes both values, so every instance is built with an id and a
        /// name, though either argument may be null and both stay settable.
        /// </summary>
        public TeamLeagueDivisionParticipantItem(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// One match row in a division. The constructor creates the Venues and ParticipantList lists,
    /// but ParticipantOneMembers, ParticipantTwoMembers, Scorecard and both captains stay null
    /// until assigned.
    /// </summary>
    public class TeamLeagueDivisionParticipantView
    {
        public TeamLeagueDivisionParticipantView()
        {
            this.Venues = new List<SelectListItem>();
            this.ParticipantList = new List<SelectListItem>();
        }

        public bool IsAgainstSelf { get; set; }

        public bool CurrentUserCanEditMatch { get; set; }

        public bool IsCaptain { get; set; }

        public string ParticipantOneId { get; set; }

        public string ParticipantOneName { get; set; }

        /// <summary>
        /// The nullable decimal figures for each side (manual score, MRU, MRU value, sub-match) let
        /// an unplayed or partly scored match leave fields null instead of 0.
        /// </summary>
        public decimal? ParticipantOneManualScore { get; set; }

        public decimal? ParticipantOneMRU { get; set; }

        public decimal? ParticipantOneMRUValue { get; set; }

        public decimal? ParticipantOneSubMatch { get; set; }

        public string ParticipantTwoId { get; set; }

        public string ParticipantTwoName { get; set; }

        public decimal? ParticipantTwoManualScore { get; set; }

        public decimal? ParticipantTwoMRU { get; set; }

        public decimal? ParticipantTwoMRUValue { get; set; }

        public decimal? ParticipantTwoSubMatch { get; set; }

        public bool IsPlayTwise { get; set; }

        public string MatchId { get; set; }

        public DateTime? MatchDate { get; set; }

        public string Time { get; set; }

        public bool MatchHasBeenPlayed { get; set; }

        public MatchResult MatchResult { get; set; }

        /// <summary>
        /// Score is a display string kept separately from the numeric fields above; nothing here
        /// builds it from them.
        /// </summary>
        public string Score { get; set; }

        public string Notes { get; set; }

        public TeamLeagueScore Scorecard { get; set; }

        public bool Approved { get; set; }

        public string HomeParticipantId { get; set; }

        public TeamCategory TeamCategory1 { get; set; }

        public TeamCategory TeamCategory2 { get; set; }

        public IList<SelectListItem> Venues { get; set; }

        public string VenueNotes { get; set; }

        public IList<SelectListItem> ParticipantList { get; set; }

        public List<string> ParticipantOneMembers { get; set; }

        public List<string> ParticipantTwoMembers { get; set; }

        public MemberListItem Captain1 { get; set; }

        public MemberListItem Captain2 { get; set; }
    }

    /// <summary>
    /// Score card contents. The constructor creates all three lists empty, so a new score card has
    /// no players and no rubbers but is never null inside.
    /// </summary>
    public class TeamLeagueScore
    {
        public TeamLeagueScore()
        {
            this.Rubbers = new List<Rubber>();
            this.HomePlayers = new List<string>();
            this.AwayPlayers = new List<string>();
        }

        public IList<string> HomePlayers { get; set; }

        public IList<string> AwayPlayers { get; set; }

        public IList<Rubber> Rubbers { get; set; }
    }

    /// <summary>
    /// One rubber of a team match. HomeSets and AwaySets start empty, while HomePair and AwayPair
    /// are not created and stay null until assigned.
    /// </summary>
    public class Rubber
    {
        public Rubber()
        {
            this.HomeSets = new List<int?>();
            this.AwaySets = new List<int?>();
        }

        /// <summary>
        /// Set scores are nullable ints, so a list can hold a slot with no score alongside scored
        /// sets.
        /// </summary>
        public IList<int?> HomeSets { get; set; }

        public IList<int?> AwaySets { get; set; }

        public IList<string> HomePair { get; set; }

        public IList<string> AwayPair { get; set; }
    }

    /// <summary>
    /// Input for saving a match score card. The constructor creates an empty TeamLeagueScore, so
    /// Scorecard and its three lists start non-null. It otherwise mirrors the match input and adds
    /// approval, captain and rubber-layout fields.
    /// </summary>
    public class TeamLeagueScoreCardInputModel
    {
        public TeamLeagueScoreCardInputModel()
        {
            this.Scorecard = new TeamLeagueScore();
        }

        public string CurrentUser { get; set; }

        public string CommunityId { get; set; }

        public string LeagueId { get; set; }

        public string MatchId { get; set; }
        
        public MatchResult Result { get; set; }

        public string ParticipantOne { get; set; }

        public string ParticipantTwo { get; set; }

        public string PlayedOn { get; set; }

        public string Time { get; set; }

        public string Notes { get; set; }

	    public int DivisionTab { get; set; }

        public string DivisionId { get; set; }

        public string Season { get; set; }

        public bool IsReset { get; set; }

        /// <summary>
        /// Save, SetDate, IsDateOnly and IsReset default to false, and nothing in this model sets
        /// or combines them.
        /// </summary>
        public bool Save { get; set; }

        public bool SetDate { get; set; }

        public bool IsDateOnly { get; set; }

        public decimal? ParticipantOneSets { get; set; }

        public decimal? ParticipantOneMatches { get; set; }

        public decimal? ParticipantOneRubbers { get; set; }

        public decimal? ParticipantOneManualScore { get; set; }

        public decimal? ParticipantTwoSets { get; set; }

        public decimal? ParticipantTwoMatches { get; set; }

        public decimal? ParticipantTwoRubbers { get; set; }

        public decimal? ParticipantTwoManualScore { get; set; }

        public TeamLeagueScore Scorecard { get; set; }

        public bool Approved { get; set; }

        public bool RequireApproval { get; set; }

        public bool NotifyOrganiser { get; set; }

        public string Organiser { get; set; }

        public bool IsMatchCaptain { get; set; }

        public bool IsUserAdministrator { get; set; }

        /// <summary>
        /// The rubber and set counts default to 0 and are not checked against the number of entries
        /// in Scorecard.Rubbers.
        /// </summary>
        public int NumberDoublesRubbers { get; set; }

        public int NumberSinglesRubbers { get; set; }

        public int NumberSetsInRubber { get; set; }

        public string HomeTeam { get; set; }

        public string AwayTeam { get; set; }

        public string LeagueName { get; set; }

        public string HomeParticipantId { get; set; }

        public string Venue { get; set; }
    }
}
