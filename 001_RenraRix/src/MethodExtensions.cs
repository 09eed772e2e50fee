using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RenraRix.Views;
using RenraRix.Views.ActivityFinder;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.Views.Challenges;
using Stripe;
using RenraRix.Common.Helpers;
using System.Globalization;
using RenraRix.Common.Models.AppLog;
using RenraRix.Common.Services;
using System.Text.RegularExpressions;
using Application = Xamarin.Forms.Application;
using static Xamarin.Forms.Application;

namespace RenraRix
{
    public static class MethodExtensions
    {
        /// <summary>
        /// Pound sign shared for price text; the intent path of CreateToken charges in gbp, with
        /// amounts converted to pence.
        /// </summary>
        public const string pound = "£";
        /// <summary>
        /// Fee rule used by CalculateApplicationFee: two percent of the amount plus a fixed 10,
        /// both in the unit of the amount passed in, which is pence when called from CreateToken.
        /// </summary>
        private const int applicationFeePercentage = 2;
        private const int applicationFeeConstant = 10;
        /// <summary>
        /// Status bar colours follow the header colours from CustomColors; StatusBarTextColor is
        /// also applied as the NavigationPage bar text colour when OpenNetworkCommunityHome or
        /// OpenRegistrationScreen installs a new root.
        /// </summary>
        public static Color StatusBarBackgroundColor => CustomColors.HeaderBackgroundColor;
        public static Color StatusBarTextColor => CustomColors.HeaderTintTextColor;
        /// <summary>
        /// CommunityFollowEnable starts false; the other flags and strings start at their type
        /// defaults until something assigns them.
        /// </summary>
        public static bool CommunityFollowEnable { get; set; } = false;
        /// <summary>
        /// Refresh* flags are global signals between pages: one place sets a flag after changing
        /// data and another reads it to decide whether to reload. ResetRefreshData clears only part
        /// of them.
        /// </summary>
        public static bool RefreshFixtureList { get; set; }
        public static bool RefreshTeamHub { get; set; }
        public static bool RefreshTeamHubMember { get; set; }
        public static bool RefreshMatchResult { get; set; }
        public static bool RefreshRewardList { get; set; }
        public static bool RefreshGroupPlayManager { get; set; }
        public static bool RefreshGroupPlaySession { get; set; }
        public static bool RefreshGroupPlayMembers { get; set; }
        public static bool RefreshMyCommunities { get; set; }
        public static bool RefreshPaymentForFeed { get; set; }
        public static bool RefreshLadderList { get; set; }
        public static bool RefreshFeedList { get; set; }
        public static bool FavouriteActivityChanged { get; set; }
        /// <summary>
        /// Cached device latitude and longitude. GetLatLng fills them only while both are null, and
        /// OpenGroupPlayDetailPage sends them with every detail request; null means no fix has been
        /// taken yet.
        /// </summary>
        public static double? Lat { get; set; }
        public static double? Lng { get; set; }
        /// <summary>
        /// Per-community display labels. SetActivityTitlesStrings copies several of them from
        /// CommunitySettings; the rest keep whatever value was last assigned to them.
        /// </summary>
        public static string TeamSupportString { get; set; }
        public static string TournamentTitleString { get; set; }
        public static string LeagueTitleString { get; set; }
        public static string HelpguideTitleString { get; set; }
        public static string TeamTitleString { get; set; }
        public static string FixtureTitleModifyString { get; set; }
        public static string FixtureTitleString { get; set; }
        public static string NewsFeedModifyTitleString { get; set; }
        public static string NewsFeedTitleString { get; set; }
        public static string LeaderboardTitleString { get; set; }
        public static string TeamCategorySingleString { get; set; }
        public static string TeamCategoryPluralString { get; set; }
        public static string LicenseCardsString { get; set; }
        public static string TeamCaptainSingleString { get; set; }
        public static string TeamCaptainPluralString { get; set; }
        public static string PayOfflineMessage { get; set; }
        public static string AwaitingApprovalMessage { get; set; }
        public static string FCRRequestMessage { get; set; }
        public static bool RefreshMembership { get; set; }
        public static bool RefreshPaymentDashBoard { get; set; }
        public static bool RefreshPaymentHistory { get; set; }
        public static bool StepCountQueryRunning { get; set; }
        public static bool DistanceWalkingRunning { get; set; }
        public static bool DistanceCyclingQueryRunning { get; set; }
        public static bool PushCountQueryRunning { get; set; }
        public static bool DistanceSwimmingQueryRunning { get; set; }
        public static bool ActiveEnergyBurnedQueryRunning { get; set; }
        public static bool ActiveTimeQueryRunning { get; set; }
        public static bool DistanceRunning { get; set; }
        public static bool FlightsStairs { get; set; }
        public static bool WheelchairDistance { get; set; }
        public static bool WorkoutQueryRunning { get; set; }
        public static bool RefreshMyEntries { get; set; }
        public static bool ChallengeSelectedDateDataSubscribed { get; set; }
        /// <summary>
        /// Saved community snapshot. SetSubCommunity copies the current Settings community here,
        /// with the id stored without its collection prefix, and ResetCommunityWithSubCommunity
        /// writes it back and clears these fields. A non-empty SubCommunityId means a snapshot is
        /// held.
        /// </summary>
        public static string SubCommunityId { get; set; }
        public static string SubCommunityName { get; set; }
        public static string SubCommunitySlug { get; set; }
        public static bool SubCommunityIsAdministrator { get; set; }
        public static string SubCommunityCode { get; set; }
        public static string SubCommunityCurrentMemberId { get; set; }

        /// <summary>
        /// Navigate carousel pageview at home
        /// </summary>
        /// <param name="carouselPage"></param>
        /// <param name="Index"></param>
        public static void GoToPageIndex(this CarouselPage carouselPage, int Index)
        {
            // if the total pages are lesser than the navigate number then return
            var totalCount = carouselPage.Children.Count;
            // An index past the last child leaves the current page unchanged. With 3 children,
            // Index 3 returns here while Index 2 selects the last page.
            if (Index > totalCount - 1)
                return;

            // set the selected page to visible
            carouselPage.CurrentPage = carouselPage.Children[Index];
        }

        /// <summary>
        /// Compares with null directly. For a non-nullable value type T the comparison is false, so
        /// IsNull returns false and IsNotNull returns true. For a nullable value type the result
        /// follows HasValue.
        /// </summary>
        public static bool IsNull<T>(this T thing)
        {
            return thing == null;
        }

        public static bool IsNotNull<T>(this T thing)
        {
            return thing != null;
        }

        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T> list)
        {
            // Any stops at the first element, so this does not walk a lazy sequence. A string
            // argument counts as a sequence of chars, so "" gives false.
            return list != null && list.Any();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // Count() may walk the whole sequence when it is not a collection; null and zero items
            // both give true.
            return list == null || list.Count() == 0;
        }

        public static bool IsNotNullOrEmpty(this string _string)
        {
            // The string overloads take priority over the IEnumerable<T> ones for string
            // arguments, so both null and "" are treated as empty.
            return !string.IsNullOrEmpty(_string);
        }

