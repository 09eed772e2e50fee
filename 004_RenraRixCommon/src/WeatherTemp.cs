namespace RenraRix.Common
{
    /// <summary>
    /// The day's temperature of a forecast day, in degrees Celsius.
    /// </summary>
    public class WeatherTemp
    {
        public double day { get; set; }
    }
}
