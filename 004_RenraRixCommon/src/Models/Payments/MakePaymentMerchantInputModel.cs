/*
 * Pairs a card payment to a merchant with the paying CurrentUser and its RavenId.
 */
namespace RenraRix.Common.Models.Payments
{
    public class MakePaymentMerchantInputModel
    {
        public string RavenId { get; set; }
        public string CurrentUser { get; set; }
        public PaymentDetails PaymentDetails { get; set; }
    }
}
