/*
 * Gathers everything one fixture payment needs: who pays (Username, MemberId), what for (the
 * activity type, fixture, inner activity, match participant and two forms of the match date), the
 * Amount and the member's balance with the merchant, the merchant, payment tag and recipient, the
 * PayGate and offline-payment switches, the Stripe publishable key and token, and Comments.
 */
namespace RenraRix.Common
{
    public class ProcessPayGateInputForFixtures
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string MemberId { get; set; }
        public ActivityType ActivityType { get; set; }
        public string FixtureActivityType { get; set; }
        public string FixtureId { get; set; }
        public string InnerId { get; set; }
        public string InnerName { get; set; }
        public string MatchParticipantId { get; set; }
        public string CurrentMatchDate { get; set; }
        public string CurrentMatchDateForMobile { get; set; }
        public double Amount { get; set; }
        public double MemberBalanceForMerchant { get; set; }
        public bool EnablePayGateFixture { get; set; }
        public bool EnableOfflinePayments { get; set; }
        public string MerchantId { get; set; }
        public string MerchantPaymentTag { get; set; }
        public string PaymentRecipientId { get; set; }
        public string StripePublishableKey { get; set; }
        public string StripeToken { get; set; }
        public string Comments { get; set; }
    }
}
