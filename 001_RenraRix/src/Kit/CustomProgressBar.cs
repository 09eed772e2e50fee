using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Progress bar whose track the Android renderer draws in a light tint.
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
    }
}
