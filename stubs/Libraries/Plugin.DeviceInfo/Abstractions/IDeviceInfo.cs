// Stand-in for Xam.Plugin.DeviceInfo's Plugin.DeviceInfo.Abstractions.IDeviceInfo: the device's details.
namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Id { get; }
    }
}
