/*
 * Opens the system location-source settings screen when the GPS provider is off, and otherwise
 * does nothing. Any exception is caught and ignored.
 */
using System;
using RenraRix.Helpers;
using Android.Content;
using Android.Locations;
using Xamarin;
using Xamarin.Forms;

namespace RenraRix.Droid
{
    public class LocationSettingDroid : ILocSettings
    {
        public void OpenSettings()
        {
            try
            {
                var service = (LocationManager)global::Xamarin.Forms.Forms.Context.GetSystemService(Context.LocationService);

                // Only the GPS provider is checked, so network-only location still opens the
                // settings screen.
                if (!service.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    Android.Content.Context context = global::Xamarin.Forms.Forms.Context;
                    var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    // NewTask is needed because the Forms context used to start the activity may
                    // not be an Activity.
                    intent.SetFlags(ActivityFlags.NewTask);
                    context.StartActivity(intent);
                    return;
                }
            }
            catch (Exception e)
            {

            }
        }
    }
}
