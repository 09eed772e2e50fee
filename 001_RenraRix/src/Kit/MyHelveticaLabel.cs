using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Label that the Android renderer always draws in the app's regular Nunito font.
    /// </summary>
    public class MyHelveticaLabel : Label
    {
    }
}
