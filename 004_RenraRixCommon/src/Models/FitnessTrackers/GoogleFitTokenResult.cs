/*
 * Holds Google's token reply in its GetGoogleFitTokenDetail member.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class GoogleFitTokenResult
    {
        public GoogleFitTokenResponse GetGoogleFitTokenDetail { get; set; }
    }
}
