using Xamarin.Forms;

namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{
    /// <summary>
    /// Video view of the video page; the platform renderer plays its Source.
    /// </summary>
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer));

        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
