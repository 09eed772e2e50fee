namespace RenraRix.Common
{
    /// <summary>
    /// The forecast for one day as the weather widget shows it; Valid is false when there is none.
    /// </summary>
    public class WeatherMyResult
    {
        public bool Valid { get; set; }
        public string Description { get; set; }
        public string IconName { get; set; }
        public string TempValue { get; set; }
    }
}
