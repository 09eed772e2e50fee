/*
 * Shows an HtmlLabelText's text in the native TextView as parsed HTML spans, parsing again
 * whenever Text changes. When FontFamily is set, it loads a font asset named after it.
 */
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Android.Graphics;
using System;
using RenraRix.Droid;

[assembly: ExportRenderer(typeof(RenraRix.HtmlLabelText), typeof(HtmlLabelTextRenderer))] 
namespace RenraRix.Droid
{
    public class HtmlLabelTextRenderer : LabelRenderer  
    {
        public HtmlLabelTextRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // A null Text is parsed as an empty string.
            if (Element != null) Control?.SetText(Android.Text.Html.FromHtml(Element.Text ?? string.Empty), Android.Widget.TextView.BufferType.Spannable);
            if (!string.IsNullOrEmpty(e.NewElement?.FontFamily))
            {
                try
                {
    
                    // FontFamily "Nunito-Bold" loads the asset "Nunito-Bold.ttf"; if that fails,
                    // the exception is swallowed and the default typeface stays.
                    Control.Typeface = Typeface.CreateFromAsset(Forms.Context.ApplicationContext.Assets, e.NewElement.FontFamily + ".ttf");
                }
                catch (Exception)
                {
                }
            }
        }

       
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The base handler runs first, so this call is the last to set the text after a Text
            // change.
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Control?.SetText(Android.Text.Html.FromHtml(Element.Text ?? string.Empty), Android.Widget.TextView.BufferType.Spannable);
            }
        }
    }
}
