/*
 * A payment to merchant MerchantId, with the member's balance there, card token, comments and a
 * pay-from-balance flag.
 */
namespace RenraRix.Common
{
    public class PaymentDetailsForPaymentModel
    {
        public string MerchantId { get; set; }
        public double Amount { get; set; }
        public double BalanceForMerchant { get; set; }
        public bool PaysFromBalance { get; set; }
        public string StripeToken { get; set; }
        public string Comments { get; set; }
    }
}
