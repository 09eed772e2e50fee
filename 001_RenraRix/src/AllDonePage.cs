/*
 * Builds a static completion screen: a header bar, two headline labels, up to three image-and-text
 * blocks and a button that leaves the page through MethodExtensions.OpenNetworkCommunityHome. The
 * wording of the blocks, and which blocks appear, depend on two flags of App.OnBoardingDetails,
 * IsAddedByParentOrGuardian and IsManager, which are read once while the page is constructed. The
 * views nest as pageLayout holding the header and a scroll view, the scroll view holding
 * mainLayout, and mainLayout holding the headline stack, the block stack and the button. On iOS,
 * the IDevice dependency service's notch check adjusts paddings and background.
 */
using RenraRix.Helpers;
using RenraRix.ViewModels;
using System;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// The whole view tree is built in the constructor and none of it changes afterwards, because
    /// the flags are not read again.
    /// </summary>
    public class AllDonePage : CustomContentPage
    {
        /// <summary>
        /// Content of the scroll view, stacking the headlines, the blocks and the button from top
        /// to bottom on a maroon background.
        /// </summary>
        StackLayout mainLayout;
        /// <summary>
        /// Holds whichever image-and-text blocks the IsManager flag selects.
        /// </summary>
        StackLayout innerStackLayout;
        StackLayout LabelStackLayout;

        /// <summary>
        /// Stays outside the scroll view, so it does not move when the body scrolls.
        /// </summary>
        HeaderView MyHeader;

        public AllDonePage()
        {
            mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(20, 50, 20, 20),
                BackgroundColor = CustomColors.CustomMaroonHex,
            };

            // Spacing is 25 on phones and 38 on every other idiom, such as tablets.
            innerStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = Device.Idiom == TargetIdiom.Phone ? 25 : 38,
                Margin = new Thickness(50, 20, 50, 40)
            };

            LabelStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 10)
            }; 

            // The navigation bar is hidden on the next line, which leaves this header as the
            // page's only top bar.
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");
            NavigationPage.SetHasNavigationBar(this, false);

            // The padding takes one of three values: Android gets (20,15,20,10), a notched
            // non-Android device (10,5,10,10), and any other (20,20,10,5). Because the conditional
            // operator evaluates lazily, the IDevice service is only looked up off Android.
            MyHeader.Header.Padding = Device.RuntimePlatform == "Android" ? new Thickness(20, 15, 20, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 5, 10, 10) : new Thickness(20, 20, 10, 5);

            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            MyHeader.Header.ColumnSpacing = 0;

            var AllDoneLabel = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Text = "YOU'RE ALL DONE!",
                Style = CustomStyles.RALRINORBoldLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize24
            };

            var WhatNextLabel = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
                Text = "What happens next?"

            };

            LabelStackLayout.Children.Add(AllDoneLabel);
            LabelStackLayout.Children.Add(WhatNextLabel);

            // Added before the block stack and the button, so the headlines sit at the top of
            // mainLayout.
            mainLayout.Children.Add(LabelStackLayout);

            StackLayout InnerStackLayout1 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10,
                Padding = new Thickness(0),
            };

            var CommunityImage = new Image
            {
                Source = CustomImages.RalrinorCommunitiesImageSource,
                HeightRequest = CustomStyles.RALRINORCommuImageHeight,
                WidthRequest = CustomStyles.RALRINORCommuImageWidth,
                HorizontalOptions = LayoutOptions.Center
            };

            // This initial text, like that of InnerLabel2 and InnerLabel3, is always replaced by
            // one of the two branches of the flag check below.
            var InnerLabel1 = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Text = "We've created a profile for your participant(s) and added them to some communities we think they'll like.",
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize12
            };

            InnerStackLayout1.Children.Add(CommunityImage);
            InnerStackLayout1.Children.Add(InnerLabel1);

            StackLayout InnerStackLayout2 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10,
                Padding = new Thickness(0),
            };

            var EditProfileImage = new Image
            {
                Source = CustomImages.RalrinorEditProfileImageSource,
                HeightRequest = CustomStyles.RALRINORPenImageSize,
                WidthRequest = CustomStyles.RALRINORPenImageSize,
                HorizontalOptions = LayoutOptions.Center
            };

            var InnerLabel2 = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Text = "(Don't worry. You can change these on your profile whenever you like.)",
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize12
            };

            InnerStackLayout2.Children.Add(EditProfileImage);
            InnerStackLayout2.Children.Add(InnerLabel2);

            StackLayout InnerStackLayout3 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 10,
                Padding = new Thickness(0),
            };

            var MessageImage = new Image
            {
                Source = CustomImages.RalrinorMessageImageSource,
                HeightRequest = CustomStyles.RALRINORMsgImageHeight,
                WidthRequest = CustomStyles.RALRINORMsgImageWidth,
                HorizontalOptions = LayoutOptions.Center
            };

            var InnerLabel3 = new MyLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                Text = "For now, please hold tight and keep a close eye on your notifications.",
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize12
            };

            InnerStackLayout3.Children.Add(MessageImage);
            InnerStackLayout3.Children.Add(InnerLabel3);

            // Each branch sets all three block texts, addressing either a parent or guardian about
            // their participants or the user about themselves. The third text is identical in both
            // branches.
            if (App.OnBoardingDetails.IsAddedByParentOrGuardian)
            {
                InnerLabel1.Text = "We've created a profile for your participant(s) and added them to some communities we think they'll like.";
                InnerLabel2.Text = "You can add your participant(s) to new sports and update their profile(s) whenever you want.";
                InnerLabel3.Text = "For now, please hold tight and keep a close eye on your notifications.";

            }
            else
            {
                InnerLabel1.Text = "We've created your profile and added you to some communities we think you'll like.";
                InnerLabel2.Text = "You can join new sports and update your profile whenever you want.";
                InnerLabel3.Text = "For now, please hold tight and keep a close eye on your notifications.";

            }

            // A manager sees only the third block, centred vertically in the remaining space.
            // Everyone else sees all three blocks, in order. For example, with IsManager true,
            // InnerStackLayout1 and InnerStackLayout2 are built but never added, whatever
            // IsAddedByParentOrGuardian is.
            if (App.OnBoardingDetails.IsManager)
            {
                InnerLabel3.Text = "For now, please hold tight and keep a close eye on your notifications.";
                // This replaces the StartAndExpand set on the block, so the lone block sits
                // mid-space rather than at the top.
                InnerStackLayout3.VerticalOptions = LayoutOptions.CenterAndExpand;
                innerStackLayout.Children.Add(InnerStackLayout3);
            }
            else
            {
                innerStackLayout.Children.Add(InnerStackLayout1);
                innerStackLayout.Children.Add(InnerStackLayout2);
                innerStackLayout.Children.Add(InnerStackLayout3);
            }

            mainLayout.Children.Add(innerStackLayout);

            // Added to mainLayout last and aligned to the end, so the button sits below the
            // blocks.
            var LetsgoBtn = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                TextColor = Color.Black,
                Text = "Go to Riverbend Junior Championships",
                BackgroundColor = CustomColors.CustomLimeHex,
                BorderColor = CustomColors.CustomLimeHex,
                Style = CustomStyles.RALRINORButtonStyle
            };

            LetsgoBtn.Clicked += LetsgoBtn_Clicked;
            mainLayout.Children.Add(LetsgoBtn);

            // Lets the body scroll when the headlines, blocks and button are taller than the space
            // left below the header.
            var scrollView = new ScrollView
            {
                Content = mainLayout,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // On notched iOS devices, the page gets 20 units of top padding and a maroon
            // background, so that the uncovered strip matches the body colour.
            if (Device.RuntimePlatform == "iOS" && DependencyService.Get<IDevice>().deviceHasNotch())
            {
                this.Padding = new Thickness(0, 20, 0, 0);

                this.BackgroundColor = CustomColors.CustomMaroonHex;
            }

            // The padding is (0,0,0,50) only on notched iOS devices and zero everywhere else,
            // giving the bottom of the screen room below the scroll view.
            StackLayout pageLayout = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    scrollView
                },
                Spacing = 0,
                BackgroundColor = CustomColors.CustomMaroonHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = Device.RuntimePlatform == "iOS" ? DependencyService.Get<IDevice>().deviceHasNotch()? new Thickness(0, 0, 0, 50): new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 0, 0)
            };

            // PageContent and UpdateContent come from CustomContentPage. The finished tree is
            // assigned before UpdateContent is called.
            PageContent = pageLayout;

            UpdateContent();
        }

        /// <summary>
        /// Calls OpenNetworkCommunityHome with true, an empty string and null. Any exception it
        /// throws is caught and discarded, so the user stays on this page with no message.
        /// </summary>
        private void LetsgoBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                MethodExtensions.OpenNetworkCommunityHome(true, "", null);
            }
            catch (Exception) { }
        }
    }
}
