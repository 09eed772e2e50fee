// Device stand-in for Xamarin.Essentials.DeviceDisplay: a 1080 x 2340 pixel phone screen at
// density 2.75 (the same screen the host gives Xamarin.Forms' Device.Info).
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }
}
