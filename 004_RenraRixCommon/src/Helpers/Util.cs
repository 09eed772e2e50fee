using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RenraRix.Common.Helpers
{
    public static class Util
    {
        public static bool IsNotNull<T>(T thing)
        {
            return thing != null;
        }

        /// <summary>
        /// True when the sequence is non-null and has at least one item.
        /// </summary>
        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        /// <summary>
        /// "CommunityDocuments/abc" gives "abc"; null or empty gives an empty string.
        /// </summary>
        public static string StripCollectionName(this string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return string.Empty;
            }
            if (!id.Contains("/"))
            {
                return id;
            }
            return id.Substring(id.IndexOf("/") + 1);
        }

        /// <summary>
        /// "abc" gives "CommunityDocuments/abc"; an id that already holds the collection name is
        /// returned as it is, and null or empty gives null.
        /// </summary>
        public static string AddCollectionName(this string id, string collectionName = "CommunityDocuments")
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (id.Contains(collectionName))
            {
                return id;
            }
            return $"{collectionName}/{id}";
        }

        /// <summary>
        /// Reads the Stripe key from the app configuration the server sends for this app, keeps it
        /// in ServiceHelper.StripeApiKey and returns it. When the call fails the key kept before is
        /// returned.
        /// </summary>
        public static async Task<string> GetStripeApiKey()
        {
            try
            {
                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(ServiceHelper.GetServiceUrlServer);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                string serializedJson = await (await client.PostAsync("GetServiceURL_V1/" + ServiceHelper.AppName, new StringContent("data"))).Content.ReadAsStringAsync();
                ReturnAppConfigResult m = JsonConvert.DeserializeObject<ReturnAppConfigResult>(serializedJson);
                ServiceHelper.StripeApiKey = m.Result.StripeApiKey;
            }
            catch (Exception)
            {
            }
            return ServiceHelper.StripeApiKey;
        }
    }
}
