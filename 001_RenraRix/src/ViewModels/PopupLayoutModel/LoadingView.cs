/*
 * Builds a centred busy indicator: a spinner in the app theme colour above a message, filling the
 * space it is given so it can cover a page while work runs.
 */
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix.ViewModels.PopupLayoutModel
{
    /// <summary>
    /// Busy overlay: a spinner and a message centred over the page. Pages show it with
    /// ShowPopup and remove it with ClosePopup.
    /// </summary>
    public class LoadingView : ContentView
    {
        public LoadingView(string message)
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = new StackLayout
            {
                Spacing = 10,
                Padding = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new ActivityIndicator
                    {
                        // Running from construction; nothing here stops it, so it animates for as
                        // long as the view is shown.
                        IsRunning = true,
                        Color = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                        HorizontalOptions = LayoutOptions.Center
                    },
                    new MyLabel
                    {
                        Style = CustomStyles.MyLabelStyle,
                        Text = message,
                        HorizontalOptions = LayoutOptions.Center
                    }
                }
            };
        }
    }
}
