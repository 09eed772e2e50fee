// Device stand-in for Xamarin.Essentials.MainThread: posts to the host's UI thread, which the host
// hands over as the AppContext data "RENRARIX_MAIN_THREAD" (a SynchronizationContext).
using System;
using System.Threading;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            var mainThread = AppContext.GetData("RENRARIX_MAIN_THREAD") as SynchronizationContext;
            if (mainThread == null || SynchronizationContext.Current == mainThread)
            {
                action();
            }
            else
            {
                mainThread.Post(_ => action(), null);
            }
        }
    }
}
