/*
 * Three string ids travel together as one cancel-payment input.
 */
namespace RenraRix.Common
{
    public class CancelPaymentInput
    {
        public string CurrentUser { get; set; }
        public string RavenId { get; set; }
        public string PaymentId { get; set; }
    }
}
