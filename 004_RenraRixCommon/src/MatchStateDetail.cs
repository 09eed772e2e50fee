/*
 * Match approval state. MatchStateDetail holds the switches for approving results or team sheets,
 * playing under protest and requesting a result change. It also holds match summary text, the
 * user's roles and a history made of StateHistory entries.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class MatchStateDetail
    {
        /// <summary>
        /// No constructor creates this list, so it is null until assigned.
        /// </summary>
        public List<StateHistory> HistoryDetails { get; set; }

        public bool EnableApproveResult { get; set; }

        public bool EnableApproveTeamSheet { get; set; }

        public bool EnablePlayUnderProtest { get; set; }

        public bool EnableResultChangeRequest { get; set; }

        public string Id { get; set; }

        public string Slug { get; set; }

        public string ApproveResult { get; set; }

        public string ApproveOpposingTeamSheet { get; set; }

        public bool PlayUnderProtest { get; set; }

        public string ResultChangeRequest { get; set; }

        public string MatchId { get; set; }

        public string ActivityType { get; set; }

        public string ActivityId { get; set; }

        public string MatchDate { get; set; }

        public string MatchTime { get; set; }

        public string MatchVenue { get; set; }

        public string HomeParticipant { get; set; }

        public string HomeScore { get; set; }

        public string AwayParticipant { get; set; }

        public string AwayScore { get; set; }

        public string OppositionTeamid { get; set; }

        public bool IsHomeTeamMember { get; set; }

        public bool IsAwayTeamMember { get; set; }

        public bool IsUserAdministrator { get; set; }
    }

    public class StateHistory
    {
        public string StateName { get; set; }

        public string MemberName { get; set; }

        /// <summary>
        /// The property shares its type's name; StateName gives the state as text and StateEnumName
        /// as a MatchStates value.
        /// </summary>
        public DateTime DateTime { get; set; }

        public MatchStates StateEnumName { get; set; }
    }
}
