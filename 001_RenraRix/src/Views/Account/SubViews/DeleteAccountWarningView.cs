/*
 * Builds a white rounded card, shown as a popup, telling the user the account can't be deleted.
 * The card has a fixed title, a scrollable description made from the given message and an Ok
 * button. The message is turned from HTML-like markup into plain text before display. The close
 * image and the Ok button both close the popup by taking the current page of the app's
 * NavigationPage and calling its ClosePopup, so the view depends on being shown on a
 * CustomContentPage inside a NavigationPage main page.
 */
using System;
using RenraRix.ViewModels;
using Sharpnado.Shades;
using Xamarin.Forms;

namespace RenraRix.Views.Account.SubViews
{
    public class DeleteAccountWarningView : ContentView
    {
        MyImage closeImage;
        MyLabel messageLabel;
        MyLabel DiscriptionLabel;
        Button OkButton;

        /// <summary>
        /// messageDetail must not be null, since Replace is called on it directly.
        /// </summary>
        public DeleteAccountWarningView(string messageDetail)
        {
            // A 10 by 10 cross tinted black sits beside the title and acts as the close control.
            closeImage = new MyImage()
            {
                Source = CustomImages.BlackCrossImageSource,
                HeightRequest = 10,
                WidthRequest = 10,
                VerticalOptions = LayoutOptions.StartAndExpand,
                TintColor = Color.Black,
                Margin = new Thickness(0, 5, 0, 0),
            };

            messageLabel = new MyLabel
            {
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = 0,
                Padding = 0,
                FontFamily = "Nunito-Bold",
            };

            DiscriptionLabel = new MyLabel
            {
                FontSize = CustomFonts.H3,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = "Nunito-Regular",
            };

            OkButton = new Button
            {
                Style = CustomStyles.AddButtonStyle,
                Text = "Ok",
                TextColor = Color.White,
                BackgroundColor = CustomColors.GreenColor,
                BorderWidth = 0,
                CornerRadius = 5,
                FontFamily = "Nunito-Bold",
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
            };

            messageLabel.Text = "Can't delete this account";
            // Line breaks are turned into newlines before the tag strip, or the strip would remove
            // them; for example "a<br/>b<i>c</i>" becomes "a", a newline, then "bc".
            messageDetail = messageDetail.Replace("<br/>", "\n");
            // The lazy pattern removes each tag separately, from a '<' to the nearest '>', rather
            // than everything between the first '<' and the last '>'. Because '.' does not match
            // newlines, a tag broken across lines is left in place.
            messageDetail = System.Text.RegularExpressions.Regex.Replace(messageDetail, "<.*?>", string.Empty);
            DiscriptionLabel.Text = messageDetail;

            OkButton.Clicked += OkButtonClick;

            TapGestureRecognizer closeImageTabGes = new TapGestureRecognizer();
            closeImage.GestureRecognizers.Add(closeImageTabGes);
            // These casts throw if the main page is not a NavigationPage or if its current page is
            // not a CustomContentPage.
            closeImageTabGes.Tapped += (object sender, EventArgs e) =>
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            };

            // The Ok button is wrapped in a Sharpnado shadow with a small blur and a low vertical
            // offset.
            var OkButtonBackFrame = new Shadows()
            {
                Shades = new[]
                {
                    new Shade
                    {
                        BlurRadius = 5,
                        Color = Color.Black,
                        Opacity = 0.25,
                        Offset = new Point(0, 2)
                    }
                },
                Content = OkButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
            };

            // The title and the close cross share one horizontal row, with the title expanding to
            // take the spare width.
            var WarringDetailStackLayoutViw = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Margin = new Thickness(0, 0, 5, 5),
                Children = {
                     messageLabel,closeImage,
                }
            };

            // The description scrolls, so a long message still leaves the title and button in
            // view.
            var WarringTextScrowViw = new ScrollView
            {
                Padding = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = DiscriptionLabel,
            };

            var MainStackLayoutViw = new StackLayout
            {
                Children =
                {
                    WarringDetailStackLayoutViw,
                    WarringTextScrowViw,
                    OkButtonBackFrame
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = 0,
                Padding = 0,
                Spacing = 0
            };


            var MainViewContent = new ContentView()
            {
                Content = MainStackLayoutViw,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0
            };

            // The card has a radius of 10, a transparent border and a white fill, and is wrapped
            // in a larger, softer shadow than the button's.
            var CustomFrameContent = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Radius = 10,
                BorderWidth = 1,
                BackgroundColor = Color.White,
                BorderColor = Color.Transparent,
                Content = MainViewContent,
                Padding = 10,
                Margin = 0,

            };

            var CustomFrameContentBackground = new Shadows()
            {
                Shades = new[]
                {
                    new Shade
                    {
                        BlurRadius = 20,
                        Color = Color.Black,
                        Opacity = 0.25,
                        Offset = new Point(0, 5)
                    }
                },
                Content = CustomFrameContent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // The outer padding of 10 keeps the card and its shadow clear of the popup edges.
            var Outerstacklayout = new StackLayout
            {
                Children = {
                    CustomFrameContentBackground
                },
                Padding = 10,
                Margin = 0,

                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            this.Content = Outerstacklayout;
        }

        /// <summary>
        /// Closes through the same page lookup as the cross, so the same casts apply.
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }
    }
}
