/*
 * Builds one row of the participant list in code. The row is a two-row grid: the first row holds
 * the position, the avatar and username, the date, the score, a Remove link and an info button,
 * and the second row is a thin separator. Fonts and sizes are looked up by key, first through
 * parentValues and then in the application resources. Both tap commands bind to the BindingContext
 * of the element named "ParticipantsList", which is found through the same ancestors. parentValues
 * must be set before LoadDataTemplate runs, because both lookups loop over it and would throw on
 * null.
 */
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using RenraRix.Api.Models.Challenges;
using RenraRix.Controls;
using RenraRix.ViewModels.Challenges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeManageTeamView : ContentPage, ICustomContentPage
    {
        #region Nested Classes

        private sealed partial class ParticipantRowTemplate
        {
            /// <summary>
            /// The template's ancestors, nearest first (the view that uses it); resources and named
            /// elements are looked up through them.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a new control tree, so no two rows share controls. Every binding
            /// here resolves against the item that the list sets as the row's binding context. The
            /// outer StackLayout is returned as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var rootStack = new StackLayout
                {
                    Spacing = 0d
                };

                var rowGrid = new Grid
                {
                    ColumnSpacing = 0d,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowSpacing = 0d
                };
                // The columns use absolute widths (50+200+100+100+100+50 = 600), so Fill widens
                // the grid but not the cells. In order, the columns hold position, participant,
                // date, score, Remove and details.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                // Row 0 holds the 70-unit-high content. Row 1 is 0.5 high, matching the separator
                // placed in it below.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

                var positionLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    FontSize = (double)FindResource("Title3FontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 50d
                };
                // Position is read from the row's item, not from the page.
                positionLabel.SetBinding(Label.TextProperty, "Position");
                Grid.SetRow(positionLabel, 0);
                Grid.SetColumn(positionLabel, 0);
                rowGrid.Children.Add(positionLabel);

                var participantStack = new StackLayout
                {
                    Padding = new Thickness(0d, 0d, 0d, 0d),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d
                };
                Grid.SetRow(participantStack, 0);
                Grid.SetColumn(participantStack, 1);

                // The same person.png is shown while loading and on failure, so a missing avatar
                // looks like the default one. DownsampleToViewSize decodes the image at about
                // 45x45 instead of full size.
                var avatarImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("person.png"),
                    FadeAnimationForCachedImages = true,
                    HeightRequest = 45d,
                    LoadingPlaceholder = ImageSource.FromFile("person.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 45d
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, "AvatarUrl");
                // Crops the bound avatar to a circle after loading.
                avatarImage.Transformations.Add(new CircleTransformation());
                participantStack.Children.Add(avatarImage);

                var usernameLabel = new Label
                {
                    FontFamily = (string)FindResource("DefaultFontFamily"),
                    FontSize = (double)FindResource("SubheadFontSize"),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                usernameLabel.SetBinding(Label.TextProperty, "Username");
                participantStack.Children.Add(usernameLabel);

                // This is a 20x20 circular icon beside the username. Unlike the avatar, it has
                // separate loading and error placeholders.
                var smallImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    ErrorPlaceholder = ImageSource.FromFile("noimageSmall.png"),
                    FadeAnimationForCachedImages = true,
                    HeightRequest = 20d,
                    HorizontalOptions = LayoutOptions.Center,
                    LoadingPlaceholder = ImageSource.FromFile("loadingSmall.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 20d
                };
                smallImage.Transformations.Add(new CircleTransformation());
                participantStack.Children.Add(smallImage);
                // The stack is added once its children are in place; its cell (row 0, column 1)
                // was set when it was created.
                rowGrid.Children.Add(participantStack);

                var dateLabel = new Label
                {
                    FontFamily = (string)FindResource("DefaultFontFamily"),
                    FontSize = (double)FindResource("SubheadFontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                dateLabel.SetBinding(Label.TextProperty, "Date");
                Grid.SetRow(dateLabel, 0);
                Grid.SetColumn(dateLabel, 2);
                rowGrid.Children.Add(dateLabel);

                var scoreLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // This binds FormattedText rather than Text, so the Score value supplies its own
                // spans and styling. That is why no font is set on this label.
                scoreLabel.SetBinding(Label.FormattedTextProperty, "Score");
                Grid.SetRow(scoreLabel, 0);
                Grid.SetColumn(scoreLabel, 3);
                rowGrid.Children.Add(scoreLabel);

                var removeLabel = new Label
                {
                    FontFamily = (string)FindResource("DefaultFontFamily"),
                    FontSize = (double)FindResource("SubheadFontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Remove",
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.Center
                };
                // Visibility comes from each item, so the link appears only on rows whose
                // isRemoveVisible is true. The path is used exactly as written, since binding
                // paths are matched by name.
                removeLabel.SetBinding(VisualElement.IsVisibleProperty, "isRemoveVisible");
                Grid.SetRow(removeLabel, 0);
                Grid.SetColumn(removeLabel, 4);
                var removeGesture = new TapGestureRecognizer();
                removeGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveParticipateCommand", source: FindByName("ParticipantsList")));
                removeGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                removeLabel.GestureRecognizers.Add(removeGesture);
                rowGrid.Children.Add(removeLabel);

                // The background BoxView and the "i" label are layered in the same cell of this
                // grid. Putting the gesture on the grid makes the whole 50x70 cell tappable, not
                // only the glyph.
                var detailsGrid = new Grid
                {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    ColumnSpacing = 0d,
                    RowSpacing = 0d
                };
                Grid.SetRow(detailsGrid, 0);
                Grid.SetColumn(detailsGrid, 5);
                var detailsGesture = new TapGestureRecognizer();
                // ShowEntryDetailsCommand is resolved the same way as the Remove command, through
                // the list's view model. The row's item is passed as the parameter.
                detailsGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowEntryDetailsCommand", source: FindByName("ParticipantsList")));
                detailsGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                detailsGrid.GestureRecognizers.Add(detailsGesture);

                var detailsBackground = new BoxView
                {
                    BackgroundColor = Color.FromHex("#FAFAFA"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                detailsGrid.Children.Add(detailsBackground);

                var infoLabel = new Label
                {
                    Padding = new Thickness(2d, 0d, 2d, 0d),
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    FontSize = (double)FindResource("Title2FontSize"),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "i",
                    TextColor = Color.FromHex("#828282"),
                    VerticalOptions = LayoutOptions.Center
                };
                detailsGrid.Children.Add(infoLabel);
                rowGrid.Children.Add(detailsGrid);

                // The separator spans all six columns of row 1, drawing a 0.5-high line under the
                // full 600-unit row.
                var separator = new BoxView
                {
                    BackgroundColor = Color.FromHex("#E0E0E0"),
                    HeightRequest = 0.5,
                    MinimumHeightRequest = 0.5
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 6);
                rowGrid.Children.Add(separator);

                // The grid is returned inside rootStack, which has zero spacing, so the row adds
                // no gap of its own.
                rootStack.Children.Add(rowGrid);
                return rootStack;
            }

            /// <summary>
            /// Walks parentValues nearest first and skips entries that are not a VisualElement or
            /// have no Resources. The first dictionary containing the key wins. For example, if
            /// both the page and App define "SubheadFontSize", the page's value is used.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                // This is reached only when no ancestor holds the key, so the application
                // dictionary is the last place searched.
                var resource = Application.Current.Resources[key];
                // The font families are OnPlatform values in App.xaml; as a StaticResource they give the
                // platform's value.
                return resource is OnPlatform<string> platformValue ? (string)platformValue : resource;
            }

            /// <summary>
            /// Returns the first non-null match found by asking each Element ancestor, nearest
            /// first, and returns null when none of them knows the name.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        // Element.FindByName searches the namescope that this element belongs to,
                        // which is why named elements on the page are visible from here.
                        var found = element.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }

                return null;
            }
        }

        #endregion
    }
}
