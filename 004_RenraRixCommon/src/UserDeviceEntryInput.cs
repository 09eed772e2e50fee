/*
 * Pairs a username with device input; the constructor creates DeviceInput so it starts non-null.
 */
namespace RenraRix.Common
{
    public class UserDeviceEntryInput
    {
        public UserDeviceEntryInput()
        {
            DeviceInput = new UserMultipleDevices();
        }

        public UserMultipleDevices DeviceInput { get; set; }
        public string Username { get; set; }
    }
}
