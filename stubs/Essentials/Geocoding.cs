// Device stand-in for Xamarin.Essentials.Geocoding: no geocoder service, no match.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device has no geocoder service, so an address or position finds no match.
    /// </summary>
    public static class Geocoding
    {
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            return Task.FromResult(Enumerable.Empty<Location>());
        }

        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            return Task.FromResult(Enumerable.Empty<Placemark>());
        }
    }
}
