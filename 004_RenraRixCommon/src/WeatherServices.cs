using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RenraRix.Common
{
    /// <summary>
    /// Weather for a place: the current weather at coordinates and the daily forecast for an
    /// address, in degrees Celsius, read from the weather service at ServiceHelper.WeatherUrl (the
    /// daily forecast address; the current weather lives beside it). Both return null when the
    /// call fails.
    /// </summary>
    public class WeatherServices
    {
        public WeatherServices()
        {

        }

        public async Task<WeatherDetails> LoadWeatherDetailsByCordinates(string lon, string lat)
        {
            return await Get<WeatherDetails>(ServiceHelper.WeatherUrl.Replace("forecast/daily", "weather") + "lat=" + lat + "&lon=" + lon + "&units=metric");
        }

        public async Task<NewWeatherDetails> LoadWeatherDetailsByAddress(string address)
        {
            return await Get<NewWeatherDetails>(ServiceHelper.WeatherUrl + "q=" + Uri.EscapeDataString(address) + "&units=metric&cnt=16");
        }

        static async Task<T> Get<T>(string url)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                string serializedJson = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<T>(serializedJson);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
