/*
 * Starts the shared Forms app on Android. It initialises the platform libraries, registers the
 * device services, then loads App with the launch intent's notification extra. It also forwards
 * permission results to Xamarin.Essentials.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CarouselView.FormsPlugin.Android;
using FFImageLoading.Forms.Platform;
using LabelHtml.Forms.Plugin.Droid;
using Plugin.CurrentActivity;
using RenraRix.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace RenraRix.Droid
{
    /// <summary>
    /// The app's start on Android. A tapped push notification starts it with the
    /// "NotificationData" extra, which App takes as its push parameter.
    /// </summary>
    [Activity(MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The activity's own setup runs first, so the libraries below bind to an initialised
            // activity.
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Rg.Plugins.Popup.Popup.Init(this);
            // Forms is initialised before the maps, image, carousel and HTML renderers are set up.
            Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            CachedImageRenderer.Init(true);
            CarouselViewRenderer.Init();
            HtmlLabelRenderer.Initialize();

            // These services carry no [assembly: Dependency], and the app reaches them through
            // DependencyService.Get.
            DependencyService.Register<IDevice, DeviceInfoDroid>();
            DependencyService.Register<IToastNotification, ToastNotification_Android>();
            DependencyService.Register<ILocSettings, LocationSettingDroid>();
            DependencyService.Register<ICalendarEvent, CalendarEvent>();
            DependencyService.Register<IShareable, ShareLinkRenderer>();

            // GetStringExtra returns null when the extra is absent, so an ordinary launch hands
            // App a null push parameter.
            LoadApplication(new App(Intent.GetStringExtra("NotificationData")));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Essentials completes its pending permission requests from these results, and the
            // base call then keeps the default handling.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
