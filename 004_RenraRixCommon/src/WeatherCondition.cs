namespace RenraRix.Common
{
    /// <summary>
    /// A weather condition: its text and the name of its icon (e.g. "10d").
    /// </summary>
    public class WeatherCondition
    {
        public string description { get; set; }
        public string icon { get; set; }
    }
}
