// Headless host: the phone's network, which reaches this machine only.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The phone's network. It reaches this machine only: Stripe's API and Google Places are sent
    /// to the backend's stand-ins for them, and a call to any other address is refused before it
    /// is sent. It also counts the HTTP calls under way (from the HttpClient's diagnostic events),
    /// so the host knows when the app still waits for the backend.
    /// </summary>
    static class HttpTracker
    {
        static int inFlight;
        static long lastActivity;
        static IDisposable subscription;

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>
        /// When the last call started or ended (a Stopwatch timestamp).
        /// </summary>
        public static long LastActivity => Interlocked.Read(ref lastActivity);

        public static void Start()
        {
            if (subscription == null)
            {
                subscription = DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name == "HttpHandlerDiagnosticListener")
                    {
                        listener.Subscribe(new Observer<KeyValuePair<string, object>>(Event), name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                    }
                }));
            }
        }

        static void Event(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request")
            {
                var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
                var uri = request?.RequestUri;
                if (uri != null && (uri.Host == "api.stripe.com" || uri.Host == "maps.googleapis.com"))
                {
                    // Stripe's API and Google Places are answered by the backend's stand-ins for them
                    // (Stripe's declines cards; Places knows the seed's places).
                    uri = request.RequestUri = new Uri(RenraRix.Common.ServiceHelper.ServerUrl + (uri.Host == "api.stripe.com" ? "stripe" : "googlemaps") + uri.PathAndQuery);
                }
                if (uri != null && !uri.IsLoopback)
                {
                    Console.WriteLine("[host] refused a call outside this machine: " + uri.AbsoluteUri);
                    throw new HttpRequestException("The stand-in phone reaches this machine only: " + uri.Host);
                }
                Interlocked.Increment(ref inFlight);
            }
            else if (e.Key == "System.Net.Http.Response")
            {
                Interlocked.Decrement(ref inFlight);
            }
            Interlocked.Exchange(ref lastActivity, Stopwatch.GetTimestamp());
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value)
            {
                next(value);
            }
        }
    }
}
