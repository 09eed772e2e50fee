using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Search text box; the Android renderer fills its rounded box with bgColor.
    /// </summary>
    public class SearchEntry : Entry
    {
        public Color bgColor { get; set; } = Color.White;
    }
}
