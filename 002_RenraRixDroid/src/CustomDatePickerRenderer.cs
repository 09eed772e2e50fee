/*
 * A date picker renderer that shows either a date or a placeholder. The native control is styled
 * as a white field with a rounded grey outline and a font loaded from assets. SetValue is the one
 * place that picks the text and colour: NullableDate formatted with Format in black, or NullText
 * in grey when there is no date. It runs on attach and whenever NullableDate or NullText changes.
 * When the picker loses focus or raises DateSelected while NullableDate is still null,
 * NullableDate is set to the current time so the field never stays empty after use.
 */
using System;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using RenraRix.Droid;
using RenraRix;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views;

[assembly: ExportRenderer(typeof(CustomDatePickerWithPlaceholder), typeof(CustomDatePickerRenderer))]

namespace RenraRix.Droid
{
    public class CustomDatePickerRenderer : global::Xamarin.Forms.Platform.Android.DatePickerRenderer
    {

        public CustomDatePickerRenderer(Android.Content.Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);


            Android.Graphics.Color entryBackgroundColor;
            Android.Graphics.Color entryTextColor;

            entryBackgroundColor = Android.Graphics.Color.Rgb(241, 241, 241);
            entryTextColor = Android.Graphics.Color.Black;

            if (Control != null)
            {
                // The GradientDrawable supplies the rounded corners and outline; it replaces the
                // plain white background set just below.
                var defaultBackground = new Android.Graphics.Drawables.GradientDrawable();

                Control.SetBackgroundColor(Android.Graphics.Color.White);
                // The font file must be present in the app's assets for CreateFromAsset to load
                // it.
                Control.Typeface = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, "GT-America-Standard-Regular.ttf");
                Control.TextSize = CustomFonts.EntryFontSize;
                Control.SetHintTextColor(Android.Graphics.Color.Rgb(88, 88, 88));
                Control.SetTextColor(Android.Graphics.Color.Rgb(88, 88, 88));
                Control.VerticalScrollBarEnabled = false;
                Control.HorizontalScrollBarEnabled = false;
                // The 7 dp radius is converted to pixels, while the stroke width of 1 is passed as
                // raw pixels.
                defaultBackground.SetCornerRadius(MyEntryRenderer.DpToPixels(Context, Convert.ToSingle(7)));
                defaultBackground.SetStroke(1, Android.Graphics.Color.Rgb(188, 188, 188));
                defaultBackground.SetColor((int)(Android.Graphics.Color.White));
                Control.SetBackground(defaultBackground);
            }

            if (e.NewElement != null)
            {
                var customDatePicker = (CustomDatePickerWithPlaceholder)Element;
                customDatePicker.Focused += pickerFocused;
                customDatePicker.Unfocused += pickerUnfocused;
                customDatePicker.DateSelected += Element_DateSelected;
                // Replaces the text the base renderer wrote with the nullable date or the
                // placeholder.
                SetValue(customDatePicker);
            }


        }
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null) return;

            var view = Element as CustomDatePickerWithPlaceholder;
            if (view != null)
            {
                // Both names lead to the same redraw, because either can change what SetValue
                // shows.
                switch (e.PropertyName)
                {
                    case "NullableDate":
                        SetValue(view);
                        break;

                    case "NullText":
                        SetValue(view);
                        break;
                }
            }
        }
        /// <summary>
        /// Expects Control to be set. A null NullText shows as an empty string, and the placeholder
        /// uses the same grey as the hint.
        /// </summary>
        private void SetValue(CustomDatePickerWithPlaceholder customDatePicker)
        {
            if (customDatePicker.NullableDate != null)
            {
                Control.Text = customDatePicker.NullableDate.Value.ToString(customDatePicker.Format);
                Control.SetTextColor(Color.FromHex("#000000").ToAndroid());
            }
            else
            {
                Control.Text = customDatePicker.NullText ?? string.Empty;
                Control.SetTextColor(Android.Graphics.Color.Rgb(88, 88, 88));
            }
        }

        void pickerFocused(object sender, FocusEventArgs fe)
        {
            var datePicker = (CustomDatePickerWithPlaceholder)sender;
            if (Control != null)
            {
            }
            
        }
        /// <summary>
        /// Fills a still-empty picker with the current time when focus leaves; SetValue then writes
        /// the final text and colour, so the text set just before is overwritten.
        /// </summary>
        void pickerUnfocused(object sender, FocusEventArgs fe)
        {
            var datePicker = (CustomDatePickerWithPlaceholder)sender;
            if (Control != null)
            {
                var view = Element as CustomDatePickerWithPlaceholder;
                if (view != null)
                {
                    if (datePicker.NullableDate == null)
                    {
                        Control.Text = DateTime.Now.ToString(datePicker.Format);
                        datePicker.NullableDate = DateTime.Now;
                        SetValue(datePicker);
                    }
                }
            }
        }

        /// <summary>
        /// Only a null NullableDate is filled here, and with the current time; a picker that
        /// already has a date is left as it is.
        /// </summary>
        void Element_DateSelected(object sender, DateChangedEventArgs e)
        {
            var datePicker = (CustomDatePickerWithPlaceholder)sender;
            if (Control != null)
            {
                var view = Element as CustomDatePickerWithPlaceholder;
                if (view != null)
                {
                    if (datePicker.NullableDate == null)
                    {
                        Control.Text = DateTime.Now.ToString(datePicker.Format);
                        datePicker.NullableDate = DateTime.Now;
                        SetValue(datePicker);
                    }
                }
            }
        }

        void OnPickerFocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            var hasFocus = e.HasFocus;
        }
    }
}
