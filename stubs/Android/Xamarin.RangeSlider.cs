// Compile stand-in for the Android control of Xamarin.RangeSlider that 002's effect reads: it draws nothing and is not Android.
using Android.Graphics;

namespace Xamarin.RangeSlider
{
    public class RangeSliderControl : Android.Widget.ImageView
    {
        public RangeSliderControl(Android.Content.Context context) : base(context) { }
        public Bitmap ThumbImage { get; set; }
        public Bitmap ThumbPressedImage { get; set; }
    }
}
