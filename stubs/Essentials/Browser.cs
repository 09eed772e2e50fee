// Device stand-in for Xamarin.Essentials.Browser: opening a page prints its address.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Ignores launchMode and only prints the address, where Xamarin.Essentials opens a
        /// browser.
        /// </summary>
        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            DeviceSettings.Print("browser", uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }
}
