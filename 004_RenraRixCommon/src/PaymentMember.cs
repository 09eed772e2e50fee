namespace RenraRix.Common
{
    /// <summary>
    /// One line of a competition payment: a fee document, its name, amount and number of teams.
    /// </summary>
    public class PaymentMember
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Amount { get; set; }
        public int TeamCount { get; set; }
    }
}
