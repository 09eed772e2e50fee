using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One side (home or away) of a Match as the result screens read and send it: its
    /// participant and members, set scores, score components and the totals (MRU, its value,
    /// sub-matches or rubbers, a manual score).
    /// </summary>
    public class MatchSide
    {
        public string ParticipantId { get; set; }
        public string PreviousMatchId { get; set; }
        public string Seed { get; set; }
        public List<string> Members { get; set; }
        public List<decimal?> Scores { get; set; }
        public List<ScoreComponentValue> ScoreComponents { get; set; }
        public decimal? MRU { get; set; }
        public decimal? MRUValue { get; set; }
        public string MRUValuePlural { get; set; }
        public decimal? SubMatch { get; set; }
        public decimal? ManualScore { get; set; }
        public List<string> PlayerRecords { get; set; }
    }
}
