using Xamarin.Forms;

namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{
    /// <summary>
    /// A video played from a web address.
    /// </summary>
    public class UriVideoSource : VideoSource
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(UriVideoSource));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
