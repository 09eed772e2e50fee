/*
 * Wraps a RequestPaymentInput in a property named RequestPaymentDetail.
 */
namespace RenraRix.Common
{
    public class RequestPaymentMerchantInputObject
    {
        public RequestPaymentInput RequestPaymentDetail { get; set; }
    }
}
