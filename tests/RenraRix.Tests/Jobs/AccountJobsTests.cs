/*
 * Drives each account job end to end through the headless host. Each test starts a fresh host with
 * its own settings file and device folder, taps and types on controls by their shown text, and
 * waits for a page, label or alert. It then checks the app's saved Settings and the rows in the
 * backend's store. Tests that need a signed-in user seed a saved login before start-up and wait
 * for the feed; the others drive sign-in or registration on screen. The Host collection runs them
 * one at a time, since the environment variables and static Settings they touch belong to the
 * whole process.
 */
using System;
using System.IO;
using System.Linq;
using RenraRix.Helpers;
using RenraRix.Server;
using Xunit;

namespace RenraRix.Tests.Jobs
{
    /// <summary>
    /// The account jobs (sign-in, registration, passwords, my details, account deletion, linked
    /// accounts, the privacy policy, sign-out) and the background jobs on their screens.
    /// </summary>
    [Collection("Host")]
    public class AccountJobsTests
    {
        /// <summary>
        /// Starts a host as if an earlier run had signed in: the saved login is written before the
        /// app starts, so start-up signs in with it. Waiting for the feed page makes sure that
        /// sign-in has finished before the test acts; location passes straight through to the host.
        /// </summary>
        static FormsHost.Host SignedIn(string userName, string password, string firstName, string location = null)
        {
            var host = AppHost.Start(() => AppHost.SavedLogin(userName, password, firstName), location);
            host.WaitFor("== FeedPostListPage");
            return host;
        }

        /// <summary>
        /// The footer's settings image opens the menu; waiting for MenuListPage keeps the next tap
        /// from landing on the page underneath.
        /// </summary>
        static void OpenMenu(FormsHost.Host host)
        {
            host.Do("tap footer_setting.png");
            host.WaitFor("== MenuListPage");
        }

        /// <summary>
        /// Waits for the finder's Login/Register entry before tapping it, then fills both fields by
        /// their placeholder text and submits. It does not wait for the outcome; callers wait for
        /// the feed or an alert.
        /// </summary>
        static void SignInOnTheLoginScreen(FormsHost.Host host, string userName, string password)
        {
            host.WaitFor("label: Login/Register");
            host.Do("tap Login/Register");
            host.Do("type EMAIL ADDRESS = " + userName);
            host.Do("type PASSWORD = " + password);
            host.Do("tap Login");
        }

        /// <summary>
        /// Settings.FirstName is filled from the login result (here the account's full name, not
        /// just a first name), and the password is kept for later automatic sign-ins.
        /// </summary>
        [Fact]
        public void SignIn_FromTheFinder_OpensTheFeedAndKeepsTheLogin()
        {
            using (var host = AppHost.Start())
            {
                SignInOnTheLoginScreen(host, "alex@example.com", "Alex!2024");
                host.WaitFor("== FeedPostListPage");
                Assert.Equal("Alex Smith", Settings.FirstName);
                Assert.Equal("Alex!2024", Settings.Password);
            }
        }

        /// <summary>
        /// Reads the raw settings file named by the environment variable after sign-in. The
        /// password must not appear in it as text, while the test above shows Settings.Password
        /// still returns it, so it is held somewhere other than this file.
        /// </summary>
        [Fact]
        public void SignIn_KeepsThePasswordOutOfThePlainSettings()
        {
            using (var host = AppHost.Start())
            {
                SignInOnTheLoginScreen(host, "alex@example.com", "Alex!2024");
                host.WaitFor("== FeedPostListPage");
                Assert.DoesNotContain("Alex!2024", File.ReadAllText(Environment.GetEnvironmentVariable("RENRARIX_SETTINGS_FILE")));
            }
        }

        /// <summary>
        /// A refused sign-in leaves the finder on screen and writes no first name, so nothing of
        /// the account is saved.
        /// </summary>
        [Fact]
        public void SignIn_WithAWrongPassword_IsRefused()
        {
            using (var host = AppHost.Start())
            {
                SignInOnTheLoginScreen(host, "alex@example.com", "Wrong!2024");
                var screen = host.WaitFor("alert: Username or password is incorrect");
                Assert.StartsWith("== LoginViewFinder", screen);
                Assert.True(string.IsNullOrEmpty(Settings.FirstName));
            }
        }

