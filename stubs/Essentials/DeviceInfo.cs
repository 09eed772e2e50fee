// Device stand-in for Xamarin.Essentials.DeviceInfo: the host claims to be an Android phone.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The host stands for an Android phone, the platform the app's Android project (002) targets.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Model => "RenraRix FormsHost";

        public static Version Version => new Version(13, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }
}
