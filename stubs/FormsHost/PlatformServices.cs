// Headless host: Xamarin.Forms' platform services, as Forms.Init sets them on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Xamarin.Forms' platform services (what Forms.Init sets on a phone): the UI thread, timers,
    /// font sizes; opening an address prints it.
    /// </summary>
    sealed class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;
        readonly Action quit;
        readonly HashSet<Timer> timers = new HashSet<Timer>();

        public PlatformServices(UiThread ui, Action quit)
        {
            this.ui = ui;
            this.quit = quit;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        /// <summary>
        /// The theme is always Light in this stub, whatever the machine is set to; a phone's
        /// platform services report the theme the system currently asks for.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            ui.Enqueue(action);
        }

        public Ticker CreateTicker()
        {
            return new HostTicker(ui);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>
        /// The font sizes (in device-independent units) of an Android phone.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Nothing is drawn, so native views have no size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(Size.Zero);
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new HostIsolatedStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // The address is only printed in this stub; on Android the platform hands it to the
            // system to view, which usually opens it in a browser.
            Console.WriteLine("[browser] " + uri.AbsoluteUri);
        }

        public void QuitApplication()
        {
            quit();
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Enqueue(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (timers)
                    {
                        timers.Remove(timer);
                    }
                    timer.Dispose();
                }
            }));
            lock (timers)
            {
                timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }
}
