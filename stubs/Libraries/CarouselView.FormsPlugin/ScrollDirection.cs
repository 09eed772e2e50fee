// Stand-in for CarouselView.FormsPlugin's ScrollDirection: the way a swipe moves.
namespace CarouselView.FormsPlugin.Abstractions
{
    public enum ScrollDirection
    {
        Right,
        Left
    }
}
