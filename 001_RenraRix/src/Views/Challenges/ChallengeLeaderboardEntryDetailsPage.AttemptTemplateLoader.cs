/*
 * Builds, entirely in code, one card view for a bound item, showing its score, approval status,
 * date and photo or video evidence. LoadDataTemplate assembles a fresh tree on each call: a
 * Sharpnado Shadows wrapper around a two-row grid, with a score-and-date header in the top row and
 * several overlapping elements in the bottom row. Each element in the bottom row is shown or
 * hidden by its own boolean binding. Most bindings read the item's own BindingContext. The play
 * and delete commands, and the delete button's visibility, come from the nearest ancestor whose
 * BindingContext is a ChallengeLeaderboardEntryDetailsPageViewModel, found through
 * PageViewModelSource.
 */
using RenraRix.ViewModels.Challenges;
using Sharpnado.Shades;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenraRix.Views.Challenges
{
    public partial class ChallengeLeaderboardEntryDetailsPage : ContentPage, ICustomContentPage
    {
        private sealed partial class AttemptTemplateLoader
        {
            /// <summary>
            /// Creates every control anew on each call, so no view instance is shared between
            /// cards, and returns the outer Shadows view typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // A single black shade, blurred by 4 and shifted 2 units down, gives the card a
                // soft shadow that falls mostly below it.
                var shade = new Shade();
                shade.SetValue(Shade.BlurRadiusProperty, 4d);
                shade.SetValue(Shade.OpacityProperty, 0.25);
                shade.SetValue(Shade.OffsetProperty, new Point(0, 2));
                shade.SetValue(Shade.ColorProperty, Color.Black);

                // The vertical padding, 5 above and 10 below, leaves room around the card for the
                // downward-shifted, blurred shade.
                var shadows = new Shadows { Padding = new Thickness(0, 5, 0, 10) };
                // The Shades property is given a read-only list holding the one shade built above.
                shadows.SetValue(Shadows.ShadesProperty, new List<Shade> { shade }.AsReadOnly());

                // Row 0 sizes to the header and row 1 takes the remaining height. Photo, video,
                // delete button and the not-supported label all sit in row 1 and overlap; among
                // them, later-added children are drawn on top.
                var cardGrid = new Grid { BackgroundColor = Color.White, RowSpacing = 0 };
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var resultGrid = new Grid { Margin = new Thickness(10), ColumnSpacing = 0 };
                Grid.SetRow(resultGrid, 0);
                // When the item's ShowResult is false, the whole header collapses, score, status
                // and date included.
                resultGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowResult"));
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                resultGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Holds three status labels, each with its own visibility flag; how many show at
                // once depends only on the item's IsApproved, IsPendingApproval and IsRejected
                // values.
                var statusLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(statusLayout, 0);

                // The same colour is used for the approved label and for the score spans of the
                // pending and rejected labels, so the score looks alike in every state.
                var scoreColor = Color.FromHex("#3399FF");

                var approvedLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = scoreColor,
                    VerticalTextAlignment = TextAlignment.End
                };
                // Dynamic resources are looked up by key and follow later changes to the resource
                // dictionary, unlike values copied once.
                approvedLabel.SetDynamicResource(Label.FontFamilyProperty, "DefaultFontFamily");
                approvedLabel.SetDynamicResource(Label.FontSizeProperty, "Title2FontSize");
                approvedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsApproved", BindingMode.OneWay));
                var scoreSpan = new Span();
                scoreSpan.SetBinding(Span.TextProperty, new Binding("Score"));
                var unitSpan = new Span();
                unitSpan.SetBinding(Span.TextProperty, new Binding("UnitLabel"));
                // Joins score and unit with a literal space; for Score 12 and UnitLabel "reps" the
                // label reads "12 reps".
                approvedLabel.FormattedText = new FormattedString { Spans = { scoreSpan, new Span { Text = " " }, unitSpan } };
                statusLayout.Children.Add(approvedLabel);

                var pendingLabel = new Label { VerticalTextAlignment = TextAlignment.End };
                pendingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPendingApproval", BindingMode.OneWay));
                // The pending label shows the score without the unit, then a smaller note in its
                // own colour, for example "12 - pending approval".
                var pendingScoreSpan = CreateStatusSpan("Title2FontSize", scoreColor);
                pendingScoreSpan.SetBinding(Span.TextProperty, new Binding("Score"));
                var pendingNoteSpan = CreateStatusSpan("CalloutFontSize", Color.FromHex("#F19D0B"));
                pendingNoteSpan.Text = " - pending approval";
                pendingLabel.FormattedText = new FormattedString { Spans = { pendingScoreSpan, pendingNoteSpan } };
                statusLayout.Children.Add(pendingLabel);

                var rejectedLabel = new Label { VerticalTextAlignment = TextAlignment.End };
                rejectedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRejected", BindingMode.OneWay));
                var rejectedScoreSpan = CreateStatusSpan("Title2FontSize", scoreColor);
                rejectedScoreSpan.SetBinding(Span.TextProperty, new Binding("Score"));
                // Mirrors the pending label with a different note colour and text, for example "12
                // - rejected".
                var rejectedNoteSpan = CreateStatusSpan("CalloutFontSize", Color.FromHex("#FF5F58"));
                rejectedNoteSpan.Text = " - rejected";
                rejectedLabel.FormattedText = new FormattedString { Spans = { rejectedScoreSpan, rejectedNoteSpan } };
                statusLayout.Children.Add(rejectedLabel);

                resultGrid.Children.Add(statusLayout);

                var dateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = Color.FromHex("#767676"),
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(dateLabel, 1);
                dateLabel.SetDynamicResource(Label.FontFamilyProperty, "DefaultFontFamily");
                dateLabel.SetDynamicResource(Label.FontSizeProperty, "SubheadFontSize");
                // Puts the day first, then the month, each as two digits, then a four-digit year.
                // In a custom .NET date format the '/' is replaced by the current culture's date
                // separator, so the output may not use slashes.
                dateLabel.SetBinding(Label.TextProperty, new Binding("Date", stringFormat: "{0:dd/MM/yyyy}"));
                resultGrid.Children.Add(dateLabel);

                cardGrid.Children.Add(resultGrid);

                // A fixed 250-unit height keeps the card from collapsing while the image is still
                // loading.
                var photoGrid = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 5),
                    HeightRequest = 250,
                    MinimumHeightRequest = 250
                };
                Grid.SetRow(photoGrid, 1);
                photoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPhotoEvidence"));
                // Both placeholders are turned into ImageSources from names by FFImageLoading's
                // converter. LoadingPlaceholder shows while the source loads, and ErrorPlaceholder
                // shows if loading fails.
                var photoImage = new FFImageLoading.Forms.CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    ErrorPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("noimage"),
                    HorizontalOptions = LayoutOptions.Fill,
                    LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("loading"),
                    VerticalOptions = LayoutOptions.Fill
                };
                // The bound URL becomes the image source, loaded and cached by CachedImage.
                photoImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("PhotoEvidenceUrl"));
                photoGrid.Children.Add(photoImage);
                cardGrid.Children.Add(photoGrid);

                var videoGrid = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 5),
                    HeightRequest = 250,
                    MinimumHeightRequest = 250
                };
                // Shares row 1 with the photo grid. If both HasPhotoEvidence and HasVideoEvidence
                // are true, the two overlap and the video grid is drawn on top.
                Grid.SetRow(videoGrid, 1);
                videoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasVideoEvidence"));

                var videoLayout = new AbsoluteLayout { HeightRequest = 250, MinimumHeightRequest = 250 };
                var videoTap = new TapGestureRecognizer();
                // The command comes from the page view model, not the item. Binding "." passes the
                // item itself as the parameter, so the handler knows which card was tapped.
                videoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("VideoPlayCommand", source: PageViewModelSource()));
                videoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                videoLayout.GestureRecognizers.Add(videoTap);

                var videoBackground = new StackLayout { HeightRequest = 250, MinimumHeightRequest = 250 };
                // Proportional bounds of (0, 0, 1, 1) with all flags set make the child fill the
                // whole AbsoluteLayout.
                AbsoluteLayout.SetLayoutBounds(videoBackground, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(videoBackground, AbsoluteLayoutFlags.All);
                videoLayout.Children.Add(videoBackground);

                var playIcon = new MyImage
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The play icon also fills the layout; its centring options place the image in the
                // middle of that area.
                AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.All);
                playIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("playicon"));
                playIcon.SetValue(MyImage.TintColorProperty, Color.Black);
                videoLayout.Children.Add(playIcon);

                var videoContent = new ContentView
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = videoLayout
                };
                videoGrid.Children.Add(videoContent);
                cardGrid.Children.Add(videoGrid);

                // A 40 by 40 frame with corner radius 20 is drawn as a circle in the top-right of
                // row 1. Because it is added after the photo and video grids, it is drawn above
                // them.
                var deleteFrame = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    CornerRadius = 20f,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.Red
                };
                Grid.SetRow(deleteFrame, 1);
                // Visibility comes from the page view model's CanDeleteEntries, not from the item.
                // The button therefore shows on every card or on none.
                deleteFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanDeleteEntries", source: PageViewModelSource()));
                var deleteTap = new TapGestureRecognizer();
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteCommand", source: PageViewModelSource()));
                // As with the play tap, the item itself is passed to DeleteCommand as its
                // parameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteFrame.GestureRecognizers.Add(deleteTap);

                // A 20-unit icon plus a 5-unit margin on each side takes 30 units, which fits
                // inside the 40-unit frame.
                var deleteIcon = new CircleImage
                {
                    Margin = new Thickness(5),
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                deleteIcon.SetValue(Image.SourceProperty, ImageSource.FromFile("deleteAccount"));
                deleteIcon.SetValue(MyImage.TintColorProperty, Color.White);
                deleteFrame.Content = deleteIcon;
                cardGrid.Children.Add(deleteFrame);

                var videoNotSupportedLabel = new Label
                {
                    Padding = new Thickness(0, 0, 0, 5),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Video not supported",
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Also placed in row 1, and added last, so when VideoNotSupported is true it is
                // drawn above every other element in that row.
                Grid.SetRow(videoNotSupportedLabel, 1);
                videoNotSupportedLabel.SetDynamicResource(Label.FontFamilyProperty, "DefaultFontFamily");
                videoNotSupportedLabel.SetDynamicResource(Label.FontSizeProperty, "SubheadFontSize");
                videoNotSupportedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("VideoNotSupported"));
                cardGrid.Children.Add(videoNotSupportedLabel);

                var outerGrid = new Grid();
                outerGrid.Children.Add(cardGrid);
                shadows.Content = outerGrid;
                return shadows;
            }

            /// <summary>
            /// Returns a bold span with the default font family and the given colour, its size
            /// taken from the given resource key. Callers then set either fixed text or a binding.
            /// </summary>
            private static Span CreateStatusSpan(string fontSizeKey, Color textColor)
            {
                var span = new Span { FontAttributes = FontAttributes.Bold, TextColor = textColor };
                span.SetDynamicResource(Span.FontFamilyProperty, "DefaultFontFamily");
                span.SetDynamicResource(Span.FontSizeProperty, fontSizeKey);
                return span;
            }

            /// <summary>
            /// Each call returns a new source that walks up the visual tree to the first ancestor
            /// whose BindingContext is of this view-model type. Until the card is placed under such
            /// an ancestor, bindings using it have no source.
            /// </summary>
            private static RelativeBindingSource PageViewModelSource()
            {
                return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChallengeLeaderboardEntryDetailsPageViewModel));
            }
        }
    }
}
