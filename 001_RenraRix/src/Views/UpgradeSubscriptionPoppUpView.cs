/*
 * Builds a centred white card with a bold heading, a fixed explanation and a full-width Close
 * button. The view fills its parent so that the card can centre itself. The Close handler finds
 * the visible page and asks it to close its popup. It tries ICustomContentPage first and
 * CustomContentPage second. Any exception in the handler is discarded.
 */
using System;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix.Views
{
    /// <summary>
    /// Shown when a feature needs a subscription that the user or community does not have. It
    /// only informs; Close removes it from the page.
    /// </summary>
    public class UpgradeSubscriptionPoppUpView : ContentView
    {
        public UpgradeSubscriptionPoppUpView()
        {
            var closeButton = new MyButton
            {
                Text = "Close",
                Style = CustomStyles.SaveButtonStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            closeButton.Clicked += (sender, e) =>
            {
                // Exceptions from the page lookup or from ClosePopup are caught and dropped, and
                // the tap simply ends.
                try
                {
                    var main = Application.Current.MainPage;
                    // With a NavigationPage root this is its top page. With any other root, or a
                    // null CurrentPage, the ?? falls back to MainPage itself.
                    var page = (main as NavigationPage)?.CurrentPage ?? main;
                    // A page that matches neither type makes the null-conditional call a no-op, so
                    // the tap does nothing.
                    if (page is ICustomContentPage customPage)
                    {
                        customPage.ClosePopup();
                    }
                    else
                    {
                        (page as CustomContentPage)?.ClosePopup();
                    }
                }
                catch (Exception)
                {
                }
            };

            // Filling both directions lets the frame's CenterAndExpand place the card in the
            // middle of the whole area.
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Content = new Frame
            {
                Margin = 30,
                Padding = 20,
                CornerRadius = 10,
                HasShadow = false,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        new MyLabel
                        {
                            Style = CustomStyles.MyHeaderLabelStyle,
                            Text = "Upgrade required",
                            FontAttributes = FontAttributes.Bold,
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        },
                        new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            Text = "This feature is not included in the current subscription. Please contact the community administrator to upgrade.",
                            HorizontalTextAlignment = TextAlignment.Center,
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        },
                        closeButton
                    }
                }
            };
        }
    }
}
