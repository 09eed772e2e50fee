// Stand-in for Lottie.Forms' RepeatMode: how an animation repeats.
namespace Lottie.Forms
{
    public enum RepeatMode
    {
        Reverse
    }
}
