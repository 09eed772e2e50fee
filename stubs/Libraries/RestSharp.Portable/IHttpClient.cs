// Stand-in for RestSharp.Portable's IHttpClient: the plain HTTP client path of an authenticator.
namespace RestSharp.Portable
{
    public interface IHttpClient
    {
    }
}
