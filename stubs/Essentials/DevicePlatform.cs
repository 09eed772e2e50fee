// Stand-in for Xamarin.Essentials.DevicePlatform (data type of the device stand-in).
using System;

namespace Xamarin.Essentials
{
    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        DevicePlatform(string devicePlatform)
        {
            this.devicePlatform = devicePlatform;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        /// <summary>
        /// Only Android and iOS are defined here, while Xamarin.Essentials also has UWP, tvOS,
        /// watchOS, Tizen and Unknown.
        /// </summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other)
        {
            return string.Equals(devicePlatform, other.devicePlatform, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is DevicePlatform other && Equals(other);
        }

        public override int GetHashCode()
        {
            return devicePlatform == null ? 0 : devicePlatform.GetHashCode();
        }

        public override string ToString()
        {
            return devicePlatform ?? string.Empty;
        }

        public static bool operator ==(DevicePlatform left, DevicePlatform right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DevicePlatform left, DevicePlatform right)
        {
            return !left.Equals(right);
        }
    }
}
