// Stand-in for Xam.Plugin.DeviceInfo's CrossDeviceInfo: the device's details, here those of this machine.
using System;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        private static readonly Lazy<IDeviceInfo> _current = new Lazy<IDeviceInfo>(() => new MachineDeviceInfo());

        public static IDeviceInfo Current => _current.Value;
    }
}
