/*
 * Builds, in code, the visual tree for one leaderboard row: a two-row grid with position, avatar
 * and name, team, score and an info marker, plus a thin separator underneath. Most bindings have
 * no source and resolve against the row's entry, while the position visibility and the tap command
 * bind to the nearest ancestor whose binding context is a ChallengeLeaderboardPageViewModel. Fonts
 * and sizes come from FindResource, which searches parentValues before the application resources,
 * so parentValues must be filled before LoadDataTemplate runs. Each call returns a new, unshared
 * tree.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        private sealed partial class LeaderboardEntryTemplate
        {
            /// <summary>
            /// The template's ancestors, nearest first (the view that uses it); resources and named
            /// elements are looked up through them.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var root = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Spacing = 0
                };

                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowSpacing = 0
                };
                // Four fixed columns take 50 + 80 + 80 + 30 = 240 units and the star column gets
                // the rest; on a row 375 wide the entrant column is 135 wide.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                // Row 0 holds the content at 70 high; row 1 is only as tall as the 0.5 separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

                // The casts on resource values unbox directly, so Title3FontSize must be stored as
                // a double and BoldFontFamily must resolve to a string; any other type throws
                // InvalidCastException.
                var positionLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    FontSize = (double)FindResource("Title3FontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 55
                };
                Grid.SetRow(positionLabel, 0);
                Grid.SetColumn(positionLabel, 0);
                // ShowPositions is read from the page view model rather than from the entry, so
                // every row shows or hides its position together.
                positionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowPositions", source: PageViewModelSource()));
                positionLabel.SetBinding(Label.TextProperty, "Position");
                grid.Children.Add(positionLabel);

                var entrantLayout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                Grid.SetRow(entrantLayout, 0);
                Grid.SetColumn(entrantLayout, 1);
                // Tapping the avatar and name area runs the same command, with the same entry, as
                // tapping the info marker.
                entrantLayout.GestureRecognizers.Add(CreateEntryDetailsTap());

                var positionSpacer = new StackLayout
                {
                    Padding = new Thickness(5, 0, 0, 0),
                    Margin = new Thickness(0),
                    Spacing = 0
                };
                // Through the inverse converter the spacer is shown exactly when the position
                // label is hidden, giving the avatar a 5-unit left inset when positions are off.
                positionSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "ShowPositions",
                    converter: (IValueConverter)FindResource("InverseBoolConverter"),
                    source: PageViewModelSource()));
                entrantLayout.Children.Add(positionSpacer);

                // The same person.png stands in while the avatar loads and when loading fails.
                var avatarImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("person.png"),
                    FadeAnimationForCachedImages = true,
                    HeightRequest = 45,
                    LoadingPlaceholder = ImageSource.FromFile("person.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 45
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, "AvatarUrl");
                avatarImage.Transformations.Add(new CircleTransformation());
                entrantLayout.Children.Add(avatarImage);

                var nameLabel = new Label
                {
                    Margin = new Thickness(10, 0, 10, 0),
                    FontFamily = (string)FindResource("DefaultFontFamily"),
                    FontSize = (double)FindResource("SubheadFontSize"),
                    HorizontalOptions = LayoutOptions.Fill,
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                entrantLayout.Children.Add(nameLabel);

                // EndAndExpand pushes the tracker icon to the far end of the entrant area, after
                // the name.
                var trackerImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("noimageSmall.png"),
                    FadeAnimationForCachedImages = true,
                    HeightRequest = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LoadingPlaceholder = ImageSource.FromFile("loadingSmall.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20
                };
                trackerImage.SetBinding(VisualElement.IsVisibleProperty, "ShowTrackerImage");
                trackerImage.SetBinding(CachedImage.SourceProperty, "TrackerImage");
                trackerImage.Transformations.Add(new CircleTransformation());
                entrantLayout.Children.Add(trackerImage);

                grid.Children.Add(entrantLayout);

                var teamLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    FontFamily = (string)FindResource("DefaultFontFamily"),
                    FontSize = (double)FindResource("SubheadFontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(teamLabel, 0);
                Grid.SetColumn(teamLabel, 2);
                teamLabel.SetBinding(Label.TextProperty, "TeamName");
                grid.Children.Add(teamLabel);

                var scoreLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(scoreLabel, 0);
                Grid.SetColumn(scoreLabel, 3);
                // Score is bound to FormattedText rather than Text, so its value is taken as a
                // FormattedString.
                scoreLabel.SetBinding(Label.FormattedTextProperty, "Score");
                grid.Children.Add(scoreLabel);

                var infoGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                Grid.SetRow(infoGrid, 0);
                Grid.SetColumn(infoGrid, 4);
                // ShowInfo comes from the entry itself, so the marker can be hidden row by row;
                // when shown, it carries its own tap recognizer.
                infoGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowInfo");
                infoGrid.GestureRecognizers.Add(CreateEntryDetailsTap());

                // Neither child of infoGrid gets a row or column, so both share its single cell
                // and the "i" label is drawn over this light background.
                infoGrid.Children.Add(new BoxView
                {
                    BackgroundColor = Color.FromRgb(250, 250, 250),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                });

                infoGrid.Children.Add(new Label
                {
                    Padding = new Thickness(2, 0, 2, 0),
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    FontSize = (double)FindResource("Title2FontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "i",
                    TextColor = Color.FromRgb(130, 130, 130),
                    VerticalOptions = LayoutOptions.Center
                });

                grid.Children.Add(infoGrid);

                var separator = new BoxView
                {
                    BackgroundColor = Color.FromRgb(224, 224, 224),
                    HeightRequest = 0.5,
                    MinimumHeightRequest = 0.5
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 0);
                // Spanning all five columns makes the separator run the full width of the row.
                Grid.SetColumnSpan(separator, 5);
                grid.Children.Add(separator);

                root.Children.Add(grid);
                // The root has no padding, margin or spacing, so it adds nothing around the grid.
                return root;
            }

            private static RelativeBindingSource PageViewModelSource()
            {
                // FindAncestorBindingContext walks up from the bound element to the first ancestor
                // whose BindingContext is of the given type.
                return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeLeaderboardPageViewModel));
            }

            /// <summary>
            /// Called once for each tap area, so the entrant area and the info marker each get
            /// their own recognizer.
            /// </summary>
            private static TapGestureRecognizer CreateEntryDetailsTap()
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowEntryDetailsCommand", source: PageViewModelSource()));
                // "." binds the parameter to the row's own binding context, so the command
                // receives the tapped entry itself.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                return tap;
            }

            /// <summary>
            /// Returns the first match found in parentValues order, nearest ancestor first; entries
            /// that are not VisualElements, or have no Resources, are skipped.
            /// </summary>
            private object FindResource(string key)
            {
                // A null parentValues throws here, so the field must be set before any lookup.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        // Values found in an ancestor are returned as stored; only the application
                        // fallback below unwraps OnPlatform values.
                        return value;
                    }
                }

                // The indexer throws KeyNotFoundException when the key is in no ancestor and not
                // in the application dictionary. Unwrapping here matters because callers cast the
                // object result with (string), which cannot use OnPlatform's conversion operator
                // on a value typed as object.
                var resource = Application.Current.Resources[key];
                // The font families are OnPlatform values in App.xaml; as a StaticResource they give the
                // platform's value.
                return resource is OnPlatform<string> platformValue ? (string)platformValue : resource;
            }
        }
    }
}
