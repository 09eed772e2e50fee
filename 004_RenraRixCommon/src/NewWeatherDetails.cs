using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The daily forecast for a place; cod is "200" when the place was found.
    /// </summary>
    public class NewWeatherDetails
    {
        public string cod { get; set; }
        public List<newweather> list { get; set; }
    }
}
