// Headless host: stand-in for the app's device service (002 DeviceInfoDroid).
[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostDevice))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Stand-in for the app's device service (002 DeviceInfoDroid): an Android phone without a
    /// notch, with notifications on.
    /// </summary>
    public sealed class HostDevice : IDevice
    {
        public bool deviceHasNotch()
        {
            return false;
        }

        public bool deviceHasDynamicIsland()
        {
            return false;
        }

        /// <summary>
        /// Nothing is drawn, so the text is never too wide for its font size.
        /// </summary>
        public float GetMinFontSizeAsPerWidth(string text, int fontSize, double maxWidth)
        {
            return fontSize;
        }

        public bool IsRegisteredForNotifications()
        {
            return true;
        }

        public void RegisteredForNotifications()
        {
        }

        public void TransparentStatusBarColor()
        {
        }

        public void RemoveStatusBarColor()
        {
        }

        public void ApplyStatusBarColor()
        {
        }

        public bool GoogleMapInstalled()
        {
            return false;
        }

        public void SetBadgeNumber(int count)
        {
        }
    }
}
