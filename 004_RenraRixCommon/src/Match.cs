namespace RenraRix.Common
{
    public class Match
    {
    }
}
