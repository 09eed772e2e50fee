/*
 * Describes one league or tournament fixture: both participants with their ids, categories,
 * genders, captains and team colours, plus when and where it is played and the score. PlayedOn is
 * nullable, so a match may carry no date. Time, Score and Notes are free strings, and nothing here
 * checks their format. The constructor creates empty ParticipantList and Venues lists so they can
 * be bound at once; Captain1, Captain2 and both TeamCategory values stay null until set.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class LeagueMatchListItem
    {
        public bool IsParticipantOneWinner { get; set; }
        public bool IsParticipantTwoWinner { get; set; }
        public string ParticipantOne { get; set; }
        public string ParticipantTwo { get; set; }
        public System.Nullable<System.DateTime> PlayedOn { get; set; }
        public string Score { get; set; }
        public string Notes { get; set; }
        public string Time { get; set; }
        public string HomeParticipantId { get; set; }
        public TeamCategory TeamCategory1 { get; set; }
        public TeamCategory TeamCategory2 { get; set; }
        public IList<SelectListItem> Venues { get; set; }
        public string TeamGender1 { get; set; }
        public string TeamGender2 { get; set; }
        public string VenueNotes { get; set; }
        public string LeagueName { get; set; }
        public string ParticipantOneId { get; set; }
        public string ParticipantTwoId { get; set; }
        public string DivisionId { get; set; }
        public string MatchId { get; set; }
        public string VenueId { get; set; }
        public IList<SelectListItem> ParticipantList { get; set; }
        public string LeagueId { get; set; }
        public MemberListItem Captain1 { get; set; }
        public MemberListItem Captain2 { get; set; }
        public bool IsTournamentMatch { get; set; }
        public bool IsCaptain { get; set; }
        public int RoundIndex { get; set; }
        public int MatchIndex { get; set; }
        public string TournamentId { get; set; }
        public string AwayTeamID { get; set; }
        public string HomeTeamID { get; set; }
        public string AwayTeamColor { get; set; }
        public string HomeTeamColor { get; set; }
        public bool LockFixtureDates { get; set; }
        /// <summary>
        /// AwayTeamID1, HomeTeamID1, ParticipantOne1 and ParticipantTwo1 are independent of the
        /// same-named properties without the suffix; nothing here copies values between them.
        /// </summary>
        public string AwayTeamID1 { get; set; }
        public string HomeTeamID1 { get; set; }
        public string ParticipantOne1 { get; set; }
        public string ParticipantTwo1 { get; set; }
        public LeagueMatchListItem()
        {
            ParticipantList = new List<SelectListItem>();
            Venues = new List<SelectListItem>();
        }
    }
}
