// Stand-in for RestSharp.Portable's IRestClient: a client that sends REST requests.
namespace RestSharp.Portable
{
    public interface IRestClient
    {
    }
}
