/*
 * Styles a LocationEditor's native edit text with the Nunito font, a custom size, hintColor for
 * both hint and text, Placeholder as the hint, and a light-grey rounded background. Property
 * changes set bgColor again and keep the hint in step with Placeholder.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using RenraRix;
using RenraRix.Droid;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(LocationEditor), typeof(MyLocationEditorRenderer))]
namespace RenraRix.Droid
{
    public class MyLocationEditorRenderer : EditorRenderer
    {
        public MyLocationEditorRenderer(Context context) :
           base(context)
        {
        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Every property change, whatever its name, sets bgColor as a plain background color,
            // which replaces any drawable background the view had, including the rounded one from
            // OnElementChanged.
            LocationEditor element = (LocationEditor)sender;
            if (element != null)
            {
                Control.SetBackgroundColor(element.bgColor.ToAndroid());
            }
            if (e.PropertyName == LocationEditor.PlaceholderProperty.PropertyName)
            {
                var view = this.Element as LocationEditor;
                Control.Hint = view.Placeholder;

            }

            // The base handler runs last, after the custom changes.
            base.OnElementPropertyChanged(sender, e);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // CustomFonts.EntryFontSize is used when the element is not a LocationEditor.
            float fontSize = CustomFonts.EntryFontSize;
            var entry = e.NewElement as LocationEditor;
            if (entry != null)
            {
               Control.SetBackgroundColor(entry.bgColor.ToAndroid());
                fontSize = entry.customFontSize;
               

            }
            else
            {
                // A throwaway LocationEditor supplies a default hintColor for the color calls
                // below.
                entry = new LocationEditor();

            }
            if (Control != null)
            {
                var gd = new GradientDrawable();
                Control.Typeface = Typeface.CreateFromAsset(Forms.Context.Assets, "Nunito-Regular.ttf");
                // TextView.TextSize takes scaled pixels, so customFontSize is read as sp.
                Control.TextSize = fontSize;
                Control.SetHintTextColor(entry.hintColor.ToAndroid());
                // Typed text uses hintColor as well, so hint and text look the same.
                Control.SetTextColor(entry.hintColor.ToAndroid());

                var view = e.NewElement as LocationEditor;
                Control.Hint = view?.Placeholder;

                Control.VerticalScrollBarEnabled = false;
                Control.HorizontalScrollBarEnabled = false;
                // The 7 dp radius is converted to pixels, and the 1 px stroke has the same color
                // as the fill, so no separate border shows.
                gd.SetCornerRadius(MyEntryRenderer.DpToPixels(this.Context, Convert.ToSingle(7)));
                gd.SetStroke(1, Android.Graphics.Color.Rgb(241,241,241));
                gd.SetColor(Android.Graphics.Color.Rgb(241, 241, 241));
                Control.SetBackground(gd);
            }
        }
    }
}
