/*
 * Holds a video view's settings as bindable properties, so that bindings can set them and a
 * platform renderer can react when they change. The class itself has no playback code: each
 * property is only a stored value with a default, and what the video does comes from whoever reads
 * them.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Video view played by the platform: FileSource is the video address, PlayerAction the
    /// requested state, AutoPlay starts it on load, AddVideoController shows the platform's
    /// controls and FullScreen fills the screen. ContentWidth and ContentHeight give the tile size.
    /// </summary>
    public class MyVideoPlayer : View
    {
        /// <summary>
        /// Defaults to null, so the view has no video address until FileSource is set.
        /// </summary>
        public static readonly BindableProperty FileSourceProperty =
            BindableProperty.Create(nameof(FileSource), typeof(string), typeof(MyVideoPlayer), null);

        /// <summary>
        /// Starts at VideoState.STOP.
        /// </summary>
        public static readonly BindableProperty PlayerActionProperty =
            BindableProperty.Create(nameof(PlayerAction), typeof(VideoState), typeof(MyVideoPlayer), VideoState.STOP);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(MyVideoPlayer), false);

        /// <summary>
        /// Defaults to true, so the platform's controls are shown unless a page turns them off.
        /// </summary>
        public static readonly BindableProperty AddVideoControllerProperty =
            BindableProperty.Create(nameof(AddVideoController), typeof(bool), typeof(MyVideoPlayer), true);

        /// <summary>
        /// Defaults to false, so the video stays inside its own bounds until FullScreen is set.
        /// </summary>
        public static readonly BindableProperty FullScreenProperty =
            BindableProperty.Create(nameof(FullScreen), typeof(bool), typeof(MyVideoPlayer), false);

        /// <summary>
        /// ContentWidth and ContentHeight both default to 0.0 until the host gives the tile size.
        /// </summary>
        public static readonly BindableProperty ContentWidthProperty =
            BindableProperty.Create(nameof(ContentWidth), typeof(double), typeof(MyVideoPlayer), 0.0);

        public static readonly BindableProperty ContentHeightProperty =
            BindableProperty.Create(nameof(ContentHeight), typeof(double), typeof(MyVideoPlayer), 0.0);

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue, so setting the property in code and
        /// binding it in markup store the same value.
        /// </summary>
        public string FileSource
        {
            get { return (string)GetValue(FileSourceProperty); }
            set { SetValue(FileSourceProperty, value); }
        }

        public VideoState PlayerAction
        {
            get { return (VideoState)GetValue(PlayerActionProperty); }
            set { SetValue(PlayerActionProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool AddVideoController
        {
            get { return (bool)GetValue(AddVideoControllerProperty); }
            set { SetValue(AddVideoControllerProperty, value); }
        }

        public bool FullScreen
        {
            get { return (bool)GetValue(FullScreenProperty); }
            set { SetValue(FullScreenProperty, value); }
        }

        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }

        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }
    }
}
