namespace RenraRix.Common
{
    /// <summary>
    /// One side's fixture fee: whether it has been received.
    /// </summary>
    public class FixtureParticipantPayment
    {
        public bool IsPaymentReceived { get; set; }
    }
}
