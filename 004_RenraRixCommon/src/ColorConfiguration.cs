/*
 * Holds a background and a foreground colour as strings.
 */
namespace RenraRix.Common
{
    public class ColorConfiguration
    {
        public string BackgroundColor { get; set; }
        public string ForgroundColor { get; set; }
    }
}
