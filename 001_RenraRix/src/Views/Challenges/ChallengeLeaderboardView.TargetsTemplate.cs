/*
 * Builds in code the item template for a row of challenge targets. Each item becomes a three-row
 * grid: a caption with the target value and unit, a strip of line, round image and line, and a
 * name label. Item bindings resolve against each item's own binding context, while the unit text
 * comes from an ancestor page view model. Fonts and sizes are read from application resources, so
 * DefaultFontFamily and Caption1FontSize must exist there with matching types, or building an item
 * throws.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels.Challenges;
using RenraRix.Api.Models.Challenges;
using Prism.Navigation;
using RenraRix.Helpers;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        /// <summary>
        /// Static, so it can be assigned without a view instance; each call returns a new
        /// DataTemplate.
        /// </summary>
        public static DataTemplate LoadDataTemplate()
        {

            // The factory runs once for each realized item, so every item gets its own grid, spans
            // and bindings.
            return new DataTemplate(() =>
            {
                // One star column with three auto rows: row 0 holds the caption, row 1 the
                // milestone strip and row 2 the name, with 5 units between rows.
                Grid grid = new Grid()
                {
                    RowSpacing = 5,
                    ColumnSpacing = 0,
                    RowDefinitions = {
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto},
                            new RowDefinition { Height = GridLength.Auto}
                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                        },
                    HorizontalOptions = LayoutOptions.CenterAndExpand

                };

                // Spans set their own font family and size here instead of taking them from the
                // label that holds them.
                Span targetSpan = new Span
                {
                    FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                    FontSize = (double)Application.Current.Resources["Caption1FontSize"]
                };
                // Resolves on the item's context: its Target property, then that object's Target.
                targetSpan.SetBinding(Span.TextProperty, "Target.Target");

                Span unitSpan = new Span
                {
                    FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                    FontSize = (double)Application.Current.Resources["Caption1FontSize"]
                };
                // The unit is not on the item, so this binding walks up to the first ancestor
                // whose BindingContext is a ChallengeLeaderboardPageViewModel and reads
                // ChallengeUnitLabel there.
                unitSpan.SetBinding(Span.TextProperty, new Binding("ChallengeUnitLabel", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeLeaderboardPageViewModel))));

                // Both spans sit in one label and are joined with no separator, so a target of 500
                // and a unit of "km" show as "500km" unless one of the values carries a space.
                grid.Children.Add(new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans = {
                                        targetSpan,
                                        unitSpan
                                    },
                    },
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                }, 0, 0);

                // A height of 2 makes a thin rule, centred vertically against the 45-unit image.
                BoxView beforeMileStoneLine = new BoxView
                {
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Bound by name to TargetItem, so the item context is expected to expose
                // BeforeMileStoneColor.
                beforeMileStoneLine.SetBinding(VisualElement.BackgroundColorProperty, nameof(TargetItem.BeforeMileStoneColor));

                // Shows person.png while loading and on error, then crops the image to a circle
                // with a black 5-unit border.
                CachedImage targetImage = new CachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 45,
                    WidthRequest = 45,
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = "person.png",
                    FadeAnimationForCachedImages = true,
                    LoadingPlaceholder = "person.png",
                    Transformations = {
                        new CircleTransformation()
                        {
                            BorderSize = 5,
                            BorderHexColor = "#000000"
                        }
                    }
                };
                targetImage.SetBinding(CachedImage.SourceProperty, "Target.ImageUrl");

                BoxView afterMileStoneLine = new BoxView
                {
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Bound to AfterMileStoneColor, so the rules on each side of the image can differ
                // in colour.
                afterMileStoneLine.SetBinding(VisualElement.BackgroundColorProperty, nameof(TargetItem.AfterMileStoneColor));

                // Spacing, margin and padding are 0 so both rules touch the image.
                grid.Children.Add(new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                                beforeMileStoneLine,
                                targetImage,
                                afterMileStoneLine
                            }
                }, 0, 1);

                // WidthRequest 100 with MaxLines 2 keeps long names to two centred lines.
                Label nameLabel = new Label
                {
                    FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["DefaultFontFamily"],
                    FontSize = (double)Application.Current.Resources["Caption1FontSize"],
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    MaxLines = 2,
                    WidthRequest = 100
                };
                nameLabel.SetBinding(Label.TextProperty, "Target.Name");

                grid.Children.Add(nameLabel, 0, 2);

                return grid;
            });

        }
    }
}
