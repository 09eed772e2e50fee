namespace RenraRix.Common
{
    public class GetMemberInput
    {
    }
}
