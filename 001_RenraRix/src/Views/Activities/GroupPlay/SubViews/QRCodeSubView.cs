/*
 * Builds a white rounded card with a small black cross above a 250-by-250 image loaded from the
 * given address. The card is centred vertically in the view. Tapping the cross asks the page on
 * top of the app's navigation stack to close its popup.
 */
using System;
using RenraRix.ViewModels;
using Xamarin.Forms;

namespace RenraRix.Views.Activities.GroupPlay.SubViews
{
    /// <summary>
    /// Popup showing a booking's QR code from its link; the cross closes it.
    /// </summary>
    public class QRCodeSubView : ContentView
    {
        private MyImage closeImage;
        private MyImage qrCodeImage;

        public QRCodeSubView(string qrCode)
        {
            closeImage = new MyImage()
            {
                Source = CustomImages.BlackCrossImageSource,
                HeightRequest = 10,
                WidthRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TintColor = Color.Black,
                Margin = new Thickness(0, 5, 0, 0)
            };

            // new Uri throws on a null or relative address, so the constructor fails unless qrCode
            // is an absolute URI.
            qrCodeImage = new MyImage()
            {
                Source = ImageSource.FromUri(new Uri(qrCode)),
                HeightRequest = 250,
                WidthRequest = 250,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var closeTGR = new TapGestureRecognizer();
            // The recognizer sits on the 10-by-10 cross image alone, so taps on the QR image or
            // the card do not close the popup.
            closeTGR.Tapped += CloseButtonClick;
            closeImage.GestureRecognizers.Add(closeTGR);

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 15,
                Children =
                {
                    new CustomFrameBorder()
                    {
                        Content = new StackLayout()
                        {
                            Padding = new Thickness(10, 20),
                            Spacing = 20,
                            Children = { closeImage, qrCodeImage }
                        },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Radius = 10,
                        BackgroundColor = Color.White,
                        BorderColor = Color.Transparent,
                        BorderWidth = 1,
                        Padding = 1,
                        Margin = 10,
                    }
                }
            };
        }

        /// <summary>
        /// Needs MainPage to be a NavigationPage whose current page derives from CustomContentPage;
        /// otherwise a cast throws inside this tap handler.
        /// </summary>
        void CloseButtonClick(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }
    }
}
