// Stand-in for Plugin.Media's Plugin.Media.Abstractions.CameraDevice: which camera records.
namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear
    }
}
