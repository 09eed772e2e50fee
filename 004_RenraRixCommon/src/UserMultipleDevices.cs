namespace RenraRix.Common
{
    public class UserMultipleDevices
    {
    }
}
