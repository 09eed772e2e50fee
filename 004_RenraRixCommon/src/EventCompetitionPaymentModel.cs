namespace RenraRix.Common
{
    /// <summary>
    /// The payment of competition entries: amount and total, how it may be paid (card, deferred,
    /// offline from funds) and the texts of the payment page.
    /// </summary>
    public class EventCompetitionPaymentModel
    {
        public string Title { get; set; }
        public string TeamCompetitionName { get; set; }
        public string TeamCategoryName { get; set; }
        public int TeamCount { get; set; }
        public double Amount { get; set; }
        public double Total { get; set; }
        public string PaymentType { get; set; }
        public bool IsDeferrable { get; set; }
        public bool IsAllowedOffline { get; set; }
        public bool HasOfflineFunds { get; set; }
        public string CreditPaymentText { get; set; }
        public string StripeAccountId { get; set; }
    }
}
