// Stand-in for Xamarin.Essentials.WebAuthenticatorResult (data type of the device stand-in).
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorResult
    {
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
