/*
 * Holds what a team league display binds to: league settings and wording, season choices, scoring
 * rules, per-division standings and the fixture list. DisplayTeamLeagueView is the root; each
 * entry in its Divisions is a TeamLeagueDivisionView whose League rows are
 * TeamLeagueDivisionListItem standings entries, and its Matches hold LeagueMatchListItem fixtures.
 * The types here hold data only, with constructors that create empty collections, so those lists
 * can be enumerated on a freshly built object. L repeats the standings row's properties as a
 * separate type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RenraRix.Common
{
    public class DisplayTeamLeagueView : BaseCommunityView
    {
        public int LeagueIndex { get; set; }
        public string LeagueId { get; set; }
        public string LeagueName { get; set; }
        public string LeagueDescription { get; set; }
        /// <summary>
        /// LeagueState and IsLeagueFinished are set independently, and nothing in this class keeps
        /// them in agreement, so whoever fills the view sets both.
        /// </summary>
        public ActivityState LeagueState { get; set; }
        public bool IsLeagueFinished { get; set; }
        public bool IsSingleMatchSport { get; set; }

        public string SeasonId { get; set; }

        public int Season { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// SubMatch, MRU, MRUValue and PlayerTerm each come as a singular and Plural string pair,
        /// so the caller picks the form by count.
        /// </summary>
        public string SubMatch { get; set; }

        public string SubMatchPlural { get; set; }

        public string MRU { get; set; }

        public string MRUPlural { get; set; }

        public string MRUValue { get; set; }

        public string MRUValuePlural { get; set; }

        public string PlayerTerm { get; set; }

        public string PlayerTermPlural { get; set; }

        public bool HasDraws { get; set; }

        public bool HasWalkovers { get; set; }

        public List<string> Groups { get; set; }

        public List<string> ParticipantQueryList { get; set; }

        public List<SelectListItem> ParticipantQueryListItem { get; set; }

        public List<TeamLeagueDivisionView> Divisions { get; set; }

        public List<SelectListItem> Seasons { get; set; }

        /// <summary>
        /// Win, draw, playing, MRU, walkover and walkover-loss points are whole numbers, while the
        /// MRU-value and winner-conceded rates are decimal; a standings row's Points is decimal, so
        /// it can hold fractional totals from them.
        /// </summary>
        public int PointsForWin { get; set; }

        public int PointsForDraw { get; set; }

        public int PointsForPlaying { get; set; }

        public int PointsForMRU { get; set; }

        public decimal PointsForWinnerConcededMRU { get; set; }

        public decimal PointsForMRUValue { get; set; }

        public decimal PointsForWinnerConcededMRUValue { get; set; }

        public int PointsForWalkover { get; set; }

        public int PointsForWalkoverLoss { get; set; }

        public string ActiveLeagueTab { get; set; }

        public bool DisplayMRUColumn { get; set; }

        public bool DisplayMRUValueColumn { get; set; }

        public string HeaderLabelIfSingleMRU { get; set; }

        public MatchElement IncludeMatchElementsInMatchScreen { get; set; }

        public IList<LeagueMatchListItem> Matches { get; set; }

        /// <summary>
        /// The RequiresPointsFor flags sit beside the matching PointsFor values but are not derived
        /// from them here, so a zero value and a false flag are separate facts.
        /// </summary>
        public bool RequiresPointsForPlaying { get; set; }

        public bool RequiresPointsForMRU { get; set; }

        public bool RequiresPointsForMRUValue { get; set; }

        public bool CurrentMemberIsParticipant { get; set; }

        public IList<SelectListItem> GenderQueryList { get; set; }

        public int PointsForSubMatch { get; set; }

        public int PointsForConcededSubMatch { get; set; }

        public bool DisplaySubMatchColumn { get; set; }

        public bool ManualScore { get; set; }

        public List<SelectListItem> MerchantList { get; set; }

        public bool IsMerchant { get; set; }

        public string MerchantId { get; set; }

        public List<PaymentRequestMember> PaymentRequestMembers { get; set; }

        /// <summary>
        /// The constructor creates only the outer list; whoever adds a group of members creates
        /// each inner list.
        /// </summary>
        public List<List<SendMessageMember>> SendMessageMemberList { get; set; }
        public bool LockFixtureDates { get; set; }
        public bool RequiresPointsForSubMatch { get; set; }

        /// <summary>
        /// Every collection property declared in this class starts as an empty list, as does Errors
        /// from BaseCommunityView; strings, dates and other reference properties stay at their
        /// defaults.
        /// </summary>
        public DisplayTeamLeagueView()
        {
            Errors = new List<string>();
            Groups = new List<string>();
            ParticipantQueryList = new List<string>();
            ParticipantQueryListItem = new List<SelectListItem>();
            Divisions = new List<TeamLeagueDivisionView>();
            Seasons = new List<SelectListItem>();
            Matches = new List<LeagueMatchListItem>();
            MerchantList = new List<SelectListItem>();
            PaymentRequestMembers = new List<PaymentRequestMember>();
            SendMessageMemberList = new List<List<SendMessageMember>>();

            // Pre-filled with four gender filter choices. The first is selected by default and its
            // Value, NO FILTER, differs from its Text; the others use the same string for Text and
            // Value.
            GenderQueryList = new List<SelectListItem>
            {
                new SelectListItem() { Text = "--NO FILTER--", Value = "NO FILTER", Selected = true },
                new SelectListItem() { Text = "Male", Value = "Male" },
                new SelectListItem() { Text = "Female", Value = "Female" },
                new SelectListItem() { Text = "Mixed", Value = "Mixed" }
            };
        }
    }
    /// <summary>
    /// One division's standings. League is created empty, so a division with no rows enumerates as
    /// empty rather than null. Nothing here computes MemberIsInDivision.
    /// </summary>
    public class TeamLeagueDivisionView
    {
        public string DivisionName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public IList<TeamLeagueDivisionListItem> League { get; set; }
        public bool MemberIsInDivision { get; set; }
        public TeamLeagueDivisionView()
        {
            this.League = new List<TeamLeagueDivisionListItem>();
        }
    }
    /// <summary>
    /// One team's standings row. Each Difference is stored rather than computed from its For and
    /// Against tallies, so For 30 and Against 18 give a Difference of 12 only if it is set
    /// explicitly. Team, Members and ScoreBreakDown start empty; Captain stays null.
    /// </summary>
    public class TeamLeagueDivisionListItem
    {
        public string ParticipantId { get; set; }
        public string TeamString { get; set; }
        public IList<PlayerInput> Team { get; set; }
        public IList<MemberListItem> Members { get; set; }
        public MemberListItem Captain { get; set; }
        public int Won { get; set; }
        public int Lost { get; set; }
        public int Drawn { get; set; }
        public decimal ScoreMRUForTally { get; set; }
        public decimal ScoreMRUAgainstTally { get; set; }
        public decimal ScoreMRUDifference { get; set; }
        public decimal ScoreMRUValueForTally { get; set; }
        public decimal ScoreMRUValueAgainstTally { get; set; }
        public decimal ScoreMRUValueDifference { get; set; }
        public decimal ScoreSubMatchForTally { get; set; }
        public decimal ScoreSubMatchAgainstTally { get; set; }
        public decimal ScoreSubMatchDifference { get; set; }
        public decimal ScoreManualForTally { get; set; }
        public decimal ScoreManualAgainstTally { get; set; }
        public decimal ScoreManualDifference { get; set; }
        public decimal PointsAdjustment { get; set; }
        public decimal Points { get; set; }
        public int MatchesPlayed { get; set; }
        public ScoreBreakDown ScoreBreakDown { get; set; }
        public bool HasMatchBeenPlayed { get; set; }
        public TeamLeagueDivisionListItem()
        {
            this.Team = new List<PlayerInput>();
            Members = new List<MemberListItem>();
            this.ScoreBreakDown = new ScoreBreakDown();
        }
    }
    /// <summary>
    /// Has the same properties and constructor defaults as TeamLeagueDivisionListItem, but as an
    /// unrelated type, so one can't be passed where the other is expected without copying each
    /// property.
    /// </summary>
    public class L
    {
        public string ParticipantId { get; set; }
        public string TeamString { get; set; }
        public IList<PlayerInput> Team { get; set; }
        public IList<MemberListItem> Members { get; set; }
        public MemberListItem Captain { get; set; }
        public int Won { get; set; }
        public int Lost { get; set; }
        public int Drawn { get; set; }
        public decimal ScoreMRUForTally { get; set; }
        public decimal ScoreMRUAgainstTally { get; set; }
        public decimal ScoreMRUDifference { get; set; }
        public decimal ScoreMRUValueForTally { get; set; }
        public decimal ScoreMRUValueAgainstTally { get; set; }
        public decimal ScoreMRUValueDifference { get; set; }
        public decimal ScoreSubMatchForTally { get; set; }
        public decimal ScoreSubMatchAgainstTally { get; set; }
        public decimal ScoreSubMatchDifference { get; set; }
        public decimal ScoreManualForTally { get; set; }
        public decimal ScoreManualAgainstTally { get; set; }
        public decimal ScoreManualDifference { get; set; }
        public decimal PointsAdjustment { get; set; }
        public decimal Points { get; set; }
        public int MatchesPlayed { get; set; }
        public ScoreBreakDown ScoreBreakDown { get; set; }
        public bool HasMatchBeenPlayed { get; set; }
        public L()
        {
            this.Team = new List<PlayerInput>();
            Members = new List<MemberListItem>();
            this.ScoreBreakDown = new ScoreBreakDown();
        }
    }
}
