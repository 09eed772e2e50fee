namespace RenraRix.Common.BaseEntities
{
    /// <summary>
    /// Base of the league request objects (Common/Requests/LeagueRequests.cs in the app); they
    /// read no member of it.
    /// </summary>
    public class BaseData
    {
    }
}
