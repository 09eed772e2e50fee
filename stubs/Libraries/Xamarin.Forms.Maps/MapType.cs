// Stand-in for Xamarin.Forms.Maps' MapType: how the map is drawn.
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Hybrid
    }
}
