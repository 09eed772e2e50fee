/*
 * Styles MyEditor on Android with the Nunito font, the shared entry font size, grey hint text, its
 * text colour and a rounded light-grey background. It also keeps the native hint in step with the
 * Placeholder property. Styling happens once, when the element is attached; after that, only
 * Placeholder changes are copied to the native view, ahead of the base handling of the same
 * change.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using RenraRix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using NativeTextView = Android.Widget.TextView;
using Rect = Android.Graphics.Rect;
using static Android.App.ActionBar;
using System.ComponentModel;
using static Xamarin.Forms.VisualElement;
using RenraRix;

[assembly: ExportRenderer(typeof(MyEditor), typeof(MyEditorRenderer))]
namespace RenraRix.Droid
{
    public class MyEditorRenderer : EditorRenderer
    {
        public MyEditorRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var element = sender as MyEditor;
            // Only the Placeholder property is handled here; every other change goes straight to
            // the base renderer.
            if (e.PropertyName == MyEditor.PlaceholderProperty.PropertyName)
            {
                var formsEntry = (this.Element as MyEditor);
                // load your native UI component - EditText
                var androidEditText = (NativeTextView)this.Control;
                // customize native UI
                androidEditText.Hint = formsEntry.Placeholder;
            }
            base.OnElementPropertyChanged(sender, e);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // For a non-MyEditor element entry is null, so the default colours are used and no
            // hint is set.
            var entry = e.NewElement as MyEditor;

            Android.Graphics.Color bgColor = Android.Graphics.Color.Rgb(241, 241, 241);
            Android.Graphics.Color txtColor = Android.Graphics.Color.Black;

            var gradientDrawable = new GradientDrawable();
            if (entry != null)
            {
                bgColor = entry.BgColor.ToAndroid();
                txtColor = entry.textColor.ToAndroid();
            }
            if (Control != null)
            {
                Control.SetBackgroundColor(bgColor);
                Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");

                // The TextView TextSize setter takes scaled pixels, so the size follows the user's
                // font scale setting.
                Control.TextSize = CustomFonts.EntryFontSize;

                // Hint text is always Rgb(88, 88, 88), a darker grey than the default background.
                Control.SetHintTextColor(Android.Graphics.Color.Rgb(88, 88, 88));

                Control.SetTextColor(txtColor);
               

                MyEditor formsEntry = (e.NewElement as MyEditor);
                // load your native UI component - EditText
                var androidEditText = (NativeTextView)this.Control;
                // customize native UI
                

                if (formsEntry != null)
                    androidEditText.Hint = formsEntry.Placeholder;

                // The drawable uses a fixed grey fill, and setting it as the background at the end
                // replaces the plain background colour set above.
                gradientDrawable.SetColor(Android.Graphics.Color.Rgb(241, 241, 241));

                // The corners are 7 dp, e.g. 21 px at density 3.0. The 1 px stroke matches the
                // fill, so no border line is visible.
                gradientDrawable.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, System.Convert.ToSingle(7)));
                gradientDrawable.SetStroke(1, Android.Graphics.Color.Rgb(241, 241, 241));
                Control.SetBackground(gradientDrawable);

            }

        }
    }
}
