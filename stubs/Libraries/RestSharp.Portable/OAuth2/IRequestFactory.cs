// Stand-in for RestSharp.Portable.OAuth2's Infrastructure.IRequestFactory: makes the clients and requests an OAuth2 client sends.
namespace RestSharp.Portable.OAuth2.Infrastructure
{
    public interface IRequestFactory
    {
        IRestClient CreateClient();

        IRestRequest CreateRequest(string resource);
    }
}
