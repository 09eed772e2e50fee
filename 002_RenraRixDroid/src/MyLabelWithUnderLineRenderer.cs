/*
 * Underlines MyLabelWithUnderLine text and sets its typeface: Nunito Regular by default, or the
 * asset file named by FontFamily plus ".ttf" when FontFamily is set.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyLabelWithUnderLine), typeof(MyLabelWithUnderLineRenderer))]
namespace RenraRix.Droid
{
    public class MyLabelWithUnderLineRenderer : LabelRenderer
    {
        public MyLabelWithUnderLineRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            Control.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
            // Nunito is set first so that it stays in effect when FontFamily is empty or its file
            // fails to load.
            Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");

            if (!string.IsNullOrEmpty(e.NewElement?.FontFamily))
            {
                try
                {
                    // For example, FontFamily "Nunito-Bold" loads "Nunito-Bold.ttf" from the
                    // application context's assets.
                    Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.ApplicationContext.Assets, e.NewElement.FontFamily + ".ttf");
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
