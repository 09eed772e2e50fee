using Xamarin.Forms;

namespace RenraRix.ViewModels.Control.video.FormsVideoLibrary
{
    /// <summary>
    /// Where a VideoPlayer takes its video from.
    /// </summary>
    public abstract class VideoSource : Element
    {
    }
}
