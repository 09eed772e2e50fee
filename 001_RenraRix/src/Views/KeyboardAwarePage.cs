using Xamarin.Forms;

namespace RenraRix.Views
{
    /// <summary>
    /// Base page for the tabbed pages whose entries sit above the on-screen keyboard. It adds nothing
    /// to ContentPage; the platform resizes the page when the keyboard shows.
    /// </summary>
    public class KeyboardAwarePage : ContentPage
    {
    }
}
