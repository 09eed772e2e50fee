// Headless host: stand-in for the app's location-settings opener (002 LocationSettingDroid): prints it.
using System;
using RenraRix.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostLocSettings))]

namespace RenraRix.FormsHost
{
    public sealed class HostLocSettings : ILocSettings
    {
        public void OpenSettings()
        {
            Console.WriteLine("[settings] location settings opened");
        }
    }
}
