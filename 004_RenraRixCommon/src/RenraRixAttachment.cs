namespace RenraRix.Common
{
    public class RenraRixAttachment
    {
    }
}
