using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// The app's own card frame (not Sharpnado's): the Android renderer gives it a native shadow
    /// of Elevation.
    /// </summary>
    public class MaterialFrame : Frame
    {
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(nameof(Radius), typeof(float), typeof(MaterialFrame), 0f);

        public float Radius
        {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly BindableProperty ElevationProperty =
            BindableProperty.Create(nameof(Elevation), typeof(float), typeof(MaterialFrame), 0f);

        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }
    }
}
