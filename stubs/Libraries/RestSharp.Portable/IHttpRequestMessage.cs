// Stand-in for RestSharp.Portable's IHttpRequestMessage: a request on the plain HTTP client path.
namespace RestSharp.Portable
{
    public interface IHttpRequestMessage
    {
    }
}
