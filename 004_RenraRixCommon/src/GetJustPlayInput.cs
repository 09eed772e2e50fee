/*
 * Input for fetching one JustPlay by JustPlayId within a community, for UserName.
 */
namespace RenraRix.Common
{
    public class GetJustPlayInput
    {
        public string UserName { get; set; }
        public string CommunityId { get; set; }
        public string JustPlayId { get; set; }
    }
}
