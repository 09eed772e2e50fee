/*
 * Sends a Strava bearer token with RestSharp.Portable requests and starts login by pushing a
 * StravaLoginPage that is given this handler and the OAuth2 client. The token is kept in
 * AccessToken; once it is non-empty, Authenticate does nothing and every IRestClient request gets
 * an Authorization header. The IHttpClient overloads opt out: CanPreAuthenticate returns false and
 * PreAuthenticate finishes without touching the request.
 */
using RenraRix.Common;
using RenraRix.Views.FitnessTrackers;
using RestSharp.Portable;
using RestSharp.Portable.OAuth2;
using RestSharp.Portable.OAuth2.Security.Authenticators;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenraRix.Helpers.FitnessTrackers
{
    public class StravaAuthenticatorHandler : OAuth2Authenticator
    {
        public string AccessToken { get; set; }
        public bool IsAuthenticated
        {
            get
            {
                return !string.IsNullOrEmpty(AccessToken);
            }
        }

        public StravaAuthenticatorHandler(OAuth2Client client) : base(client)
        {
        }

        public async Task<Uri> GetLoginLinkUri()
        {
            // The string from the client goes into the Uri constructor, which throws if it is not
            // a valid absolute URI.
            return new Uri(await Client.GetLoginLinkUri(null));
        }

        public async Task Authenticate()
        {
            if (IsAuthenticated)
            {
                return;
            }
            try {
                // Any navigation error, such as a null MainPage, is swallowed, so the caller sees
                // a finished task while AccessToken stays unset.
                await Application.Current.MainPage.Navigation.PushAsync(new StravaLoginPage(this, Client));
            }
            catch (Exception)
            {
            }
        }

        public override bool CanPreAuthenticate(IRestClient client, IRestRequest request, ICredentials credentials)
        {
            return true;
        }

        public override bool CanPreAuthenticate(IHttpClient client, IHttpRequestMessage request, ICredentials credentials)
        {
            return false;
        }

        public override Task PreAuthenticate(IRestClient client, IRestRequest request, ICredentials credentials)
        {
            return Task.Run(() =>
            {
                // With an empty token the request goes out unchanged and without an Authorization
                // header.
                if (!string.IsNullOrEmpty(AccessToken))
                {
                    request.AddHeader("Authorization", "Bearer " + AccessToken);
                }
            });
        }

        public override Task PreAuthenticate(IHttpClient client, IHttpRequestMessage request, ICredentials credentials)
        {
            return Task.CompletedTask;
        }
    }
}
