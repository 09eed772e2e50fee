/*
 * Holds the title, banner and type-tab strings, with the type colours given as active and inactive
 * pairs of back and fore colours. Nothing is defaulted or validated, so every value starts null.
 */
namespace RenraRix.Common
{
    public class FinderDisplayHeaderConfig
    {
        public string TitleBackColour { get; set; }
        public string TitleTextColour { get; set; }
        public string Title { get; set; }

        public string BannerImageUrl { get; set; }
        public string BannerTextColour { get; set; }
        public string BannerText { get; set; }

        public string TypeActiveBackColour { get; set; }
        public string TypeActiveForeColour { get; set; }
        public string TypeInactiveBackColour { get; set; }
        public string TypeInactiveForeColour { get; set; }
    }
}
