/*
 * Plays a video from a URL and, on Android, toggles a full-screen mode. Each tap flips
 * isLandscape, swaps the header and the expand/collapse icon, resizes the player, and sends
 * AllowLandscape or PreventLandscape through MessagingCenter for a subscriber to act on. Leaving
 * the page on Android sends PreventLandscape again. On iOS the full-screen icon is hidden and taps
 * return at once.
 */
using RenraRix.Helpers;
using RenraRix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.SynorexVideo
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPage : ContentPage
    {
        /// <summary>
        /// True while the player is in full-screen mode. Only the tap handler flips it.
        /// </summary>
        Boolean isLandscape = false;
        public VideoPage(string url)
        {
            InitializeComponent();
            
            videoPlayer.Source = new ViewModels.Control.video.FormsVideoLibrary.UriVideoSource { Uri = url};
            if (Device.RuntimePlatform == "iOS")
            {
                imgFullScreen.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == "Android")
            {
                // Sent even when full-screen was never entered, so the page always leaves in the
                // portrait-only state.
                MessagingCenter.Send(this, "PreventLandscape");
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    return;
                }
                if (!isLandscape)
                {
                    isLandscape = true;
                    headerView.IsVisible = false;
                    imgFullScreen.Source = CustomImages.CollapseImageSource;

                    MessagingCenter.Send(this, "AllowLandscape");
                    // Width and height are taken crosswise from the stored content size so the
                    // player fills the screen after rotation. For example, a 360-wide by 640-high
                    // content area gives a player 640 wide and 360 high.
                    videoPlayer.WidthRequest = videoPlayer.MinimumWidthRequest = Convert.ToDouble(Settings.ContentHeight);
                    videoPlayer.HeightRequest= videoPlayer.MinimumHeightRequest = Convert.ToDouble(Settings.ContentWidth);
                }
                else
                {
                    isLandscape = false;
                    headerView.IsVisible = true;
                    imgFullScreen.Source = CustomImages.ExpandImageSource;
                    MessagingCenter.Send(this, "PreventLandscape");
                    videoPlayer.WidthRequest= videoPlayer.MinimumWidthRequest = Convert.ToDouble(Settings.ContentWidth);
                    // In portrait the player spans the content width at a fixed height of 250.
                    videoPlayer.HeightRequest= videoPlayer.MinimumHeightRequest = 250;
                }
            }
            catch(Exception ex)
            {
                // Any exception during the toggle goes to the shared handler instead of reaching
                // the gesture recognizer.
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
