namespace RenraRix.Common
{
    /// <summary>
    /// A member's entry fee for a competition team.
    /// </summary>
    public class CompetitionPaymentDocument
    {
        public string Id { get; set; }
        public double Price { get; set; }
        public CompetitionPaymentStatus PaymentStatus { get; set; }
    }
}
