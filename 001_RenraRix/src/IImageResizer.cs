/*
 * Contract for resizing image bytes and producing banner or avatar images.
 */
namespace RenraRix
{
    public interface IImageResizer
    {
        /// <summary>
        /// Takes and returns the image as raw bytes. The width and height arguments are floats.
        /// </summary>
        byte[] ResizeImage(byte[] input, float width, float height);
        byte[] createNewBannerImage(byte[] Avatar, int width, int height);
        byte[] createNewAvatarImage(byte[] Avatar, int width, int height);
    }
}
