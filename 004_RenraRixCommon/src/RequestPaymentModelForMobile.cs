/*
 * Wraps the list-based RequestPaymentInputModel under the same RequestPaymentDetail name.
 */
namespace RenraRix.Common
{
    public class RequestPaymentModelForMobile
    {
        public RequestPaymentInputModel RequestPaymentDetail { get; set; }
    }
}
