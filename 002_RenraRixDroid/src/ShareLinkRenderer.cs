/*
 * Android implementation of IShareable that opens the system share sheet with the given text as a
 * plain-text send intent; any failure is swallowed.
 */
using Xamarin.Forms;
using RenraRix.Droid; 

namespace RenraRix.Droid
{
    public class ShareLinkRenderer : IShareable
    {
        public void ShareLink(string str)
        {
            try
            {
                Android.Content.Intent sendIntent = new Android.Content.Intent();
                sendIntent.SetAction(Android.Content.Intent.ActionSend);
                sendIntent.SetType("text/plain");
                // NewTask is required because the chooser is started from the application context
                // rather than from an activity.
                sendIntent.AddFlags(Android.Content.ActivityFlags.NewTask);
                sendIntent.PutExtra(Android.Content.Intent.ExtraText, str);
                Android.Content.Intent shareIntent = Android.Content.Intent.CreateChooser(sendIntent, "Choose an App");
                shareIntent.SetFlags(Android.Content.ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(shareIntent);
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
