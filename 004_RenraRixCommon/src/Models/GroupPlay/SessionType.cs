namespace RenraRix.Common.Models.GroupPlay
{
    public enum SessionType
    {
    }
}
