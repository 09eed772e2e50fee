namespace RenraRix.Common.Models.GroupPlay
{
    /// <summary>
    /// A payment for a signup: by card (StripeToken) or offline, then NextMethod (the availability
    /// action, or "TeamSignUp") for activity InnerId.
    /// </summary>
    public class ProcessPayGateInputForGroupPlay : ProcessPayGateInput
    {
        public string NextMethod { get; set; }
        public bool PaidOffline { get; set; }
    }
}
