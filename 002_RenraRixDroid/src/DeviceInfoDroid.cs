/*
 * The Android implementation of IDevice. Most members return fixed answers or do nothing: no
 * notch, no dynamic island, not an iPhone X, Google Maps reported as not installed, and empty
 * status bar, registration and badge methods. Two members do real work. GetMinFontSizeAsPerWidth
 * measures text in a throwaway TextView and lowers the font size until the text fits a width.
 * IsRegisteredForNotifications asks NotificationManagerCompat whether notifications are enabled
 * for the app.
 */
using System;
using Android.App;
using RenraRix;
using Android.OS;
using Android.Graphics;
using Rect = Android.Graphics.Rect;
using Xamarin.Forms;


using Android.Graphics.Drawables;
using Android.Views;
using Android;
using Android.Content.PM;
using Android.Content.Res;

using Xamarin.Forms.Platform.Android;

namespace RenraRix.Droid
{
    public class DeviceInfoDroid : IDevice
    {
        /// <summary>
        /// Text is measured in this font, so the result fits only text drawn in the same typeface.
        /// </summary>
        private string textFont = "Montserrat-Black.ttf";
        public DeviceInfoDroid() { 
        }
        public bool deviceHasNotch() {
            return false;
        }
        public bool deviceHasDynamicIsland()
        {
            return false;
        }
        /// <summary>
        /// The size drops one step at a time; the input is returned unchanged if the text already
        /// fits.
        /// </summary>
        public float GetMinFontSizeAsPerWidth(string text, int fontSize, double maxWidth)
        {
            var bounds = new Rect();
            var textView = new Android.Widget.TextView(Xamarin.Forms.Forms.Context);

            textView.TextSize = fontSize;
            textView.SetTypeface(Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, textFont), TypefaceStyle.Normal);
            textView.Paint.GetTextBounds(text, 0, text.Length, bounds);
            int textWidth = bounds.Width();
            // Pixel width divided by ScaledDensity gives scaled units: 330 px at density 3 is 110,
            // so with maxWidth 100 the size is lowered. Width equal to maxWidth also counts as too
            // wide.
            int textWidthSp = System.Convert.ToInt16(textWidth / Resources.System.DisplayMetrics.ScaledDensity);
            // If the text never fits, fontSize stops dropping at zero, the loop's lower bound.
            while (textWidthSp >= maxWidth && fontSize > 0)
            {
                fontSize--;
                textView.TextSize = fontSize;
                textView.Paint.GetTextBounds(text, 0, text.Length, bounds);
                textWidth = bounds.Width();
                textWidthSp = System.Convert.ToInt16(textWidth / Resources.System.DisplayMetrics.ScaledDensity);
            }
            return fontSize;
        }

        public bool IsIphoneXDevice()
        {
            return false;
        }

        public bool IsRegisteredForNotifications() {
            // This reflects whether the user allows notifications for this app.
            var notificationManager = AndroidX.Core.App.NotificationManagerCompat.From(Android.App.Application.Context);

            return notificationManager.AreNotificationsEnabled();
        }

        public void RegisteredForNotifications()
        {
        }

        public void TransparentStatusBarColor()
        {
            
        }

        public void RemoveStatusBarColor()
        {
        }

        public void ApplyStatusBarColor()
        {
        }
        public bool GoogleMapInstalled()
        {
            return false;
        }

        public void SetBadgeNumber(int count)
        {
        }
    }
}
