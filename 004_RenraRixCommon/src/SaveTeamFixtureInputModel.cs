/*
 * Input for saving one fixture's date, time, venue and participants, found by division, match id
 * and round and match indexes. PlayedOn and Time arrive as strings and are not parsed here;
 * IsDateOnly is a separate flag beside them.
 */
namespace RenraRix.Common
{
    public class SaveTeamFixtureInputModel
    {
        public string UserName { get; set; }
        public string RavenId { get; set; }
        public bool IsTournamentMatch { get; set; }
        public string HomeParticipantId { get; set; }
        public string Id { get; set; }
        public string PlayedOn { get; set; }
        public string Time { get; set; }
        public int RoundIndex { get; set; }
        public int MatchIndex { get; set; }
        public string DivisionId { get; set; }
        public string MatchId { get; set; }
        public bool IsDateOnly { get; set; }
        public string ParticipantOneId { get; set; }
        public string ParticipantTwoId { get; set; }
        public string Venue { get; set; }
    }
}
