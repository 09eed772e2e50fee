using Xamarin.Forms;
using Xamarin.RangeSlider.Forms;

namespace RenraRix
{
    /// <summary>
    /// Range slider with the app's thumb colours, applied on Android by the RangeSliderEffect.
    /// </summary>
    public class MyRangeSlider : RangeSlider
    {
        public MyRangeSlider()
        {
            Effects.Add(Effect.Resolve("RenraRix.RangeSliderEffect"));
        }
    }
}
