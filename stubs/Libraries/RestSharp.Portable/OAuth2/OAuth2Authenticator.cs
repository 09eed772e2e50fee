// Stand-in for RestSharp.Portable.OAuth2's OAuth2Authenticator: adds an OAuth2 client's credentials to outgoing requests.
using System.Net;
using System.Threading.Tasks;

namespace RestSharp.Portable.OAuth2.Security.Authenticators
{
    public abstract class OAuth2Authenticator
    {
        protected OAuth2Authenticator(OAuth2Client client)
        {
            Client = client;
        }

        protected OAuth2Client Client { get; }

        public abstract bool CanPreAuthenticate(IRestClient client, IRestRequest request, ICredentials credentials);

        public abstract bool CanPreAuthenticate(IHttpClient client, IHttpRequestMessage request, ICredentials credentials);

        public abstract Task PreAuthenticate(IRestClient client, IRestRequest request, ICredentials credentials);

        public abstract Task PreAuthenticate(IHttpClient client, IHttpRequestMessage request, ICredentials credentials);
    }
}
