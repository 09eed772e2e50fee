/*
 * Styles CustomShadowFrame once, when it is first attached. It picks one of three card drawables
 * from the border flags, fills that drawable light grey, and sets the view's elevation from the
 * shadow settings. The renderer overrides no property-change handler, so later changes to these
 * settings are not applied. Failures are passed to the shared exception helper.
 */
using System;
using RenraRix;
using RenraRix.Droid;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomShadowFrame), typeof(CustomShadowFrameRenderer))]
namespace RenraRix.Droid
{
    public class CustomShadowFrameRenderer : FrameRenderer
    {
        public CustomShadowFrameRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            try
            {
                var frame = (CustomShadowFrame)Element;

                if (e.NewElement != null)
                {
                    if (e.OldElement == null)
                    {
                        // ShowSmallBorder wins over ShowBorderColor, and when both are false the
                        // third drawable is used.
                        if (frame.ShowSmallBorder)
                        {
                            this.SetBackgroundResource(Resource.Drawable.CustomCardFrameSmallBorder);
                        }
                        else if(frame.ShowBorderColor)
                        {
                            this.SetBackgroundResource(Resource.Drawable.CustomCardFrame);
                        }
                        else
                        {
                            this.SetBackgroundResource(Resource.Drawable.CustomCardFrameSmallBorderNotBorderColor);
                        }
                        var gradientDrawable = (Android.Graphics.Drawables.GradientDrawable)this.Background;
                        gradientDrawable.SetColor(Android.Graphics.Color.ParseColor("#F0F0F0"));
                        // HasShadow overrides ElevationSize, all in raw pixels: size 4 with no
                        // shadow gives 4, size 4 with a shadow gives 10, and size 0 with no shadow
                        // gives 0.
                        if (frame.ElevationSize > 0 && !frame.HasShadow)
                        {
                            this.Elevation = (float)frame.ElevationSize;//Shadow Size
                        }
                        else if(frame.HasShadow)
                        {
                            this.Elevation = (float)10;//Shadow Size
                        }
                        else
                        {
                            this.Elevation = (float)0;//Shadow Size
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
