namespace RenraRix.Common
{
    /// <summary>
    /// Asks for row Index of the team signup form of activity InnerId.
    /// </summary>
    public class TeamDetailRow : BaseCommunityInput
    {
        public int Index { get; set; }
    }
}
