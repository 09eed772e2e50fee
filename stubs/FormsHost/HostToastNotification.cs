// Headless host: stand-in for the app's toast service (002 ToastNotification_Android): prints the text.
using System;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostToastNotification))]

namespace RenraRix.FormsHost
{
    public sealed class HostToastNotification : IToastNotification
    {
        public void ShowMessage(string message, bool androidVerticallyCenter = false)
        {
            Console.WriteLine("[toast] " + message);
        }
    }
}
