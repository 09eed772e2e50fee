namespace RenraRix.Common
{
    /// <summary>
    /// One price of a session with tiered pricing and the tag of who pays it (e.g. "Members").
    /// </summary>
    public class TieredPricing
    {
        public string PriceTag { get; set; }
        public double? Price { get; set; }
    }
}
