// Stand-in for Xamarin.Essentials.MapLaunchOptions (data type of the device stand-in).
namespace Xamarin.Essentials
{
    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }
}
