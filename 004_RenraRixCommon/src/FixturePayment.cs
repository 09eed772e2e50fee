namespace RenraRix.Common
{
    /// <summary>
    /// The fixture fee payments made so far for a Match, one for each side.
    /// </summary>
    public class FixturePayment
    {
        public FixtureSidePayment HomePayment { get; set; }
        public FixtureSidePayment AwayPayment { get; set; }
    }
}
