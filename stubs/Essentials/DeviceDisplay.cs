// Device stand-in for Xamarin.Essentials.DeviceDisplay: the stand-in phone's screen.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A 1080 x 2340 pixel phone screen at density 2.75 (the same screen the host gives
    /// Xamarin.Forms' Device.Info).
    /// </summary>
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }
}
