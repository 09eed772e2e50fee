using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenraRix.Helpers.FitnessTrackers
{
    /// <summary>
    /// Fitbit's sign-in in the browser; it ends when Fitbit redirects to the app's callback with an
    /// authorization code.
    /// </summary>
    public class FitBitWebAuthenticatorHandler
    {
        /// <summary>
        /// The authorization code, or null when the user cancels or the sign-in fails.
        /// </summary>
        public async Task<string> FetchFitbitCode()
        {
            try
            {
                var result = await WebAuthenticator.AuthenticateAsync(new Uri(FitBitConfiguration.BuildAuthenticationUrl()), new Uri(FitBitConfiguration.Callback));
                return result.Properties["code"];
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
