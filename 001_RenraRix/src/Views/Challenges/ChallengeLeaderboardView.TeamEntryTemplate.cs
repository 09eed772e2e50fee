/*
 * Builds, in code, the row template for a challenge leaderboard list: each row is a two-row grid
 * with position, avatar, name, optional tracker image, count, formatted score and an info button,
 * and a thin separator underneath. Row controls bind to the entry view model that the list gives
 * each row as its binding context. Visibility flags and tap commands bind to the page view model,
 * found by searching up the visual tree. Fonts and converters come from FindResource while the row
 * is being built, which searches this view and its ancestors before the application resources.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

using RenraRix.ViewModels.Challenges;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges {
    public partial class ChallengeLeaderboardView : ContentView, IBackButtonAwareView
    {
        /// <summary>
        /// DataTemplate gets the loader delegate, not a finished view, so it can call
        /// LoadLeaderboardEntryView each time it needs a new row and rows never share one control
        /// tree.
        /// </summary>
        private DataTemplate CreateLeaderboardEntryTemplate()
        {
            return new DataTemplate(LoadLeaderboardEntryView);
        }

        private object LoadLeaderboardEntryView()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Column layout: 0 is Auto for the position, 1 is Star and takes what is left, 2 and 3
            // are 80 wide for count and score, and 4 is 30 for the info button. At a width of 360
            // with the 50-wide position label shown, column 1 gets 360 - 50 - 80 - 80 - 30 = 120.
            // With positions hidden, the Auto column collapses to 0 and column 1 gets 170.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            // Row 0 holds the 70-high content, and row 1 is the 0.5-high separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

            var positionLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = FindResource<string>("BoldFontFamily"),
                FontSize = FindResource<double>("Title3FontSize"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50
            };
            // ShowPositions is read from the page view model, so every row shows or hides its
            // position together.
            positionLabel.SetBinding(VisualElement.IsVisibleProperty, PageBinding("ShowPositions"));
            // A plain path string binds to the row's own binding context, here the entry's
            // Position.
            positionLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.Position));
            Grid.SetRow(positionLabel, 0);
            Grid.SetColumn(positionLabel, 0);
            grid.Children.Add(positionLabel);

            var entryLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            var teamTap = new TapGestureRecognizer();
            // Tapping the avatar and name area runs the page's ShowTeamDetailsCommand. The "."
            // parameter path passes the whole entry view model as the command argument.
            teamTap.SetBinding(TapGestureRecognizer.CommandProperty, PageBinding("ShowTeamDetailsCommand"));
            teamTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            entryLayout.GestureRecognizers.Add(teamTap);

            var indentLayout = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            // The inverse converter makes this 5-unit left padding appear only when positions are
            // hidden, so the avatar does not sit flush against the edge once column 0 collapses.
            indentLayout.SetBinding(VisualElement.IsVisibleProperty,
                PageBinding("ShowPositions", FindResource<IValueConverter>("InverseBoolConverter")));
            entryLayout.Children.Add(indentLayout);

            // The same placeholder is shown while loading and on failure. Downsampling decodes at
            // about the 45x45 request instead of the full source size, and CircleTransformation
            // crops the avatar to a circle.
            var avatarImage = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "person.png",
                FadeAnimationForCachedImages = true,
                HeightRequest = 45,
                LoadingPlaceholder = "person.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 45
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, nameof(ChallengeLeaderboardEntryViewModel.AvatarUrl));
            avatarImage.Transformations.Add(new CircleTransformation());
            entryLayout.Children.Add(avatarImage);

            var nameLabel = new Label
            {
                FontFamily = FindResource<string>("DefaultFontFamily"),
                FontSize = FindResource<double>("SubheadFontSize"),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.Name));
            entryLayout.Children.Add(nameLabel);

            var trackerImage = new CachedImage
            {
                DownsampleToViewSize = true,
                ErrorPlaceholder = "noimageSmall.png",
                FadeAnimationForCachedImages = true,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                LoadingPlaceholder = "loadingSmall.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20
            };
            // The tracker image is shown only when the entry's ShowTrackerImage is true. Its
            // Source comes separately from TrackerImage.
            trackerImage.SetBinding(VisualElement.IsVisibleProperty, nameof(ChallengeLeaderboardEntryViewModel.ShowTrackerImage));
            trackerImage.SetBinding(CachedImage.SourceProperty, nameof(ChallengeLeaderboardEntryViewModel.TrackerImage));
            trackerImage.Transformations.Add(new CircleTransformation());
            entryLayout.Children.Add(trackerImage);

            Grid.SetRow(entryLayout, 0);
            Grid.SetColumn(entryLayout, 1);
            grid.Children.Add(entryLayout);

            var countLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = FindResource<string>("DefaultFontFamily"),
                FontSize = FindResource<double>("SubheadFontSize"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            countLabel.SetBinding(Label.TextProperty, nameof(ChallengeLeaderboardEntryViewModel.Count));
            Grid.SetRow(countLabel, 0);
            Grid.SetColumn(countLabel, 2);
            grid.Children.Add(countLabel);

            var scoreLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Score feeds FormattedText rather than Text. The label sets no font of its own, so
            // any styling comes from the formatted value.
            scoreLabel.SetBinding(Label.FormattedTextProperty, nameof(ChallengeLeaderboardEntryViewModel.Score));
            Grid.SetRow(scoreLabel, 0);
            Grid.SetColumn(scoreLabel, 3);
            grid.Children.Add(scoreLabel);

            var infoGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // The info cell appears per entry through ShowInfo. Tapping it sends the entry view
            // model to the page's ShowEntryDetailsCommand.
            infoGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ChallengeLeaderboardEntryViewModel.ShowInfo));
            var infoTap = new TapGestureRecognizer();
            infoTap.SetBinding(TapGestureRecognizer.CommandProperty, PageBinding("ShowEntryDetailsCommand"));
            infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            infoGrid.GestureRecognizers.Add(infoTap);

            // The BoxView and the "i" label are added with no row or column, so both fall in cell
            // 0,0 of infoGrid. The later child, the label, is drawn over the grey background.
            infoGrid.Children.Add(new BoxView
            {
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            });
            infoGrid.Children.Add(new Label
            {
                Padding = new Thickness(2, 0, 2, 0),
                FontFamily = FindResource<string>("BoldFontFamily"),
                FontSize = FindResource<double>("Title2FontSize"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "i",
                TextColor = Color.FromHex("#828282"),
                VerticalOptions = LayoutOptions.Center
            });
            Grid.SetRow(infoGrid, 0);
            Grid.SetColumn(infoGrid, 4);
            grid.Children.Add(infoGrid);

            var separator = new BoxView
            {
                BackgroundColor = Color.FromHex("#E0E0E0"),
                HeightRequest = 0.5,
                MinimumHeightRequest = 0.5
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 0);
            // A span of 5 stretches the separator under every column defined above.
            Grid.SetColumnSpan(separator, 5);
            grid.Children.Add(separator);

            var root = new StackLayout();
            root.Children.Add(grid);
            return root;
        }

        /// <summary>
        /// FindAncestorBindingContext walks up from the bound element to the first ancestor whose
        /// BindingContext is a ChallengeLeaderboardPageViewModel and resolves the path there. A row
        /// not yet attached to the page finds no source until it is parented. A null converter
        /// leaves values unconverted.
        /// </summary>
        private static Binding PageBinding(string path, IValueConverter converter = null)
        {
            return new Binding(path, converter: converter,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeLeaderboardPageViewModel)));
        }

        /// <summary>
        /// Runs while each row is built, starting from this leaderboard view rather than the row.
        /// Each VisualElement's Resources is checked up the Parent chain, and the first dictionary
        /// containing the key wins. Its value is cast straight to T, so a value of the wrong type
        /// throws InvalidCastException.
        /// </summary>
        private T FindResource<T>(string key)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources.TryGetValue(key, out var value))
                    return (T)value;
            }
            // Fallback to the application dictionary, whose indexer throws if the key is absent.
            // The (object) step in the cast below is needed because C# cannot convert a string
            // directly to an unconstrained T.
            var resource = Application.Current.Resources[key];
            // The font families are OnPlatform values in App.xaml; as a StaticResource they give the
            // platform's value.
            return resource is OnPlatform<string> platformValue ? (T)(object)(string)platformValue : (T)resource;
        }
    }
}
