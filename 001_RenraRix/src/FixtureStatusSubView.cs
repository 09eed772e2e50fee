/*
 * Builds a self-contained view that shows one fixture's current match-up and date next to the
 * date, time and status of its change request. The constructor builds every control first and
 * then, inside one try block, fills them from the given FixtureListItem and nests them into a
 * scrolling, framed layout. The content is set once at construction and is never refreshed
 * afterwards. The close image and any exception during construction both go through
 * CloseTGR_Tapped, which asks the current CustomContentPage to close its popup. The Raise New
 * Request button appears only for accepted or rejected requests, and clicking it raises
 * RaiseNewRequest.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using FFImageLoading.Forms;

namespace RenraRix
{
    /// <summary>
    /// Every control is created and filled in the constructor, so a different fixture needs a new
    /// instance rather than a change to this one.
    /// </summary>
    public class FixtureStatusSubView : ContentView
    {

        #region "Variables"

        LoadingView ProgressLoadingView;
        /// <summary>
        /// Holds the fixture passed to the constructor. It is assigned before the try block that
        /// fills the controls, although that block reads the constructor parameter, which has the
        /// same name.
        /// </summary>
        FixtureListItem item { get; set; }

        #endregion

        #region "Controls"
        /// <summary>
        /// Three of these labels start with fixed text that gets extended: lblAwayTeamName starts
        /// as "vs. " plus the opponent, lblRequestedTeamName as "New date/time requested by " plus
        /// the team name, and lblRequestedTeamMessageName starts empty and only gets a grid row if
        /// a message fills it.
        /// </summary>
        MyLabel lblHeader, lblCurrentFixtureHeader, lblUpdateFixtureHeader, lblAwayTeamName, lblRequestedTeamName, lblRequestedTeamMessageName, lblStatusLable;
        StackLayout slHeaderLabel, headerSL;
        MyImage closeImage;
        Grid gridButton;
        Button btnRaiseNewRequest;
        /// <summary>
        /// Circle images for the two sides of the match-up. Their Source is set only when the
        /// fixture carries a non-empty image URL, so otherwise they show just the styled circle.
        /// </summary>
        CircleImage HomeTeamImage, AwayTeamImage;
        StackLayout HomeTeamImgStack, AwayTeamImgStack;
        /// <summary>
        /// Fixed-width (55) absolute layouts that each wrap a 50-wide circle image. The home one
        /// also places a small badge at its bottom-right corner.
        /// </summary>
        AbsoluteLayout homeTeamPeakLayout;
        AbsoluteLayout awayTeamPeakLayout;
        MyLabel dateLabel, lblVS;

        /// <summary>
        /// Three columns (star, auto, star) hold the left side, "VS" and the right side in row 0.
        /// Row 1 holds dateLabel spanning all three columns.
        /// </summary>
        Grid participantsStack;

        /// <summary>
        /// Seven columns: a 20 margin, a header column (1 star), three zero-width columns, a value
        /// column (2 star) and a 10 margin. Headers go in column 1 and framed values in column 5,
        /// and a span of 5 from column 1 covers everything between them. The four auto rows fit the
        /// most rows the constructor ever adds: date, time, optional message and status.
        /// </summary>
        Grid gridFixtureLocationDetail;
        MyLabel lblFixtureDateHeader, lblFixtureTimeHeader, lblFixtureLocationHeader, lblFixtureDate, lblFixtureTime, lblFixtureLocation;
        CustomFrameBorder frmFixtureDate, frmFixtureTime, frmFixtureLocation;
        MyEditor Message_Entry;



        TapGestureRecognizer closeTGR;

        #endregion

        /// <summary>
        /// Raised with the value true when the Raise New Request button is clicked. The view only
        /// reports the click, and the subscriber decides what happens next.
        /// </summary>
        public event EventHandler<bool> RaiseNewRequest;

        /// <summary>
        /// Control creation comes first and cannot depend on the data. Everything that reads item
        /// sits in the try block, so a failure there closes the popup instead of showing a
        /// half-built view.
        /// </summary>
        public FixtureStatusSubView(FixtureListItem item)
        {
            ProgressLoadingView = new LoadingView("Loading");

            lblHeader = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Fixture Change Request",
                FontSize = CustomFonts.H1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
            };

            // Set after the initializer; a locally set TextColor takes precedence over any colour
            // the applied style provides.
            lblHeader.TextColor = CustomColors.IXVODEXDarkGrayV3;

            lblCurrentFixtureHeader = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Current fixture detail",
                FontSize = CustomFonts.H1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(20, 10, 20, 10)
            };

            lblCurrentFixtureHeader.TextColor = CustomColors.IXVODEXDarkGrayV3;

            lblUpdateFixtureHeader = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Requested fixture detail",
                FontSize = CustomFonts.H1,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(20, 10, 20, 0)
            };

            lblUpdateFixtureHeader.TextColor = CustomColors.IXVODEXDarkGrayV3;


            // The opponent's name is appended at construction, depending on which participant is
            // marked as home. If no home id is known, the text stays "vs. ".
            lblAwayTeamName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "vs. ",
                TextColor = CustomColors.IXVODEXDarkGrayV3,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = CustomFonts.H7,
            };

            // The requesting team's name is appended only when the change request has a non-empty
            // team name.
            lblRequestedTeamName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "New date/time requested by ",
                TextColor = CustomColors.IXVODEXDarkGrayV3,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = CustomFonts.H7,
                Margin = new Thickness(20, 0, 0, 10),
            };

            // Starts with no text. Its text after construction decides whether it gets a row in
            // gridFixtureLocationDetail.
            lblRequestedTeamMessageName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                TextColor = CustomColors.IXVODEXDarkGrayV3,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = CustomFonts.H7,

            };

            // Gets its text only for the awaiting, accepted and rejected fixture states. It is
            // added to the grid in every case, so for other states the row is empty.
            lblStatusLable = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H1,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            lblStatusLable.TextColor = CustomColors.IXVODEXDarkRed;

            // Stacks the main header above the "vs." opponent line. It sits to the left of the
            // close image inside headerSL.
            slHeaderLabel = new StackLayout()
            {
                Padding = 5,
                Spacing = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };


            headerSL = new StackLayout()
            {
                Padding = new Thickness(10, 10, 10, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // Cancel Button Tap
            closeTGR = new TapGestureRecognizer();
            // Tapping the close image runs the same close path that the constructor uses on
            // failure.
            closeTGR.Tapped += CloseTGR_Tapped;

            closeImage = new MyImage
            {

                Source = "blackcancel.png",
                TintColor = CustomColors.GrayLabelColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 25,
                MinimumHeightRequest = 25,
                Margin = 5
            };
            // The image itself takes the tap, so the hit area is the 25-high image plus its
            // margin.
            closeImage.GestureRecognizers.Add(closeTGR);

            // Raise New Request Button
            btnRaiseNewRequest = new Button
            {
                Text = "Raise New Request",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXDarkBlueV2,
                BorderColor = CustomColors.IXVODEXDarkBlueV2,
                HeightRequest = CustomStyles.SaveButtonHeight + 10,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(10, 0, 0, 10),
                FontFamily = "Nunito-SemiBold",
                CornerRadius = 10,
            };

            // Hidden by default. The FixtureState switch shows it only after a change request has
            // been accepted or rejected.
            gridButton = new Grid()
            {
                Padding = new Thickness(10, 0, 10, 0),
                ColumnSpacing = 10,
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                IsVisible = false,
            };
            gridButton.Children.Add(btnRaiseNewRequest, 0, 0);

            // Left-hand circle image, 50×50. It shows the home or away image depending on which
            // participant is home.
            HomeTeamImage = new CircleImage
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                Aspect = Aspect.AspectFit,
            };

            // Wraps the circle so that the absolute layout can stretch the stack over its whole
            // area while the image stays centred.
            HomeTeamImgStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0,
            };

            AwayTeamImage = new CircleImage
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                BackgroundColor = Color.Transparent,
                Margin = 0,
                Aspect = Aspect.AspectFit,
            };

            AwayTeamImgStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0,
            };

            // The 55 width leaves a little room beyond the 50-wide image for the badge anchored at
            // the bottom-right corner.
            homeTeamPeakLayout = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55,
            };

            awayTeamPeakLayout = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55,
            };

            // Shows the played-on date and, on a second line, the kick-off time. Both parts are
            // optional.
            dateLabel = new MyLabel
            {
                Style = CustomStyles.FixtureBoldLabelStyle,
                TextColor = Color.Black,
            };

            lblVS = new MyLabel
            {
                Text = "VS",
                Style = CustomStyles.FixtureBoldLabelStyle,
                TextColor = Color.Black,
            };

            // The star columns share the leftover width equally, so the auto-sized "VS" label
            // stays centred between the two sides.
            participantsStack = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                Margin = new Thickness(20, 0, 20, 0)
            };



            // Fixture location detail
            gridFixtureLocationDetail = new Grid()
            {
                Padding = 0,
                RowSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                VerticalOptions = LayoutOptions.Start
            };


            // Header labels for the requested-value rows. The location header is created alongside
            // the other two but is never given a row below.
            lblFixtureDateHeader = new MyLabel { Text = "Requested Date", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
            lblFixtureTimeHeader = new MyLabel { Text = "Requested Time", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };
            lblFixtureLocationHeader = new MyLabel { Text = "Match Location", Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle };

            // The small left margin keeps the value text off the rounded edge of the frame around
            // it.
            lblFixtureDate = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
            lblFixtureTime = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };
            lblFixtureLocation = new MyLabel { Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle, Margin = new Thickness(5, 0, 0, 0) };


            // Each frame wraps one value label with a 12 radius and clipping, so the label is
            // drawn inside a rounded grey pill.
            frmFixtureDate = new CustomFrameBorder()
            {
                BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = CustomColors.IXVODEXLightGrayV3,
                Margin = 0,
                IsClippedToBounds = true
            };

            frmFixtureDate.Content = lblFixtureDate;

            frmFixtureTime = new CustomFrameBorder()
            {
                BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = CustomColors.IXVODEXLightGrayV3,
                Margin = 0,
                IsClippedToBounds = true
            };

            frmFixtureTime.Content = lblFixtureTime;


            frmFixtureLocation = new CustomFrameBorder()
            {
                BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = CustomColors.IXVODEXLightGrayV3,
                Margin = 0,
                IsClippedToBounds = true
            };

            frmFixtureLocation.Content = lblFixtureLocation;

            Message_Entry = new MyEditor
            {
                Style = CustomStyles.MyEditorStyle,
                Placeholder = CustomStrings.ManageFixtureMessage_Notes_Label,
                Text = CustomStrings.ManageFixtureMessage_Notes_Label
            };

            // Stored on the instance before the data-dependent work starts.
            this.item = item;
            try
            {
                // Wired inside the try block, so the button stays unwired if construction fails
                // before this line.
                btnRaiseNewRequest.Clicked += BtnRaiseNewRequest_Clicked;

                // Picks the opponent for the header line. If participant one is home, participant
                // two is appended, and the reverse applies otherwise. Example: home id equal to
                // ParticipantOneId gives "vs. " plus ParticipantTwo, and an empty home id leaves
                // "vs. " alone.
                if(item.ParticipantOneId == item.HomeParticipantId && item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    lblAwayTeamName.Text += item.ParticipantTwo;
                }
                else if (item.HomeParticipantId.IsNotNullOrEmpty())
                {
                    lblAwayTeamName.Text += item.ParticipantOne;
                }
                // Left column of the match-up: row 0 holds the image with its badge, and row 1
                // holds the name.
                Grid homePartcipantImgGrid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    RowSpacing = 0,
                    Padding = 0,
                    ColumnSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // Small tinted icon that marks the left-hand side as home. The tint comes from the
                // app theme colour setting, with CustomBlueHex as fallback. It starts hidden and
                // is shown only when a home participant id exists.
                MyImage AwayViewImagePlaceHolder = new MyImage
                {
                    TintColor = CustomColors.GetColorFromString(RenraRix.Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    Source = CustomImages.RoundHomeImageSource,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    IsVisible = false
                };
                // A single-cell grid with a 3 top padding that separates the name from the image
                // above it.
                Grid innerHomeTeamGridLayoutLabel = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    Padding = new Thickness(0, 3, 0, 0),
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // Gets participant one's or participant two's name, depending on which one is
                // home.
                MyLabel HomeTeamlbl = new MyLabel
                {
                    Style = CustomStyles.FixtureBoldLabelStyle,
                    TextColor = Color.Black,
                };

                StackLayout HomeTeamNamestack = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        HomeTeamlbl
                    },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                innerHomeTeamGridLayoutLabel.Children.Add(HomeTeamNamestack, 0, 0);

                // Right column of the match-up, with the same two-row shape as the left: the away
                // image layout in row 0 and the away name in row 1.
                Grid homeTeamLabelGrid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                Grid innerAwayTeamGridLayoutLabel = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    Padding = new Thickness(0, 3, 0, 0),
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // The right-hand name uses a different style from the left-hand one.
                MyLabel AwayTeamlbl = new MyLabel
                {
                    Style = CustomStyles.FixtureAwayTeamLabelStyle,
                    TextColor = Color.Black,
                };

                StackLayout AwayTeamNamestack = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                       AwayTeamlbl
                    },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                innerAwayTeamGridLayoutLabel.Children.Add(AwayTeamNamestack, 0, 0);

                // Each circle goes into its stack before the stacks are placed in the absolute
                // layouts.
                HomeTeamImgStack.Children.Add(HomeTeamImage);
                AwayTeamImgStack.Children.Add(AwayTeamImage);

                // With AbsoluteLayoutFlags.All, the bounds (0,0,1,1) make the image stack fill the
                // whole 55-wide layout.
                AbsoluteLayout.SetLayoutFlags(HomeTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(HomeTeamImgStack, new Rectangle(0, 0, 1, 1));
                // With only the position proportional, (1,1) anchors the badge's bottom-right
                // corner to the layout's bottom-right, and AutoSize keeps its 20×20 request.
                AbsoluteLayout.SetLayoutFlags(AwayViewImagePlaceHolder, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(AwayViewImagePlaceHolder, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                // Children added later draw on top, so the badge is added after the image stack to
                // overlay it.
                homeTeamPeakLayout.Children.Add(HomeTeamImgStack);
                homeTeamPeakLayout.Children.Add(AwayViewImagePlaceHolder);

                homePartcipantImgGrid.Children.Add(homeTeamPeakLayout, 0, 0);
                homePartcipantImgGrid.Children.Add(innerHomeTeamGridLayoutLabel, 0, 1);

                // The right side gets the same full-fill placement, but it has no badge.
                AbsoluteLayout.SetLayoutFlags(AwayTeamImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(AwayTeamImgStack, new Rectangle(0, 0, 1, 1));
                awayTeamPeakLayout.Children.Add(AwayTeamImgStack);

                homeTeamLabelGrid.Children.Add(awayTeamPeakLayout, 0, 0);
                homeTeamLabelGrid.Children.Add(innerAwayTeamGridLayoutLabel, 0, 1);

                // Fixed 50 height container for the date label.
                StackLayout dateContentStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0,
                    Spacing = 0,
                    HeightRequest = 50,
                    MinimumHeightRequest = 50
                };

                dateContentStack.Children.Add(dateLabel);

                // Decides which participant appears on the left. If participant one is home, or no
                // home is known, names and images go in their natural order. If participant two is
                // home, names swap and the images are assigned crosswise, so item.AwayTeamImage
                // fills the left circle. If neither id matches, both names stay blank. A malformed
                // URL makes new Uri throw, which the outer catch turns into a close.
                if(item.ParticipantOneId == item.HomeParticipantId || item.HomeParticipantId.IsNullOrEmpty())
                {
                    HomeTeamlbl.Text = item.ParticipantOne;
                    AwayTeamlbl.Text = item.ParticipantTwo;

                    if(item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                    {
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                    }
                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                    {
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                    }
                }
                else if(item.ParticipantTwoId == item.HomeParticipantId)
                {
                    HomeTeamlbl.Text = item.ParticipantTwo;
                    AwayTeamlbl.Text = item.ParticipantOne;

                    if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                    {
                        AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                    }
                    if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                    {
                        HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                    }
                }

                // Shows the home badge only when the fixture names a home participant, the same
                // condition the header line uses.
                AwayViewImagePlaceHolder.IsVisible = item.HomeParticipantId.IsNotNullOrEmpty();
                // Builds the first line from the weekday name, the ConvertDateFormat result and
                // "MMMM yyyy". Without PlayedOn the label text stays unset.
                if (item.PlayedOn.HasValue)
                {
                    dateLabel.Text = $"{item.PlayedOn.Value.ToString("dddd")} {item.PlayedOn.Value.ConvertDateFormat(true)} {item.PlayedOn.Value.ToString("MMMM yyyy")}";
                }
               
                // The time conversion has its own empty catch, so a bad time string leaves the
                // date line as it is instead of closing the popup.
                try
                {
                    // "00:00" counts as no time. An empty or null Time is also skipped, because
                    // the inequality check passes for null and the IsNullOrEmpty check then stops
                    // it.
                    if (item.Time != "00:00" && !string.IsNullOrEmpty(item.Time))
                    {
                        // Seconds are appended before conversion, for example "19:30" becomes
                        // "19:30:00". If no date was set, the result starts with the newline and
                        // the time alone shows on the second line.
                        dateLabel.Text = dateLabel.Text + "\n" + $"{(item.Time + ":00").ConvertTimeFormat()}";
                    }
                }
                catch
                {
                }

                // All requested-change fields come from ChangeRequest. Without one, the requested
                // date, time and message stay blank and the header shows only its fixed text.
                if (item.ChangeRequest.IsNotNull())
                {
                    if (item.ChangeRequest.RequestedByTeam.Name.IsNotNullOrEmpty())
                    {
                        lblRequestedTeamName.Text += item.ChangeRequest.RequestedByTeam.Name;
                    }
                    if (item.ChangeRequest.Message.IsNotNullOrEmpty())
                    {
                        lblRequestedTeamMessageName.Text += item.ChangeRequest.Message;
                    }
                    if (item.ChangeRequest.ProposedDateForMobile.IsNotNullOrEmpty())
                    {
                        // Keeps the text before the first space and drops whatever follows it. A
                        // value with no space is kept whole.
                        lblFixtureDate.Text = item.ChangeRequest.ProposedDateForMobile.Split(' ')[0];
                    }
                    if (item.ChangeRequest.ProposedTime.IsNotNullOrEmpty())
                    {
                        // Keeps the first five characters, for example "14:30:00" becomes "14:30".
                        // A shorter string makes Substring throw, and the outer catch then closes
                        // the popup.
                        lblFixtureTime.Text = item.ChangeRequest.ProposedTime.Substring(0, 5);
                    }
                }

                // Sets the status line and the button's visibility. Accepted and rejected states
                // name the responding user and offer a new request, awaiting approval keeps the
                // button hidden, and any other state leaves both as built.
                switch (item.FixtureState)
                {
                    case RenraRix.Common.FixtureState.AwaitingApproval:
                        lblStatusLable.Text = "Awaiting response";
                        gridButton.IsVisible = false;
                        break;
                    case RenraRix.Common.FixtureState.ChangeRequestAccepted:
                        lblStatusLable.Text = $"Accepted by {item.ChangeRequest.RespondedByUser.Name}";
                        gridButton.IsVisible = true;
                        break;
                    case RenraRix.Common.FixtureState.ChangeRequestRejected:
                        lblStatusLable.Text = $"Rejected by {item.ChangeRequest.RespondedByUser.Name}";
                        gridButton.IsVisible = true;
                        break;
                    default:
                        break;
                }

                // Row 0 holds left side, "VS" and right side. Row 1 holds the date under all three
                // columns.
                participantsStack.Children.Add(homePartcipantImgGrid, 0, 0);
                participantsStack.Children.Add(lblVS, 1, 0);
                participantsStack.Children.Add(homeTeamLabelGrid, 2, 0);
                participantsStack.Children.Add(dateLabel, 0, 1);
                Grid.SetColumnSpan(dateLabel, 3);

                // Post-increment moves to the next row after each placement. Date goes in row 0
                // and time in row 1, then the status lands in row 2 without a message or in row 3
                // with one.
                int row = 0;
                gridFixtureLocationDetail.Children.Add(lblFixtureDateHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureDate, 5, row++);

                gridFixtureLocationDetail.Children.Add(lblFixtureTimeHeader, 1, row);
                gridFixtureLocationDetail.Children.Add(frmFixtureTime, 5, row++);

                // Checked after the change-request block, so only a non-empty message gets its own
                // row.
                if (lblRequestedTeamMessageName.Text.IsNotNullOrEmpty())
                {
                    gridFixtureLocationDetail.Children.Add(lblRequestedTeamMessageName, 1, row++);
                    // Spanning columns 1 to 5 lets the message run across the header and value
                    // columns, up to the 10-wide right margin.
                    Grid.SetColumnSpan(lblRequestedTeamMessageName, 5);
                }

                gridFixtureLocationDetail.Children.Add(lblStatusLable, 1, row++);
                // Same span as the message, and the label centres its text across that width.
                Grid.SetColumnSpan(lblStatusLable, 5);

                // The header stack gets the FillAndExpand text block first and the close image
                // second, which pushes the close image to the right edge.
                headerSL.Children.Add(slHeaderLabel);
                headerSL.Children.Add(closeImage);

                slHeaderLabel.Children.Add(lblHeader);
                slHeaderLabel.Children.Add(lblAwayTeamName);

                // Fixes the top-to-bottom order: header, separator, current fixture section,
                // requested fixture section, separator and, when visible, the button.
                var contentStack = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    Children = {
                        headerSL,
                        new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 0.5),
                        lblCurrentFixtureHeader,
                        participantsStack,
                        lblUpdateFixtureHeader,
                        lblRequestedTeamName,
                        gridFixtureLocationDetail,
                        new ColoredSeparatorView(CustomColors.IXVODEXLightGray, 0.5)
                        {
                            Padding = new Thickness(20,0,20,0)
                        },
                        gridButton,
                    },
                    BackgroundColor = Color.White
                };

                // Scrolling keeps a long message or a small screen from cutting off the button at
                // the bottom.
                var scrollview = new ScrollView { Content = contentStack, VerticalOptions = LayoutOptions.FillAndExpand };

                // The outer padding insets a rounded, bordered frame that holds the scroll view.
                Content = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 20, 10, 20),
                    Content = new CustomFrame 
                    { 
                        Content = scrollview,

                        OutlineColor = Color.White,
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 1,
                        BorderColor = CustomColors.IXVODEXDarkGrayV2,
                        CornerRadius = 10,
                        Radius = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HasShadow = false,
                        Padding = 0,
                    }
                };
            }
            catch (Exception)
            {
                // Any exception while filling or assembling the view closes the popup through the
                // same path as the close image.
                CloseTGR_Tapped(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Finds the page that owns the popup. If the main page is exactly a NavigationPage, its
        /// CurrentPage is used; otherwise the main page itself is used. Either one must be a
        /// CustomContentPage. The type check is exact, so a NavigationPage subclass takes the
        /// second branch. A failed cast or a null is swallowed, and then nothing closes.
        /// </summary>
        private void CloseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards the click to RaiseNewRequest subscribers, always with true. Exceptions they
        /// throw are swallowed here.
        /// </summary>
        private void BtnRaiseNewRequest_Clicked(object sender, EventArgs e)
        {
            try
            {
                // With no subscribers the event is null, so the check skips the call and the click
                // does nothing.
                if (RaiseNewRequest.IsNotNull())
                {
                    RaiseNewRequest.Invoke(this, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
