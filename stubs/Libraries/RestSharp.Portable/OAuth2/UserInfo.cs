// Stand-in for RestSharp.Portable.OAuth2's Models.UserInfo: the signed-in user as the provider reports them.
namespace RestSharp.Portable.OAuth2.Models
{
    public class UserInfo
    {
        public string Id { get; set; }
    }
}
