/*
 * Wraps the Google Fit exchange input so serialized JSON nests it under
 * GoogleFitTokenExchangeInput.
 */
namespace RenraRix.Common.Models.FitnessTrackers
{
    public class GoogleFitTokenExchangeInputObject
    {
        public GoogleFitTokenExchangeInputModel GoogleFitTokenExchangeInput { get; set; }
    }
}
