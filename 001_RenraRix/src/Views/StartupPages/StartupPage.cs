using RenraRix.ViewModels;

namespace RenraRix.Views.StartupPages
{
    /// <summary>
    /// The app's start page. CustomContentPage names it among the full-screen pages that get no
    /// notch padding; nothing in this build opens it.
    /// </summary>
    public class StartupPage : CustomContentPage
    {
    }
}
