namespace RenraRix.Common
{
    public class LeagueListItem
    {
    }
}
