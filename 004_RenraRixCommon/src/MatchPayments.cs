/*
 * Payment settings for fixtures: pay-gate and offline-payment switches, an optional amount, a
 * recipient and tag, and rules for who pays and who is notified.
 */
namespace RenraRix.Common
{
    public class MatchPayments
    {
        public bool EnablePayGateForFixtures { get; set; }

        public bool EnableOfflinePayments { get; set; }

        /// <summary>
        /// Nullable, so null means no amount was set rather than zero.
        /// </summary>
        public double? Amount { get; set; }

        public string PaymentRecipientId { get; set; }

        public string PaymentTag { get; set; }

        public FixturePaymentParticipantRules FixturePaymentParticipantRule { get; set; }

        public FixturePaymentNotificationRoles FixturePaymentNotificationRole { get; set; }
    }
}
