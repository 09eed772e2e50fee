namespace RenraRix.Common
{
    public class TeamApply
    {
    }
}
