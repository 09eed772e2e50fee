using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Frame drawn by the Android renderer as a rounded box: Radius in dp, a BorderWidth-pixel
    /// border in BorderColor, filled with BackgroundColor.
    /// </summary>
    public class CustomFrameBorder : Frame
    {
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(nameof(Radius), typeof(float), typeof(CustomFrameBorder), 0f);

        public float Radius
        {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomFrameBorder), 0.0);

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