        /// <summary>
        /// Fills the registration form for a fixed Ann Lee account and submits it; only the
        /// password varies, so a test can trip the password rule. With photo set, the gallery
        /// answer picks a file from the media folder, and the wait for a stream image makes sure it
        /// shows before the form goes on. The first blank checkbox image is ticked before Save.
        /// </summary>
        static void FillRegistration(FormsHost.Host host, string password, bool photo = false)
        {
            host.WaitFor("label: Login/Register");
            host.Do("tap Login/Register");
            host.Do("tap Register");
            if (photo)
            {
                host.Do("tap Tap to upload profile photo");
                host.Do("answer From Gallery");
                host.WaitFor("image: StreamImageSource");
            }
            host.WaitFor("label: I agree to the privacy policy");
            host.Do("type Email* = ann@example.com");
            host.Do("type Password* = " + password);
            host.Do("type Confirm password* = " + password);
            host.Do("type First name* = Ann");
            host.Do("type Second name* = Lee");
            host.Do("tap uncheck_blank.png");
            host.Do("tap Save");
        }

        /// <summary>
        /// The photo picked from the gallery (the media folder's first) is kept with the account.
        /// </summary>
        [Fact]
        public void Register_ANewAccount_SignsItInToTheFeed()
        {
            // The media folder sits under the shared temp root and its file is rewritten on each
            // run; the host finds it through RENRARIX_MEDIA_DIR. The four bytes written come back
            // as base64 in the asserted data URL, so the stored photo is the picked file's
            // content.
            var media = Path.Combine(Path.GetTempPath(), "renrarix-tests", "media");
            Directory.CreateDirectory(media);
            File.WriteAllBytes(Path.Combine(media, "me.png"), new byte[] { 137, 80, 78, 71 });
            Environment.SetEnvironmentVariable("RENRARIX_MEDIA_DIR", media);
            using (var host = AppHost.Start())
            {
                FillRegistration(host, "secret!", true);
                host.WaitFor("button: Continue");
                // '#2' taps the second control shown with that image, ticked before Continue;
                // afterwards the store holds both EmailNotify and PrivacyOptin as true.
                host.Do("tap uncheck_blank.png #2");
                host.Do("tap Continue");
                host.WaitFor("== FeedPostListPage");
                var user = host.Server.Store.Find("Users", "UserName", "ann@example.com");
                Assert.Equal("Ann Lee", user.Str("Name"));
                Assert.True(user.Bool("PrivacyOptin"));
                Assert.True(user.Bool("EmailNotify"));
                Assert.Equal("data:image/png;base64,iVBORw==", user.Str("ProfilePhotoUrl"));
                Assert.Equal("ann@example.com", Settings.UserName);
            }
        }

        /// <summary>
        /// 'secret1' has a digit but no symbol. The alert appears, the form stays open, and no
        /// Users row for the email is written.
        /// </summary>
        [Fact]
        public void Register_APasswordWithoutASymbol_IsRefusedAndNothingIsWritten()
        {
            using (var host = AppHost.Start())
            {
                FillRegistration(host, "secret1");
                var screen = host.WaitFor("alert: Registration: Password needs to contain at least one symbol");
                Assert.StartsWith("== Registration", screen);
                Assert.Null(host.Server.Store.Find("Users", "UserName", "ann@example.com"));
            }
        }

        /// <summary>
        /// The reset request is recorded as a PasswordResets row for the email; dismissing the
        /// confirmation with OK returns to the login finder.
        /// </summary>
        [Fact]
        public void ForgotPassword_SendsTheResetAndReturnsToLogin()
        {
            using (var host = AppHost.Start())
            {
                host.WaitFor("label: Login/Register");
                host.Do("tap Login/Register");
                host.Do("tap FORGOT PASSWORD?");
                host.Do("type EMAIL ID = alex@example.com");
                host.Do("tap Submit");
                host.WaitFor("An email has been sent with instructions for resetting your password");
                host.Do("answer OK");
                host.WaitFor("== LoginViewFinder");
                Assert.Contains(host.Server.Store.All("PasswordResets"), r => r.Str("UserName") == "alex@example.com");
            }
        }

        /// <summary>
        /// Types the current password, then the new one twice, and submits. The menu entry and the
        /// submit button differ only in the case of 'password'. Callers wait for the outcome alert.
        /// </summary>
        static void ChangePassword(FormsHost.Host host, string current, string next)
        {
            OpenMenu(host);
            host.Do("tap Change password");
            host.Do("type Current Password = " + current);
            host.Do("type New Password = " + next);
            host.Do("type Confirm New Password = " + next);
            host.Do("tap Change Password");
        }

