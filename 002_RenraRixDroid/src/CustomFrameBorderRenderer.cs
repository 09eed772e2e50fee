/*
 * Paints CustomFrameBorder elements with a rounded, stroked background built from the element's
 * Radius, BorderWidth, BorderColor and BackgroundColor. The same drawable is built when the
 * element is attached and again after every property change, so a change to any of these values
 * shows on the next change event. Any exception while building it is swallowed, and the previous
 * background stays.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenraRix;
using RenraRix.Droid;

[assembly: ExportRenderer(typeof(CustomFrameBorder), typeof(CustomFrameBorderRenderer))]
namespace RenraRix.Droid
{
    public class CustomFrameBorderRenderer:VisualElementRenderer<Frame>
    {
        public CustomFrameBorderRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            try
            {
                var customBorder = e.NewElement as CustomFrameBorder;

                if(customBorder!=null)
                {
                    var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();
                   
                    // Radius is in dp and is converted to pixels, e.g. 8 at density 2.0 gives 16
                    // px.
                    gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, customBorder.Radius));

                    // BorderWidth is truncated to whole pixels with no dp conversion, so 1.8
                    // becomes 1 px.
                    gradientDrawable.SetStroke((int)customBorder.BorderWidth, customBorder.BorderColor.ToAndroid());
                    gradientDrawable.SetColor(customBorder.BackgroundColor.ToAndroid());
                    Background = gradientDrawable;
                }
            }
            catch (Exception)
            {
            }

        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try
            {
                var customBorder = this.Element as CustomFrameBorder;

                if (customBorder != null)
                {
                    var gradientDrawable = new Android.Graphics.Drawables.GradientDrawable();

                    gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, customBorder.Radius));

                    gradientDrawable.SetStroke((int)customBorder.BorderWidth, customBorder.BorderColor.ToAndroid());
                    gradientDrawable.SetColor(customBorder.BackgroundColor.ToAndroid());
                    Background = gradientDrawable;
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
