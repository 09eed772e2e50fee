// Stand-in for CarouselView.FormsPlugin's CarouselViewOrientation: the direction the carousel swipes in.
namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal
    }
}
