/*
 * Bindable settings for a rounded Frame: Radius, BorderWidth, an Android-only border switch and
 * HasBorder. HasBorder acts right away by clearing BorderColor, while the other settings are read
 * by the renderer.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Frame whose content the Android renderer clips to rounded corners of Radius; the border of
    /// BorderWidth in BorderColor is drawn only when HasAndroidBorder is set. HasBorder set to
    /// false makes the border transparent.
    /// </summary>
    public class CustomFrame : Frame
    {
        /// <summary>
        /// Default values must match the declared type exactly (0f for float, 0.0 for double), or
        /// BindableProperty.Create throws.
        /// </summary>
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.Create(nameof(Radius), typeof(float), typeof(CustomFrame), 0f);

        public float Radius
        {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomFrame), 0.0);

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public static readonly BindableProperty HasAndroidBorderProperty =
            BindableProperty.Create(nameof(HasAndroidBorder), typeof(bool), typeof(CustomFrame), false);

        public bool HasAndroidBorder
        {
            get { return (bool)GetValue(HasAndroidBorderProperty); }
            set { SetValue(HasAndroidBorderProperty, value); }
        }

        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(CustomFrame), true,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // Runs only when the value actually changes, so the default true never
                    // triggers it. Setting false makes BorderColor transparent; setting true again
                    // leaves BorderColor as it is, and a BorderColor assigned later wins.
                    if (!(bool)newValue)
                    {
                        ((CustomFrame)bindable).BorderColor = Color.Transparent;
                    }
                });

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }
    }
}
