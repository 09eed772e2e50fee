using Android.App;
using Android.OS;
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
            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);

            // These services carry no [assembly: Dependency], and the app reaches them through
            // DependencyService.Get.
            DependencyService.Register<IDevice, DeviceInfoDroid>();
            DependencyService.Register<IToastNotification, ToastNotification_Android>();
            DependencyService.Register<ILocSettings, LocationSettingDroid>();
            DependencyService.Register<ICalendarEvent, CalendarEvent>();
            DependencyService.Register<IShareable, ShareLinkRenderer>();

            LoadApplication(new App(Intent.GetStringExtra("NotificationData")));
        }
    }
}
