using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Helpers;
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
            // A new process has no page of an earlier run listening for the places popup's pick.
            AutoCompleteLocationPopup.SelectAddressEvent = null;
            saved?.Invoke();
            return Host.Start(new HostOptions { DeviceFolder = folder, Location = location, ServerUrl = serverUrl });
        }

        /// <summary>
        /// What a sign-in on an earlier run leaves on the device (LoginViewFinder also clears the
        /// first-time flag).
        /// </summary>
        internal static void SavedLogin(string userName, string password, string firstName)
        {
            Settings.IsFirstTime = false;
            Settings.UserName = userName;
            Settings.Password = password;
            Settings.FirstName = firstName;
        }

        /// <summary>
        /// From a signed-in page: menu, My communities, Riverside Tennis Club, then a feature tile of its home.
        /// </summary>
        internal static void OpenRiversideTile(Host host, string tile)
        {
            host.Do("tap footer_setting.png");
            host.Do("tap My communities");
            host.WaitFor("Riverside Tennis Club");
            host.Do("tap Riverside Tennis Club");
            host.WaitFor("label: " + tile);
            host.Do("tap " + tile);
        }

        /// <summary>
        /// The seed is unpaid: a test that needs a paid state sets it here, on the backend's store,
        /// before the step that reads it. The user gets the upgraded features and free team score entry.
        /// </summary>
        internal static void Upgrade(Host host, string userName)
        {
            var user = host.Server.Store.Find("Users", "UserName", userName);
            user["HasUpgradedFeature"] = true;
            user["EnableFreeTeamScoreEntry"] = true;
        }

        /// <summary>
        /// A community's subscription upgraded: the features named, or all of them when none is named.
        /// </summary>
        internal static void UpgradeCommunity(Host host, string communityId, params string[] features)
        {
            var subscription = host.Server.Store.Find("Communities", "Id", communityId)["Subscription"];
            subscription["HasUpgradedFeature"] = features.Length == 0;
            subscription["Upgraded"] = new JsonArray(features.Select(f => (JsonNode)f).ToArray());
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
