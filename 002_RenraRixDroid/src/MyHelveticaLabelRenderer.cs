/*
 * Sets the typeface of MyHelveticaLabel to Nunito Regular, loaded from the app's assets, each time
 * an element is attached.
 */
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(MyHelveticaLabel), typeof(MyHelveticaLabelRenderer))]
namespace RenraRix.Droid
{
    public class MyHelveticaLabelRenderer : LabelRenderer
    {
        public MyHelveticaLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // The font is Nunito whatever the label's FontFamily says, and it is set right after
            // the base renderer applies its own font.
            Control.Typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, "Nunito-Regular.ttf");
        }

    }
}
