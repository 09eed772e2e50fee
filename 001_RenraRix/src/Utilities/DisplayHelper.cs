using Xamarin.Essentials;

namespace RenraRix.Utilities
{
    /// <summary>
    /// Size of the device's main display in device-independent units.
    /// </summary>
    public static class DisplayHelper
    {
        public static double PrimaryScreenWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
    }
}
