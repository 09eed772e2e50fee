using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One day of a forecast; dt is the day in Unix seconds.
    /// </summary>
    public class newweather
    {
        public long dt { get; set; }
        public List<WeatherCondition> weather { get; set; }
        public WeatherTemp temp { get; set; }
    }
}
