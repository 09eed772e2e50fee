/*
 * Builds a white rounded card with a question, a small cross, and No and Yes buttons side by side,
 * wrapped in a soft shadow and centred vertically. All three controls close the current page's
 * popup. Only Yes then raises CancellationAction, always with true, so subscribers never receive
 * false from this view. Closing reaches the page through Application.Current.MainPage, which must
 * be a NavigationPage whose current page is a CustomContentPage; otherwise the casts throw.
 */
using System;
using RenraRix.ViewModels;
using Sharpnado.Shades;
using Xamarin.Forms;

namespace RenraRix.Views.Activities.GroupPlay.SubViews
{
    /// <summary>
    /// Confirmation popup for cancelling one's own booking. Yes closes the popup and raises
    /// CancellationAction with true; No and the cross only close it.
    /// </summary>
    public class CancelSignupSubView : ContentView
    {
        private MyImage closeImage;
        private MyLabel messageLabel;
        private MyLabel YesLabel;
        private Frame YesButtonFrame;
        private MyLabel NoLabel;
        private Frame NoButtonFrame;

        public event EventHandler<bool> CancellationAction;

        public CancelSignupSubView()
        {
            // A 10 by 10 cross tinted black, moved down 5 to line up with the first line of the
            // message.
            closeImage = new MyImage()
            {
                Source = CustomImages.BlackCrossImageSource,
                HeightRequest = 10,
                WidthRequest = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                TintColor = Color.Black,
                Margin = new Thickness(0, 5, 0, 0)
            };

            // The message takes the expanding width, which pushes the cross to the right end of
            // the title row.
            messageLabel = new MyLabel
            {
                Text = "Are you sure you want to cancel this booking?",
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Bold",
            };

            YesLabel = new MyLabel()
            {
                Text = "Yes",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Bold",
                FontSize = CustomFonts.H2,
            };

            // Yes is green with white text, set apart from the light grey No.
            YesButtonFrame = new Frame()
            {
                BackgroundColor = CustomColors.GreenColor,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5,
                Content = YesLabel
            };

            NoLabel = new MyLabel()
            {
                Text = "No",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Nunito-Bold",
                FontSize = CustomFonts.H2,
            };

            NoButtonFrame = new Frame()
            {
                BackgroundColor = CustomColors.CustomLightSkinGrayHex,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5,
                Content = NoLabel
            };

            // Two equal star columns give both buttons the same width whatever their text: No on
            // the left, Yes on the right.
            var grid = new Grid
            {
                ColumnSpacing = 10,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = new Thickness(0, 5)
            };
            grid.Children.Add(NoButtonFrame, 0, 0);
            grid.Children.Add(YesButtonFrame, 1, 0);

            var yesTGR = new TapGestureRecognizer();
            yesTGR.Tapped += YesButtonClick;
            YesButtonFrame.GestureRecognizers.Add(yesTGR);

            var noTGR = new TapGestureRecognizer();
            // No and the cross share one handler, so both only close.
            noTGR.Tapped += CloseButtonClick;
            NoButtonFrame.GestureRecognizers.Add(noTGR);

            var closeTGR = new TapGestureRecognizer();
            closeTGR.Tapped += CloseButtonClick;
            closeImage.GestureRecognizers.Add(closeTGR);

            var titleStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children = { messageLabel, closeImage }
            };

            // The card's Margin of 10 and the outer Padding of 15 keep it away from the screen
            // edges; the outer stack centres it vertically.
            var popup = new CustomFrameBorder()
            {
                Content = new StackLayout()
                {
                    Padding = new Thickness(10, 20),
                    Spacing = 20,
                    Children = { titleStack, grid }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Radius = 10,
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                BorderWidth = 1,
                Padding = 1,
                Margin = 10,
            };

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 15,
                Children =
                {
                    new Shadows()
                    {
                        // A single black shade, blur 20, 5 units below the card at 25% opacity,
                        // gives the card a lifted look.
                        Shades = new[] { new Shade { Color = Color.Black, BlurRadius = 20.0, Offset = new Point(0, 5), Opacity = 0.25 } },
                        Content = popup
                    }
                }
            };
        }

        /// <summary>
        /// Closes without raising CancellationAction.
        /// </summary>
        void CloseButtonClick(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }

        void YesButtonClick(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            // Raised after the popup is closed, so subscribers run with it already gone.
            CancellationAction?.Invoke(this, true);
        }
    }
}