        public static bool IsNullOrEmpty(this string _string)
        {
            return string.IsNullOrEmpty(_string);
        }

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> list)
        {
            // Same result as IsNotNullAndEmpty: false for null or for no items, true otherwise.
            if (list == null || !list.Any())
                return false;
            return true;
        }

        public static string StripCollectionName(this string id)
        {
            // Null or "" gives an empty string here, not null.
            if (id.IsNullOrEmpty())
                return string.Empty;
            // Ids without a '/' are returned as they are. Otherwise everything after the first '/'
            // is kept, so "CommunityDocuments/abc" becomes "abc" and "a/b/c" becomes "b/c".
            if (!id.Contains("/"))
                return id;
            return id.Substring(id.IndexOf("/") + 1);
        }

        public static string AddCollectionName(this string id, string collectionName = "CommunityDocuments")
        {
            // Empty input gives null here, unlike StripCollectionName, which gives "".
            if (id.IsNullOrEmpty())
                return null;
            // The check is a substring test, so an id that already contains the collection name
            // anywhere is returned unchanged. "abc" becomes "CommunityDocuments/abc", and
            // StripCollectionName turns that back into "abc".
            if (id.Contains(collectionName))
                return id;
            return $"{collectionName}/{id}";
        }

        /// <summary>
        /// Check app name from list of app names. App name is seperated by comma. e.g. renrarix,network
        /// </summary>
        /// <param name="appNameSeparateByComma"></param>
        /// <returns>true if appName is match</returns>
        public static bool CheckCurrentApp(string appNameSeparateByComma)
        {
            try
            {
                // Matching ignores case but not spaces, so in "renrarix, network" the entry "
                // network" does not match "network". A null list throws inside the try and gives
                // false.
                return appNameSeparateByComma.Split(',').ToList().Any(x => x.ToLower().Equals(ServiceHelper.AppName.ToLower()));
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// to pop result screen to remove backbutton item (in order to manage back stack)
        /// </summary>
        /// <returns></returns>
        public static async Task RemoveResultScreen()
        {
            try
            {
                // Each of the four passes re-reads the stack count and looks at the page just
                // below the top (count minus 2), matching by type name only. After a removal, the
                // next pass sees the page that was beneath it. For a stack X, ScoreCardPage,
                // MakePayment, AddTeamLeagueMatchResultPage, MakePayment, current, the passes
                // remove the upper MakePayment, then AddTeamLeagueMatchResultPage, then the lower
                // MakePayment, then ScoreCardPage, leaving X and the current page.
                var navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                // With fewer than two pages the index is -1, and the exception ends the method
                // silently, keeping any removals already made. A MainPage that is not a
                // NavigationPage ends it the same way.
                var removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                if (removePage1.GetType().Name == typeof(MakePayment).Name)
                {
                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                }

                navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                // Any of the three result-entry page types qualifies on this pass.
                if (removePage1.GetType().Name == typeof(AddPlayerLeagueMatchResultPage).Name || removePage1.GetType().Name == typeof(ScoreCardPage).Name || removePage1.GetType().Name == typeof(AddTeamLeagueMatchResultPage).Name)
                {
                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                }


                // The second pair of passes repeats the first, so a payment page and a result page
                // can each be removed twice in alternating order.
                navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                if (removePage1.GetType().Name == typeof(MakePayment).Name)
                {
                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                }

                navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                if (removePage1.GetType().Name == typeof(AddPlayerLeagueMatchResultPage).Name || removePage1.GetType().Name == typeof(ScoreCardPage).Name || removePage1.GetType().Name == typeof(AddTeamLeagueMatchResultPage).Name)
                {
                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Extension to add or update a dictionnary
        /// </summary>
        public static IDictionary<TKey, TValue> AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // Indexer assignment adds a missing key or overwrites an existing one without throwing
            // on a duplicate, unlike Add. The same dictionary is returned so calls can be chained.
            dictionary[key] = value;
            return dictionary;
        }

        /// <summary>
        /// display error Message from azure function indside alert
        /// </summary>
        /// <param name="errorMsgs">errorMsgs from azure function</param>
        /// <param name="errorMsg">custom error message set default if errormsgs is empty</param>
        /// <returns></returns>
        public static async Task ErrorMessage(List<string> errorMsgs = null, string errorMsg = null)
        {
            try
            {
                // The hard casts throw if the root is not a NavigationPage or the current page is
                // not a CustomContentPage. The catch then swallows the exception and no alert
                // appears.
                CustomContentPage page = (CustomContentPage)((NavigationPage)Current.MainPage).CurrentPage;
                var tempErrorMsg = errorMsg;
                var result = false;
                // The first server message wins over errorMsg. When both are missing or empty, the
                // alert falls back to ServiceHelper.ErrorMessageDescription.
                if (errorMsgs.IsNotNullAndEmpty())
                {
                    tempErrorMsg = errorMsgs[0];
                }
                // With a support URL configured, the alert has two buttons: the support text as
                // accept and OK as cancel, so result is true only when the user taps support.
                // Without a URL there is only OK, and result stays false.
                if (ServiceHelper.ZendeskSupportUrl.IsNotNullOrEmpty())
                {
                    result = await page.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageSupportText, ServiceHelper.ErrorMessageOKText);
                }
                else
                {
                    await page.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
                }
                if (result)
                {
                    // Opens the support URL inside the app on top of the current stack, with all
                    // three view flags false.
                    await Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.ZendeskSupportUrl.ToString(), false, false, false));
                }
            }
            catch (Exception)
            {

            }
        }

        public static async Task XamlErrorMessage(List<string> errorMsgs = null, string errorMsg = null)
        {
            try
            {
                // Alerts through the root page instead of casting the current page to
                // CustomContentPage. CreateToken picks this variant when the current page
                // implements ICustomContentPage.
                var page = Current.MainPage;
                var tempErrorMsg = errorMsg;
                var result = false;
                // Message choice and button layout are the same as in the CustomContentPage
                // overload above.
                if (errorMsgs.IsNotNullAndEmpty())
                {
                    tempErrorMsg = errorMsgs[0];
                }
                if (ServiceHelper.ZendeskSupportUrl.IsNotNullOrEmpty())
                {
                    result = await page.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageSupportText, ServiceHelper.ErrorMessageOKText);
                }
                else
                {
                    await page.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
                }
                if (result)
                {
                    Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.ZendeskSupportUrl.ToString(), false, false, false));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// display error Message from azure function indside alert
        /// </summary>
        /// <param name="errorMsgs">errorMsgs from azure function</param>
        /// <param name="errorMsg">custom error message set default if errormsgs is empty</param>
        /// <returns></returns>
        public static async Task ErrorMessage(bool isContentView, List<string> errorMsgs = null, string errorMsg = null)
        {
            try
            {
                // Same message choice, buttons and support navigation as the other overloads, with
                // the alert raised on Application.Current.MainPage.
                var tempErrorMsg = errorMsg;
                bool result = false;
                if (errorMsgs.IsNotNullAndEmpty())
                {
                    tempErrorMsg = errorMsgs[0];
                }
                if (ServiceHelper.ZendeskSupportUrl.IsNotNullOrEmpty())
                {
                    result = await Current.MainPage.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageSupportText, ServiceHelper.ErrorMessageOKText);
                }
                else
                {
                    await Current.MainPage.DisplayAlert(null, tempErrorMsg.IsNotNullOrEmpty() ? tempErrorMsg : ServiceHelper.ErrorMessageDescription, ServiceHelper.ErrorMessageOKText);
                }
                if (result)
                {
                    await Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.ZendeskSupportUrl.ToString(), false, false, false));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Get Image URL from TeamImage object
        /// </summary>
        /// <param name="Image"></param>
        /// <returns></returns>
        public static string GetImageUrl(this TeamImageData Image)
        {
            // Fallback order: the team image URL, then the user's avatar from Settings, then the
            // current community's large avatar. A null Image is allowed and goes straight to the
            // fallbacks.
            string ImageUrl = "";
            if (Image != null && !string.IsNullOrEmpty(Image.Url))
            {
                ImageUrl = Image.Url;
            }
            else if (!string.IsNullOrEmpty(Settings.AvtarImage))
            {
                ImageUrl = Settings.AvtarImage;
            }
            else
            {
                ImageUrl = Settings.CurrentCommunityBigAvtarImageUrl;
            }
            return ImageUrl;
        }

        /// <summary>
        /// Open Dashboard Start Network project from gettoken and sendotp
        /// </summary>
        public static void OpenNetworkCommunityHome(bool privacyOptin = true, string privacyPolicyUrl = "", List<string> privacyPolicyName = null)
        {
            try
            {
                // Replacing MainPage with a fresh NavigationPage drops the whole previous stack,
                // so back navigation cannot return to the screen that called this. The privacy
                // arguments are passed straight to FeedPostListPage.
                var app = Application.Current;
                app.MainPage = new NavigationPage(new FeedPostListPage(privacyOptin,privacyPolicyUrl,privacyPolicyName));
                (app.MainPage as NavigationPage).BarTextColor = StatusBarTextColor;
                // On iOS the status bar colour is set natively through the IDevice dependency
                // service after the new root is in place.
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    DependencyService.Get<IDevice>().ApplyStatusBarColor();
                }


            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        /// <summary>
        /// Open Login Screen
        /// </summary>
        /// <param name="showStartupPage"></param>
        public static void OpenLoginScreen(bool showStartupPage = false)
        {
            try
            {
                var app = Application.Current;
                // The login root uses black bar text and, on iOS, a transparent status bar,
                // instead of the header colours the other root swaps use.
                app.MainPage = new NavigationPage(new LoginViewFinder());
                (app.MainPage as NavigationPage).BarTextColor = Color.Black;
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    DependencyService.Get<IDevice>().TransparentStatusBarColor();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        public static void OpenRegistrationScreen()
        {
            try
            {
                var app = Application.Current;
                // Same root swap as OpenNetworkCommunityHome, with the Registration page as the
                // only page on the stack.
                app.MainPage = new NavigationPage(new Registration());
                (app.MainPage as NavigationPage).BarTextColor = StatusBarTextColor;
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    DependencyService.Get<IDevice>().ApplyStatusBarColor();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }


        public static void OpenForgotPasswordScreen()
        {
            try
            {
                // Unlike the other root swaps, this one leaves BarTextColor at its default.
                Application.Current.MainPage = new NavigationPage(new ForgotPassword());
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    DependencyService.Get<IDevice>().ApplyStatusBarColor();
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        public static async Task<bool> AskStorageAndCamera()
        {
            try
            {
                // Each permission is checked first and requested only when it is not already
                // granted, so the system prompt appears only for missing permissions. Camera,
                // storage read and storage write must all end up granted for true; one denial
                // gives false even if the others were granted.
                var statusCamera = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                if (statusCamera != PermissionStatus.Granted)
                {
                    statusCamera = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                }
                var statusStorage = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();
                if (statusStorage != PermissionStatus.Granted)
                {
                    statusStorage = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>();
                }
                var statusStorageWrite = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();
                if (statusStorageWrite != PermissionStatus.Granted)
                {
                    statusStorageWrite = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
                }
                if (statusStorage == PermissionStatus.Granted && statusCamera == PermissionStatus.Granted && statusStorageWrite == PermissionStatus.Granted)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        public static async Task<bool> AskCameraPermission()
        {
            try
            {
                // Same check-then-request pattern for the camera alone. Any final status other
                // than Granted, such as Denied or Restricted, gives false.
                var statusCamera = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                if (statusCamera != PermissionStatus.Granted)
                {
                    statusCamera = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                }


                if (statusCamera == PermissionStatus.Granted)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        public static async Task<bool> AskMicPermission()
        {
            try
            {
                // Same pattern for the microphone; the request is made only when the checked
                // status is not Granted.
                var statusMic = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Microphone>();
                if (statusMic != PermissionStatus.Granted)
                {
                    statusMic = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Microphone>();
                }

                if (statusMic == PermissionStatus.Granted)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
        public static async Task<bool> AskLocationPermission()
        {
            try
            {
                // Only when-in-use location is asked for. Android requests it through Essentials;
                // other platforms request it through the IPermissionService dependency service,
                // whose returned status is judged the same way.
                var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
                if (status != PermissionStatus.Granted)
                {
                    if (Device.RuntimePlatform == "Android") status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
                    else
                        status = await DependencyService.Get<IPermissionService>().RequestPermissionsAsync();
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }

            return false;
        }

        public static async Task<bool> AskCalendar()
        {
            try
            {
                // Read and write calendar access are checked and requested separately, and both
                // must be granted for true.
                var statusRead = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.CalendarRead>();
                if (statusRead != PermissionStatus.Granted)
                {
                    statusRead = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.CalendarRead>();
                }
                var statusWrite = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.CalendarWrite>();
                if (statusWrite != PermissionStatus.Granted)
                {
                    statusWrite = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.CalendarWrite>();
                }
                if (statusRead == PermissionStatus.Granted && statusWrite == PermissionStatus.Granted)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public static async void AuthToken()
        {
            try
            {
                // Writes the value under the oauth_token key, which GetAuthToken reads and
                // RemoveAuthToken deletes. As async void, this cannot be awaited by callers, and
                // exceptions surface only in this catch.
                await SecureStorage.SetAsync("oauth_token", "secret-oauth-token-value");
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                ExceptionHelper.CommanException(ex);
            }
        }

        public static async void GetAuthToken()
        {
            try
            {
                await SecureStorage.GetAsync("oauth_token");
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                ExceptionHelper.CommanException(ex);
            }
        }

        public static void RemoveAuthToken()
        {
            try
            {
                // Remove is synchronous and deletes only the oauth_token entry.
                SecureStorage.Remove("oauth_token");
            }
            catch (Exception ex)
            {
                // Possible that device doesn't support secure storage on device.
                ExceptionHelper.CommanException(ex);
            }
        }

        public static long CalculateApplicationFee(double? amount)
        {
            // Two percent plus 10, then truncated toward zero by the cast. 1050 gives 21 + 10 =
            // 31, and 1099 gives 21.98 + 10 = 31.98, returned as 31. A null amount makes the sum
            // null, and .Value then throws InvalidOperationException.
            double? applicationFee = (amount * applicationFeePercentage) / 100 + applicationFeeConstant;
            return (long)applicationFee.Value;
        }

        /// <summary>
        /// Create token for card payment.
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="cardExpMonth"></param>
        /// <param name="cardExpYear"></param>
        /// <param name="cardCVC"></param>
        /// <returns></returns>
        public static async Task<string> CreateToken(string cardNumber, long cardExpMonth, long cardExpYear, string cardCVC, double amount = 0, string stripeAccountId = null, bool isIntentPayment = false)
        {
            try
            {
                // The API key is fetched again on every call and set on the global
                // StripeConfiguration, which both payment paths read.
                StripeConfiguration.ApiKey = (await Util.GetStripeApiKey());
                // Two modes. Without isIntentPayment, a card token is created and its id returned.
                // With it, a manual-capture PaymentIntent is created on the connected account
                // stripeAccountId and confirmed with the card details.
                if (!isIntentPayment)
                {
                    TokenCreateOptions tokenCreateOptions = new TokenCreateOptions
                    {
                        Card = new TokenCardOptions
                        {
                            Number = cardNumber,
                            ExpYear = cardExpYear.ToString(),
                            ExpMonth = cardExpMonth.ToString(),
                            Cvc = cardCVC,
                        },
                    };

                    var tokenService = new TokenService();
                    var token = await tokenService.CreateAsync(tokenCreateOptions);
                    // Only an HTTP 200 response returns the token id; any other status falls
                    // through to the empty-string result at the end.
                    if (token.StripeResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        return token?.Id;
                }
                else
                {
                    // StripeAccount routes the create, confirm and re-read calls to the connected
                    // account instead of the platform account.
                    RequestOptions requestOptions = new RequestOptions
                    {
                        StripeAccount = stripeAccountId
                    };
                    // Pence
                    Int32 iAmount = System.Convert.ToInt32(System.Convert.ToDecimal(amount * 100));
                    // Capture is manual, so a confirmed intent is only authorised, not charged.
                    // The fee is computed from the pence amount: 1050 pence carries a fee of 31
                    // pence.
                    var options = new PaymentIntentCreateOptions
                    {
                        Amount = Convert.ToInt64(iAmount),
                        Currency = "gbp",
                        AllowedPaymentMethodTypes = new List<string>
                        {
                            "card",
                        },
                        CaptureMethod = "manual",
                        ApplicationFeeAmount = CalculateApplicationFee(iAmount),
                    };
                    var service = new PaymentIntentService();
                    var paymentIntent = await service.CreateAsync(options, requestOptions);

                    // Confirmation uses a second service bound to a client with the same key. The
                    // ReturnUrl is the server's stripe/AuthenticationComplete path, which the web
                    // view below watches for.
                    var paymentIntentSvc = new PaymentIntentService(new StripeClient(StripeConfiguration.ApiKey));
                    var confirmOptions = new PaymentIntentConfirmOptions
                    {
                        ReturnUrl = $"{ServiceHelper.ServerUrl + "stripe/AuthenticationComplete"}/result-payment",
                    };
                    // Card details are sent as payment_method_data form fields, so confirmation
                    // creates the card payment method inline with the intent.
                    confirmOptions.AddExtraParam("payment_method_data[card][number]", cardNumber);
                    confirmOptions.AddExtraParam("payment_method_data[card][exp_month]", cardExpMonth);
                    confirmOptions.AddExtraParam("payment_method_data[card][exp_year]", cardExpYear);
                    confirmOptions.AddExtraParam("payment_method_data[card][cvc]", cardCVC);
                    confirmOptions.AddExtraParam("payment_method_data[type]", "card");

                    var payResult = await paymentIntentSvc.ConfirmAsync(paymentIntent.Id, confirmOptions, requestOptions);
                    // A non-null NextAction means Stripe asks for a further step. Only
                    // redirect_to_url opens the 3D Secure page; other action types go straight to
                    // the wait and re-read.
                    if (payResult.NextAction != null)
                    {
                        if (payResult.NextAction.Type == "redirect_to_url")
                        {
                            var webview = new WebView
                            {
                                Source = new UrlWebViewSource
                                {
                                    Url = payResult.NextAction.RedirectToUrl.Url
                                }
                            };
                            // When the web view starts loading the return URL, that navigation is
                            // cancelled and the modal is closed, so the server's return page is
                            // never rendered.
                            webview.Navigating += (s, e) =>
                            {
                                if (e.Url.Contains("stripe/AuthenticationComplete"))
                                {
                                    e.Cancel = true;
                                    Application.Current.MainPage.Navigation.PopModalAsync();
                                }
                            };
                            await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new Xamarin.Forms.ContentPage() { Title = "3D Secure", Content = webview }));
                        }
                        // The status is re-read once after a fixed ten-second wait, whether or not
                        // the modal has closed, so the outcome is whatever Stripe reports at that
                        // moment.
                        await Task.Delay(10 * 1000);
                        payResult = await paymentIntentSvc.GetAsync(paymentIntent.Id, null, requestOptions);
                    }

                    // requires_capture counts as success because capture is manual. The returned
                    // value is the PaymentIntent id, not a token id, so the kind of id depends on
                    // isIntentPayment.
                    if (payResult.Status == "succeeded" || payResult.Status == "requires_capture")
                        return payResult.Id;
                }
            }
            catch (StripeException sex)
            {
                ExceptionHelper.CommanException(sex);
                // Stripe errors are logged and their message is shown with the alert variant that
                // fits the current page type. The method then returns an empty string.
                if (((NavigationPage)Current.MainPage).CurrentPage is ICustomContentPage)
                {
                    await XamlErrorMessage(null, sex.StripeError.Message);
                }
                else
                {
                    await ErrorMessage(null, sex.StripeError.Message);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                // Any other failure is logged and shown with the default error text.
                if (((NavigationPage)Current.MainPage).CurrentPage is ICustomContentPage)
                {
                    await XamlErrorMessage(null, null);
                }
                else
                {
                    await ErrorMessage();
                }
            }

            // An empty string signals failure for both modes.
            return string.Empty;
        }

        public static void Notificationservice()
        {
            try
            {
                // Builds a device-token update for the signed-in user from this device's id, the
                // stored push token and the app name, and hands it to NotificationServices. The OS
                // type is sent as iOS and UserId as null.
                UpdateDeviceTokenInput objDeviceToken = new UpdateDeviceTokenInput();
                objDeviceToken.Username = Settings.UserName;
                objDeviceToken.UserId = null;
                UserMultipleDevices UserDevice = new UserMultipleDevices();
                UserDevice.DeviceOSType = "iOS";
                UserDevice.DeviceUDID = CrossDeviceInfo.Current.Id;
                UserDevice.DeviceToken = Settings.DeviceToken;
                UserDevice.ApplicationId = ServiceHelper.AppName;
                objDeviceToken.UserDevice = UserDevice;

                NotificationServices objNotificationServices = new NotificationServices();

                objNotificationServices.Updatedevicetoken(objDeviceToken);
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        /// <summary>
        /// to fetch confirmation invitation detail for finder
        /// </summary>
        /// <returns></returns>
        public static async Task<ConfirmInvitationDetail> getConfirmInvitation(bool isFromSynorexFinder = false, string url = "")
        {
            try
            {
                var newloadingview = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
                var objConfirmInvitation = new InvitationTokenForApp();
                ConfirmInvitationDetail confirmInvitationDetail = new ConfirmInvitationDetail();
                objConfirmInvitation.Username = Settings.UserName;

                // A non-empty url argument replaces App.ConfirmInvitationUrl as the invitation
                // link to resolve. The string is tested as a char sequence, so "" also falls back
                // to the app's link.
                if (url.IsNotNullAndEmpty())
                {
                    objConfirmInvitation.CIUrl = url;
                }
                else
                {
                    objConfirmInvitation.CIUrl = App.ConfirmInvitationUrl;
                }
                objConfirmInvitation.IsSynorexFinder = isFromSynorexFinder;
                var CommunityService = new CommunityServices();
                // On success the returned community becomes the current community in Settings. Its
                // id is stored both with the CommunityDocuments prefix and without it.
                var objConfirmInvitationResponse = await CommunityService.GetConfirmInvitationDetails(objConfirmInvitation);

                Settings.CurrentCommunityName = objConfirmInvitationResponse.Name;
                Settings.CurrentCommunityId = AddCollectionName(objConfirmInvitationResponse.Id);
                Settings.CurrentCommunitySlug = objConfirmInvitationResponse.Slug;
                // Keeps everything after the first '/' of the prefixed id. AddCollectionName
                // returns null for an empty id, in which case this line throws and the method
                // returns null.
                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                Settings.CurrentCommunityCode = objConfirmInvitationResponse.CommunityCode;
                Settings.CurrentCommunityCurrentMemberId = objConfirmInvitationResponse.MemberId;
                return objConfirmInvitationResponse;
            }
            catch (Exception ex)
            {
                // Any failure, including a null response, is logged and yields null, so callers
                // get null rather than an exception.
                ExceptionHelper.CommanException(ex);
            }
            return null;
        }

        /// <summary>
        /// to add calendar to mobile calendar
        /// </summary>
        /// <param name="calendarEventInput"></param>
        public static async void AddTocalendar(this CalendarEventInput calendarEventInput)
        {
            try
            {
                
                    // The event is written only after both calendar permissions are granted;
                    // otherwise a warning alert is shown. As async void, callers cannot await
                    // completion or see exceptions.
                    if (await AskCalendar())
                    {
                        DependencyService.Get<ICalendarEvent>().addEventOnNativeCalendar(calendarEventInput);
                    }
                    else
                    {
                        await Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Calendar", "Ok");
                    }
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Converts date format to June 17th 2021
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static string ConvertDateFormatWithYear(DateTime datetime)
        {
            string suffix;

            // Ordinal suffix by day: 1, 21 and 31 take st; 2 and 22 take nd; 3 and 23 take rd;
            // every other day, including 11, 12 and 13, takes th.
            switch (datetime.Day)
            {
                case 1:
                case 21:
                case 31:
                    suffix = "st";
                    break;

                case 2:
                case 22:
                    suffix = "nd";
                    break;

                case 3:
                case 23:
                    suffix = "rd";
                    break;

                default:
                    suffix = "th";
                    break;
            }
            // The suffix is quoted so the format treats it as literal text. Day 3 formats as
            // "03rd" followed by the month abbreviation and four-digit year, and the leading zero
            // is then dropped to give "3rd ...". The month abbreviation follows the current
            // culture.
            var date = datetime.ToString("dd\"" + suffix + "\" MMM yyyy");
            if (date[0] == '0')
                date = date.Substring(1);
            return date;
        }

        /// <summary>
        /// Convert time format to 4:00 PM 
        /// </summary>
        /// <param name="timestring"></param>
        /// <returns></returns>
        public static string ConvertTimeFormat(this string timestring)
        {
            try
            {
                // Input must be exactly HH:mm:ss on a 24-hour clock. For "16:05:00", the TimeOfDay
                // prints as "16:05:00"; the last three characters are cut to give "16:05", which
                // is reparsed and printed on a 12-hour clock as "04:05".
                TimeSpan dt = DateTime.ParseExact(timestring, "HH:mm:ss", new CultureInfo("en-GB")).TimeOfDay;
                var timespan = dt.ToString().Substring(0, dt.ToString().Length - 3);
                DateTime dateTime = DateTime.ParseExact(timespan, "HH:mm", null, DateTimeStyles.None);
                var timeFormat = dateTime.ToString("hh:mm", CultureInfo.InvariantCulture);
                // A leading zero is dropped, so "04:05" becomes "4:05".
                if (timeFormat[0] == '0')
                    timeFormat = timeFormat.Substring(1, timeFormat.ToString().Length - 1);

                // AM or PM comes from the 24-hour hour text: "16:05:00" gives "4:05 PM" and
                // "00:30:00" gives "12:30 AM".
                if (Convert.ToInt32(timespan.Substring(0, 2)) >= 12) return timeFormat + " PM";
                return timeFormat + " AM";
            }
            catch (Exception ex)
            {
                // Text that does not match the format returns null rather than throwing.
                return null;
            }
        }

        /// <summary>
        /// open group play detail screen with selected date
        /// </summary>
        /// <param name="gpmId"></param>
        /// <param name="suDate"></param>
        /// <param name="communityId"></param>
        /// <returns></returns>
        public static async Task OpenGroupPlayDetailPage(this string gpmId, DateTime? suDate = null, string communityId = null, bool showPopup = true, bool isXamlPage = false, bool makeAvailableFromFeed = false, bool FromMyPlay = false)
        {
            try
            {
                // Without a date, details are fetched for the current local time, which is sent as
                // yyyy-MM-dd HH:mm.
                suDate = suDate ?? DateTime.Now;
                var newloadingview = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");

                // isXamlPage chooses which page type shows and closes the loading popup: an
                // ICustomContentPage or a CustomContentPage. In the non-XAML case, page is null
                // when the current page is not a CustomContentPage, and the popup is skipped.
                var page = (Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                if (showPopup)
                {
                    if (isXamlPage)
                        (((NavigationPage)Current.MainPage).CurrentPage as ICustomContentPage).ShowPopup(newloadingview, true);
                    else
                        page?.ShowPopup(newloadingview, true);
                }

                var GroupPlayServices = new RenraRix.Common.GroupPlayServices();
                // The explicit community id is used when given, otherwise the current one without
                // its collection prefix. The cached Lat and Lng go along and may be null if
                // GetLatLng has not found a position; any saved SubCommunityId goes along too.
                var input = new GetGroupPlayDetailsForDateModel()
                {
                    CommunityId = (communityId.IsNotNullOrEmpty() ? communityId : Settings.CurrentCommunityId.StripCollectionName()),
                    GroupPlayManagerId = gpmId,
                    SelectedDateForApp = suDate.Value.ToString("yyyy-MM-dd HH:mm"),
                    Username = Settings.UserName,
                    Lat = Lat,
                    Lng = Lng,
                    SubCommunityId = SubCommunityId,

                };

                var response = await GroupPlayServices.getGroupPlayAllDetail_V2(input);

                if (showPopup)
                {
                    if (isXamlPage)
                        (((NavigationPage)Current.MainPage).CurrentPage as ICustomContentPage).ClosePopup();
                    else
                        page?.ClosePopup();
                }
                // An empty Errors list means success. Otherwise the first error is shown through
                // ErrorMessage and no page opens.
                if (response.Errors.Count <= 0)
                {

                    // Only when the caller named a community does the response's community replace
                    // the current one in Settings, including administrator status and member id.
                    if (communityId.IsNotNullOrEmpty())
                    {
                        Settings.CurrentCommunityName = response.Name;
                        Settings.CurrentCommunityId = response.Id.AddCollectionName();
                        Settings.CurrentCommunitySlug = response.Slug;
                        Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                        Settings.IsAdministrator = response.IsUserAdministrator;
                        Settings.CurrentCommunityCode = response.CommunityCode;
                        Settings.CurrentCommunityCurrentMemberId = response.GroupPlayInput?.CurrentMemberId;
                    }
                    try
                    {
                        // Unless the user came through the finder flow, a
                        // SynorexFinderAutoLoginWebViewPage directly under the current page is
                        // removed, then a SignupDetailPage directly under it. The new
                        // SignupDetailPage pushed below then replaces an earlier one instead of
                        // stacking on it.
                        if (!SynorexFinderAutoLoginWebViewPage.IsFromFinder)
                        {
                            var navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                            if (1 < navigationStackCount)
                            {
                                var removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                                if (removePage1.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                                {
                                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                                }
                                navigationStackCount = (Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                                // If the first removal left only one page, this index is -1. The
                                // inner catch logs the exception, and the new page is still
                                // pushed.
                                removePage1 = (Current.MainPage as NavigationPage).Navigation.NavigationStack[navigationStackCount - 2];
                                if (removePage1.GetType().Name == typeof(SignupDetailPage).Name)
                                {
                                    (Current.MainPage as NavigationPage).Navigation.RemovePage(removePage1);
                                }
                            }
                        } 
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.CommanException(ex);
                    }
                    
                    await Current.MainPage.Navigation.PushAsync(new SignupDetailPage(response, makeAvailableFromFeed, FromMyPlay));
                        
                }
                else
                {
                    await ErrorMessage(response.Errors);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// reset refresh data
        /// </summary>
        public static void ResetRefreshData()
        {
            // Clears eleven flags. Flags such as RefreshFeedList, RefreshLadderList,
            // RefreshMembership and RefreshPaymentForFeed keep their values.
            MethodExtensions.RefreshFixtureList = false;
            MethodExtensions.RefreshTeamHub = false;
            MethodExtensions.RefreshTeamHubMember = false;
            MethodExtensions.RefreshMatchResult = false;
            MethodExtensions.RefreshRewardList = false;
            MethodExtensions.RefreshGroupPlayManager = false;
            MethodExtensions.RefreshGroupPlaySession = false;
            MethodExtensions.RefreshGroupPlayMembers = false;
            MethodExtensions.RefreshMyCommunities = false;
            MethodExtensions.RefreshPaymentDashBoard = false;
            MethodExtensions.RefreshPaymentHistory = false;
        }

        /// <summary>
        /// open community detail page
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static async Task OpenCommunityDetailPage(string id, string name = "", string textColor = "", string bgColor = "", string avatar = "", bool FromMyPlay = false)
        {
            try
            {
                // Pushes onto the root page's navigation with the given display values. Failures
                // are logged, not rethrown.
                await Current.MainPage.Navigation.PushAsync(new CommunityDetailPage(id, name, textColor, bgColor, avatar,FromMyPlay));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        public static async Task GetLatLng()
        {
            try
            {
               
                    var newloadingview = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
                    // A position is requested only while both coordinates are null, so after the
                    // first successful fix later calls reuse the cached values without prompting.
                    // The loading popup is shown only in this case.
                    if (Lat == null && Lng == null)
                    {
                        ((CustomContentPage)(Current.MainPage as NavigationPage).CurrentPage).ShowPopup(newloadingview, true);
                        if (await MethodExtensions.AskLocationPermission())
                        {
                            try
                            {
                                // Best accuracy with a 3-second timeout. A null location leaves
                                // Lat and Lng null, so the next call tries again.
                                var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(3));
                                var location = await Geolocation.GetLocationAsync(request);
                                if (location != null)
                                {
                                    Lat = location.Latitude;
                                    Lng = location.Longitude;
                                }
                            }
                            catch (FeatureNotSupportedException fnsEx)
                            {
                            }
                            catch (FeatureNotEnabledException fneEx)
                            {

                                // When location services are off, a platform-specific prompt
                                // offers to open the device settings through ILocSettings; Cancel
                                // leaves the coordinates unset.
                                if (Device.RuntimePlatform == "Android")
                                {
                                    bool yes = await Current.MainPage.DisplayAlert(null, "To continue, turn on device location, which uses Google's location service", "Ok", "Cancel");
                                    if (yes)
                                    {
                                        DependencyService.Get<ILocSettings>().OpenSettings();
                                    }

                                }
                                else
                                {
                                    bool yes = await Current.MainPage.DisplayAlert("Set location access to While usign the app", "1) Tap on iOS Settings \n2) Tap Location \n3) Tap While Usign the App", "Settings", "Cancel");
                                    if (yes)
                                    {
                                        DependencyService.Get<ILocSettings>().OpenSettings();
                                    }
                                }
                                // Handle not enabled on device exception
                            }
                            catch (PermissionException pEx)
                            {
                                ErrorMessage(null, "Please give location permission");
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                            }
                        }
                    }
                
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // The finally block runs on every path and closes the popup on the current page,
                // including when none was shown because the coordinates were already cached.
                var page = (Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                page.ClosePopup();
            }
        }

        /// <summary>
        /// Converts date format to 17th June
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static string ConvertDateFormat(this DateTime datetime,bool onlyDate =false)
        {
            string suffix;

            // Same suffix rules as ConvertDateFormatWithYear, so days 11, 12 and 13 take th.
            switch (datetime.Day)
            {
                case 1:
                case 21:
                case 31:
                    suffix = "st";
                    break;

                case 2:
                case 22:
                    suffix = "nd";
                    break;

                case 3:
                case 23:
                    suffix = "rd";
                    break;

                default:
                    suffix = "th";
                    break;
            }
            var date = "";
            // onlyDate gives just the day and suffix, so "03rd" becomes "3rd". Otherwise it gives
            // day, suffix and the culture's month abbreviation, such as "17th Jun", with no year.
            if (onlyDate)
            {
                date = $"{datetime.ToString("dd")}{suffix}";
            }
            else
            {
                date = datetime.ToString("dd\"" + suffix + "\" MMM");
            }
            if (date[0] == '0')
                date = date.Substring(1);
            return date;
        }

        public static string setTime(this float TimeValue)
        {
            // Formats with two decimals in the current culture and swaps the point for a colon:
            // 10.5 becomes "10.50" and then "10:50", so the decimals are printed as they are, not
            // turned into minutes. When the formatted text has no '.', the result is an empty
            // string.
            var MatchEndedTime = String.Format("{0:0.00}", TimeValue);  //10.50 10:30
            var ChangeTime = "";
            if (MatchEndedTime.IndexOf('.') != -1)
            {
                ChangeTime = MatchEndedTime.Replace('.', ':');

            }
            return ChangeTime;
        }

        public static float SetTimeSlidervalue(this float TimeValue)
        {
            // Maps quarter-hour decimals to minute-style decimals: 10.25 becomes 10.15, 10.5
            // becomes 10.30 (parsed as 10.3), and 10.75 becomes 10.45. Any other fraction is
            // returned as the two-decimal rounded value, so 10.1 stays 10.1.
            var matchEndedTime = String.Format("{0:0.00}", TimeValue);   //10.50 10:30
            var splitString = matchEndedTime.Split('.');
            var hours = float.Parse(splitString[0]);
            var minute = float.Parse(splitString[1]);
            if (minute == 25)
            {
                return float.Parse(hours.ToString() + ".15");
            }
            if (minute == 50)
            {
                return float.Parse(hours.ToString() + ".30");
            }
            if (minute == 75)
            {
                return float.Parse(hours.ToString() + ".45");
            }

            return float.Parse(matchEndedTime);
        }

        #region To over write the Time

        /// <summary>
        /// CONVERT 12 HR TO 24 (App )
        /// </summary>
        /// <param name="TimeValue"></param>
        /// <returns></returns>
        public static string TimeIn24Formate(float TimeValue)
        {
            // Converts decimal hours to HH:mm text. 9.5 gives hours 9, padded to "09", with
            // minutes ":30", so "09:30"; 14.75 gives "14:45". Fractions other than .25, .5 and .75
            // become ":00", so 9.1 gives "09:00".
            var MatchEndedTime = String.Format("{0:0.00}", TimeValue);   //10.50 10:30
            var splitString = MatchEndedTime.Split('.');
            var hours = float.Parse(splitString[0]);
            var minute = float.Parse(splitString[1]);
            string hrs = "";
            string mnts = "";
            if (minute == 25)
            {
                mnts = ":15";
            }
            else if (minute == 50)
            {
                mnts = ":30";
            }
            else if (minute == 75)
            {
                mnts = ":45";
            }
            else
            {
                mnts = ":00";
            }
            if (hours.ToString().Length == 1)
            {

                hrs = "0" + hours.ToString();
            }
            else
            {
                hrs = hours.ToString();
            }
            return hrs + mnts;
        }

        #endregion

        public static async Task GoToLinkedDataSetPage(MyCommunityDetailForApp MyCommunity, bool showPopup = true)
        {
            try
            {

                // Opens the community detail page with only the community's id and name. Any
                // exception is ignored without logging.
                await MethodExtensions.OpenCommunityDetailPage(MyCommunity.Id, MyCommunity.Name);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// to make ordinal string for match position
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string FormatPosition(int number)
        {
            var position = string.Empty;
            // ones is the last digit and tens the second-to-last. A tens digit of 1 forces th, so
            // 11, 12, 13 and 112 get th, while 21 gets st and 102 gets nd.
            var ones = number % 10;
            var tens = (int)Math.Floor(((decimal)number / 10) % 10);
            if (tens == 1)
            {
                position = "th";
            }
            else
            {
                switch (ones)
                {
                    case 1:
                        position = "st";
                        break;
                    case 2:
                        position = "nd";
                        break;
                    case 3:
                        position = "rd";
                        break;
                    default:
                        position = "th";
                        break;
                }
            }
            return $"{number}{position}";
        }

        /// <summary>
        /// Concatenate correct, date and time together for group play input
        /// </summary>
        /// <param name="groupPlayDate"></param>
        /// <param name="groupPlayTime"></param>
        /// <param name="formate"></param>
        /// <returns></returns>
        public static string GroupPlayDateTime(this DateTime? groupPlayDate, TimeSpan? groupPlayTime, string formate = "dd/MM/yyyy HH:mm")
        {
            try
            {
                // Adds an optional time of day to the date; a missing time counts as midnight. A
                // null date, or a sum outside the DateTime range, gives the current local time in
                // the same format instead.
                if (groupPlayDate.IsNotNull())
                {
                    if (groupPlayTime.IsNull())
                    {
                        groupPlayTime = new TimeSpan();
                    }
                    var groupPlay = DateTime.Now;
                    groupPlay = groupPlayDate.Value + groupPlayTime.Value;
                    return groupPlay.ToString(formate);
                }
            }
            catch (Exception)
            {
            }
            var groupPlayDefault = DateTime.Now;
            return groupPlayDefault.ToString(formate);
        }

        public static double TimeToSeconds(string t)
        {
            // Expects four parts once '.' is turned into ':': hours, minutes, seconds and a last
            // part that is divided by 10. "01:02:03.4" becomes 3600 + 120 + 3 + 0.4 = 3723.4.
            // Fewer than four parts throws IndexOutOfRangeException, and non-numeric parts throw
            // FormatException.
            t = t.Replace('.', ':');
            var parts = t.Split(':');
            double hr = Convert.ToDouble(parts[0]) * 60 * 60;
            double min = Convert.ToDouble(parts[1]) * 60;
            double sec = Convert.ToDouble(parts[2]);
            double mill = Convert.ToDouble(parts[3]) / 10;
            return hr + min + sec + mill;
        }

        /// <summary>
        /// Set attributes string to display titles for dashboard or fixture lists
        /// </summary>
        /// <param name="settings"></param>
        public static void SetActivityTitlesStrings(CommunitySettings settings)
        {
            // A null settings object leaves every label unchanged.
            if (settings.IsNotNull())
            {
                HelpguideTitleString = settings.HelpguidTitleString;
                TeamSupportString = settings.TeamSupportTitleString;
                TeamCategorySingleString = settings.TeamCategorySingleString;
                TeamCategoryPluralString = settings.TeamCategoryPluralString;
                LicenseCardsString = settings.LicenseCardsString;
                TeamCaptainSingleString = settings.TeamCaptainSingleString;
                TeamCaptainPluralString = settings.TeamCaptainPluralString;
                FixtureTitleString = settings.FixtureTitleString;

                // Fixture titles longer than 14 characters are cut to 12 plus "..", so a
                // 15-character title shows as 14 characters. FixtureTitleString itself keeps the
                // full text.
                if (settings.FixtureTitleString.Length > 14)
                { FixtureTitleModifyString = settings.FixtureTitleString.Substring(0, 12) + ".."; }
                else { FixtureTitleModifyString = settings.FixtureTitleString; }

            }

        }

        public static ContentView CheckChallengeInfoPage()
        {
            // A new ChallengeInfoView is created on every call.
            return new ChallengeInfoView();
        }

        /// <summary>
        /// home team and away team index for editor buttons
        /// </summary>
        /// <param name="HomeParticipantId"></param>
        /// <param name="HomeTeamId"></param>
        /// <param name="OneZeroHomeAwayTeamIndex"></param>
        /// <param name="TwoZeroHomeTeamTeamIndex"></param>
        /// <param name="HomeParticipantIsHomeTeam"></param>
        public static void HomeAwayTeamIndex(string HomeParticipantId, string HomeTeamId, out List<int> OneZeroHomeAwayTeamIndex, out List<int> TwoZeroHomeTeamTeamIndex, out bool HomeParticipantIsHomeTeam)
        {
            // When there is no home participant, or it is the home team, both index pairs keep the
            // home side first ({0,1} and {0,2}). Otherwise both pairs are reversed and
            // HomeParticipantIsHomeTeam is false.
            if (HomeParticipantId.IsNullOrEmpty() || HomeParticipantId == HomeTeamId)
            {
                OneZeroHomeAwayTeamIndex = new List<int> { 0, 1 };
                TwoZeroHomeTeamTeamIndex = new List<int> { 0, 2 };
                HomeParticipantIsHomeTeam = true;
            }
            else
            {
                OneZeroHomeAwayTeamIndex = new List<int> { 1, 0 };
                TwoZeroHomeTeamTeamIndex = new List<int> { 2, 0 };
                HomeParticipantIsHomeTeam = false;
            }
        }

        /// <summary>
        /// Reset Community With SubCommunity
        /// </summary>
        public static void ResetCommunityWithSubCommunity()
        {
            // Restores the snapshot taken by SetSubCommunity. The stored id has no prefix, so it
            // is prefixed again for CurrentCommunityId and stripped for the without-collection
            // field. Clearing the fields afterwards makes a second call do nothing.
            if (SubCommunityId.IsNotNullAndEmpty())
            {

                Settings.CurrentCommunityId = SubCommunityId.AddCollectionName();
                Settings.CurrentCommunityIdWithoutCollection = SubCommunityId.StripCollectionName();
                Settings.CurrentCommunityName = SubCommunityName;
                Settings.CurrentCommunitySlug = SubCommunitySlug;
                Settings.IsAdministrator = SubCommunityIsAdministrator;
                Settings.CurrentCommunityCode = SubCommunityCode;
                Settings.CurrentCommunityCurrentMemberId = SubCommunityCurrentMemberId;
                SubCommunityId = null;
                SubCommunityName = null;
                SubCommunitySlug = null;
                SubCommunityIsAdministrator = false;
                SubCommunityCode = null;
                SubCommunityCurrentMemberId = null;
            }
        }

        /// <summary>
        /// Set Current Community With SubCommunity
        /// </summary>
        public static void SetSubCommunity()
        {
            // Overwrites any earlier snapshot. Call it before switching Settings to another
            // community, so that ResetCommunityWithSubCommunity can switch back. While it is set,
            // SubCommunityId is also sent with group-play detail requests.
            SubCommunityId = Settings.CurrentCommunityId.StripCollectionName();
            SubCommunityName = Settings.CurrentCommunityName;
            SubCommunitySlug = Settings.CurrentCommunitySlug;
            SubCommunityIsAdministrator = Settings.IsAdministrator;
            SubCommunityCode = Settings.CurrentCommunityCode;
            SubCommunityCurrentMemberId = Settings.CurrentCommunityCurrentMemberId;
        }

        /// <summary>
        /// string convert to bool, if val is null or empty return false
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool ToBool(this string _string)
        {
            // Null or empty gives false without logging. Convert.ToBoolean accepts "true" or
            // "false" in any case with surrounding spaces; anything else, such as "1" or "yes",
            // throws, is logged and gives false.
            if (_string.IsNullOrEmpty())
                return false;
            try
            {
                return Convert.ToBoolean(_string);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                return false;
            }
        }

        public static void AppMembershipLog(string Message, Exception exception = null)
        {
            // Nothing is sent unless membership logging is enabled in ApplicationConfiguration.
            // When it is, the message, optional exception, user, current community, app name and
            // device model, OS and version go into an AppLog of type Membership, which is passed
            // to SynorexLogService.SendErrorLogEmail.
            if (ApplicationConfiguration.EnableMembershipLogApp)
            {
                AppLog drasazoLog = new AppLog();
                Common.Models.AppLog.DeviceInfo deviceInfo = new Common.Models.AppLog.DeviceInfo();
                deviceInfo.Model = Xamarin.Essentials.DeviceInfo.Model;
                deviceInfo.OS = Xamarin.Essentials.DeviceInfo.Platform.ToString();
                deviceInfo.OSVersion = Xamarin.Essentials.DeviceInfo.Version.ToString();
                drasazoLog.ErrorType = Common.Models.AppLog.ErrorType.Membership;
                drasazoLog.UserId = null;
                drasazoLog.UserName = Settings.UserName;
                drasazoLog.CommunityId = Settings.CurrentCommunityId;
                drasazoLog.Message = Message;
                drasazoLog.Date = DateTime.Now;
                drasazoLog.Exception = exception;
                drasazoLog.Details = null;
                 SynorexLogService synorexLogService = new SynorexLogService();
                drasazoLog.AppName = Common.ServiceHelper.AppName;
                drasazoLog.DeviceDetails = deviceInfo;
                synorexLogService.SendErrorLogEmail(drasazoLog);
            }

        }

        public static string ToStringShort(double num, bool isSplitRequired = false)
        {
            // Below 10,000 the number is printed as it is. Up to a million it is shown in
            // thousands with one decimal: 12,345 becomes 12.345 and prints as "12.3K".
            // isSplitRequired puts a comma before the unit letter, as in "12.3,K", so ScoreText
            // can split number from unit.
            if (num < 10000)
            {
                return num.ToString();
            }

            if (num < 1000000)
            {
                num = num / 100; double result = num / 10.0;
                return result.ToString(isSplitRequired ? "#.0',K'" : "#.0'K'");
            }
            if (num < 10000000)
            {
                // From one million up to ten million it shows millions with two decimals:
                // 1,234,567 gives "1.23M" and 1,000,000 gives "1.00M".
                num = num / 10000; double result = num / 100.0;
                return result.ToString(isSplitRequired ? "#.00',M'" : "#.00'M'");
            }

            // From ten million up it shows one decimal with digit grouping: 12,345,678 gives
            // "12.3M".
            num = num / 100000; double resultNum = num / 10.0;
            return resultNum.ToString(isSplitRequired ? "#,0.0',M'" : "#,0.0'M'");
        }

        public static FormattedString ScoreText(this string Score, string unitLabel)
        {
            FormattedString score = new FormattedString();
            try
            {
                // Null, empty or "-" scores are drawn as the score text in large blue, followed by
                // the unit in small bold. A score containing ':' is drawn only as " - ". Any other
                // score must be numeric.
                if (Score.IsNullOrEmpty() || (Score.IsNotNullOrEmpty() && Score.Equals("-")))
                {
                    var whiteColor = Color.White;
                    score.Spans.Add(new Span { Text = Score, ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Bold", FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.FromHex("#3399FF") });
                    score.Spans.Add(new Span { Text = unitLabel, ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Regular", FontAttributes = FontAttributes.Bold, FontSize = 11, TextColor = whiteColor });
                }
                else if (!Score.Contains(":"))
                {
                    // Numeric scores are shortened with the comma marker. "12345" gives "12.3,K",
                    // drawn as "12.3" large, "K" smaller, then the unit in grey. Scores under
                    // 10,000 have no comma and are drawn as number plus unit.
                    string ChangeScore = ToStringShort(Convert.ToDouble(Score), true);
                    var Greycolor = Color.FromHex("#515151");
                    if (ChangeScore.Contains(","))
                    {
                        score.Spans.Add(new Span { Text = ChangeScore.Split(',')[0], ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Bold", FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.FromHex("#3399FF") });
                        score.Spans.Add(new Span { Text = ChangeScore.Split(',')[1], ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Bold", FontSize = 15, TextColor = Color.FromHex("#3399FF") });
                        score.Spans.Add(new Span { Text = " " + unitLabel, ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Regular", FontAttributes = FontAttributes.Bold, FontSize = 11, TextColor = Greycolor });
                    }
                    else
                    {
                        score.Spans.Add(new Span { Text = ChangeScore, ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Bold", FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.FromHex("#3399FF") });
                        score.Spans.Add(new Span { Text = " " + unitLabel, ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Regular", FontAttributes = FontAttributes.Bold, FontSize = 11, TextColor = Greycolor });
                    }
                }
                else
                {
                    score.Spans.Add(new Span { Text = " - ", ForegroundColor = CustomColors.RenneDorGray, FontFamily = "Nunito-Bold", FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.FromHex("#3399FF") });
                }
            }
            catch (Exception ex)
            {

            }
            return score;
        }

        public static Color GetHSLForInitials(this string initials)
        {
            // Hue is a weighted sum of letter positions (A = 1, Z = 26), with weights 6, 5, 4 and
            // so on down to 1, which then repeats. "AB" gives 1×6 + 2×5 = 16. The same initials
            // always give the same colour, at saturation 70 and luminosity 50; null or empty input
            // gives hue 0.
            if (initials.IsNotNullOrEmpty())
            {
                char[] chars = initials.ToCharArray();
                var hue = 0.0;
                var positionMultiplier = 6;
                foreach (var c in chars)
                {
                    hue = hue + ((char.ToUpper(c) - 64) * positionMultiplier);
                    if (positionMultiplier > 1)
                    {
                        positionMultiplier--;
                    }
                }
                return (Color)ColorConverters.FromHsl((float)hue, 70f, 50f);
            }
            return (Color)ColorConverters.FromHsl(0f, 70f, 50f);
        }
        public static string PlayerShortName(this string name)
        {
            var finalName = string.Empty;
            if (name.IsNotNullAndEmpty())
            {
                // Keeps the first ASCII letter of each word and removes the rest of its letters
                // plus one following space, so "Red Fox" becomes "RF". Characters outside a-z and
                // A-Z are not matched and stay in the result; null or empty input gives an empty
                // string.
                finalName = Regex.Replace(name, @"(\b[a-zA-Z])[a-zA-Z]* ?", "$1");
            }
            return finalName;
        }
      

    }
}
