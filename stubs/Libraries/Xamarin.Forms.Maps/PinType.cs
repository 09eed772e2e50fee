// Stand-in for Xamarin.Forms.Maps' PinType: what a pin marks.
namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Place
    }
}
