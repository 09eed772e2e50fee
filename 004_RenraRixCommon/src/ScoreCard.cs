namespace RenraRix.Common
{
    public class ScoreCard
    {
    }
}
