/*
 * One of a user's devices: OS type, UDID, push token and application id, carried by
 * UpdateDeviceTokenInput.
 */
namespace RenraRix.Common
{
    public class UserMultipleDevices
    {
        public string DeviceOSType { get; set; }
        public string DeviceUDID { get; set; }
        public string DeviceToken { get; set; }
        public string ApplicationId { get; set; }
    }
}
