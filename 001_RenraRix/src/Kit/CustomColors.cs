/*
 * Static colour palette. Most fields are readonly and fixed once the class is first used. The
 * three admin button fields are writable so that the theme can replace them at run time.
 * GetColorFromString turns a colour string from settings into a Color, checking it with a regular
 * expression first and returning the caller's fallback when it is not a colour code.
 */
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// The app's colour palette. Values shared with App.xaml and the Android renderers use the same
    /// codes; the admin button colours are rebuilt from the community theme at run time.
    /// </summary>
    public static class CustomColors
    {
        // App.xaml
        public static readonly Color PrimaryColor = Color.FromHex("#EA8A41");
        /// <summary>
        /// Holds the same code as PrimaryColor but is a separate field, so both names give the same
        /// colour.
        /// </summary>
        public static readonly Color PrimaryColorHex = Color.FromHex("#EA8A41");
        public static readonly Color SecondaryColorHex = Color.FromHex("#F47B3E");
        /// <summary>
        /// The same code is used by ChargeGreenColor, DarkGreenColor and PaidChargeGreenColor. Each
        /// is its own field, so editing one leaves the others unchanged.
        /// </summary>
        public static readonly Color IXVODEXGreenColorHex = Color.FromHex("#21943F");
        /// <summary>
        /// Shares its code with DarkRedColor and UnPaidChargeRedColor; changing one does not change
        /// the others.
        /// </summary>
        public static readonly Color IXVODEXDarkRed = Color.FromHex("#BD3030");
        public static readonly Color CustomScreenBackGroundColorHex = Color.FromHex("#EEEEEE");
        public static readonly Color CustomLightSkinColor = Color.FromHex("#F4F4F4");
        public static readonly Color CustomLabelColor = Color.Black;
        public static readonly Color CustomGreenHex = Color.FromHex("#A2E3B7");
        public static readonly Color IXVODEXLightGreenColorHex = Color.FromHex("#ABEEC1");
        public static readonly Color CustomGrayBackgroundHex = Color.FromHex("#F0F0F0");
        /// <summary>
        /// Also serves as the fallback selected-text colour for borough rows when the theme colour
        /// string is empty or invalid.
        /// </summary>
        public static readonly Color CustomBlueHex = Color.FromHex("#0091F8");
        public static readonly Color CustomGreenColorHex = Color.FromHex("#7CB758");
        /// <summary>
        /// CustomGreenColorHex, this field, AddNewColorHex and the defaults of the admin button
        /// colours all use the same code.
        /// </summary>
        public static readonly Color CustomGreenButtonHex = Color.FromHex("#7CB758");

        // Android renderers: entry fill and hint grey
        public static readonly Color CustomMyEntryBackColor = Color.FromRgb(241, 241, 241);
        /// <summary>
        /// FromRgb takes 0 to 255 per channel, so 241 on each channel equals #F1F1F1, the same as
        /// CustomMyEntryBackColor.
        /// </summary>
        public static readonly Color ListPickerBgColorHex = Color.FromRgb(241, 241, 241);
        public static readonly Color GrayLabelColor = Color.FromRgb(88, 88, 88);
        public static readonly Color CustomCellDividerHex = Color.FromRgb(188, 188, 188);

        // Theme-driven; CommunityUtility sets these from the community theme
        public static Color CustomAdminButtonBGColorHex = Color.FromHex("#7CB758");
        /// <summary>
        /// Writable like the other theme fields; it starts as white until the theme replaces it.
        /// </summary>
        public static Color CustomAdminButtonTextColorHex = Color.White;
        public static Color CustomMobileAdminButtonBGColorHex = Color.FromHex("#7CB758");

        public static readonly Color AddNewColorHex = Color.FromHex("#7CB758");
        public static readonly Color AppliedBlueColor = Color.FromHex("#3399FF");
        public static readonly Color BUCSLightGray = Color.FromHex("#E0E0E0");
        public static readonly Color BUCSLightGreenColorHex = Color.FromHex("#ABEEC1");
        public static readonly Color BUCSLightSkinColor = Color.FromHex("#FAFAFA");
        public static readonly Color BellBlueColor = Color.FromHex("#3299CC");
        public static readonly Color CalenderDaySelectedBackgroundGrayColor = Color.FromHex("#E0E0E0");
        public static readonly Color CalenderLightBlue = Color.FromHex("#D6EAFE");
        public static readonly Color CalenderLightRed = Color.FromHex("#FDDCDC");
        public static readonly Color ChargeGreenColor = Color.FromHex("#21943F");
        public static readonly Color CustomAvailableBlueHex = Color.FromHex("#3399FF");
        public static readonly Color CustomBannerBackgroundHex = Color.FromHex("#EDEDED");
        public static readonly Color CustomBlackHex = Color.Black;
        public static readonly Color CustomDarkGrayBackgroundHex = Color.FromHex("#BCBCBC");
        public static readonly Color CustomDarkGrayShadeBackgroundHex = Color.FromHex("#828282");
        public static readonly Color CustomDisconnectBtnGrayShade = Color.FromHex("#BCBCBC");
        public static readonly Color CustomDodgerBlueHex = Color.FromHex("#1E90FF");
        public static readonly Color CustomFacebookBlueHex = Color.FromHex("#3B5998");
        public static readonly Color CustomHomeSquareDividerHex = Color.FromHex("#E0E0E0");
        public static readonly Color CustomLightBlueHex = Color.FromHex("#D6EAFE");
        public static readonly Color CustomLightDarkGrayBackgroundHex = Color.FromHex("#828282");
        public static readonly Color CustomLightGrayBackgroundHex = Color.FromHex("#F4F4F4");
        public static readonly Color CustomLightRedHex = Color.FromHex("#FF5F58");
        public static readonly Color CustomLightSkinGrayHex = Color.FromHex("#EDEDED");
        public static readonly Color CustomLimeHex = Color.FromHex("#7CAE22");
        public static readonly Color CustomMaroonHex = Color.FromHex("#800000");
        /// <summary>
        /// FromRgb(128, 0, 0) gives the same colour as the hex code of CustomMaroonHex, since hex
        /// 80 is 128.
        /// </summary>
        public static readonly Color CustomMaroonRGB = Color.FromRgb(128, 0, 0);
        public static readonly Color CustomNewSearchBarColorHex = Color.FromHex("#E6E6E6");
        public static readonly Color CustomOrangeGoldenHex = Color.FromHex("#F0B429");
        public static readonly Color CustomPBlueHex = Color.FromHex("#3299CC");
        public static readonly Color CustomRedBrownHex = Color.FromHex("#A52A2A");
        public static readonly Color CustomRedHex = Color.FromHex("#CF0000");
        public static readonly Color CustomRed_C93B37_Hex = Color.FromHex("#C93B37");
        /// <summary>
        /// With eight hex digits FromHex reads the first pair as alpha. Hex 80 is 128 of 255, about
        /// half opaque, over the same RGB as CustomMaroonHex.
        /// </summary>
        public static readonly Color CustomTransMaroonHex = Color.FromHex("#80800000");
        public static readonly Color DarkGrayColor = Color.FromHex("#515151");
        public static readonly Color DarkGreenColor = Color.FromHex("#21943F");
        public static readonly Color DarkRedColor = Color.FromHex("#BD3030");
        public static readonly Color FooterTintTextColor = Color.FromHex("#0091F8");
        public static readonly Color GreenColor = Color.FromHex("#40E02C");
        public static readonly Color HeaderBackgroundColor = Color.White;
        /// <summary>
        /// Transparent, so anything given this colour shows whatever lies behind it.
        /// </summary>
        public static readonly Color HeaderLogoColor = Color.Transparent;
        public static readonly Color HeaderStackBgColorHex = Color.White;
        public static readonly Color HeaderTintTextColor = Color.Black;
        public static readonly Color IXVODEXDarkBlueV2 = Color.FromHex("#1F3A5F");
        public static readonly Color IXVODEXDarkBlueV3 = Color.FromHex("#14263F");
        public static readonly Color IXVODEXDarkGray = Color.FromHex("#515151");
        public static readonly Color IXVODEXDarkGrayV2 = Color.FromHex("#767676");
        public static readonly Color IXVODEXDarkGrayV3 = Color.FromHex("#828282");
        public static readonly Color IXVODEXDarkGreen = Color.FromHex("#1B7A34");
        public static readonly Color IXVODEXLightBlack = Color.FromHex("#333333");
        public static readonly Color IXVODEXLightBlackV2 = Color.FromHex("#444444");
        public static readonly Color IXVODEXLightBlue = Color.FromHex("#D6EAFE");
        public static readonly Color IXVODEXLightDarkBlack = Color.FromHex("#222222");
        public static readonly Color IXVODEXLightGray = Color.FromHex("#E0E0E0");
        public static readonly Color IXVODEXLightGrayV2 = Color.FromHex("#E6E6E6");
        public static readonly Color IXVODEXLightGrayV3 = Color.FromHex("#EDEDED");
        public static readonly Color IXVODEXLightGrayV5 = Color.FromHex("#E8E8E8");
        public static readonly Color IXVODEXLightGrayV6 = Color.FromHex("#BCBCBC");
        public static readonly Color IXVODEXLightGrayV10 = Color.FromHex("#F0F0F0");
        public static readonly Color IXVODEXLightGrayV17 = Color.FromHex("#767676");
        public static readonly Color IXVODEXLightGrayV19 = Color.FromHex("#A0A0A0");
        public static readonly Color IXVODEXLightGrayV20 = Color.FromHex("#C8C8C8");
        public static readonly Color IXVODEXLightGrayV21 = Color.FromHex("#D0D0D0");
        public static readonly Color IXVODEXLightGrayV23 = Color.FromHex("#F4F4F4");
        public static readonly Color IXVODEXLightGreenColorHexV2 = Color.FromHex("#DFF5E6");
        public static readonly Color IXVODEXLightRed = Color.FromHex("#F43E5C");
        public static readonly Color IXVODEXLightSkinColor = Color.FromHex("#F4F4F4");
        public static readonly Color IXVODEXLightSkinColorV2 = Color.FromHex("#FAFAFA");
        public static readonly Color IXVODEXLightSkinColorV3 = Color.FromHex("#F5E9AE");
        public static readonly Color LightBlue = Color.FromHex("#3399FF");
        public static readonly Color LightBlueColor = Color.FromHex("#3399FF");
        public static readonly Color LightGrayColor = Color.FromHex("#BCBCBC");
        public static readonly Color LightGreenColor = Color.FromHex("#ABEEC1");
        public static readonly Color LightRedColorHex = Color.FromHex("#FF5F58");
        public static readonly Color NetworkBackgroundColor = Color.FromHex("#EEEEEE");
        public static readonly Color NetworkBlackLabelColor = Color.Black;
        public static readonly Color NetworkQuickLinksHeaderLabelColor = Color.FromHex("#515151");
        public static readonly Color NetworkQuickLinksLabelColor = Color.FromHex("#0091F8");
        public static readonly Color PaidChargeGreenColor = Color.FromHex("#21943F");
        public static readonly Color RedColor = Color.FromHex("#CF0000");
        public static readonly Color RenneDorBackgroundColor = Color.FromHex("#FAFAFA");
        public static readonly Color RenneDorDarkBlue = Color.FromHex("#1F3A5F");
        public static readonly Color RenneDorGray = Color.FromHex("#767676");
        public static readonly Color RenneDorSkinColor = Color.FromHex("#F5E9AE");
        public static readonly Color UnPaidChargeRedColor = Color.FromHex("#BD3030");
        /// <summary>
        /// Several later names repeat earlier codes, for example LightBlue, LightBlueColor,
        /// AppliedBlueColor and CustomAvailableBlueHex. Each field is independent, so a palette
        /// change must update every name that should follow it.
        /// </summary>
        public static readonly Color WarningOrangeColor = Color.FromHex("#F19D0B");

        /// <summary>
        /// A theme colour from settings (a hex string such as "#FF0000"); the fallback when the
        /// string is empty or not a colour.
        /// </summary>
        public static Color GetColorFromString(string color, Color fallback)
        {
            // IsNullOrWhiteSpace is tested first, so null never reaches Trim. The pattern accepts
            // an optional '#' and 3, 4, 6 or 8 hex digits: " #0091F8 " and "0091F8" pass, while
            // "#12345" and "blue" return the fallback.
            if (string.IsNullOrWhiteSpace(color)
                || !Regex.IsMatch(color.Trim(), "^#?([0-9a-fA-F]{3,4}|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})$"))
            {
                return fallback;
            }
            // The trimmed string goes to FromHex, which reads 3 digits as RGB, 4 as ARGB, 6 as
            // RRGGBB and 8 as AARRGGBB.
            return Color.FromHex(color.Trim());
        }

        /// <summary>
        /// Same as GetColorFromString, used for text colours.
        /// </summary>
        public static Color GetTextColorFromString(string color, Color fallback)
        {
            // Applies exactly the same checks and fallback as GetColorFromString.
            return GetColorFromString(color, fallback);
        }
    }
}
