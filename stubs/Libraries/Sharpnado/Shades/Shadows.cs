// Stand-in for Sharpnado.Shadows' Shadows: a content view that casts the shades it is given around its content.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Sharpnado.Shades
{
    public class Shadows : ContentView
    {
        public static readonly BindableProperty ShadesProperty = BindableProperty.Create(nameof(Shades), typeof(IEnumerable<Shade>), typeof(Shadows), null);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Shadows), 0);

        public IEnumerable<Shade> Shades
        {
            get => (IEnumerable<Shade>)GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
