namespace RenraRix.Common
{
    public class Member
    {
    }
}
