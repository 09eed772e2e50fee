/*
 * Shows a popup telling the user that some content is handled on the website, with a button that
 * opens the site. The constructor only builds an empty holder layout. UpdateView fills it, using
 * PageTitle and IsConnectStripeMsg, so set both before calling it. Tapping anywhere on the popup,
 * or pressing BACK, closes the popup on the current page.
 */
using RenraRix.ViewModels;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    public class AvailableOnWebsitePopupContent : ContentView
    {
        /// <summary>
        /// Inserted into the message text, and read only when UpdateView runs.
        /// </summary>
        public string PageTitle { get; set; }
        /// <summary>
        /// When true, UpdateView shows the payments-section text instead of the PageTitle message.
        /// </summary>
        public bool IsConnectStripeMsg;

        /// <summary>
        /// Empty until UpdateView adds the message block and the BACK button to it.
        /// </summary>
        private StackLayout PopupHeaderContent;

        public AvailableOnWebsitePopupContent()
        {
            PopupHeaderContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var outerStackLayout = new StackLayout
            {
                Children = {
                    PopupHeaderContent
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The recognizer sits on the outer layout, so a tap anywhere in the popup closes it,
            // not just a tap on BACK.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += delegate
            {
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
            };
            outerStackLayout.GestureRecognizers.Add(tapGestureRecognizer);
            Content = outerStackLayout;
        }

        /// <summary>
        /// Rebuilds the popup body from the current PageTitle and IsConnectStripeMsg. It can be
        /// called again after either one changes.
        /// </summary>
        public void UpdateView()
        {
            // Clearing first keeps repeated calls from stacking duplicate message blocks.
            PopupHeaderContent.Children.Clear();

            var MessageStackLayout = new StackLayout
            {
                Spacing = 5
            };

            // Both labels are built, but the branch below adds only one of them.
            var MessageLabel = new MyLabel
            {
                Text = "You can create and edit " + PageTitle + " on the website ",
                Style = CustomStyles.MyCenterHeaderLabelStyle
            };

            var Stripeinfo = new MyLabel
            {
                Text = "Please go to the Payments section in your community on the website to activate your merchant account",
                Style = CustomStyles.MyCenterHeaderLabelStyle
            };

            // The button's text is the site address itself.
            var WebsiteButton = new MyButton
            {
                Text = CustomStrings.SynoRexUrl,
                Style = CustomStyles.H2DownloadButtonStyle
            };

            WebsiteButton.Clicked += delegate
            {
                try
                {
                    // The scheme is prefixed here, so SynoRexUrl is used without one. If the Uri
                    // fails to parse or open, the exception is swallowed.
                    Device.OpenUri(new Uri("http://" + CustomStrings.SynoRexUrl));
                }
                catch (Exception)
                {
                }
            };

            if (!IsConnectStripeMsg)
                MessageStackLayout.Children.Add(MessageLabel);
            else
                MessageStackLayout.Children.Add(Stripeinfo);

            MessageStackLayout.Children.Add(WebsiteButton);

            // Fixes the message column at 200 units wide, so long text wraps instead of widening
            // the popup.
            var DynamicInnerLayout = new StackLayout
            {
                Children = { MessageStackLayout },
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5,
                WidthRequest = 200,
                MinimumWidthRequest = 200
            };

            var BackButton = new MyButton
            {
                Text = "BACK",
                Style = CustomStyles.ClosePopupButtonStyle
            };

            BackButton.Clicked += delegate
            {
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
            };

            var ButtonInnerLayout = new StackLayout
            {
                Children = {
                    BackButton
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 15, 0, 0),
                Spacing = 30
            };

            // The message block is added before the BACK button, so BACK sits below it.
            PopupHeaderContent.Children.Add(DynamicInnerLayout);
            PopupHeaderContent.Children.Add(ButtonInnerLayout);
        }
    }
}
