/*
 * Wraps an UpdateDeviceTokenInput in a property of the same name, so it serialises as one named
 * member.
 */
namespace RenraRix.Common
{
    public class UpdateDeviceTokenInputObject
    {
        public UpdateDeviceTokenInput UpdateDeviceTokenInput { get; set; }
    }
}
