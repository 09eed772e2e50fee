// Device stand-in for Xamarin.Essentials.MainThread: posts to the host's UI thread.
using System;
using System.Threading;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Posts to the host's UI thread, which the host hands over as the AppContext data
    /// "RENRARIX_MAIN_THREAD" (a SynchronizationContext).
    /// </summary>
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
