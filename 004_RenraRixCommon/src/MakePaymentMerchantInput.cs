/*
 * Payment request a merchant makes for the current user, with its payment details.
 */
namespace RenraRix.Common
{
    public class MakePaymentMerchantInput
    {
        public string CurrentUser { get; set; }
        public string RavenId { get; set; }
        public string MerchantId { get; set; }
        public PaymentDetailsForPaymentModel PaymentDetails { get; set; }
    }
}
