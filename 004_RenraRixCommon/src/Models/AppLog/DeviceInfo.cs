/*
 * The device's model, operating system and its version, carried in AppLog.DeviceDetails.
 */
namespace RenraRix.Common.Models.AppLog
{
    public class DeviceInfo
    {
        public string Model { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
    }
}
