// Device stand-in for Xamarin.Essentials.Geolocation: the position from RENRARIX_LOCATION.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The position comes from the RENRARIX_LOCATION setting ("latitude,longitude"); without it the
    /// device's location services are off.
    /// </summary>
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            try
            {
                var setting = DeviceSettings.Location;
                if (string.IsNullOrWhiteSpace(setting))
                {
                    throw new FeatureNotEnabledException("Location services are off (set RENRARIX_LOCATION=latitude,longitude).");
                }
                var parts = setting.Split(',');
                return Task.FromResult(new Location(
                    double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                    double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                return Task.FromException<Location>(ex);
            }
        }
    }
}
