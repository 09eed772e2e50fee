// Headless host: stand-in for the app's share service (002 ShareLinkRenderer): prints what is shared.
using System;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostShareable))]

namespace RenraRix.FormsHost
{
    public sealed class HostShareable : IShareable
    {
        public void ShareLink(string str)
        {
            Console.WriteLine("[share] " + str);
        }
    }
}
