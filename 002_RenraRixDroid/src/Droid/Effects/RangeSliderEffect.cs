/*
 * A platform effect resolved as "RenraRix.RangeSliderEffect" that recolours a RangeSliderControl's
 * normal and pressed thumb images to CustomColors.PrimaryColorHex. On attach, each thumb bitmap is
 * wrapped in a BitmapDrawable with a SrcIn colour filter and redrawn by ConvertToBitmap into a new
 * bitmap of the same size. OnDetached does nothing, so the recoloured thumbs stay after the effect
 * is removed.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Droid.Effects;
using RenraRix;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.RangeSlider;


[assembly: ResolutionGroupName("RenraRix")]
[assembly: ExportEffect(typeof(RangeSliderEffect), "RangeSliderEffect")]
namespace Droid.Effects
{
    public class RangeSliderEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            Android.Graphics.Color colorToUse = CustomColors.PrimaryColorHex.ToAndroid();
            // The effect assumes the control is a RangeSliderControl; any other control makes this
            // cast throw.
            RangeSliderControl rangeSliderControl = (RangeSliderControl)Control;
            BitmapDrawable thumbDrawable = new BitmapDrawable(rangeSliderControl.ThumbImage);
            // SrcIn keeps the thumb's alpha shape and replaces its colours with the primary
            // colour.
            thumbDrawable.SetColorFilter(new PorterDuffColorFilter(colorToUse, PorterDuff.Mode.SrcIn));
            // The filter applies only when the drawable draws, so the thumb is redrawn into a new
            // bitmap that the control can hold.
            rangeSliderControl.ThumbImage = ConvertToBitmap(thumbDrawable, rangeSliderControl.ThumbImage.Width, rangeSliderControl.ThumbImage.Height);
            BitmapDrawable thumbPressedDrawable = new BitmapDrawable(rangeSliderControl.ThumbPressedImage);
            thumbPressedDrawable.SetColorFilter(new PorterDuffColorFilter(colorToUse, PorterDuff.Mode.SrcIn));
            rangeSliderControl.ThumbPressedImage = ConvertToBitmap(thumbPressedDrawable, rangeSliderControl.ThumbPressedImage.Width, rangeSliderControl.ThumbPressedImage.Height);
        }

        protected override void OnDetached()
        {
        }

        /// <summary>
        /// Bounds are set to the full target size so the drawable fills the new ARGB 8888 bitmap.
        /// </summary>
        static Bitmap ConvertToBitmap(Drawable drawable, int widthPixels, int heightPixels)
        {
            Bitmap mutableBitmap = Bitmap.CreateBitmap(widthPixels, heightPixels, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(mutableBitmap);
            drawable.SetBounds(0, 0, widthPixels, heightPixels);
            drawable.Draw(canvas);

            return mutableBitmap;
        }
    }
}
