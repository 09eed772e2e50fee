/*
 * Tints the background and secondary progress tracks of CustomProgressBar with the fixed colour
 * #FBE9EB when an element is attached, using SrcIn so each track keeps its shape but takes the
 * tint colour. Any exception while setting the tints is caught and ignored.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;

[assembly: ExportRenderer(typeof(CustomProgressBar), typeof(CustomProgressBarRenderer))]
namespace RenraRix.Droid
{
    public class CustomProgressBarRenderer : ProgressBarRenderer
    {
        public CustomProgressBarRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);
            try
            {
                // The tints are set only when a new element arrives; later property changes do not
                // reapply them.
                if (e.NewElement != null)
                {
                        Control.ProgressBackgroundTintList = ColorStateList.ValueOf(Xamarin.Forms.Color.FromHex("#FBE9EB").ToAndroid());
                        Control.ProgressBackgroundTintMode = PorterDuff.Mode.SrcIn;
                        Control.SecondaryProgressTintList = ColorStateList.ValueOf(Xamarin.Forms.Color.FromHex("#FBE9EB").ToAndroid());
                        Control.SecondaryProgressTintMode = PorterDuff.Mode.SrcIn;
                }
            }
            catch (Exception e1)
            {

            }
        }
    }
}
