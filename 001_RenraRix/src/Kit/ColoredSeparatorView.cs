/*
 * Wraps a full-width BoxView filled with the given colour; its height is 1 unless a height is
 * passed.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Horizontal divider in the given colour and thickness.
    /// </summary>
    public class ColoredSeparatorView : ContentView
    {
        public ColoredSeparatorView(Color color, double? height = null)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = new BoxView
            {
                HeightRequest = height ?? 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = color
            };
        }
    }
}
