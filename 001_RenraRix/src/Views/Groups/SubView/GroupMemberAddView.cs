/*
 * Builds a framed popup panel with an "Add" heading, two choice buttons and a close icon, and
 * reports the chosen button through ChargeAction. Both buttons share one click handler, which
 * tells them apart by StyleId and raises the event with true for the charge button and false
 * otherwise. Tapping the close icon asks the current page of the app's navigation stack to close
 * its popup, so this view expects to be shown as that page's popup.
 */
using System;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix.Views.Groups.SubView
{
    public class GroupMemberAddView : ContentView
    {
        MyLabel addLabel;
        Button WithChargeButton;
        Button WithoutChargeButton;
        MyImage closeImage;

        /// <summary>
        /// Subscribers receive the tapped Button as sender and a flag that is true only when its
        /// StyleId is "WithCharge".
        /// </summary>
        public event EventHandler<bool> ChargeAction;
        public GroupMemberAddView()
        {
            addLabel = new MyLabel { Text = "Add", FontSize = CustomFonts.H2, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
            WithChargeButton = new Button { Style = CustomStyles.AddButtonStyle, Text = "With Charge", StyleId="WithCharge", ClassId = "Add" };
            WithoutChargeButton = new Button { Style = CustomStyles.AddButtonStyle, Text = "Without Charge", StyleId = "WithoutCharge", ClassId = "Add" };
            closeImage = new MyImage { Source = CustomImages.BlackCrossImageSource, HeightRequest = CustomStyles.SearchViewHeight - 15, WidthRequest = CustomStyles.SearchViewHeight - 15, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 20, 0, 0), TintColor = Color.Black};

            // One handler serves both buttons, so the StyleId values set above are what separate
            // them; renaming either changes the flag raised.
            WithChargeButton.Clicked += ChargeButtonClick;
            WithoutChargeButton.Clicked += ChargeButtonClick;
            TapGestureRecognizer closeTapGestureRecognizer = new TapGestureRecognizer();
            closeImage.GestureRecognizers.Add(closeTapGestureRecognizer);
            closeTapGestureRecognizer.Tapped += (sender, e) =>
            {
                // Both casts require MainPage to be a NavigationPage whose current page is a
                // CustomContentPage; otherwise the tap throws InvalidCastException.
                NavigationPage viewModelNavigationPage = (NavigationPage)Application.Current.MainPage;
                CustomContentPage currentPage = (CustomContentPage)viewModelNavigationPage.CurrentPage;
                currentPage.ClosePopup();
            };
            var mainBodyStackLayout = new StackLayout
            {
                Padding = 20,
                Spacing = 15,
                Children = {
                                addLabel,
                                WithChargeButton,
                                WithoutChargeButton,
                                closeImage
                            }
            };

            ContentView m_body = new ContentView
            {
                Content = mainBodyStackLayout,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            CustomFrameBorder frame = new CustomFrameBorder
            {
                BackgroundColor = Color.White,
                BorderColor = CustomColors.CustomDarkGrayBackgroundHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Radius = 10,
                BorderWidth = 1,
                Content = m_body,
                Padding = 1
            };

            // EndAndExpand pushes the framed panel toward the bottom of the available space, and
            // iOS gets 10 extra units above and below.
            StackLayout mainLayout = new StackLayout
            {
                Children = { frame },
                Padding = 30,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = (Device.RuntimePlatform == Device.iOS) ? new Thickness(0, 10, 0, 10) : 0
            };

            Content = mainLayout;
        }

        void ChargeButtonClick(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // For example, pressing "Without Charge" raises ChargeAction(button, false); with no
            // subscribers the null-conditional call does nothing.
            ChargeAction?.Invoke(button, (button.StyleId == "WithCharge") ? true : false);
        }
    }
}
