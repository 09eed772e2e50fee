/*
 * Draws a 12-unit-high section break: a 1-unit line, a 10-unit grey band and another 1-unit line,
 * stretched across the width.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Section break in a form: a grey band between two divider lines.
    /// </summary>
    public class SeparatorWithBox : ContentView
    {
        public SeparatorWithBox()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            // Spacing and Padding are 0 so the lines touch the band with no gap.
            Content = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    new SeparatorView(),
                    new BoxView
                    {
                        HeightRequest = 10,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
                    },
                    new SeparatorView()
                }
            };
        }
    }
}
