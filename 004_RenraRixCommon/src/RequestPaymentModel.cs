namespace RenraRix.Common
{
    /// <summary>
    /// Wrapper that carries one RequestPaymentInputModelForGP under the RequestPaymentDetail
    /// property.
    /// </summary>
    public class RequestPaymentModel
    {
        public RequestPaymentInputModelForGP RequestPaymentDetail { get; set; }
    }
}
