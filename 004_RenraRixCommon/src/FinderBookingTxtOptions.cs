/*
 * Holds three label strings, each given an English default in the constructor that a caller can
 * overwrite.
 */
namespace RenraRix.Common
{
    public class FinderBookingTxtOptions
    {
        public string Full { get; set; }
        public string WebsiteLink { get; set; }
        public string Book { get; set; }

        public FinderBookingTxtOptions()
        {
            Full = "Sold Out";
            WebsiteLink = "Go To Provider";
            Book = "Book";
        }
    }
}
