/*
 * Wraps a VideoPlayerView for one video URL, with a centred play/pause image laid over it, and
 * keeps at most one such view playing. Tapping the overlay shows or hides the image, and tapping
 * the image pauses or starts the player. Before starting, the view stops every other view in
 * clsnewsVideoContainer.listObj that is playing. The hosting page fills and empties that shared
 * list.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace RenraRix
{
    public class NewsVideoView : ContentView
    {
        private Image btnPlay;

        public VideoPlayerView player;

        bool playstatus;

        public NewsVideoView(string url)
        {
            btnPlay = new Image
            {
                Source = CustomImages.PlayImageSource
            };
            player = new VideoPlayerView();
            AbsoluteLayout mainlayout = new AbsoluteLayout();
            AbsoluteLayout peakLayout = new AbsoluteLayout();
            StackLayout stackPlayer = new StackLayout()
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8),
            };
            player.HeightRequest = 300;
            // The built-in controller is off and AutoPlay is false, so playback starts only from
            // btnPlay.
            player.VideoPlayer.AddVideoController = false;
            player.VideoPlayer.FileSource = url;
            player.VideoPlayer.AutoPlay = false;
            stackPlayer.Children.Add(player);
            // stackPlayer and peakLayout both fill the whole AbsoluteLayout. peakLayout is added
            // later, so it sits on top and takes the taps, and btnPlay is centred at proportional
            // position 0.5, 0.5 at its own size.
            AbsoluteLayout.SetLayoutFlags(stackPlayer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stackPlayer, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(peakLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(peakLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(btnPlay, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(btnPlay, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            peakLayout.Children.Add(btnPlay);

            mainlayout.Children.Add(stackPlayer);
            mainlayout.Children.Add(peakLayout);
            ContentView mainFrame = new ContentView
            {
                Content = mainlayout,
                Padding = new Thickness(1),
                BackgroundColor = CustomColors.CustomCellDividerHex
            };


            var PeakLayoutTGR = new TapGestureRecognizer();
            PeakLayoutTGR.Tapped += PeakLayoutTGR_Tapped;
            peakLayout.GestureRecognizers.Add(PeakLayoutTGR);

            var btnPlayTGR = new TapGestureRecognizer();
            btnPlayTGR.Tapped += btnPlayTGR_Tapped;
            btnPlay.GestureRecognizers.Add(btnPlayTGR);

            Content = mainFrame;
        }

        /// <summary>
        /// Any tap over the video shows or hides the play image. Once hidden, the image needs
        /// another tap here before it can be used again.
        /// </summary>
        private void PeakLayoutTGR_Tapped(object sender, EventArgs e)
        {
            if (btnPlay.IsVisible)
            {
                btnPlay.IsVisible = false;
            }
            else
            {
                btnPlay.IsVisible = true;
            }

        }
        /// <summary>
        /// Any state other than PLAY, such as PAUSE or STOP, counts as stopped and starts playback.
        /// </summary>
        private void btnPlayTGR_Tapped(object sender, EventArgs e)
        {
            if (player.VideoPlayer.PlayerAction == VideoState.PLAY)
            {
                player.VideoPlayer.PlayerAction = VideoState.PAUSE;
                btnPlay.Source = CustomImages.PlayImageSource;
            }
            else
            {
                CheckOtherVideoRunning();
                player.VideoPlayer.PlayerAction = VideoState.PLAY;
                btnPlay.Source = CustomImages.PauseImageSource;
            }
        }

        /// <summary>
        /// Stops, rather than pauses, each listed view that is playing and resets its image to
        /// Play. This view is not in PLAY when this runs, so it is never among the views it stops.
        /// Exceptions are swallowed.
        /// </summary>
        void CheckOtherVideoRunning()
        {
            try
            {
                var ValList = clsnewsVideoContainer.listObj.Where(x => x.player.VideoPlayer.PlayerAction == VideoState.PLAY);
                foreach (var va in ValList)
                {
                    va.player.VideoPlayer.PlayerAction = VideoState.STOP;
                    va.btnPlay.Source = CustomImages.PlayImageSource;
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Passes the allocated size to the player before the base layout runs.
            player.VideoPlayer.ContentHeight = height;
            player.VideoPlayer.ContentWidth = width;
            base.OnSizeAllocated(width, height);
        }
    }
}
