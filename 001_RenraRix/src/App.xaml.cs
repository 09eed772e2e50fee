/*
 * Boots the application by setting up layout and device flags, registering the API client in a
 * Unity container behind the common service locator, and then choosing the first page from stored
 * settings or a push-notification argument. Static fields and properties hold app-wide state that
 * other code reads and writes. The static AppOnResume event lets that code react when the app
 * returns to the foreground. GetCurrentLocation combines permission, geolocation and settings
 * prompts into one call that falls back to a default position. OnStart starts App Center analytics
 * and crash reporting.
 */
using CommonServiceLocator;
using RenraRix.Api;
using RenraRix.Converters;
using RenraRix.Helpers;
using RenraRix.Services;
using RenraRix.ViewModels.EntryRenderers;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Microsoft.Practices.Unity;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace RenraRix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Declare / Initialize

        /// <summary>
        /// Stays 0 except on tablets, where the constructor sets it to 2.
        /// </summary>
        public static int inc = 0;

        public static bool RemoteNotitificationEnable = true;
        public static bool AppIsOpen = false;
        public static bool IsFromMyPlay = false;
        public static bool IsHideEnterResultSection = false;
        public static Common.OnBoardingDetailsModel OnBoardingDetails { get; set; } = new Common.OnBoardingDetailsModel();

        public static bool IsSaveStatsValueChange { get; set; } = false;
        public static bool IsFromApp { get; set; } = true;

        /// <summary>
        /// Static, so each handler stays referenced until it is removed; OnResume raises it.
        /// </summary>
        public static event Action AppOnResume;


        // for Registration
        public static string ConfirmInvitationUrl { get; set; }
        public static string GPDate { get; set; }
        public static bool HasCommunity = false;
        public static int ScreenWidth;
        public static bool IsIAPInDevice;

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// A returning user is sent to the community home for any non-null PushNotifParameter,
        /// whatever its text, instead of to the login or finder page.
        /// </summary>
        public App(string PushNotifParameter=null)
        {
            InitializeComponent();
            LayoutService.Init();
            Device.SetFlags(new string[] { "MediaElement_Experimental" });
            if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
            {
                inc = 2;
            }
            // Runs before any page is created, so the service locator is already set when page
            // constructors run.
            RegisterDependencies();
            if (Settings.IsFirstTime)
            {
                MainPage = new NavigationPage(new BEActivityFinderHomePage())
                {
                    BarTextColor = MethodExtensions.StatusBarTextColor
                };
            }
            else
            {
                // This branch does not assign MainPage itself; it relies on
                // OpenNetworkCommunityHome.
                if (PushNotifParameter!=null)
                {
                    MethodExtensions.OpenNetworkCommunityHome(true, "", null);
                }
                else if (!string.IsNullOrEmpty(Settings.UserName) && !string.IsNullOrEmpty(Settings.Password) && !string.IsNullOrEmpty(Settings.FirstName))
                {
                    // Reached only when the user name, password and first name are all stored; if
                    // any one is empty, the finder home page is shown instead.
                    MainPage = new NavigationPage(new BackgroundLogin());
                }
                else
                {
                    MainPage = new NavigationPage(new BEActivityFinderHomePage()) { BarTextColor = MethodExtensions.StatusBarTextColor };
                }
            }

            // When a FeedPostListPage sends this message, the community home opens unless the top
            // of the navigation stack is already a FeedPostListPage. Types are compared by short
            // Name only, and any exception in the handler is swallowed.
            MessagingCenter.Subscribe<FeedPostListPage>(this,"CalledNotificationListPage", (sender) =>
            {
                try
                {
                    var page = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                    if (page.IsNotNull())
                    {
                        if (page.GetType().Name != typeof(FeedPostListPage).Name)
                        {
                            // Navigation is posted to the UI thread, because the message may
                            // arrive from another thread.
                            Device.BeginInvokeOnMainThread(() => {
                                MethodExtensions.OpenNetworkCommunityHome(true, "", null);
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                }

            });
        }

        /// <summary>
        /// Returns a default Position, with latitude and longitude both 0, when permission is
        /// refused, no fix arrives or any step throws, so callers get 0,0 in those cases.
        /// </summary>
        public static async Task<Position> GetCurrentLocation()
        {
            try
            {
                if (await MethodExtensions.AskLocationPermission())
                {
                    try
                    {
                        // Waits at most 3 seconds for a best-accuracy fix; a null result falls
                        // through to the default position.
                        var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(3)));

                        if (location != null)
                        {
                            return new Position(location.Latitude, location.Longitude);
                        }
                    }
                    catch (FeatureNotSupportedException fnsEx)
                    {
                    }
                    catch (FeatureNotEnabledException fneEx)
                    {

                        // Location services are off, so the user sees a platform-specific prompt
                        // and, on confirming, the system settings through ILocSettings; the method
                        // still returns the default position.
                        if (Device.RuntimePlatform == "Android")
                        {
                            var isConfirm = await Application.Current.MainPage.DisplayAlert(null, "To continue, turn on device location, which uses Google's location service", "Ok", "Cancel");
                            if (isConfirm)
                            {
                                DependencyService.Get<ILocSettings>().OpenSettings();
                            }
                        }
                        else
                        {
                            var isConfirm = await Application.Current.MainPage.DisplayAlert("Set location access to While usign the app", "1) Tap on iOS Settings \n2) Tap Location \n3) Tap While Usign the App", "Settings", "Cancel");
                            if (isConfirm)
                            {
                                DependencyService.Get<ILocSettings>().OpenSettings();
                            }
                        }
                    }
                    catch (PermissionException pEx)
                    {
                        MethodExtensions.ErrorMessage(null, "Please give location permission");
                        // Handle permission exception
                    }
                    catch (Exception ex)
                    {
                        MethodExtensions.ErrorMessage(null, "Something went wrong");
                        // Unable to get location
                    }
                }
                return new Position();
            }
            catch (Exception)
            {
                return new Position();
            }
        }

        #endregion
        #region Methods

        protected override void OnStart()
        {
            // Handle when your app starts
            var android = "YOUR_ANDROID_APPCENTER_SECRET";
            var ios = "YOUR_IOS_APPCENTER_SECRET";

            // Builds one string of the form android=...;ios=... so App Center uses the value for
            // the running platform, and enables Analytics and Crashes.
            AppCenter.Start("android="+android+";" +
                              "ios="+ios, typeof(Analytics), typeof(Crashes));
        }
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }
        protected override void OnResume()
        {
            // Handle when your app resumes
            base.OnResume();
            // Checked because invoking a static event that has no subscribers would throw
            // NullReferenceException.
            if (AppOnResume.IsNotNull())
            {
                AppOnResume();
            }

        }

        private void RegisterDependencies()
        {
            var container = new UnityContainer();
            // The locator wraps the same container, so singletons registered on it below can be
            // resolved through ServiceLocator.
            var unityServiceLocator = new UnityServiceLocator(container);
            // register Singletons
            container.RegisterSingleton<IApiClient, ApiClient>();
            // After this runs, resolving IApiClient through ServiceLocator returns one shared
            // ApiClient instance.
            ServiceLocator.SetLocatorProvider(() =>
            {
                return unityServiceLocator;
            });
        }
        #endregion
    }
}
