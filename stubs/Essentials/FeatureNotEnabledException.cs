// Stand-in for Xamarin.Essentials.FeatureNotEnabledException (thrown when a device feature is off).
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message)
            : base(message)
        {
        }
    }
}
