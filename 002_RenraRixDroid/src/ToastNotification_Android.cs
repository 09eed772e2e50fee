/*
 * Shows a short toast from the application context, with a rounded background drawable and white
 * message text, optionally centered on screen. Any exception is swallowed, so a failed toast never
 * reaches the caller.
 */
using System;
using Android.App;
using Android.Widget;
using RenraRix.Droid;
using RenraRix.Common;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace RenraRix.Droid
{
    public class ToastNotification_Android: IToastNotification
    {
        public void ShowMessage(string message, bool androidVerticallyCenter=false)
        {
            try
            {
                // what actually shows the toast to the user
                Android.Widget.Toast objToast = Android.Widget.Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short);
                // Text toasts on newer Android versions have no View; then the message shows
                // without styling and without centering, since both sit inside this check.
                if (objToast.View != null)
                {
                    objToast.View.SetBackgroundResource(Resource.Drawable.roundedEdittext);
                    // The message TextView is found by the platform's own message id.
                    TextView messageView = (TextView)objToast.View.FindViewById(Android.Resource.Id.Message);
                    messageView.SetTextColor(Color.White);
                    if (androidVerticallyCenter)
                    {
                        objToast.SetGravity(GravityFlags.Center,0,0);
                    }
                }

                objToast.Show();
            }
            catch (Exception)
            {
            }

        }
    }
}
