using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using RenraRix.FormsHost;
using RenraRix.Helpers;
using Xamarin.Forms;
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
            AppContext.SetData("RENRARIX_DEVICE_DIR", folder);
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
        /// The seed is unpaid: a test that needs a paid state sets it here, on the backend's store.
        /// The user gets the upgraded features and free team score entry, and the app signs in again
        /// with its saved login, as on its next start, since it reads them from the login result.
        /// </summary>
        internal static void Upgrade(Host host, string userName)
        {
            var user = host.Server.Store.Find("Users", "UserName", userName);
            user["HasUpgradedFeature"] = true;
            user["EnableFreeTeamScoreEntry"] = true;
            Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage = new NavigationPage(new BackgroundLogin())).Wait();
            host.WaitFor("footer_setting.png");
        }

        /// <summary>
        /// An administrator's credit to a member's balance with a merchant, as the Credit Payment job
        /// records it (the seed holds no payment, so a test that pays from a balance sets one).
        /// </summary>
        internal static void Credit(Host host, string memberId, string merchantId, double amount)
        {
            var store = host.Server.Store;
            store.Insert("PaymentLogs", new JsonObject
            {
                ["PaymentId"] = store.NewId("payments"),
                ["MerchantId"] = merchantId,
                ["MemberId"] = memberId,
                ["PaymentDate"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                ["Type"] = "TopUp",
                ["Amount"] = amount,
                ["Description"] = "Credit"
            });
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
