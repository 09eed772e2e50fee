using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// The current weather at a place (lower-case names as the weather service writes them).
    /// </summary>
    public class WeatherDetails
    {
        public List<WeatherCondition> weather { get; set; }
        public WeatherMain main { get; set; }
    }
}
