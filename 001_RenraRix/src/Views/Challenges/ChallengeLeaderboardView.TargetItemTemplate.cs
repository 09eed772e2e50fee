/*
 * Builds, in code, the item layout for one leaderboard target as a three-row grid: a
 * value-and-unit label, a milestone strip with a circular avatar between two coloured lines, and a
 * name label. Most bindings resolve against the item's own BindingContext. The unit text comes
 * from the enclosing page view model instead. The partial view also answers back-button presses
 * with an already finished task.
 */
using System;
using System.Threading.Tasks;

using FFImageLoading.Forms;
using FFImageLoading.Transformations;

using Xamarin.Forms;

using RenraRix.ViewModels.Challenges;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        /// <summary>
        /// The task is already complete, so awaiting callers resume at once. The meaning of true is
        /// left to whoever calls through IBackButtonAwareView.
        /// </summary>
        public Task<bool> OnBackButtonPressedAsync()
        {
            return Task.FromResult(true);
        }

        private sealed class TargetItemTemplate
        {
            /// <summary>
            /// Each call creates a new, unshared element tree, so every item gets its own controls
            /// and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 0
                };
                // There is one row per visual part: row 0 holds the value label, row 1 the
                // milestone strip and row 2 the name. The single star column gives each part the
                // full item width.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var targetSpan = new Span
                {
                    FontFamily = GetResource<string>("DefaultFontFamily"),
                    FontSize = GetResource<double>("Caption1FontSize")
                };
                // The binding reads the Target property of the item's Target object, not the item
                // itself.
                targetSpan.SetBinding(Span.TextProperty, new Binding("Target.Target"));

                var unitSpan = new Span
                {
                    FontFamily = GetResource<string>("DefaultFontFamily"),
                    FontSize = GetResource<double>("Caption1FontSize")
                };
                // The unit is the same for every item, so it is read from the nearest ancestor
                // whose BindingContext is a ChallengeLeaderboardPageViewModel, not from each item.
                unitSpan.SetBinding(Span.TextProperty, new Binding(
                    "ChallengeUnitLabel",
                    source: new RelativeBindingSource(
                        RelativeBindingSourceMode.FindAncestorBindingContext,
                        typeof(ChallengeLeaderboardPageViewModel))));

                var targetLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = new FormattedString
                    {
                        Spans = { targetSpan, unitSpan }
                    }
                };
                Grid.SetRow(targetLabel, 0);
                Grid.SetColumn(targetLabel, 0);
                grid.Children.Add(targetLabel);

                var beforeLine = new BoxView
                {
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.Center
                };
                // The line colours are bound per item, so the segment before the avatar and the
                // segment after it can differ for each milestone.
                beforeLine.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BeforeMileStoneColor"));

                // The same file serves as both the loading and the error placeholder, so the slot
                // never appears empty. Downsampling decodes the image at the 45x45 view size.
                var avatar = new CachedImage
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
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("Target.ImageUrl"));
                // The image is cropped to a circle with a 5-unit black border.
                avatar.Transformations.Add(new CircleTransformation
                {
                    BorderSize = 5,
                    BorderHexColor = "#000000"
                });

                var afterLine = new BoxView
                {
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.Center
                };
                afterLine.SetBinding(VisualElement.BackgroundColorProperty, new Binding("AfterMileStoneColor"));

                // Zero spacing, margin and padding keep both lines flush against the avatar, so
                // the strip reads as one continuous track.
                var milestoneStack = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { beforeLine, avatar, afterLine }
                };
                Grid.SetColumn(milestoneStack, 0);
                Grid.SetRow(milestoneStack, 1);
                grid.Children.Add(milestoneStack);

                var nameLabel = new Label
                {
                    FontFamily = GetResource<string>("DefaultFontFamily"),
                    FontSize = GetResource<double>("Caption1FontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    MaxLines = 2,
                    WidthRequest = 100,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Target.Name"));
                Grid.SetRow(nameLabel, 2);
                Grid.SetColumn(nameLabel, 0);
                grid.Children.Add(nameLabel);

                return grid;
            }

            private static T GetResource<T>(string key)
            {
                // An exact cast is needed: a resource that holds an int cannot be unboxed as
                // double and throws InvalidCastException.
                return (T)Application.Current.Resources[key];
            }
        }
    }
}
