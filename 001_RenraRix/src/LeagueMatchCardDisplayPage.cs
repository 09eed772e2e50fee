/*
 * Shows a match card image from a URL full screen, with pinch-to-zoom and a close button
 * underneath it. The image is cached for 30 days and shows placeholder images while loading and
 * after a failure. Tapping the close icon pops the top page off the main page's navigation stack.
 */
using System;
using Xamarin.Forms;
using RenraRix.ViewModels;
using RenraRix.Helpers;
using RenraRix.Common;
using FFImageLoading.Forms;

namespace RenraRix
{
    public class LeagueMatchCardDisplayPage : CustomContentPage
    {
        CachedImage matchCardImage;
        MyImage closeImage;
        /// <summary>
        /// new Uri(url) throws if url is null, relative or malformed, so callers must pass an
        /// absolute URI.
        /// </summary>
        public LeagueMatchCardDisplayPage(string url)
        {
            // Downsampling is capped at 4096 in each dimension. Aspect.Fill stretches the image to
            // fill the view.
            matchCardImage = new CachedImage()
            {
                Style = CustomStyles.HomeMenuImageStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CacheDuration = TimeSpan.FromDays(30),
                DownsampleToViewSize = true,
                Aspect = Xamarin.Forms.Aspect.Fill,
                DownsampleWidth = 4096.0,
                DownsampleHeight = 4096.0,
                LoadingPlaceholder = "loading.png",
                ErrorPlaceholder = "noimage.png"
            };

            closeImage = new MyImage() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, Source = "blackcancel.png", WidthRequest = 20, HeightRequest = 20 };
            // The PinchZoom wrapper gives the image its zoom gesture. The wrapper fills the
            // vertical space so the close icon stays below it.
            PinchZoom imgPinch = new PinchZoom() { VerticalOptions = LayoutOptions.FillAndExpand };
            imgPinch.Content = matchCardImage;
            StackLayout imageStacklayout = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
            imageStacklayout.Children.Add(imgPinch);

            // The source is set after the image is placed in the layout, and loading starts from
            // this assignment.
            matchCardImage.Source = ImageSource.FromUri(new Uri(url));

            TapGestureRecognizer CloseTGR = new TapGestureRecognizer();
            CloseTGR.Tapped += CloseTGR_Tapped;
            closeImage.GestureRecognizers.Add(CloseTGR);

            StackLayout mainLayout = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 20 };
            mainLayout.Children.Add(imageStacklayout);
            mainLayout.Children.Add(closeImage);

            StackLayout contentLayout = new StackLayout() { Spacing = 0 };
            contentLayout.Children.Add(mainLayout);

            this.PageContent = contentLayout;
            UpdateContent();
        }

        private void CloseTGR_Tapped(object sender, EventArgs e)
        {
            // PopAsync is not awaited. It removes whatever page is on top of MainPage's navigation
            // stack, so this page must have been pushed there.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
