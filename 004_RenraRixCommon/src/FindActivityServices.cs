/*
 * Wraps three calls to a web service whose base address comes from ServiceHelper.ServiceUrl. Each
 * method builds its own HttpClient, asks for JSON, and uses Json.NET to turn the response body
 * into its result type. Any exception is caught and the method returns null, so callers must treat
 * null as failure. The methods share no state and can be called in any order.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class FindActivityServices
    {
        public FindActivityServices()
        {
        }

        public async Task<DisplayOpenActiveSportsListForWidget>GetSportsListByNetworkCode(string networkCode)
        {
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage Res;


            try
            {
                // The relative paths passed to GetAsync and PostAsync are resolved against this
                // base address.
                httpClient.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                

                // networkCode is appended as it is, with no URL encoding, and a null code becomes
                // an empty value.
                Res = await httpClient.GetAsync("GroupPlay/GetOpenActiveSportsListByNetworkCodeForWidget?networkcode=" + networkCode);

                return JsonConvert.DeserializeObject<DisplayOpenActiveSportsListForWidget>(Res.Content.ReadAsStringAsync().Result);

            }
            catch (Exception e)
            {
                // A network error, a bad base URI or JSON that cannot be parsed all end here as
                // null.
                return null;
            }
        }

        public async Task<CustomFinderResult> CustomFinder(string parameters)
        {
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage Res;

            try
            {
                httpClient.BaseAddress = new Uri(ServiceHelper.ServiceUrl);

                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // parameters must already be a query string such as "a=1&b=2", since it is added
                // straight after the "?".
                Res = await httpClient.GetAsync("Finders/CustomFinderType?" + parameters);

                return JsonConvert.DeserializeObject<CustomFinderResult>(Res.Content.ReadAsStringAsync().Result);

            }
            catch (Exception e)
            {
                return null;
            }
        }


        public async Task<List<KeyValueClass>> GetSportList()
        {
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage Res;


            try
            {
                httpClient.BaseAddress = new Uri(ServiceHelper.ServiceUrl);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpContent content = new StringContent("data1");

                // The body sent is the plain-text literal "data1", not JSON.
                Res = await httpClient.PostAsync("sports/list", content);

                return JsonConvert.DeserializeObject<List<KeyValueClass>>(Res.Content.ReadAsStringAsync().Result);

            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
