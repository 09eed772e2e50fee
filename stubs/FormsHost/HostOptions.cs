// Headless host: how a host is started (the console program and tests set these).
using System;

namespace RenraRix.FormsHost
{
    public sealed class HostOptions
    {
        /// <summary>
        /// The backend's address; null starts the backend stand-in (stubs/Server) in this process on
        /// a free port of 127.0.0.1.
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// Where the device keeps its stored values; null: RENRARIX_DEVICE_DIR, else a folder under the
        /// user's local application data.
        /// </summary>
        public string DeviceFolder { get; set; }

        /// <summary>
        /// The device's position as "latitude,longitude"; null: RENRARIX_LOCATION (unset: location off).
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Also print what the device and app print (toasts, browser, crashes) to the console.
        /// </summary>
        public bool Echo { get; set; }

        /// <summary>
        /// The app counts as settled after this long with no work on the UI thread and no HTTP call
        /// under way ...
        /// </summary>
        public TimeSpan QuietTime { get; set; } = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// ... or when this much time has passed.
        /// </summary>
        public TimeSpan SettleLimit { get; set; } = TimeSpan.FromSeconds(15);
    }
}
