// Device stand-in for Xamarin.Essentials.WebAuthenticator: prints the address, the user cancels.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// An outside sign-in page can't be had here, so the device prints the sign-in address and the
    /// user cancels.
    /// </summary>
    public static class WebAuthenticator
    {
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            DeviceSettings.Print("sign-in", url.AbsoluteUri + " (callback " + callbackUrl.AbsoluteUri + "): cancelled");
            return Task.FromCanceled<WebAuthenticatorResult>(new System.Threading.CancellationToken(true));
        }
    }
}
