// Compile stand-in for small Mono.Android namespaces that 002 calls (Android, Runtime, OS, Util, Net, Animation, Locations, Provider, Text): it does nothing and is not Android.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Message = 16908299;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        JellyBeanMr2 = 18,
        O = 26,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always the enum's default 0, below every named code such as O, whereas Android
            /// reports the device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => default;
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Dip = 1
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
    }

    public static class TypedValue
    {
        /// <summary>
        /// Returns 0 for any input, whereas Android converts the value to pixels using the metrics.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => 0;
    }

    public static class Log
    {
        public static int Info(string tag, string msg) => 0;
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public bool IsProviderEnabled(string provider) => false;
    }
}

namespace Android.Provider
{
    public sealed class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }

    public sealed class CalendarContract
    {
        public sealed class Events
        {
            public static Android.Net.Uri ContentUri => null;
        }
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => null;
    }
}

namespace Android.Text.Util
{
    public enum MatchOptions
    {
        All = 15
    }
}
