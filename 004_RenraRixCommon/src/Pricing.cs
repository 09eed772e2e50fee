namespace RenraRix.Common
{
    /// <summary>
    /// A price with its currency code, as the backend sends it for session add-ons.
    /// </summary>
    public class Pricing
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }

        /// <summary>
        /// The symbol of Currency; an unknown or missing code gives the pound sign, the app's default.
        /// </summary>
        public string GetCurrencySymbol()
        {
            switch (Currency)
            {
                case "USD":
                    return "$";
                case "EUR":
                    return "\u20ac";
                default:
                    return "\u00a3";
            }
        }
    }
}
