using System;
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
    }
}
