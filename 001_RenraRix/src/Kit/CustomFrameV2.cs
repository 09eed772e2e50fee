using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Frame whose content the Android renderer clips to rounded corners of Radius (a circle
    /// when IsCircle is set), with a BorderWidth border in BorderColor.
    /// </summary>
    public class CustomFrameV2 : Frame
    {
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(nameof(Radius), typeof(float), typeof(CustomFrameV2), 0f);

        public float Radius
        {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomFrameV2), 0.0);

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly BindableProperty IsCircleProperty =
            BindableProperty.Create(nameof(IsCircle), typeof(bool), typeof(CustomFrameV2), false);

        public bool IsCircle
        {
            get { return (bool)GetValue(IsCircleProperty); }
            set { SetValue(IsCircleProperty, value); }
        }
    }
}
