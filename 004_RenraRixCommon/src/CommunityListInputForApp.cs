namespace RenraRix.Common
{
    /// <summary>
    /// The communities of one category of a network community.
    /// </summary>
    public class CommunityListInputForApp : BaseCommunityInput
    {
        public string CategoryId { get; set; }
    }
}
