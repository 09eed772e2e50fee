/*
 * Holds home and away team sheet players, each side's participant id and uniform, and flags for
 * who may edit sheets or kit and whether the sheet is locked. There is no constructor, so both
 * player lists are null until assigned.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FixtureTeamSheetsPlayerListView
    {
        public List<MemberListItem> HomeTeamSheetPlayers { get; set; }
        
        public List<MemberListItem> AwayTeamSheetPlayers { get; set; }

        public MatchStateDetail MatchResultStateDetails { get; set; }
        
        public bool IsHomeCaptainOrTm { get; set; }
        
        public bool IsAwayCaptainOrTm { get; set; }
        
        /// <summary>
        /// A plain flag set by the builder of this view; nothing in the class ties it to the player
        /// lists.
        /// </summary>
        public bool TeamSheetLocked { get; set; }
        
        public string LicenceCardsString { get; set; }
        
        public string TeamSheetLockString { get; set; }
        
        public string HomeParticipantId { get; set; }
        
        public string AwayParticipantId { get; set; }
        
        public Uniform HomeUniform { get; set; }
        
        public Uniform AwayUniform { get; set; }
        
        public bool CanEditKit { get; set; }

        /// <summary>
        /// The member has dismissed the warning shown before approving a team sheet.
        /// </summary>
        public bool IsTeamSheetApprovedDismissed { get; set; }
    }
}
