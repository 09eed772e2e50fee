/*
 * Scaled sizes are computed once, when the class is first used, by adding two points on a tablet.
 * Fixed sizes never scale.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Font sizes. H1 to H8 follow App.xaml: the phone size, two points larger on a tablet.
    /// </summary>
    public static class CustomFonts
    {
        /// <summary>
        /// H0, H9 and H10 scale like H1 to H8; on a tablet, for example, H0 is 22.
        /// </summary>
        public static readonly float H0 = Size(20);
        public static readonly float H1 = Size(18);
        public static readonly float H2 = Size(17);
        public static readonly float H3 = Size(16);
        public static readonly float H4 = Size(15);
        public static readonly float H5 = Size(14);
        public static readonly float H6 = Size(13);
        public static readonly float H7 = Size(12);
        public static readonly float H8 = Size(11);
        public static readonly float H9 = Size(10);
        public static readonly float H10 = Size(9);

        /// <summary>
        /// Fixed values such as the entry sizes and the RALRINOR sizes stay the same on every
        /// device.
        /// </summary>
        public static readonly float EntryFontSize = 14;
        public static readonly float SearchEntryFontSize = 14;
        public static readonly float AllActivitiesHeader = Size(18);

        public static readonly float RALRINORFontSize12 = 12;
        public static readonly float RALRINORFontSize14 = 14;
        public static readonly float RALRINORFontSize16 = 16;
        public static readonly float RALRINORFontSize20 = 20;
        public static readonly float RALRINORFontSize23 = 23;
        public static readonly float RALRINORFontSize24 = 24;
        public static readonly float RALRINORCarouselHeaderFontSize = 24;
        public static readonly float RALRINORCarouselBigHeaderFontSize = 30;

        static float Size(float phone)
        {
            // Example: Size(18) returns 20 on a tablet and 18 on any other idiom.
            return Device.Idiom == TargetIdiom.Tablet ? phone + 2 : phone;
        }
    }
}
