/*
 * Shows a team invitation screen: the team name in a header, an explanatory text, and two rounded
 * tap targets that share or copy the invitation link given to the constructor. The link is kept in
 * the Link property and read by every share and copy handler when it fires, so all of them act on
 * the same string. Sharing goes through the IShareable service and copying through
 * IClipboardService, both resolved with DependencyService at tap time. Copying is confirmed with
 * an alert, and an exception in either path is reported through MethodExtensions.ErrorMessage. Two
 * buttons wired to the same two actions are also built, with their handlers at the end of the
 * class.
 */
using System;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;

namespace RenraRix
{
    public class ShareLink : CustomContentPage
    {
        /// <summary>
        /// Set once in the constructor and never reassigned in the class, so each handler uses the
        /// link passed at construction.
        /// </summary>
        private string Link { get; set; }
        LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        FooterView MyFooter;
        /// <summary>
        /// Carries the team name in its HeaderlblText label and sits at the top of the invitation
        /// area, below the app header.
        /// </summary>
        HeaderWithLableView HeaderView;

        public ShareLink(string _TeamName, string _Link)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();
            HeaderView = new HeaderWithLableView();

            HeaderView.HeaderlblText.Text = _TeamName;
            Link = _Link;

            MyButton copyLinkButton = new MyButton()
            {
                Text = "Copy link to clipboard",
                Style = CustomStyles.SaveButtonStyle
            };
            // Clicking runs CopyLinkButton_Clicked, the same clipboard-then-alert sequence as the
            // Copy link frame.
            copyLinkButton.Clicked += CopyLinkButton_Clicked;

            MyButton shareLinkButton = new MyButton()
            {
                Text = "Share link",
                Style = CustomStyles.CancelButtonStyle
            };
            // Clicking runs ShareLinkButton_Clicked, which makes the same call as the Share link
            // frame.
            shareLinkButton.Clicked += ShareLinkButton_Clicked;

            var buttonLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    copyLinkButton,
                    shareLinkButton
                },
                Padding = 5
            };

            // Two equal star columns split the width left after 15 padding on each side and 20
            // spacing: on a 360-wide page, (360 − 30 − 20) / 2 gives each frame 155.
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions = {
                                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                                                    },
                RowSpacing = 0,
                ColumnSpacing = 20,

                Padding = new Thickness(15, 10, 15, 5)
            };

            // Clipping to bounds keeps the icon and label inside the 5-radius rounded corners of
            // this 45-high tap target.
            var newFrame = new Frame
            {
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
                IsClippedToBounds = true,
                HeightRequest = 45,
                CornerRadius = 5.0f
            };

            // Tinted from Settings.AppThemeColor1 through GetColorFromString, with CustomBlueHex
            // as the second argument; the copy frame's icon uses the same pair.
            var NewMatchEntryImage = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.ShareLinkIconImageSource,
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var NewMatchEntryLabel = new MyLabel
            {
                Text = "Share link",
                Style = CustomStyles.MyLabelStyle
            };

            var newTapFrame1 = new StackLayout
            {
                Children = { NewMatchEntryImage, NewMatchEntryLabel },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 5,
                Padding = 0,
            };

            newFrame.Content = newTapFrame1;

            var newTapframeTapGestureRecognizer2 = new TapGestureRecognizer();
            // The service is looked up at tap time, so an exception thrown while resolving it or
            // calling ShareLink lands in the catch and shows the shared error message.
            newTapframeTapGestureRecognizer2.Tapped += async (sender, e) =>
            {
                try
                {
                    DependencyService.Get<IShareable>().ShareLink(Link);
                }
                catch (Exception ex)
                {
                    await MethodExtensions.ErrorMessage();
                }
            };

            newFrame.GestureRecognizers.Add(newTapframeTapGestureRecognizer2);


            var newFrame1 = new Frame
            {
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
                IsClippedToBounds = true,
                HeightRequest = 45,
                CornerRadius = 5.0f
            };

            var NewMatchEntryImage1 = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.CopyLinkIconImageSource,
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var NewMatchEntryLabe1 = new MyLabel
            {
                Text = "Copy link",
                Style = CustomStyles.MyLabelStyle
            };

            var newTapFrame2 = new StackLayout
            {
                Children = { NewMatchEntryImage1, NewMatchEntryLabe1 },
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 5,
                Padding = 0,
            };

            newFrame1.Content = newTapFrame2;

            var newTapframeTapGestureRecognizer3 = new TapGestureRecognizer();
            // The confirmation alert is awaited only after CopyToClipboard returns, so a failed
            // copy skips it and shows the error message instead.
            newTapframeTapGestureRecognizer3.Tapped += async (sender, e) =>
            {
                try
                {
                    DependencyService.Get<IClipboardService>().CopyToClipboard(Link);
                    await DisplayAlert("Information", "Copied to clipboard", "OK");
                }
                catch (Exception ex)
                {
                    await MethodExtensions.ErrorMessage();
                }
            };

            newFrame1.GestureRecognizers.Add(newTapframeTapGestureRecognizer3);

            // Share sits in the left column and Copy in the right, both on row 0.
            grid.Children.Add(newFrame, 0, 0);
            grid.Children.Add(newFrame1, 1, 0);

            // Placed above the grid in buttonLayout1, so the explanation is read before the two
            // actions.
            MyLabel mylabel = new MyLabel
            {
                Text = "You can invite new people to your team using your team's invitation link. " +
                       "Recipients can just click on it to join the team.",
                Style = CustomStyles.MyLabelStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout buttonLayout1 = new StackLayout()
            {
                Children = { mylabel, grid },
                Padding = 10,
            };

            var inviteLayout = new StackLayout
            {
                Padding = 0,
                Children =
                {
                    HeaderView,
                    buttonLayout1
                }
            };

            ContentView contentView = new ContentView
            {
                Content = inviteLayout,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The app header and footer bracket contentView, whose FillAndExpand vertical option
            // lets it take the height left between them.
            var parentLayout = new StackLayout
            {
                Children = { MyHeader, contentView, MyFooter},
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // PageContent is assigned before UpdateContent is called, in the same order
            // QuickLinksPage uses.
            PageContent = parentLayout;
            UpdateContent();

            Content.SizeChanged += (sender, e) =>
            {
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves the screen, after the
            // base handling has run.
            GC.Collect();
        }

        /// <summary>
        /// Declared async void because it is an event handler; the alert waits for the user's OK
        /// only on the success path.
        /// </summary>
        async void CopyLinkButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IClipboardService>().CopyToClipboard(Link);
                await DisplayAlert("Information", "Copied to clipboard", "OK");
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage();
            }
        }

        async void ShareLinkButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only failures produce feedback here; a successful call shows nothing from this
                // page.
                DependencyService.Get<IShareable>().ShareLink(Link);
            }
            catch (Exception ex)
            {
                await MethodExtensions.ErrorMessage();
            }
        }
    }
}
