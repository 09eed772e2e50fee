// Stand-in for RestSharp.Portable.HttpClient's RestClient: the client a request factory hands out.
namespace RestSharp.Portable.HttpClient
{
    public class RestClient : IRestClient
    {
    }
}
