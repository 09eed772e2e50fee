/*
 * Styles a SearchEntry's native edit text with black text and hint, the Nunito font at
 * CustomFonts.SearchEntryFontSize, vertical centering, and a rounded drawable. The drawable is
 * filled with bgColor and stroked with BackgroundColor. OnElementChanged and
 * OnElementPropertyChanged apply the same styling, so every property change rebuilds the font and
 * background from scratch.
 */
using System;
using System.ComponentModel;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(SearchEntry), typeof(SearchEntryRenderer))]
namespace RenraRix.Droid
{
    public class SearchEntryRenderer : EntryRenderer
    {
        public SearchEntryRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            var entry = e.NewElement as SearchEntry;
            GradientDrawable gd = new GradientDrawable();
            // White is the fill when the element is not a SearchEntry.
            Color background_color = Android.Graphics.Color.White;
            if(entry != null)
            {
                background_color = entry.bgColor.ToAndroid();
            }
            if (Control != null && entry != null)
            {
                // This plain color is replaced a few lines later when SetBackground installs the
                // rounded drawable.
                Control.SetBackgroundColor(entry.BackgroundColor.ToAndroid());
                Control.SetTextColor(Color.Black);

                Control.Typeface=Typeface.CreateFromAsset(Forms.Context.Assets, "Nunito-Regular.ttf");
                Control.TextSize = CustomFonts.SearchEntryFontSize;

                Control.Gravity = GravityFlags.CenterVertical;
                Control.SetHintTextColor(Color.Black);
                // The Android Color is cast to its packed ARGB int for GradientDrawable.
                gd.SetColor((int)background_color);
                float radius = MyEntryRenderer.DpToPixels(Context, Convert.ToSingle(7));
                gd.SetCornerRadius(radius);
                // The fill comes from bgColor but the 1 px stroke from BackgroundColor, so the two
                // properties together set the look.
                gd.SetStroke(1, entry.BackgroundColor.ToAndroid());

                Control.SetBackground(gd);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The styling here runs after the base handler on every property change, even ones
            // unrelated to appearance.
            base.OnElementPropertyChanged(sender, e);
            var entry = Element as SearchEntry;
            GradientDrawable gd = new GradientDrawable();
            Color background_color = Android.Graphics.Color.White;
            if (entry != null)
            {
                background_color = entry.bgColor.ToAndroid();
            }
            if (Control != null)
            {
                Control.SetBackgroundColor(entry.BackgroundColor.ToAndroid());
                Control.SetTextColor(Color.Black);

                // The font asset is loaded again on each property change.
                Control.Typeface = Typeface.CreateFromAsset(Forms.Context.Assets, "Nunito-Regular.ttf");
                Control.TextSize = CustomFonts.SearchEntryFontSize;

                Control.Gravity = GravityFlags.CenterVertical;
                Control.SetHintTextColor(Color.Black);
                gd.SetColor((int)background_color);
                float radius = MyEntryRenderer.DpToPixels(Context, Convert.ToSingle(7));
                gd.SetCornerRadius(radius);
                gd.SetStroke(1, entry.BackgroundColor.ToAndroid());

                Control.SetBackground(gd);
            }
        }
    }
}
