// Device stand-in for Xamarin.Essentials.Map: opening the maps app prints the place.
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Map
    {
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            DeviceSettings.Print("maps", string.Format(CultureInfo.InvariantCulture, "{0},{1} {2}", location.Latitude, location.Longitude, options?.Name));
            return Task.CompletedTask;
        }
    }
}
