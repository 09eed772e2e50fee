/*
 * VideoData carries a playback position, duration and state with value equality, and
 * VideoPlayerView is a content view holding one MyVideoPlayer that expands to fill its container.
 */
using FFImageLoading.Forms;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class VideoData
    {
        public VideoData()
        {
        }
        public double At { get; set; }
        public double Duration { get; set; }
        public VideoState State { get; set; }

        /// <summary>
        /// Equal only when the other object is a VideoData and all three values match; the doubles
        /// are compared exactly with ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            VideoData model = obj as VideoData;

            if (model == null)
            {
                return false;
            }

            if (model.At == At && model.Duration == Duration && State == model.State)
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return $"[VideoData: At={At}, Duration={Duration}, State={State}]";
        }

        /// <summary>
        /// The hash comes from the formatted string, so objects formatting the same text hash the
        /// same.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }

    public class VideoPlayerView : ContentView
    {
        private MyVideoPlayer _VideoPlayer;
        /// <summary>
        /// Returns the player created in the constructor, the same instance for the view's
        /// lifetime.
        /// </summary>
        public MyVideoPlayer VideoPlayer { get { return _VideoPlayer; } }

        public VideoPlayerView()
        {
            _VideoPlayer = new MyVideoPlayer();
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Content = _VideoPlayer;
        }
    }
}
