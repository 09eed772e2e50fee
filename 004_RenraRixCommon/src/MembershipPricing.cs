namespace RenraRix.Common
{
    /// <summary>
    /// A price of a membership product.
    /// </summary>
    public class MembershipPricing
    {
        public double Amount { get; set; }
    }
}
