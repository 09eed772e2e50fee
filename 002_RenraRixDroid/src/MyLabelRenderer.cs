/*
 * Loads the typeface named by a MyLabel's FontFamily from the app's assets, so FontFamily
 * "Nunito-Bold" reads "Nunito-Bold.ttf".
 */
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System;


[assembly: ExportRenderer(typeof(MyLabel), typeof(MyLabelRenderer))]
namespace RenraRix.Droid
{
    public class MyLabelRenderer : LabelRenderer
    {
        public MyLabelRenderer()
        {
        }
         protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
         {
            base.OnElementChanged(e);
            // A null or empty FontFamily, or a file that fails to load, leaves the base renderer's
            // typeface in place.
            if (!string.IsNullOrEmpty(e.NewElement?.FontFamily))
            {
                try
                {
                    Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.ApplicationContext.Assets, e.NewElement.FontFamily + ".ttf");
                }
                catch(Exception)
                {

                }
            }
         }

    }
}
