// Headless host: stand-in for the app's image resizer (002 ImageResizer).
[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostImageResizer))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Stand-in for the app's image resizer (002 ImageResizer): no image codec here, so the image
    /// comes back as it was.
    /// </summary>
    public sealed class HostImageResizer : IImageResizer
    {
        public byte[] ResizeImage(byte[] input, float width, float height)
        {
            return input;
        }

        public byte[] createNewBannerImage(byte[] Avatar, int width, int height)
        {
            return Avatar;
        }

        public byte[] createNewAvatarImage(byte[] Avatar, int width, int height)
        {
            return Avatar;
        }
    }
}
