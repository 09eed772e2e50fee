/*
 * Creates the live challenge API by routing an HttpClient through ApiHttpClientHandler, based at
 * the server URL plus "api". Refit then generates IChallengeClient over that client with
 * Newtonsoft.Json, so every Challenges request passes through the handler.
 */
using System;
using System.Net.Http;
using RenraRix.Api.Mocks;
using RenraRix.Common;
using Refit;

namespace RenraRix.Api
{
    public class ApiClient : IApiClient
    {
        private readonly HttpClient _httpClient;

        public ApiClient()
        {
            _httpClient = new HttpClient(new ApiHttpClientHandler());
            _httpClient.BaseAddress = new Uri($"{ServiceHelper.ServerUrl}api");

            Challenges = RestService.For<IChallengeClient>(_httpClient, new RefitSettings(new NewtonsoftJsonContentSerializer()));
        }

        public IChallengeClient Challenges { get; }

        /// <summary>
        /// Builds "name=base64" from the plain text. The nulls are replaced by the handler's static
        /// key and IV, so the default call gives "user=" followed by the Base64 ciphertext. Empty
        /// text throws.
        /// </summary>
        public static string EncryptStringToBytes_Aes(string plainText, string usernameString = "user")
        {
            string response = Convert.ToBase64String(ApiHttpClientHandler.EncryptStringToBytes_Aes(plainText, null, null));

            return $"{usernameString}={response}";
        }
    }
}
