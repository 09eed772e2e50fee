namespace RenraRix.Common
{
    /// <summary>
    /// Input naming the user and community for a JustPlay creation request.
    /// </summary>
    public class JustPlayCreateInput
    {
        public string UserName { get; set; }
        public string CommunityId { get; set; }
    }
}
