// Headless host: stand-in for the app's clipboard service (002 ClipboardService): holds the text.
using System;

[assembly: Xamarin.Forms.Dependency(typeof(RenraRix.FormsHost.HostClipboardService))]

namespace RenraRix.FormsHost
{
    public sealed class HostClipboardService : IClipboardService
    {
        public string Text { get; private set; }

        public void CopyToClipboard(string number)
        {
            Text = number;
            Console.WriteLine("[clipboard] " + number);
        }
    }
}
