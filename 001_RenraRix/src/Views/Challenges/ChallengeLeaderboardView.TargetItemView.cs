/*
 * Builds, in code, the view for one leaderboard target: a three-row grid with the target value and
 * unit, a horizontal progress strip of two coloured lines around a round image, and the target's
 * name. Each element binds to the item's own binding context, except the unit, which is read from
 * the nearest ancestor whose binding context is a ChallengeLeaderboardPageViewModel. Fonts and
 * sizes come through FindResource, which prefers the view's own resources over the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Api.Models.Challenges;
using RenraRix.Controls;
using RenraRix.ViewModels.Challenges;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        /// <summary>
        /// Each call builds a fresh tree of elements, so no control is shared between the items
        /// that use it.
        /// </summary>
        private View CreateTargetItemTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                ColumnSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // A single star column means the text, the progress strip and the name all centre
            // within the same width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var targetSpan = new Span
            {
                FontFamily = (string)FindResource("DefaultFontFamily"),
                FontSize = (double)FindResource("Caption1FontSize")
            };
            targetSpan.SetBinding(Span.TextProperty, new Binding("Target.Target"));

            var unitSpan = new Span
            {
                FontFamily = (string)FindResource("DefaultFontFamily"),
                FontSize = (double)FindResource("Caption1FontSize")
            };
            // The unit is bound to the page view model rather than the item, so one value serves
            // every target in the list.
            unitSpan.SetBinding(Span.TextProperty, new Binding("ChallengeUnitLabel",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeLeaderboardPageViewModel))));

            // Spans are joined with nothing between them, so a target of "10" and a unit of "km"
            // show as "10km" unless the bound strings carry their own space.
            var formattedTarget = new FormattedString();
            formattedTarget.Spans.Add(targetSpan);
            formattedTarget.Spans.Add(unitSpan);

            var targetLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FormattedText = formattedTarget
            };
            Grid.SetRow(targetLabel, 0);
            Grid.SetColumn(targetLabel, 0);
            grid.Children.Add(targetLabel);

            var progressLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            // The row and column are set now, but the layout is only added to the grid after its
            // three children are in place.
            Grid.SetColumn(progressLayout, 0);
            Grid.SetRow(progressLayout, 1);

            var beforeLine = new BoxView
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center
            };
            // The line colours are bound per item, so the strip can colour the stretch before and
            // after this milestone differently.
            beforeLine.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BeforeMileStoneColor"));
            progressLayout.Children.Add(beforeLine);

            var image = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = ImageSource.FromFile("person.png"),
                FadeAnimationForCachedImages = true,
                HeightRequest = 45,
                LoadingPlaceholder = ImageSource.FromFile("person.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 45
            };
            image.SetBinding(CachedImage.SourceProperty, new Binding("Target.ImageUrl"));
            // Crops the picture to a circle with a black 5-pixel border.
            image.Transformations.Add(new CircleTransformation
            {
                BorderSize = 5,
                BorderHexColor = "#000000"
            });
            progressLayout.Children.Add(image);

            var afterLine = new BoxView
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center
            };
            afterLine.SetBinding(VisualElement.BackgroundColorProperty, new Binding("AfterMileStoneColor"));
            progressLayout.Children.Add(afterLine);

            grid.Children.Add(progressLayout);

            var nameLabel = new Label
            {
                FontFamily = (string)FindResource("DefaultFontFamily"),
                FontSize = (double)FindResource("Caption1FontSize"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 2);
            Grid.SetColumn(nameLabel, 0);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Target.Name"));
            grid.Children.Add(nameLabel);

            return grid;
        }

        /// <summary>
        /// Callers cast the result to string or double, so a value of another type throws
        /// InvalidCastException at the cast.
        /// </summary>
        private object FindResource(string key)
        {
            // The view's own dictionary is checked first, so a key defined there overrides the one
            // in the application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            var resource = Application.Current.Resources[key];
            // The font families are OnPlatform values in App.xaml; as a StaticResource they give the
            // platform's value.
            return resource is OnPlatform<string> platformValue ? (string)platformValue : resource;
        }
    }
}
