/*
 * Styles MyEntry on Android with a rounded GradientDrawable background, the Nunito font at the
 * shared entry size, grey hint text, its text colour and a fixed left padding. OnElementChanged
 * starts from defaults of light grey, black, radius 7 and left padding on, which a MyEntry
 * overrides with its own values, and applies the result to the native EditText once per
 * attachment. DpToPixels converts dp to device pixels and is reused by the other renderers for
 * their corner radii. SetReturnType maps the Forms ReturnType onto the keyboard action button.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyEntry), typeof(MyEntryRenderer))]
namespace RenraRix.Droid
{
    public class MyEntryRenderer : EntryRenderer
    {
        public MyEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            try
            {
                // The base call sits inside the try, so its failures also go to the exception
                // helper.
                base.OnElementChanged(e);

                MyEntry entry = e.NewElement as MyEntry;

                 bool LeftPadding = true;
                Android.Graphics.Color bgColor= Android.Graphics.Color.Rgb(241, 241, 241);
                Android.Graphics.Color txtColor = Android.Graphics.Color.Black;

                var gradientDrawable = new GradientDrawable();
                float radius = 7;
                if (entry!=null)
                {
                    bgColor = entry.bgColor.ToAndroid();
                    txtColor = entry.textColor.ToAndroid();
                    radius = entry.Radius;
                    LeftPadding = entry.SetLeftPadding;
                }
                if (Control != null)
                {
                    Control.SetBackgroundColor(bgColor);
                   

                    gradientDrawable.SetColor((int)(entry.bgColor.ToAndroid()));
                    Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");
                    Control.TextSize =  CustomFonts.EntryFontSize;

                    Control.SetHintTextColor(Android.Graphics.Color.Rgb(88, 88, 88));

                    Control.SetTextColor(txtColor);
                    // Only centre alignment is carried over; other alignments leave the native
                    // default.
                    if (this.Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                    {
                        this.Control.TextAlignment = Android.Views.TextAlignment.Center;
                    }

                    Control.Gravity = Android.Views.GravityFlags.CenterVertical;

                    
                    string hint = Control.Hint;

                    // With SetLeftPadding false the text is centred both ways instead of only
                    // vertically.
                    if (!LeftPadding)
                    {
                        Control.Gravity =  Android.Views.GravityFlags.Center;
                    }
                    Control.SetPadding(30, 0, 0, 0);//settle Fisrt Letter lost while leftpadding=0
                    // Radius is in dp, so the default of 7 gives 14 px at density 2.0.
                    gradientDrawable.SetCornerRadius(DpToPixels(Context, radius));
                    // The 1 px stroke uses the fill colour, so no separate border shows.
                    gradientDrawable.SetStroke(1, entry.bgColor.ToAndroid());
                    Control.SetBackground(gradientDrawable);
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        void SetReturnType(MyEntry entry)
        {
            try
            {
                // Go, Next, Send and Search get their matching action and label. Every other
                // value, including Done and Default, falls through to Done.
                switch (entry.ReturnType)
                {
                    case ReturnType.Go:
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
                        Control.SetImeActionLabel("Go", Android.Views.InputMethods.ImeAction.Go);

                        break;
                    case ReturnType.Next:
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                        Control.SetImeActionLabel("Next", Android.Views.InputMethods.ImeAction.Next);

                        break;
                    case ReturnType.Send:
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
                        Control.SetImeActionLabel("Send", Android.Views.InputMethods.ImeAction.Send);

                        break;
                    case ReturnType.Search:
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
                        Control.SetImeActionLabel("Search", Android.Views.InputMethods.ImeAction.Search);
                        break;
                    default:
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                        Control.SetImeActionLabel("Done", Android.Views.InputMethods.ImeAction.Done);
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            // ApplyDimension with Dip multiplies by the display density, e.g. 7 dp at density 3.0
            // gives 21 px. The result is a float and is not rounded.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }


    }
}
