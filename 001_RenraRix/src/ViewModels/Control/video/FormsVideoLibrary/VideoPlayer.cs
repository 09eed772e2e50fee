using Xamarin.Forms;

namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{
    /// <summary>
    /// Video view that the platform plays; Source names the video to play.
    /// </summary>
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(UriVideoSource), typeof(VideoPlayer), null);

        public UriVideoSource Source
        {
            get { return (UriVideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
