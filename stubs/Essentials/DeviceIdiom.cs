// Stand-in for Xamarin.Essentials.DeviceIdiom (data type of the device stand-in).
using System;

namespace Xamarin.Essentials
{
    public struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string deviceIdiom;

        DeviceIdiom(string deviceIdiom)
        {
            this.deviceIdiom = deviceIdiom;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        /// <summary>
        /// Only Phone and Tablet are defined here, while Xamarin.Essentials also has Desktop, TV,
        /// Watch and Unknown.
        /// </summary>
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other)
        {
            return string.Equals(deviceIdiom, other.deviceIdiom, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceIdiom other && Equals(other);
        }

        public override int GetHashCode()
        {
            return deviceIdiom == null ? 0 : deviceIdiom.GetHashCode();
        }

        public override string ToString()
        {
            return deviceIdiom ?? string.Empty;
        }

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right)
        {
            return !left.Equals(right);
        }
    }
}
