using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Two divider lines, one above the other, closing a list section.
    /// </summary>
    public class DoubleSeparatorView : ContentView
    {
        public DoubleSeparatorView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = new StackLayout
            {
                Spacing = 2,
                Padding = 0,
                Children =
                {
                    new SeparatorView(),
                    new SeparatorView()
                }
            };
        }
    }
}
