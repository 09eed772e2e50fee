using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// The app's label; the Android renderer loads its FontFamily from the app's font assets.
    /// </summary>
    public class MyLabel : Label
    {
        public MyLabel()
        {
        }

        public MyLabel(Style style)
        {
            Style = style;
        }
    }
}
