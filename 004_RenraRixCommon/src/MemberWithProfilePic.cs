namespace RenraRix.Common
{
    public class MemberWithProfilePic
    {
    }
}
