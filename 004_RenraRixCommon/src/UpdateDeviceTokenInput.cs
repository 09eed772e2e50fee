namespace RenraRix.Common
{
    /// <summary>
    /// The user's device and its push token, for notifications.
    /// </summary>
    public class UpdateDeviceTokenInput
    {
        public string Username { get; set; }
        public string UserId { get; set; }
        public UserMultipleDevices UserDevice { get; set; }
    }
}
