namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// A merchant of the community as the payments pages list it. UserId is the merchant's user
    /// name, the value a payment to the merchant names it by.
    /// </summary>
    public class PaymentMerchant
    {
        public string MerchantId { get; set; }
        public string UserId { get; set; }
        public string MerchantsName { get; set; }
        public string StripeAccountId { get; set; }
    }
}
