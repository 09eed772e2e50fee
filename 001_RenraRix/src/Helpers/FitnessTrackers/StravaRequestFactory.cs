/*
 * Gives the OAuth2 client its RestSharp.Portable objects: CreateClient returns a new RestClient
 * based on HttpClient on each call, and CreateRequest returns a RestRequest for the given resource
 * path.
 */
using RestSharp.Portable.HttpClient;
using RestSharp.Portable.OAuth2.Infrastructure;

namespace RenraRix.Helpers.FitnessTrackers
{
    public class StravaRequestFactory : IRequestFactory
    {
        public RestSharp.Portable.IRestClient CreateClient()
        {
            return new RestClient();
        }

        public RestSharp.Portable.IRestRequest CreateRequest(string resource)
        {
            return new RestSharp.Portable.RestRequest(resource);
        }
    }
}
