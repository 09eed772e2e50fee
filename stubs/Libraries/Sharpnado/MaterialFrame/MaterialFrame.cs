// Stand-in for Sharpnado.MaterialFrame's MaterialFrame: a Frame drawn with a material theme.
using Xamarin.Forms;

namespace Sharpnado.MaterialFrame
{
    public class MaterialFrame : Frame
    {
        public static readonly BindableProperty MaterialThemeProperty = BindableProperty.Create(nameof(MaterialTheme), typeof(Theme), typeof(MaterialFrame), Theme.Acrylic);

        /// <summary>
        /// Only Acrylic exists here; the library's enum also has Light, Dark and AcrylicBlur.
        /// </summary>
        public enum Theme
        {
            Acrylic
        }

        public Theme MaterialTheme
        {
            get => (Theme)GetValue(MaterialThemeProperty);
            set => SetValue(MaterialThemeProperty, value);
        }
    }
}
