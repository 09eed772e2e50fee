using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RenraRix.Common.Models.FitnessTrackers;
using RenraRix.Helpers.FitnessTrackers;

namespace RenraRix.FitnessTrackerServices
{
    /// <summary>
    /// Fitbit's OAuth 2 token API: exchanging a sign-in code for tokens and revoking a token. The
    /// calls carry the app's client id and secret as Basic authorization.
    /// </summary>
    public class FitbitAPIService
    {
        /// <summary>
        /// Address of Fitbit's Web API, with a trailing slash.
        /// </summary>
        public static string FitbitApiUrl = "https://api.fitbit.com/";

        /// <summary>
        /// Fitbit's tokens for the code; on failure a model without an access token.
        /// </summary>
        public async Task<FitBitResponseModel> CallTokenAPIAsync(string code)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "client_id", FitBitConfiguration.ClientId },
                    { "grant_type", "authorization_code" },
                    { "redirect_uri", FitBitConfiguration.Callback },
                    { "code", code }
                });
                string serializedJson = await (await Client().PostAsync("oauth2/token", content)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<FitBitResponseModel>(serializedJson) ?? new FitBitResponseModel();
            }
            catch (Exception)
            {
                return new FitBitResponseModel();
            }
        }

        /// <summary>
        /// Revokes the token with Fitbit; a failure is ignored, as the connection is removed from
        /// the app's backend anyway.
        /// </summary>
        public async Task RevokeTokenAPIAsync(string token)
        {
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string> { { "token", token } });
                await Client().PostAsync("oauth2/revoke", content);
            }
            catch (Exception)
            {
            }
        }

        static HttpClient Client()
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(FitbitApiUrl);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(FitBitConfiguration.ClientId + ":" + FitBitConfiguration.ClientSecret)));
            return client;
        }
    }
}
