// Headless host: stand-in for the app's keyboard helper (002 DroidKeyboardHelper).
[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostKeyboardHelper))]

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Stand-in for the app's keyboard helper (002 DroidKeyboardHelper): there is no on-screen
    /// keyboard to show or hide.
    /// </summary>
    public sealed class HostKeyboardHelper : IKeyboardHelper
    {
        public void ShowKeyboard()
        {
        }

        public void HideKeyboard()
        {
        }
    }
}
