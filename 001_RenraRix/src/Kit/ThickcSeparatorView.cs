/*
 * A full-width bar in the same divider colour as SeparatorView, differing from it only in height.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Thick divider between list items.
    /// </summary>
    public class ThickcSeparatorView : BoxView
    {
        public ThickcSeparatorView()
        {
            // Five units high against SeparatorView's one, so it reads as a heavier break than the
            // dividers between rows.
            HeightRequest = 5;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = CustomColors.CustomCellDividerHex;
        }
    }
}
