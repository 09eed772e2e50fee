namespace RenraRix.Common
{
    /// <summary>
    /// A team of a competition and the user's place in it, with the user's entry fee.
    /// </summary>
    public class DashTeamItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsFull { get; set; }
        public bool Applied { get; set; }
        public bool InSquad { get; set; }
        public bool IsCaptain { get; set; }
        public bool InGuaranteed { get; set; }
        public bool InNonGuaranteed { get; set; }
        public bool InLateEntry { get; set; }
        public CompetitionPaymentDocument PaymentDocument { get; set; }
    }
}
