using System;
using System.Globalization;
using System.IO;
using RenraRix.FormsHost;
using Xunit;

namespace RenraRix.Tests
{
    /// <summary>
    /// Tests that run the app on the headless phone share this collection: one host at a time.
    /// </summary>
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    /// <summary>
    /// Starts the app as a new device would: an empty settings file and device folder of its own;
    /// `saved` runs first, to put what an earlier run would have saved (a login, say); `serverUrl`
    /// names a backend the test started itself (else the host starts one).
    /// </summary>
    public static class AppHost
    {
        public static Host Start(Action saved = null, string location = null, string serverUrl = null)
        {
            string folder = Path.Combine(Path.GetTempPath(), "renrarix-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("RENRARIX_SETTINGS_FILE", Path.Combine(folder, "settings.json"));
            saved?.Invoke();
            return Host.Start(new HostOptions { DeviceFolder = folder, Location = location, ServerUrl = serverUrl });
        }

        /// <summary>
        /// A date of the seed as the backend has it today (its dates move on by whole weeks), in
        /// the format given; "o" gives the app's headings' "15th" (e.g. "ddd o MMM" = "Tue 15th Dec").
        /// </summary>
        public static string SeedDay(Host host, int year, int month, int day, string format)
        {
            var date = new DateTime(year, month, day).AddDays(host.Server.Store.DateShiftDays);
            int d = date.Day;
            string ordinal = d + (d % 100 >= 11 && d % 100 <= 13 ? "th" : d % 10 == 1 ? "st" : d % 10 == 2 ? "nd" : d % 10 == 3 ? "rd" : "th");
            return date.ToString(format.Replace("o", "'" + ordinal + "'"), CultureInfo.InvariantCulture);
        }
    }
}
