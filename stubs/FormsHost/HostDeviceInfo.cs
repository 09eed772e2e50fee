// Headless host: Xamarin.Forms' Device.Info for the stand-in phone.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Xamarin.Forms' Device.Info for the stand-in phone, a 1080 x 2340 pixel portrait screen at
    /// density 2.75 (the same screen as stubs/Essentials' DeviceDisplay).
    /// </summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        const double Density = 2.75;

        public HostDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / Density, 2340 / Density);

        public override double ScalingFactor => Density;
    }
}
