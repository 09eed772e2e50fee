namespace RenraRix.Common
{
    public class CommunityGroup
    {
    }
}
