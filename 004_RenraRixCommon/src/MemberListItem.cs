namespace RenraRix.Common
{
    public class MemberListItem
    {
    }
}
