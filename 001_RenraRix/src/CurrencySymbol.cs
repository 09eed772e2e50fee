/*
 * Maps a three-letter ISO 4217 currency code to its display symbol through a fixed switch.
 */
namespace RenraRix
{
    public class CurrencySymbol
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "usd" or null falls to the default branch.
        /// Example: "PLN" returns the two-character "zł" rather than a single glyph.
        /// </summary>
        public static string GetCurrencySymbol(string currency)
        {
            switch (currency)
            {
                case "USD":
                    return "$";
                case "EUR":
                    return "€";
                case "CRC":
                    return "₡";
                case "GBP":
                    return "£";
                case "ILS":
                    return "₪";
                case "INR":
                    return "₹";
                case "JPY":
                    return "¥";
                case "KRW":
                    return "₩";
                case "NGN":
                    return "₦";
                case "PHP":
                    return "₱";
                case "PLN":
                    return "zł";
                case "PYG":
                    return "₲";
                case "THB":
                    return "฿";
                case "UAH":
                    return "₴";
                case "VND":
                    return "₫";
                // Unlisted codes yield an empty string rather than null, so concatenating the
                // result adds nothing.
                default:
                    return "";
            }
        }
    }
}
