using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Search bar that the Android renderer focuses when it is shown.
    /// </summary>
    public class MySearchBar : SearchBar
    {
    }
}
