/*
 * Duckworth-Lewis data for a match: which side batted first, each side's suspensions and a target
 * score, plus the input for a calculation request. Numeric values are held as strings throughout.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class DuckworthLewisDocument
    {
        public string Id { get; set; }

        public string TargetScore { get; set; }

        public bool HomeTeamBatFirst { get; set; }

        public bool AwayTeamBatFirst { get; set; }

        public List<SuspensionData> HomeTeamSuspension { get; set; }

        public List<SuspensionData> AwayTeamSuspension { get; set; }

        public string MatchId { get; set; }
    }

    public class SuspensionData
    {
        public string OversLeft { get; set; }

        public string Runs { get; set; }

        public string WicketsLeft { get; set; }
    }

    /// <summary>
    /// Adds two team data strings and team one's score to the community input fields it inherits.
    /// </summary>
    public class DLCalculationInput: BaseCommunityInput
    {
        public string team1Data { get; set; }

        public string team2Data { get; set; }

        public string team1Score { get; set; }
    }

    public class DLCalculationInputObj
    {
        public DLCalculationInput DLCalculation { get; set; }
    }
}
