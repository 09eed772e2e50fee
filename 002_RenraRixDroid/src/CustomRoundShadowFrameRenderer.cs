/*
 * Gives CustomRoundShadowFrame a rounded drawable background filled white and keeps its Android
 * elevation in step with HasShadow. The background is set once, on first attachment, while the
 * elevation is recomputed on every element change and every property change.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomRoundShadowFrame), typeof(CustomRoundShadowFrameRenderer))]
namespace RenraRix.Droid
{
    public class CustomRoundShadowFrameRenderer : FrameRenderer
    {
        public CustomRoundShadowFrameRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (e.OldElement == null)
                {
                    this.SetBackgroundResource(Resource.Drawable.CustomCardFrameRound);
                    // The cast requires the drawable resource to inflate to a GradientDrawable so
                    // that its fill can be recoloured.
                    var gradientDrawable = (Android.Graphics.Drawables.GradientDrawable)this.Background;
                    gradientDrawable.SetColor(Android.Graphics.Color.ParseColor("#ffffff"));
                }

            }
            UpdateElevation();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            try
            {

                base.OnElementPropertyChanged(sender, e);

                UpdateElevation();
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        void UpdateElevation()
        {
            try
            {
                // Elevation is set in raw pixels: 10 when HasShadow is true, otherwise 0. A
                // missing Element throws here, and the exception is ignored.
                this.Elevation = (float)(this.Element.HasShadow ? 10 : 0);//Android Only
            }
            catch(Exception)
            {
            }
        }
    }
}
