// Stand-in for Xam.Plugin.DeviceInfo's platform implementation: the device id is RENRARIX_DEVICE_ID, or this machine's name.
using System;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    internal class MachineDeviceInfo : IDeviceInfo
    {
        public string Id
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("RENRARIX_DEVICE_ID");
                return string.IsNullOrEmpty(id) ? Environment.MachineName : id;
            }
        }
    }
}
