/*
 * Declares two Frame subclasses that only hold shadow and border settings for other code to read.
 * Elevation is a bindable property defaulting to 20; the rest are plain values with their own
 * defaults.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class CustomShadowFrame : Frame
    {
        public static BindableProperty ElevationProperty =
            BindableProperty.Create("Elevation", typeof(float), typeof(CustomShadowFrame), 20f);

        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }

        /// <summary>
        /// These are plain members rather than bindable properties, so changing them after creation
        /// raises no property-changed notification.
        /// </summary>
        public bool ShowBorderColor { get; set; } = true;
        public int ElevationSize { get; set; }
        public bool ShowSmallBorder { get; set; }
        public int cornerRadius { get; set; } = 10;
        public double Radius = 10;

        public int ShadowRadius { get; set; } = 10;

        public float ShadowOpacity { get; set; } = 0.4F;
    }

    public class CustomRoundShadowFrame : Frame
    {
        public static BindableProperty ElevationProperty =
            BindableProperty.Create("Elevation", typeof(float), typeof(CustomShadowFrame), 20f);

        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }
    }
}
