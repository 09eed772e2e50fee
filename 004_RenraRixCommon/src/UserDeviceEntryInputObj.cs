/*
 * Wraps one UserDeviceEntryInput in a property of the same name.
 */
namespace RenraRix.Common
{
    public class UserDeviceEntryInputObj
    {
        public UserDeviceEntryInput UserDeviceEntryInput { get; set; }
    }
}