        /// <summary>
        /// Both the backend's record and Settings.Password take the new value, so the next
        /// automatic sign-in uses it.
        /// </summary>
        [Fact]
        public void ChangePassword_FromTheMenu_SavesTheNewPassword()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                ChangePassword(host, "Alex!2024", "Newer!2025");
                host.WaitFor("alert: Change Password: Your password has been changed.");
                host.Do("answer OK");
                host.WaitFor("== MenuListPage");
                Assert.Equal("Newer!2025", host.Server.Store.Find("Users", "UserName", "alex@example.com").Str("Password"));
                Assert.Equal("Newer!2025", Settings.Password);
            }
        }

        /// <summary>
        /// A wrong current password leaves the stored password as seeded.
        /// </summary>
        [Fact]
        public void ChangePassword_WithAWrongCurrentPassword_IsRefused()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                ChangePassword(host, "NotMine!1", "Newer!2025");
                host.WaitFor("alert: Change Password: Your current password is incorrect");
                Assert.Equal("Alex!2024", host.Server.Store.Find("Users", "UserName", "alex@example.com").Str("Password"));
            }
        }

        /// <summary>
        /// Waits for the seeded phone number, so the details have loaded from the backend before
        /// any edit.
        /// </summary>
        static void OpenMyDetails(FormsHost.Host host)
        {
            OpenMenu(host);
            host.Do("tap My details");
            host.WaitFor("label: 07700 900001");
        }

        /// <summary>
        /// The location is picked from the places popup; the postcode, which the form does not
        /// send, stays, and the birth date reads back as it was.
        /// </summary>
        [Fact]
        public void MyDetails_ShowsTheProfileAndSavesAnEdit()
        {
            // The same image that opened the menu elsewhere switches this page to edit mode. The
            // location text is typed into the labelled field and also into the control the host
            // numbers #3, before the places popup lists Brighton, UK.
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMyDetails(host);
                host.Do("tap footer_setting_select.png");
                host.Do("type Phone Number = 07700 900099");
                host.Do("type Location* = brigh");
                host.Do("type #3 = brigh");
                host.WaitFor("item: Brighton, UK");
                host.Do("tap Brighton, UK");
                host.Do("tap Save");
                var screen = host.WaitFor("label: 07700 900099");
                Assert.Contains("label: 14 Mar 1990", screen);
                // The address label keeps East Sussex and SW15 1AA after Brighton is chosen, so
                // only the Location field changes on the backend.
                Assert.Contains("label: United Kingdom,East Sussex,SW15 1AA", screen);
                var user = host.Server.Store.Find("Users", "UserName", "alex@example.com");
                Assert.Equal("07700 900099", user.Str("PhoneNumber"));
                Assert.Equal("Brighton, UK", user.Str("Location"));
            }
        }

        /// <summary>
        /// Player details are saved as one UserLinkedData row for the user, with the fields inside
        /// its Values object; Single also fails if the save added a second row.
        /// </summary>
        [Fact]
        public void MyDetails_SavesAPersonalDataField()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMyDetails(host);
                host.Do("tap Player details");
                host.WaitFor("label: Emergency contact");
                host.Do("tap footer_setting_select.png");
                host.Do("type Emergency contact = Lee Smith 07700 900010");
                host.Do("tap Save");
                host.WaitFor("label: Lee Smith 07700 900010");
                var saved = host.Server.Store.Where("UserLinkedData", d => d.Str("UserName") == "alex@example.com").Single();
                Assert.Equal("Lee Smith 07700 900010", saved["Values"].Str("EmergencyContact"));
            }
        }

        /// <summary>
        /// Confirming with YES deletes the Users row and clears the saved user name, leaving the
        /// app on the login finder.
        /// </summary>
        [Fact]
        public void DeleteAccount_AfterConfirming_RemovesItAndSignsOut()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMyDetails(host);
                host.Do("tap footer_setting_select.png");
                host.Do("tap Delete Account");
                host.Do("answer YES");
                host.WaitFor("== LoginViewFinder");
                Assert.Null(host.Server.Store.Find("Users", "UserName", "alex@example.com"));
                Assert.True(string.IsNullOrEmpty(Settings.UserName));
            }
        }

        /// <summary>
        /// The switch keeps the holder's password, with which the next start signs the family
        /// member in; from there the family member switches back to the holder.
        /// </summary>
        [Fact]
        public void LinkedAccounts_SwitchToAFamilyMember()
        {
            // kept is read after the switch inside the first host, so the second start seeds
            // exactly the login the switch left behind, as a restart would find it.
            string kept;
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMenu(host);
                host.Do("tap change_user.png");
                host.WaitFor("label: Kit Smith");
                host.Do("tap Kit Smith");
                host.WaitFor("== FeedPostListPage");
                Assert.Equal("kit@example.com", Settings.UserName);
                OpenMenu(host);
                // The menu now shows the family member's name, which confirms the switch took
                // effect.
                host.WaitFor("label: Kit Smith");
                kept = Settings.Password;
            }
            // The restart signs the family member in and registers a UserDevices row for that
            // user; the switch back then returns to the holder.
            using (var host = SignedIn("kit@example.com", kept, "Kit Smith"))
            {
                Assert.Contains(host.Server.Store.All("UserDevices"), d => d.Str("UserName") == "kit@example.com");
                OpenMenu(host);
                host.Do("tap change_user.png");
                host.WaitFor("label: Alex Smith");
                host.Do("tap Alex Smith");
                host.WaitFor("== FeedPostListPage");
                Assert.Equal("alex@example.com", Settings.UserName);
            }
        }

        /// <summary>
        /// The new family member becomes a Users row whose ParentUserName is the holder, and after
        /// the success alert it shows in the linked accounts list.
        /// </summary>
        [Fact]
        public void LinkedAccounts_AddAFamilyMember()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMenu(host);
                host.Do("tap change_user.png");
                host.Do("tap Add new linked account");
                host.Do("type First Name = Robin");
                host.Do("type Second Name = Smith");
                host.Do("tap Create linked Account");
                host.WaitFor("alert: Success: Robin Smith has been added to your linked accounts");
                host.Do("answer OK");
                host.WaitFor("label: Robin Smith");
                Assert.Contains(host.Server.Store.All("Users"), u => u.Str("Name") == "Robin Smith" && u.Str("ParentUserName") == "alex@example.com");
            }
        }

        /// <summary>
        /// Sam's seeded account has not accepted the policy, so the feed shows an Agree button;
        /// after the tap it is gone from the screen and PrivacyOptin is stored as true.
        /// </summary>
        [Fact]
        public void PrivacyPolicy_NotYetAccepted_IsAskedOnTheFeedAndSaved()
        {
            using (var host = SignedIn("sam@example.com", "Sam!2024", "Sam Jones"))
            {
                host.WaitFor("button: Agree");
                host.Do("tap Agree");
                Assert.DoesNotContain("button: Agree", host.Screen);
                Assert.True(host.Server.Store.Find("Users", "UserName", "sam@example.com").Bool("PrivacyOptin"));
            }
        }

        /// <summary>
        /// Signing in registered the device; logging out removes that UserDevices row as well as
        /// clearing the saved user name.
        /// </summary>
        [Fact]
        public void SignOut_FromTheMenu_ForgetsTheUserAndTheDevice()
        {
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                Assert.Contains(host.Server.Store.All("UserDevices"), d => d.Str("UserName") == "alex@example.com");
                OpenMenu(host);
                host.Do("tap Logout");
                host.WaitFor("== LoginViewFinder");
                Assert.True(string.IsNullOrEmpty(Settings.UserName));
                Assert.DoesNotContain(host.Server.Store.All("UserDevices"), d => d.Str("UserName") == "alex@example.com");
            }
        }

        /// <summary>
        /// App.OnResume's AppOnResume: My activities, opened with location off, sends the user to the
        /// location settings; back in the app with location on, the list loads.
        /// </summary>
        [Fact]
        public void Resume_AfterTurningLocationOn_LoadsMyActivities()
        {
            // The app caches the position in statics; a new process (a fresh launch) has none.
            MethodExtensions.Lat = MethodExtensions.Lng = null;
            // No location is passed, so the first visit to My activities asks for location.
            // Answering Ok opens the location settings, which the host logs to its output, and no
            // list loads.
            using (var host = SignedIn("alex@example.com", "Alex!2024", "Alex Smith"))
            {
                OpenMenu(host);
                host.Do("tap My activities");
                host.WaitFor("turn on device location");
                host.Do("answer Ok");
                Assert.Contains("[settings] location settings opened", host.Output);
                Assert.DoesNotContain("Tuesday club night", host.Screen);
                // The position is set before the resume, so the app finds it when it handles the
                // return and the list can load.
                AppContext.SetData("RENRARIX_LOCATION", "51.46,-0.21");
                host.Do("resume");
                host.WaitFor("label: Tuesday club night");
            }
        }
    }
}
