/*
 * Builds the data template for picker items, where each item becomes a vertical stack of a rounded
 * 60×60 cached image bound to its Value and a grey centered caption bound to its Title. The
 * caption's font settings are looked up by key, first in this view and its parents and then in the
 * application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeInfoView : ContentView
    {
        private DataTemplate CreatePickerItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var image = new CachedImage
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    DownsampleToViewSize = true,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(image, 0);
                image.SetBinding(CachedImage.SourceProperty, nameof(ListData.Value));
                image.Transformations.Add(new RoundedTransformation { Radius = 35 });
                layout.Children.Add(image);

                var label = new Label
                {
                    FontFamily = (string)FindStaticResource("DefaultFontFamily"),
                    FontSize = (double)FindStaticResource("FootnoteFontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromRgb(118, 118, 118)
                };
                label.SetBinding(Label.TextProperty, nameof(ListData.Title));
                layout.Children.Add(label);

                return layout;
            });
        }

        private object FindStaticResource(string key)
        {
            // The walk starts at this view and climbs through Parent, so the nearest element that
            // defines the key wins over its ancestors.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            var application = Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
            {
                return applicationValue;
            }

            // Returning null here lets callers decide how to handle a key that no element or
            // application dictionary defines.
            return null;
        }
    }
}
