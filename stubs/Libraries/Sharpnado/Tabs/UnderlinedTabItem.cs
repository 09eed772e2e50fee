// Stand-in for Sharpnado.Presentation.Forms' UnderlinedTabItem: a tab label underlined in the selected colour while selected.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public class UnderlinedTabItem : ContentView
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(UnderlinedTabItem), string.Empty);
        public static readonly BindableProperty LabelSizeProperty = BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(UnderlinedTabItem), 14d);
        public static readonly BindableProperty SelectedTabColorProperty = BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(UnderlinedTabItem), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(UnderlinedTabItem), null);

        private readonly BoxView _underline;

        public UnderlinedTabItem()
        {
            // In this stub the label keeps its default colour whatever the selection. In the
            // library, SelectedTabColor also colours the selected tab's label.
            var label = new Xamarin.Forms.Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(Label), source: this));
            label.SetBinding(Xamarin.Forms.Label.FontSizeProperty, new Binding(nameof(LabelSize), source: this));
            label.SetBinding(Xamarin.Forms.Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            _underline = new BoxView { HeightRequest = 2, VerticalOptions = LayoutOptions.End, IsVisible = false };
            _underline.SetBinding(BoxView.ColorProperty, new Binding(nameof(SelectedTabColor), source: this));
            Content = new StackLayout { Spacing = 0, Children = { label, _underline } };
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public double LabelSize
        {
            get => (double)GetValue(LabelSizeProperty);
            set => SetValue(LabelSizeProperty, value);
        }

        public Color SelectedTabColor
        {
            get => (Color)GetValue(SelectedTabColorProperty);
            set => SetValue(SelectedTabColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        internal bool IsSelected
        {
            get => _underline.IsVisible;
            set => _underline.IsVisible = value;
        }
    }
}
