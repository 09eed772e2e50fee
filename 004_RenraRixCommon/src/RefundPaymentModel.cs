namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one RefundPaymentInputModelForGP under the RefundPaymentDetail
    /// property.
    /// </summary>
    public class RefundPaymentModel
    {
        public RefundPaymentInputModelForGP RefundPaymentDetail { get; set; }
    }
}
