namespace RenraRix.Common
{
    /// <summary>
    /// The answer of a competition pay-gate call: ResultMessage says why it failed; otherwise the
    /// payment view to show or the entry to make next.
    /// </summary>
    public class CompetitionPaygateViewModel
    {
        public string ResultMessage { get; set; }
        public CompPaymentPaygateView CompPaygateView { get; set; }
        public TeamEligibilityInput EligibilityInput { get; set; }
    }
}
