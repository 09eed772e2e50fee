// Headless host: the animation clock; ticks run on the UI thread about 60 times a second.
using System;
using System.Threading;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    sealed class HostTicker : Ticker
    {
        readonly UiThread ui;
        Timer timer;

        public HostTicker(UiThread ui)
        {
            this.ui = ui;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ => ui.Enqueue(() => SendSignals()), null, TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
