/*
 * Shows a framed message popup: HelpLabel carries the text and a BACK button closes the popup on
 * the current page. The popup's outline follows the app theme colour.
 */
using System;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix
{
    public class AlertPopupView : ContentView
    {
        /// <summary>
        /// Public and left without text here, so callers set HelpLabel.Text after construction.
        /// </summary>
        public MyLabel HelpLabel;

        public AlertPopupView()
        {
            HelpLabel = new MyLabel
            {
                Style = CustomStyles.MyPopupContentLabelStyle
            };

            var Okbutton = new MyButton
            {
                Text = "BACK",
                Style = CustomStyles.ClosePopupButtonStyle
            };

            // Closes the popup only when MainPage is a NavigationPage whose current page is a
            // CustomContentPage. Any other shape throws, and the exception is swallowed.
            Okbutton.Clicked += delegate
            {
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
            };

            var outerStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = 10,
                Spacing=20,
                Children = { HelpLabel, Okbutton}
            };

            // The frame outline uses Settings.AppThemeColor1, or CustomBlueHex when
            // GetColorFromString falls back.
            var outerContentView = new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 20,
                Content = new Frame
                {
                    Content = outerStackLayout,
                    OutlineColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding = 10
                }
            };

            Content = outerContentView;
        }
    }
}
