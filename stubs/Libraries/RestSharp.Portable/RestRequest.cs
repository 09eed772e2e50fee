// Stand-in for RestSharp.Portable's RestRequest: a request for one resource with its headers.
using System.Collections.Generic;

namespace RestSharp.Portable
{
    public class RestRequest : IRestRequest
    {
        private readonly Dictionary<string, object> _headers = new Dictionary<string, object>();

        private readonly string _resource;

        public RestRequest(string resource)
        {
            _resource = resource;
        }

        public IRestRequest AddHeader(string name, object value)
        {
            _headers[name] = value;
            return this;
        }
    }
}
