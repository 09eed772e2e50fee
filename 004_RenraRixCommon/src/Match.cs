/*
 * Holds one fixture's editable state: its type and result, a MatchSide each for home and away, the
 * lock flag, when and where it is played, score cards, payment, state, each team sheet's approval,
 * and the division, season and ladder it belongs to.
 */
using System;

namespace RenraRix.Common
{
    /// <summary>
    /// A fixture as the score screens edit it; Match1 in League.cs is the same record with its
    /// raw values.
    /// </summary>
    public class Match
    {
        public string Id { get; set; }
        public MatchType Type { get; set; }
        /// <summary>
        /// HomeParticipantId is kept apart from Home, so which side is home is read from it rather
        /// than from the sides' order.
        /// </summary>
        public MatchResult Result { get; set; }
        public string HomeParticipantId { get; set; }
        public MatchSide Home { get; set; }
        public MatchSide Away { get; set; }
        public FixturePayment FixturePayment { get; set; }
        public bool Locked { get; set; }
        /// <summary>
        /// Null while no play date is set; the time of day is kept separately as text in Time.
        /// </summary>
        public DateTime? PlayedOn { get; set; }
        public string Time { get; set; }
        public string VenueId { get; set; }
        public string Notes { get; set; }
        public string WalkoverReason { get; set; }
        public bool IsTournamentMatch { get; set; }
        public string TournamentName { get; set; }
        /// <summary>
        /// TournamentScoreCard and LeagueScoreCard are plain strings, while ScoreCard holds the
        /// typed score card.
        /// </summary>
        public string TournamentScoreCard { get; set; }
        public ScoreCard ScoreCard { get; set; }
        public string LeagueScoreCard { get; set; }
        public RenraRixAttachment MatchCardAttachment { get; set; }
        public FixtureState FixtureState { get; set; }
        public string ChangeRequest { get; set; }
        public TeamSheetApproval HomeApproval { get; set; }
        public TeamSheetApproval AwayApproval { get; set; }
        public string DivisionId { get; set; }
        public string SeasonId { get; set; }
        public string LadderId { get; set; }

    }
}
