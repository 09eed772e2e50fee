/*
 * Draws MyButton with the Nunito typeface, centred text, and a GradientDrawable background holding
 * its fill colour, border and corner radius. Corner radii come from BorderRadius or, failing that,
 * from the requested height, converted from dp through MyEntryRenderer.DpToPixels. The same
 * styling runs when the element is first attached and again after every property change, so each
 * change rebuilds the drawable from the element's current values. Errors while styling go to the
 * shared exception helper.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: ExportRenderer(typeof(MyButton), typeof(MyButtonRenderer))]
namespace RenraRix.Droid   
{
    public class MyButtonRenderer : ButtonRenderer
    {
        public MyButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            var entry = e.NewElement as MyButton;

            if (Control != null)
            {
                try
                {
                    var gradientDrawable = new GradientDrawable();
                    // The font file is loaded by name from the app's assets.
                    Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");

                    Control.TextAlignment = Android.Views.TextAlignment.Center;
                    // BorderRadius above 2 wins; otherwise half of HeightRequest, then half of
                    // MinimumHeightRequest, gives pill-shaped ends. For example, HeightRequest 40
                    // gives 20 dp, which is 60 px at density 3.0. If none of these applies, the
                    // corners stay square.
                    if (entry.BorderRadius > 2)//If Set Rounder Rect
                    {
                        gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, entry.BorderRadius));
                    }
                   else if (entry.HeightRequest>1)
                    {
                        gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, (float)(entry.HeightRequest / 2)));
                    }
                    else if(entry.MinimumHeightRequest>1)
                    {
                        gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, (float)(entry.MinimumHeightRequest / 2)));
                    }

                    gradientDrawable.SetColor(entry.BackgroundColor.ToAndroid());
                    // BorderWidth is truncated to whole pixels with no dp conversion.
                    gradientDrawable.SetStroke((int)entry.BorderWidth, entry.BorderColor.ToAndroid());
                    // The button shows this single drawable in every state, in place of the native
                    // default background.
                    Control.SetBackground(gradientDrawable);

                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                }
            }

        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base update runs first, so the drawable set below is the last background written
            // for this change.
            base.OnElementPropertyChanged(sender, e);
            try
            {

                var entry = this.Element as MyButton;

                if (Element!= null)
                {
                    try
                    {
                        var gradientDrawable = new GradientDrawable();
                        Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");

                        Control.TextAlignment = Android.Views.TextAlignment.Center;
                        // The radius is chosen in the same order as when the element is attached.
                        if (entry.BorderRadius > 2)//If Set Rounder Rect
                        {
                            gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, entry.BorderRadius));
                        }
                        else if (entry.HeightRequest > 1)
                        {
                           
                            gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, (float)(entry.HeightRequest / 2)));
                        }
                        else if (entry.MinimumHeightRequest > 1)
                        {
                            gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, (float)(entry.MinimumHeightRequest / 2)));
                        }

                        gradientDrawable.SetColor(entry.BackgroundColor.ToAndroid());
                        
                         gradientDrawable.SetStroke((int)entry.BorderWidth, entry.BorderColor.ToAndroid());
                         
                        Control.SetBackground(gradientDrawable);
                    }
                    catch (Exception ex)
                    {
                        // Styling errors are reported here; the outer handler only writes to the
                        // console.
                        ExceptionHelper.CommanException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
