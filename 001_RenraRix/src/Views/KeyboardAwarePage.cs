using Xamarin.Forms;

namespace RenraRix.Views
{
    /// <summary>
    /// Base of the XAML pages whose content must stay above the on-screen keyboard; the platform
    /// resizes the page while the keyboard is up.
    /// </summary>
    public class KeyboardAwarePage : ContentPage
    {
    }
}
