namespace RenraRix.Common
{
    /// <summary>
    /// A side's fixture fee: whether it has been received.
    /// </summary>
    public class FixtureSidePayment
    {
        public bool IsPaymentReceived { get; set; }
    }
}
