// Stand-in for RestSharp.Portable's IRestRequest: a REST request that carries headers.
namespace RestSharp.Portable
{
    public interface IRestRequest
    {
        IRestRequest AddHeader(string name, object value);
    }
}
