using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RenraRix.Common
{
    /// <summary>
    /// The activity finder's calls. Each turns any failure into a null result, which the finder
    /// pages treat as "request failed".
    /// </summary>
    public static class BEServices
    {
        /// <summary>
        /// The finder's setup (types, filters, colours, location defaults) for a load code.
        /// </summary>
        public static async Task<FinderBase> GetCustomFinderSettings(string loadCode)
        {
            return await Get<FinderBase>(ServiceHelper.ServiceUrl + "Finders/CustomFinderSettings?loadcode=" + Uri.EscapeDataString(loadCode));
        }

        /// <summary>
        /// One page of results; the url is the full query built by FilterSubView.GetURL on the
        /// finder's QueryPath.
        /// </summary>
        public static async Task<TorraDexResult> GetBEActivities(string url)
        {
            return await Get<TorraDexResult>(url);
        }

        /// <summary>
        /// A facility with its activities and their sessions; the argument is the location id,
        /// to which callers append further query values ("&amp;finderid=...").
        /// </summary>
        public static async Task<BaseFinderResult> GetFacilityById(string id)
        {
            return await Get<BaseFinderResult>(ServiceHelper.ServiceUrl + "Finders/GetFacilityById?id=" + id);
        }

        static async Task<T> Get<T>(string url) where T : class
        {
            try
            {
                HttpClient httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                HttpResponseMessage res = await httpClient.GetAsync(url);
                return JsonConvert.DeserializeObject<T>(await res.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
