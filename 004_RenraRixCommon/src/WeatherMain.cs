namespace RenraRix.Common
{
    /// <summary>
    /// The temperature of the current weather, in degrees Celsius.
    /// </summary>
    public class WeatherMain
    {
        public double temp { get; set; }
    }
}
