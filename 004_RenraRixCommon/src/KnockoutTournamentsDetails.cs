namespace RenraRix.Common
{
    public class KnockoutTournamentsDetails
    {
    }
}
