namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// A payment to a merchant, named by the merchant's user name, with the card token.
    /// </summary>
    public class PaymentDetails
    {
        public double Amount { get; set; }
        public string Description { get; set; }
        public string MerchantUserId { get; set; }
        public string StripeToken { get; set; }
    }
}
