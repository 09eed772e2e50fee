using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// One-unit horizontal divider line between rows.
    /// </summary>
    public class SeparatorView : BoxView
    {
        public SeparatorView()
        {
            HeightRequest = 1;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = CustomColors.CustomCellDividerHex;
        }
    }
}
