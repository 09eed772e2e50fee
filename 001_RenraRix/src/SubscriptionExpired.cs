/*
 * Full-page notice that the subscription has expired, with a banner, a message row and a Close
 * button that opens the login screen. The hardware back button is intercepted and leads to the
 * same place. The banner loads its image when the page appears and releases its resources when it
 * disappears, followed by a forced garbage collection. Its size follows the width of the page
 * content.
 */
using System;
using RenraRix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace RenraRix
{
    public class SubscriptionExpired : ContentPage
    {
        HeaderView MyHeader;
        NotificationBanner BannerView;

        #region Constructor
        public SubscriptionExpired()
        {
            this.MyHeader = new HeaderView(MyHeaderType.BeforeLogin);

            BannerView = new NotificationBanner();
            BannerView.CommunityNameLabel.Text = "Subscription Expired";

            // Four columns: a 5-unit icon column, a 15-unit gap, a star-sized column for the
            // message, and a 15-unit right margin; the icon goes in column 0 and the label in
            // column 2.
            Grid gridmain = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition {Width= new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition {Width= new GridLength(15, GridUnitType.Absolute)},
                    new ColumnDefinition { Width=new GridLength(10,GridUnitType.Star)},
                    new ColumnDefinition { Width=new GridLength(15,GridUnitType.Absolute)},

                },
                ColumnSpacing=0,
                RowSpacing=0
            };
            BoxView fromViewNameBoxView = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };

            MyLabel fromViewNameMsgLabel = new MyLabel()
            {
                Style=CustomStyles.MyHeaderLabelStyle,
                Text="Your subscription has been expired."
            };

            gridmain.Children.Add(fromViewNameBoxView, 0, 0);
            gridmain.Children.Add(fromViewNameMsgLabel, 2, 0);

            MyButton loginBtn = new MyButton()
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Close"
            };

            loginBtn.Clicked += (sender, e) => {
                MethodExtensions.OpenLoginScreen();
            };


            StackLayout buttonStack = new StackLayout
            {
                Children = {
                    loginBtn,
                },
                Padding = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            ScrollView scrollview = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                             BannerView,
                            gridmain,
                            new SeparatorView(),
                             buttonStack
                        },
                    Spacing = 0,
                    Padding = 0
                }
            };
            
            this.Content = new StackLayout
            {
                Children =
                    {
                        MyHeader,
                        scrollview
                    },
                Spacing = 0,
            };
            // Each time the content resizes, the banner is resized to the new content width.
            this.Content.SizeChanged += (object sender, EventArgs e) =>
            {
                BannerView.updateSize(this.Content.Width);
            };
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BannerView.updateBannerImage();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            BannerView.RemoveResources();
            // Forces a full garbage collection right after the banner's resources are released.
            GC.Collect();
        }

        #region Button Methods
        public async void RegisterCalled(object sender, EventArgs ea)
        {
            MethodExtensions.OpenRegistrationScreen();
        }

        void LoginButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenLoginScreen();
        }
        #endregion

        protected override bool OnBackButtonPressed()
        {
            MethodExtensions.OpenLoginScreen();
            // Returning true marks the back press as handled, so the platform does not pop this
            // page itself.
            return true;
        }

        private void bop(object sender, EventArgs e)
        {
            BannerView.updateSize(this.Content.Width);
        }
    }
}
