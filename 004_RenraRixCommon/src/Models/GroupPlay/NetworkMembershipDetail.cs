namespace RenraRix.Common.Models.GroupPlay
{
    public class NetworkMembershipDetail
    {
    }
}
