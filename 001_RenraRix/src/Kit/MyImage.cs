using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Image that the platform renderer tints with TintColor; Transparent leaves the image as drawn.
    /// </summary>
    public class MyImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(MyImage), Color.Transparent);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
