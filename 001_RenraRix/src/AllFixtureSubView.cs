/*
 * Builds one fixture card from a FixtureListItem: the constructor reads the item once and creates
 * every label, image, frame and button. It decides which participant goes in which column, fills
 * in scores, result text and winner trophies, and adds availability and team-selection controls
 * when the item carries teamsheet data. After that, the only part that changes is the availability
 * area: a tap on a status pill goes through TgrChangeCurrentStatus_Tapped to ChangeMemberStatus,
 * which posts the change and, when the reply is "Success", rewrites item.TeamsheetStatus and
 * rebuilds gridUserStatus. Taps on images, names and buttons push other pages, and each handler
 * reads a ClassId value set in the constructor, so those assignments and the handlers must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using ScrollView = Xamarin.Forms.ScrollView;

namespace RenraRix
{
    /// <summary>
    /// A ContentView whose whole visual tree is built in the constructor. No method rebuilds it
    /// later except the availability pills, so the constructor arguments fix the layout for the
    /// life of the card.
    /// </summary>
    public class AllFixtureSubView : ContentView
    {

        #region ViewElements

        /// <summary>
        /// Static, so one value is shared by every card. Each constructor call overwrites it with
        /// its own _BoxIconBGFlag argument, and the most recently built card sets the value all
        /// instances see.
        /// </summary>
        public static bool BoxIconBGFlag = true;
        /// <summary>
        /// One loading overlay, reused by ChangeMemberStatus and TgrTeamDetail_Tapped. It is shown
        /// as a popup on the navigation stack's current page while a service call is awaited, then
        /// closed.
        /// </summary>
        LoadingView ProgressLoadingView;

        /// <summary>
        /// The fixture this card shows. The constructor writes DateErrorMsgForApp and EndDateForApp
        /// into it, and ChangeMemberStatus later writes TeamsheetStatus, so later handlers see the
        /// updated status.
        /// </summary>
        FixtureListItem item { get; set; }
        private static double TeamPersonLogoHeightWidth = 30;
        RenraRix.ViewModels.Pickers.CustomListPicker HomeParticipantPicker;
        RenraRix.ViewModels.Pickers.CustomListPicker VenuePicker;

        public bool LockFixtureDates { get; set; }
        bool IsUserAdministrator = false;

        MyLabel VenueNotesTextLabel;
        public bool IsHomeCountAvailable { get; set; }

        List<DivisionFixturesInput> Fixtures = new List<DivisionFixturesInput>();
        public List<DivisionParticipantView> ParticipantMatches { get; set; }
        List<SelectListItem> AvailableSeasons = new List<SelectListItem>();
        List<TeamLeagueDivisionFixturesInput> FixturesForTL = new List<TeamLeagueDivisionFixturesInput>();
        public List<TeamLeagueDivisionParticipantView> ParticipantMatchesForTL { get; set; }
        /// <summary>
        /// Three columns, star, auto and star: the home block goes in column 0, the date and score
        /// block in column 1 and the away block in column 2. The middle column takes only the width
        /// its content needs, and the two sides share what is left equally.
        /// </summary>
        Grid participantsStack;
        public Grid grdHomevenueNote;
        public MyButton resultButton;
        public MyButton selectTeamButton;
        public MyButton selectTeamButtonForTeamB;
        public MyButton fixtureInfoButton;
        CustomShadowFrame selectTeamButtonFrame;
        CustomShadowFrame selectTeamButtonFrameForTeamB;
        CustomShadowFrame resultButtonFrame;
        CustomShadowFrame fixtureInfoButtonFrame;
        MyImage winnerImgHome;
        MyImage winnerImgPartnerHome;
        MyImage winnerImgAway;
        MyImage winnerImgPartnerAway;

        MyButton DrawLabel;
        /// <summary>
        /// dateLabelForSpacing always carries the same text as dateLabel, in transparent colour. In
        /// the footer's auto-width middle column it makes that column as wide as the date text
        /// above it.
        /// </summary>
        MyLabel dateLabel; MyLabel dateLabelForSpacing;
        CircleImage HomeTeamImage;
        StackLayout HomeTeamImgStack;
        CircleImage HomeTeamPartnerImage;
        StackLayout HomeTeamPartnerImgStack;
        CircleImage AwayTeamImage;
        StackLayout AwayTeamImgStack;
        CircleImage AwayTeamPartnerImage;
        StackLayout AwayTeamPartnerImgStack;
        MyLabel titleNameLabel;
        MyLabel canYouPlayTextLabel;
        MyLabel userStatusLabel;
        MyLabel userAvailableStatusLabel;
        MyLabel userNotAvailableStatusLabel;
        MyLabel selectedPlayerCountLabel;
        MyLabel availablePlayerCountLabel;
        MyLabel pendingPlayerCountLabel;
        MyLabel reservePlayerCountLabel;
        MyImage dotImage1;
        MyImage dotImage2;
        MyImage dotImage3;
        MyImage userStatusDownArrowIcon;
        Grid userStatusGrid;
        Grid gridUserStatus;
        CustomShadowFrame userStatusFrame;
        CustomShadowFrame userAvailableStatuFrame;
        CustomShadowFrame userNotAvailableStatuFrame;
        MyImage rightArrowIcon;
        AbsoluteLayout homeTeamPeakLayout;
        AbsoluteLayout homeTeamPartnerPeakLayout;
        AbsoluteLayout awayTeamPeakLayout;
        AbsoluteLayout awayTeamPartnerPeakLayout;
        public StackLayout MainContent;
        StackLayout playerStatusCountSL; MyScrollView playerStatusCountSLScrollView;
        public Grid grdContent; public Frame MainFrame;
        /// <summary>
        /// True only when SportType is non-empty and equals "cricket" in any letter case. It
        /// switches single scores to the played/available (score) text form and stops the fixed
        /// 30-unit score box width from being applied.
        /// </summary>
        bool IsCricket;
        /// <summary>
        /// Gets "Void", "W/O" or "Abandoned" from MatchResult. When it has text, it replaces both
        /// score boxes with one box showing that word.
        /// </summary>
        MyLabel drawVoidWOlbl;
        /// <summary>
        /// One recognizer is attached to all three status pills. The handler tells them apart by
        /// the sender's ClassId and by item.TeamsheetStatus.
        /// </summary>
        TapGestureRecognizer tgrChangeCurrentStatus;
        /// <summary>
        /// Attached to MainFrame only when addGesture is true. A tap anywhere on the card then
        /// opens FixtureInfoPage in read-only mode, because the sender is a Frame and not a Button.
        /// </summary>
        TapGestureRecognizer tgrFixtureInfo;
        /// <summary>
        /// Shared by every image overlay and name stack on both sides. TgrTeamDetail_Tapped uses
        /// the tapped view's ClassId as the team or member id, so a view whose ClassId is never set
        /// does nothing when tapped.
        /// </summary>
        TapGestureRecognizer tgrTeamPlayerDetailForName;

        #endregion

        public event EventHandler<bool> IsUpdated;
        public TeamType TeamType { get; set; }
        SharedActivityListItem SharedItem { get; set; }
        public EventHandler<SwipedEventArgs> OnSwipe { get; set; }
        public int SeasonNumber { get; set; }
        public DateTime DefaultDate { get; set; }

        /// <summary>
        /// Builds the whole card. leageDateMsg or tournamentDateMsg is copied onto the item
        /// according to its ActivityType. showDivisionName adds the division to the title.
        /// addGesture false makes the card display-only: no tap on the frame, and the count strip,
        /// footers and availability controls are hidden.
        /// </summary>
        public AllFixtureSubView(FixtureListItem _item, bool _isUserAdministrator, bool showTitile, bool _BoxIconBGFlag, bool _LockFixtureDates, TeamType _TeamType, int _SeasonNumber, string leageDateMsg, string tournamentDateMsg, bool isFromTeamHub = false, bool showRightArow = true, bool addGesture = true, bool showDivisionName = false)
        {
            // Created before any handler can run, because both async handlers show this overlay
            // while they wait for a service.
            ProgressLoadingView = new LoadingView("Loading");
            // Has two auto rows, but only row 0 is filled below.
            participantsStack = new Grid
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
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                }
            };

            // The ClassId "enterresult" is what FixtureInfoButton_Clicked compares against to open
            // FixtureInfoPage in edit mode. Changing either string alone drops the edit mode.
            resultButton = new MyButton
            {
                Text = "Enter result",
                Style = CustomStyles.FixtureSubViewButtonStyle,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
                ClassId = "enterresult"
            };

            // Its ClassId is set later to a teamsheet TeamId: the home one when both sides have
            // teamsheets or only home does, the away one when only away does.
            // SelectTeamButton_Clicked matches that id to pick the side.
            selectTeamButton = new MyButton
            {
                Text = "Select team",
                Style = CustomStyles.FixtureSubViewButtonStyle,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
            };

            // Used only when both sides have teamsheet details, and then carries the away TeamId
            // as its ClassId. It shares SelectTeamButton_Clicked with selectTeamButton.
            selectTeamButtonForTeamB = new MyButton
            {
                Text = "Select team",
                Style = CustomStyles.FixtureSubViewButtonStyle,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
            };

            // Has no ClassId, so a click opens FixtureInfoPage in read-only mode through the same
            // handler as resultButton.
            fixtureInfoButton = new MyButton
            {
                Text = "Fixture info",
                Style = CustomStyles.FixtureSubViewButtonStyle,
                BackgroundColor = CustomColors.IXVODEXLightBlue,
            };

            // Each button sits inside one of these shadow frames. The frame's background matches
            // the button's colour, so the rounded clip shows no second colour at the edge.
            selectTeamButtonFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 15,
                IsClippedToBounds = true,
                ShowBorderColor = false,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
            };

            selectTeamButtonFrameForTeamB = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 15,
                IsClippedToBounds = true,
                ShowBorderColor = false,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
            };

            // Wraps resultButton, and goes in the middle column of tempfooterStack.
            resultButtonFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 20,
                IsClippedToBounds = true,
                ShowBorderColor = false,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHexV2,
            };

            fixtureInfoButtonFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 20,
                IsClippedToBounds = true,
                ShowBorderColor = false,
                BackgroundColor = CustomColors.IXVODEXLightBlue,
            };


            // Trophy images overlaid at the bottom-left of each avatar. Their IsVisible is later
            // set from MatchResult in whichever participant branch runs.
            winnerImgHome = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.WTrophyImageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                WidthRequest = 20
            };

            // The home partner's trophy. It takes part in the layout only for TeamLeague, where
            // partner avatars are built.
            winnerImgPartnerHome = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.WTrophyImageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                WidthRequest = 20
            };

            winnerImgAway = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.WTrophyImageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                WidthRequest = 20
            };

            winnerImgPartnerAway = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.WTrophyImageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                WidthRequest = 20
            };

            DrawLabel = new MyButton
            {
                Style = CustomStyles.DrawButtonStyle,
                FontAttributes = FontAttributes.Bold,
                Text = "Draw",
                IsVisible = false
            };

            // Receives the abbreviated weekday plus the formatted date, and a second line with the
            // time when one is set.
            dateLabel = new MyLabel
            {
                Style = CustomStyles.FixtureBoldLabelStyle,
                TextColor = Color.Black
            };

            dateLabelForSpacing = new MyLabel
            {
                Style = CustomStyles.FixtureBoldLabelStyle,
                TextColor = Color.Transparent
            };

            // Gets no Source here. The participant branches below set it from a URL, or from the
            // person icon for team types.
            HomeTeamImage = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit
            };

            HomeTeamImgStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            // Unlike the main avatars, this starts with the person icon, so a partner with no
            // image URL still shows a placeholder.
            HomeTeamPartnerImage = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                Source = CustomImages.PersonIconSource
            };

            HomeTeamPartnerImgStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            AwayTeamImage = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
            };

            AwayTeamImgStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            AwayTeamPartnerImage = new CircleImage()
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BorderColor = CustomColors.LightGrayColor,
                BorderThickness = 1,
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = 0,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                Source = CustomImages.PersonIconSource
            };

            AwayTeamPartnerImgStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Spacing = 0
            };

            titleNameLabel = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Added to the card only when the viewer's team plays in a dated fixture with no
            // result and a non-Empty teamsheet status. It is hidden again for unknown statuses.
            canYouPlayTextLabel = new MyLabel
            {
                Text = "Can you play?",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 5, 0, 5)
            };

            userStatusLabel = new MyLabel
            {
                Text = "Selected",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = CustomFonts.H4
            };

            // Its Text is also copied into userStatusLabel for the Selected state, so editing this
            // string changes both places.
            userAvailableStatusLabel = new MyLabel
            {
                Text = "I'm available",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = CustomFonts.H4,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHex,
            };

            // Its Text is copied into userStatusLabel for the NotAvailable state, as in the
            // constructor and in ChangeMemberStatus.
            userNotAvailableStatusLabel = new MyLabel
            {
                Text = "I'm not available",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = CustomFonts.H4,
                BackgroundColor = CustomColors.IXVODEXDarkRed
            };

            // Four count labels. They receive texts such as "5 Selected" or "2 Pending" from
            // TeamsheetDetails when that object is present.
            selectedPlayerCountLabel = new MyLabel
            {
                Style = CustomStyles.TMPlayerStatusCountLabelStyle
            };

            availablePlayerCountLabel = new MyLabel
            {
                Style = CustomStyles.TMPlayerStatusCountLabelStyle
            };

            pendingPlayerCountLabel = new MyLabel
            {
                Style = CustomStyles.TMPlayerStatusCountLabelStyle
            };

            reservePlayerCountLabel = new MyLabel
            {
                Style = CustomStyles.TMPlayerStatusCountLabelStyle
            };

            // Separator dots placed between the count labels. dotImage3 is used only when a
            // Reserve count follows.
            dotImage1 = new MyImage
            {
                Style = CustomStyles.TMDotImageStyle,
            };

            dotImage2 = new MyImage
            {
                Style = CustomStyles.TMDotImageStyle,
            };

            dotImage3 = new MyImage
            {
                Style = CustomStyles.TMDotImageStyle,
            };

            // Shown next to the status text as a cue that tapping opens a choice. It is hidden for
            // PlayerStatusNone, where the tap handler does nothing.
            userStatusDownArrowIcon = new MyImage
            {
                Source = "down_arrows.png",
                HeightRequest = 15,
                MinimumHeightRequest = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TintColor = Color.White
            };

            // Two fixed 15-unit side columns around a star centre: the label sits in the centre
            // and the arrow in the right column. The empty left column balances the arrow, so the
            // label stays centred.
            userStatusGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                BackgroundColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 5
            };

            // Starts with one star column. For the Available state a second column is added, so
            // the two choice pills sit side by side. ChangeMemberStatus clears and rebuilds these
            // columns on each change.
            gridUserStatus = new Grid
            {
                Padding = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                }
            };

            userStatusFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 20,
                CornerRadius = 20,

                IsClippedToBounds = true,
                BackgroundColor = Color.Black
            };

            // Its ClassId "MakeAvailable" is sent unchanged as the action type when the user taps
            // it while in the Available state.
            userAvailableStatuFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 20,
                CornerRadius = 20,

                IsClippedToBounds = true,
                BackgroundColor = CustomColors.IXVODEXLightGreenColorHex,
                ClassId = "MakeAvailable"
            };

            // Its ClassId "NotAvailable" is sent as the action type on a tap in the Available
            // state. ChangeMemberStatus matches it in lower case as "notavailable".
            userNotAvailableStatuFrame = new CustomShadowFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                Padding = 0,
                Margin = 0,
                Elevation = 20,
                CornerRadius = 20,

                IsClippedToBounds = true,
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                ClassId = "NotAvailable"
            };

            // Placed in grdContent's auto column only when, at that point in the constructor, the
            // count strip and footerStack are both not visible and addGesture is true.
            rightArrowIcon = new MyImage
            {
                Source = CustomImages.UpImageSource,
                HeightRequest = 20,
                MinimumHeightRequest = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TintColor = CustomColors.IXVODEXLightGray
            };

            // A 55-unit AbsoluteLayout that stacks the avatar with its badges. Children added
            // later are drawn above earlier ones, so the badges sit on top of the image.
            homeTeamPeakLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55
            };

            homeTeamPartnerPeakLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55,
                Margin = new Thickness(0, 5, 0, 0)
            };

            awayTeamPeakLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55
            };

            awayTeamPartnerPeakLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 55,
                MinimumWidthRequest = 55,
                Margin = new Thickness(0, 5, 0, 0)
            };

            // A horizontal row of count labels and dots, wrapped in a horizontal scroll view so
            // long counts scroll rather than wrap.
            playerStatusCountSL = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 5)
            };

            // Starts hidden. It is made visible only in the branch for a member of either team
            // with a dated fixture, and hidden again when there is a result or addGesture is
            // false.
            playerStatusCountSLScrollView = new MyScrollView()
            {
                Orientation = ScrollOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                IsVisible = false
            };

            drawVoidWOlbl = new MyLabel
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = CustomColors.CustomLabelColor,
                Style = CustomStyles.MyLabelStyle,
                Margin = new Thickness(3, 0, 3, 0)
            };

            // The recognizers are created before any view they attach to is wired up below.
            tgrChangeCurrentStatus = new TapGestureRecognizer();

            tgrFixtureInfo = new TapGestureRecognizer();

            tgrTeamPlayerDetailForName = new TapGestureRecognizer();

            // Constructor arguments are stored before anything reads item or TeamType. Everything
            // below branches on these values.
            item = _item;
            IsUserAdministrator = _isUserAdministrator;
            BoxIconBGFlag = _BoxIconBGFlag;
            LockFixtureDates = _LockFixtureDates;
            TeamType = _TeamType;
            SeasonNumber = _SeasonNumber;

            // Handlers are attached once per card. Views that share a recognizer are told apart
            // only by the sender.
            tgrChangeCurrentStatus.Tapped += TgrChangeCurrentStatus_Tapped;
            tgrFixtureInfo.Tapped += FixtureInfoButton_Clicked;
            tgrTeamPlayerDetailForName.Tapped += TgrTeamDetail_Tapped;
            // Example: SportType "Cricket" gives true, while null or "" gives false without
            // calling ToLower.
            IsCricket = item.SportType.IsNotNullOrEmpty() && item.SportType.ToLower().Equals("cricket");


            // League fixtures take leageDateMsg and LeagueEndDate, and Tournament and Trial take
            // tournamentDateMsg and PlayByDate. Any other ActivityType leaves both item fields as
            // they were.
            if (item.ActivityType == ActivityType.League)
            { item.DateErrorMsgForApp = leageDateMsg; item.EndDateForApp = item.LeagueEndDate; }
            else if (item.ActivityType == ActivityType.Tournament || item.ActivityType == ActivityType.Trial)
            { item.DateErrorMsgForApp = tournamentDateMsg; item.EndDateForApp = item.PlayByDate; }

            // All three pills share one recognizer. Which action is sent depends on the sender's
            // ClassId and on item.TeamsheetStatus when the tap occurs.
            userAvailableStatuFrame.GestureRecognizers.Add(tgrChangeCurrentStatus);
            userNotAvailableStatuFrame.GestureRecognizers.Add(tgrChangeCurrentStatus);
            userStatusFrame.GestureRecognizers.Add(tgrChangeCurrentStatus);

            // Builds the count strip in a fixed order, Selected, dot, Pending, dot, Available.
            // Example: counts 5, 2, 3 and Reserve 0 give "5 Selected · 2 Pending · 3 Available"
            // with no Reserve part.
            if (item.TeamsheetDetails.IsNotNull())
            {
                selectedPlayerCountLabel.Text = item.TeamsheetDetails.SelectedCount.ToString() + " Selected";
                playerStatusCountSL.Children.Add(selectedPlayerCountLabel);
                playerStatusCountSL.Children.Add(dotImage1);
                pendingPlayerCountLabel.Text = item.TeamsheetDetails.PendingCount.ToString() + " Pending";
                playerStatusCountSL.Children.Add(pendingPlayerCountLabel);
                playerStatusCountSL.Children.Add(dotImage2);
                availablePlayerCountLabel.Text = item.TeamsheetDetails.AvailableCount.ToString() + " Available";
                playerStatusCountSL.Children.Add(availablePlayerCountLabel);

                // A Reserve count is shown only when it is non-zero. Example: Reserve 1 appends a
                // dot and "1 Reserve".
                if (item.TeamsheetDetails.ReservedCount != 0)
                {
                    // Five children have already been added at this point, so the dot always
                    // precedes the Reserve label.
                    if (playerStatusCountSL.Children.Count > 0)
                    {
                        playerStatusCountSL.Children.Add(dotImage3);
                    }
                    reservePlayerCountLabel.Text = item.TeamsheetDetails.ReservedCount.ToString() + " Reserve";
                    playerStatusCountSL.Children.Add(reservePlayerCountLabel);
                }
            }

            // Without teamsheet data the strip has no children and stays hidden, so it takes no
            // vertical space.
            if (playerStatusCountSL.Children.Count == 0)
            {
                playerStatusCountSLScrollView.IsVisible = false;
            }

            titleNameLabel.Text = item.ActivityName;

            // The title becomes "<activity> - <division>" only when the flag is set and
            // DivisionName is non-empty.
            if (showDivisionName && item.DivisionName.IsNotNullOrEmpty())
            {
                titleNameLabel.Text += " - " + item.DivisionName;
            }

            // Three equal star columns. A single Select team button goes in the middle column.
            // When both teams have teamsheets, the columns are replaced by star, auto and star.
            var footerStack = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Shown only for TeamLeague or TeamTournament fixtures that have no result yet and
            // only when item.CanEdit is true. It holds the Enter result button in its middle
            // column.
            var tempfooterStack = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                   new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 0,
                IsVisible = (TeamType == TeamType.TeamLeague || TeamType == TeamType.TeamTournament) && item.MatchResult == MatchResult.None ? item.CanEdit : false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The default content of each frame is the bare button. On Android the next block
            // replaces it with a bordered rounded frame.
            resultButtonFrame.Content = resultButton;
            fixtureInfoButtonFrame.Content = fixtureInfoButton;
            selectTeamButtonFrame.Content = selectTeamButton;
            selectTeamButtonFrameForTeamB.Content = selectTeamButtonForTeamB;

            // On Android each button is wrapped in a CustomFrame with radius 20 and a 1-unit
            // border. The same button objects are reused, so the Clicked handlers attached later
            // still fire.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                // Only the result button's wrapper gets 3 units of bottom padding. The other
                // wrappers use zero padding.
                resultButtonFrame.Content = new CustomFrame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 0, 3),
                    VerticalOptions = LayoutOptions.Fill,
                    BorderWidth = 1,
                    Radius = 20,
                    HasShadow = false,
                    Content = resultButton
                };

                fixtureInfoButtonFrame.Content = new CustomFrame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    BorderWidth = 1,
                    Radius = 20,
                    HasShadow = false,
                    Content = fixtureInfoButton
                };

                selectTeamButtonFrame.Content = new CustomFrame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    BorderWidth = 1,
                    Radius = 20,
                    HasShadow = false,
                    Content = selectTeamButton
                };

                selectTeamButtonFrameForTeamB.Content = new CustomFrame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.Fill,
                    BorderWidth = 1,
                    Radius = 20,
                    HasShadow = false,
                    Content = selectTeamButtonForTeamB
                };
            }

            // The result button sits in the centre of three equal columns, so it is centred in the
            // footer.
            tempfooterStack.Children.Add(resultButtonFrame, 1, 0);
            // The label goes in the centre column and the arrow in the right column, matching the
            // 15-unit side columns of userStatusGrid.
            userStatusGrid.Children.Add(userStatusLabel, 1, 0);
            userStatusGrid.Children.Add(userStatusDownArrowIcon, 2, 0);
            // The grid is wrapped in a rounded bordered frame, so the pill shape clips its
            // background colour.
            userStatusFrame.Content = new CustomFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                VerticalOptions = LayoutOptions.Fill,
                BorderWidth = 1,
                Radius = 20,
                HasShadow = false,
                Content = userStatusGrid
            };


            playerStatusCountSLScrollView.Content = playerStatusCountSL;


            // Adds the abbreviated weekday name followed by ConvertDateFormat(false) output. With
            // no PlayedOn the date text stays empty.
            if (item.PlayedOn != null)
            {
                dateLabel.Text = $"{item.PlayedOn.Value.ToString("ddd")} {item.PlayedOn.Value.ConvertDateFormat(false)}";
            }

            // "00:00" and empty are both treated as no time. Otherwise ":00" seconds are appended
            // before ConvertTimeFormat, for example "18:30" becomes "18:30:00". Any formatting
            // exception is swallowed, which leaves only the date.
            try
            {
                if (item.Time != "00:00" && !string.IsNullOrEmpty(item.Time))
                {
                    dateLabel.Text += $"\n{$"{item.Time}:00".ConvertTimeFormat()}";
                }
            }

            catch { }

            // Copied after the time line is appended, so the spacer spans the same lines and width
            // as the visible date.
            dateLabelForSpacing.Text = dateLabel.Text;

            // Holds the home-side name under the avatar. Its top padding of 3 separates the name
            // from the image.
            var leftButtonFrame = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = new Thickness(0, 3, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // A badge at the bottom-right of the home avatar. It is visible only for ERanking
            // fixtures whose HomeParticipantId is set.
            var homeTeamImgWinnerImageGrid = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.RoundHomeImageSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20,
                WidthRequest = 20,
                IsVisible = false
            };
            // Home column: row 0 holds the avatar overlay and row 1 the name. TeamLeague adds rows
            // 2 and 3 for the partner.
            var grdP1 = new Grid
            {

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                RowSpacing = 0,
                Padding = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Away column, with the same row layout as grdP1.
            var grdP2 = new Grid
            {

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var rightButtonFrameInner = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                Padding = new Thickness(0, 3, 0, 0),
                ColumnSpacing = 5,
                RowSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // Its text is filled by whichever participant branch runs. If neither branch runs it
            // stays empty.
            var ParticipantOne = new MyLabel
            {
                Style = CustomStyles.FixtureBoldLabelStyle,
                TextColor = Color.Black
            };

            var participant1 = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { ParticipantOne },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            leftButtonFrame.Children.Add(participant1, 0, 0);



            // Uses the away-team label style. Its text likewise depends on the branch chosen
            // below.
            var ParticipantTwo = new MyLabel
            {
                Style = CustomStyles.FixtureAwayTeamLabelStyle,
                TextColor = Color.Black
            };

            var participant2 = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { ParticipantTwo },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };


            rightButtonFrameInner.Children.Add(participant2, 0, 0);






            HomeTeamImgStack.Children.Add(HomeTeamImage);
            AwayTeamImgStack.Children.Add(AwayTeamImage);

            // Proportional bounds (0,0,1,1) make the avatar stack fill the whole 55-unit overlay.
            // The home badge is pinned at (1,1), bottom-right, and the trophy at (0,1),
            // bottom-left, both at their natural size.
            AbsoluteLayout.SetLayoutFlags(HomeTeamImgStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(HomeTeamImgStack, new Rectangle(0f, 0f, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(homeTeamImgWinnerImageGrid, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(homeTeamImgWinnerImageGrid, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(winnerImgHome, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(winnerImgHome, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            // The avatar is added first, so the badge and the trophy draw over it.
            homeTeamPeakLayout.Children.Add(HomeTeamImgStack);
            homeTeamPeakLayout.Children.Add(homeTeamImgWinnerImageGrid);
            homeTeamPeakLayout.Children.Add(winnerImgHome);
            // Row 0 holds the avatar overlay and row 1 the name block.
            grdP1.Children.Add(homeTeamPeakLayout, 0, 0);
            grdP1.Children.Add(leftButtonFrame, 0, 1);
            // The away overlay repeats the home pattern, without the home badge.
            AbsoluteLayout.SetLayoutFlags(AwayTeamImgStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(AwayTeamImgStack, new Rectangle(0f, 0f, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(winnerImgAway, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(winnerImgAway, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            awayTeamPeakLayout.Children.Add(AwayTeamImgStack);
            awayTeamPeakLayout.Children.Add(winnerImgAway);
            grdP2.Children.Add(awayTeamPeakLayout, 0, 0);
            grdP2.Children.Add(rightButtonFrameInner, 0, 1);

            // Image overlays and name stacks on both sides share one recognizer. The ClassIds set
            // in the participant branches decide which team or member opens.
            homeTeamPeakLayout.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
            awayTeamPeakLayout.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
            participant1.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
            participant2.GestureRecognizers.Add(tgrTeamPlayerDetailForName);



            // A fixed 50-unit-high block that holds the date. The per-set score rows are added
            // under it when set scores exist.
            var myTeamStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                HeightRequest = 50,
                MinimumHeightRequest = 50,
                Children = { dateLabel }
            };

            // Two auto columns: the home score box on the left and the away box on the right. It
            // is hidden later when both boxes stay hidden.
            var YellowTeamStack = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Auto)},
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Auto)},
                },
            };

            // The middle column of participantsStack: the date block above the score pair.
            var teamStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 5,
                Children =
                {
                    myTeamStack,
                    YellowTeamStack
                },
            };


            var ParticipantOneScoreLabel = new MyLabel
            {
                Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var ParticipantTwoScoreLabel = new MyLabel
            {
                Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The score boxes start hidden and become visible only when a single score or a result
            // word is written into them.
            var homeScoreBoxView = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 1,
                Radius = 0,
                BorderColor = Color.Black,
                BackgroundColor = Color.White,
                Margin = 0,
                IsClippedToBounds = true,
                HeightRequest = 25,
                IsVisible = false
            };
            var awayScoreBoxView = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 1,
                Radius = 0,
                BorderColor = Color.Black,
                BackgroundColor = Color.White,
                Margin = 0,
                IsClippedToBounds = true,
                HeightRequest = 25,
                IsVisible = false
            };

            // Each box holds its score label as content. The result-word block later swaps the
            // home box's content for drawVoidWOlbl.
            YellowTeamStack.Children.Add(homeScoreBoxView, 0, 0);
            YellowTeamStack.Children.Add(awayScoreBoxView, 1, 0);
            homeScoreBoxView.Content = ParticipantOneScoreLabel;
            awayScoreBoxView.Content = ParticipantTwoScoreLabel;

            participantsStack.Children.Add(grdP1, 0, 0);
            participantsStack.Children.Add(teamStack, 1, 0);
            participantsStack.Children.Add(grdP2, 2, 0);


            // Only ERanking fixtures with a home participant show the home badge. Every other team
            // type keeps it hidden.
            homeTeamImgWinnerImageGrid.IsVisible = item.HomeParticipantId.IsNotNullOrEmpty() && TeamType == TeamType.ERanking;

            // For TeamLeague, myTeamStack is hidden, and dateLabel and YellowTeamStack are placed
            // directly in teamStack, which is centred vertically beside the taller partner
            // columns.
            if (TeamType == TeamType.TeamLeague)
            {
                teamStack.Children.Clear();
                teamStack.VerticalOptions = LayoutOptions.CenterAndExpand;
                myTeamStack.IsVisible = false;
                teamStack.Children.Add(dateLabel);
                teamStack.Children.Add(YellowTeamStack);

                // Partner names come from the item, and each is placed under its own avatar in row
                // 3 of its side's grid.
                var participantOnePartnerLabel = new MyLabel
                {
                    Text = item.ParticipantOnePartnerName,
                    Style = CustomStyles.FixtureBoldLabelStyle,
                    TextColor = Color.Black
                };

                var participantOnePartnerStack = new StackLayout
                {
                    Padding = new Thickness(0, 3, 0, 0),
                    Spacing = 0,
                    Children = { participantOnePartnerLabel },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                var participantTwoPartnerLabel = new MyLabel
                {
                    Text = item.ParticipantTwoPartnerName,
                    Style = CustomStyles.FixtureAwayTeamLabelStyle,
                    TextColor = Color.Black
                };

                var participantTwoPartnerStack = new StackLayout
                {
                    Padding = new Thickness(0, 3, 0, 0),
                    Spacing = 0,
                    Children = { participantTwoPartnerLabel },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // Partner avatars reuse the overlay pattern: the image fills the layout and the
                // trophy sits at the bottom-left.
                HomeTeamPartnerImgStack.Children.Add(HomeTeamPartnerImage);
                AbsoluteLayout.SetLayoutFlags(HomeTeamPartnerImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(HomeTeamPartnerImgStack, new Rectangle(0f, 0f, 1f, 1f));
                AbsoluteLayout.SetLayoutFlags(winnerImgPartnerHome, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(winnerImgPartnerHome, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                homeTeamPartnerPeakLayout.Children.Add(HomeTeamPartnerImgStack);
                homeTeamPartnerPeakLayout.Children.Add(winnerImgPartnerHome);
                AwayTeamPartnerImgStack.Children.Add(AwayTeamPartnerImage);
                AbsoluteLayout.SetLayoutFlags(AwayTeamPartnerImgStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(AwayTeamPartnerImgStack, new Rectangle(0f, 0f, 1f, 1f));
                AbsoluteLayout.SetLayoutFlags(winnerImgPartnerAway, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(winnerImgPartnerAway, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                awayTeamPartnerPeakLayout.Children.Add(AwayTeamPartnerImgStack);
                awayTeamPartnerPeakLayout.Children.Add(winnerImgPartnerAway);

                // A partner URL replaces the person-icon placeholder. With no URL the placeholder
                // remains.
                if (item.ParticipantOnePartnerImage.IsNotNullOrEmpty())
                {
                    HomeTeamPartnerImage.Source = ImageSource.FromUri(new Uri(item.ParticipantOnePartnerImage));
                }

                if (item.ParticipantTwoPartnerImage.IsNotNullOrEmpty())
                {
                    AwayTeamPartnerImage.Source = ImageSource.FromUri(new Uri(item.ParticipantTwoPartnerImage));
                }

                // grdP1 grows from two to four auto rows. The partner avatar goes in row 2 and the
                // partner name in row 3.
                grdP1.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                grdP1.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });

                grdP1.Children.Add(homeTeamPartnerPeakLayout, 0, 2);
                grdP1.Children.Add(participantOnePartnerStack, 0, 3);

                grdP2.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });
                grdP2.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                });

                grdP2.Children.Add(awayTeamPartnerPeakLayout, 0, 2);
                grdP2.Children.Add(participantTwoPartnerStack, 0, 3);

                // The partner views use HomeTeamID1 and AwayTeamID1 as ClassId, so tapping a
                // partner opens that partner's detail and not the main participant's.
                homeTeamPartnerPeakLayout.ClassId = item.HomeTeamID1;
                awayTeamPartnerPeakLayout.ClassId = item.AwayTeamID1;

                participantOnePartnerStack.ClassId = item.HomeTeamID1;
                participantTwoPartnerStack.ClassId = item.AwayTeamID1;

                // The partner views join the shared recognizer, so TgrTeamDetail_Tapped handles
                // them like the main avatars and names.
                homeTeamPartnerPeakLayout.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
                awayTeamPartnerPeakLayout.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
                participantOnePartnerStack.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
                participantTwoPartnerStack.GestureRecognizers.Add(tgrTeamPlayerDetailForName);
            }

            // ParticipantOne stays in the left column when it is the home participant, when no
            // home participant is set, or for either team type. Example: ids "a" and "b" with home
            // "b" on an ERanking fixture take the else-if branch. When neither condition holds,
            // names, images and scores remain empty.
            if (item.ParticipantOneId == item.HomeParticipantId || item.HomeParticipantId.IsNullOrEmpty() || TeamType == TeamType.TeamTournament || TeamType == TeamType.TeamLeague)
            {
                ParticipantOne.Text = item.ParticipantOne;
                ParticipantTwo.Text = item.ParticipantTwo;

                // Both the avatar overlay and the name stack on a side carry the same team id, so
                // tapping either opens the same detail.
                homeTeamPeakLayout.ClassId = item.HomeTeamID;
                awayTeamPeakLayout.ClassId = item.AwayTeamID;

                participant1.ClassId = item.HomeTeamID;
                participant2.ClassId = item.AwayTeamID;

                // ERanking reads the image objects' Url, and a missing Url leaves the avatar
                // empty. The team types read plain URL strings and fall back to the person icon.
                // Other team types set no image here.
                switch (TeamType)
                {
                    case TeamType.ERanking:

                        if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                        {
                            HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                        }

                        if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                        {
                            AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                        }
                        break;
                    case TeamType.TeamTournament:
                    case TeamType.TeamLeague:

                        if (item.ParticipantOneImage.IsNotNullOrEmpty())
                        {
                            HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.ParticipantOneImage));
                        }
                        else
                        {
                            HomeTeamImage.Source = CustomImages.PersonIconSource;
                        }

                        if (item.ParticipantTwoImage.IsNotNullOrEmpty())
                        {
                            AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.ParticipantTwoImage));
                        }
                        else
                        {
                            AwayTeamImage.Source = CustomImages.PersonIconSource;
                        }
                        break;
                }


                // Scores are shown only when a result exists. Per-set lists take precedence over
                // the single HomeScore and AwayScore.
                if (item.MatchResult != Common.MatchResult.None)
                {
                    // One row of two 30-unit boxes is built per index of HomeScoresValues, and
                    // AwayScoresValues is read at the same index, so it must have at least as many
                    // entries. Example: [6,4] and [3,6] give the rows 6|3 and 4|6.
                    if (item.HomeScoresValues != null && item.AwayScoresValues != null)
                    {
                        homeScoreBoxView.IsVisible = false;
                        awayScoreBoxView.IsVisible = false;

                        // teamStack is rebuilt as the date block followed by the set rows, which
                        // takes the single-score pair out of the middle column.
                        teamStack.Children.Clear();
                        teamStack.Children.Add(myTeamStack);

                        for (int i = 0; i < item.HomeScoresValues.Count; i++)
                        {

                            var jabClutch = new Grid
                            {
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.Center,
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Auto)},
                                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Auto)},
                                },
                            };

                            var teamStackLocal = new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Start,
                                Padding = new Thickness(0, 0, 0, 0),
                                Spacing = 5,
                                Children = { jabClutch }
                            };

                            // The format "0.#####" keeps up to five decimals and drops trailing
                            // zeros, so 6.0 shows "6" and 6.25 shows "6.25".
                            var homeScoreTeamStack = new MyLabel
                            {
                                Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle,
                                HorizontalTextAlignment = TextAlignment.Center,
                                Text = item.HomeScoresValues[i].ToString("0.#####"),
                            };

                            var homeScoreTV = new CustomFrameBorder
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                BorderWidth = 1,
                                Radius = 0,
                                BorderColor = Color.Black,
                                BackgroundColor = Color.White,
                                Margin = 0,
                                IsClippedToBounds = true,
                                HeightRequest = 25,
                                WidthRequest = 30
                            };

                            var awayScoreTeamStack = new MyLabel
                            {
                                Style = CustomStyles.TeamSheetFixtureDetailFrameBoldLabelStyle,
                                HorizontalTextAlignment = TextAlignment.Center,
                                Text = item.AwayScoresValues[i].ToString("0.#####"),
                            };

                            var awayScoreTV = new CustomFrameBorder
                            {
                                HorizontalOptions = LayoutOptions.Fill,
                                Padding = 0,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                BorderWidth = 1,
                                Radius = 0,
                                BorderColor = Color.Black,
                                BackgroundColor = Color.White,
                                Margin = 0,
                                IsClippedToBounds = true,
                                HeightRequest = 25,
                                WidthRequest = 30
                            };

                            jabClutch.Children.Add(homeScoreTV, 0, 0);
                            jabClutch.Children.Add(awayScoreTV, 1, 0);
                            homeScoreTV.Content = homeScoreTeamStack;
                            awayScoreTV.Content = awayScoreTeamStack;
                            teamStack.Children.Add(teamStackLocal);
                        }
                    }
                    else
                    {
                        // A single score is shown only when both sides have one. If either is
                        // missing, both boxes stay hidden.
                        if (item.HomeScore.HasValue && item.AwayScore.HasValue)
                        {
                            // Cricket text is " played/available (score) ", with each number cut
                            // at its first '.'. Example: HomeMRU 18.4, HomeMRUValue 20 and
                            // HomeScore 145 give " 18/20 (145) ".
                            if (IsCricket)
                            {
                                if (item.HomeScore.HasValue)
                                {
                                    homeScoreBoxView.IsVisible = true;

                                    var homeOversPlayed = string.Empty;
                                    if (item.HomeMRU.HasValue)
                                    {
                                        // Keeps the digits before the decimal point, so 18.4
                                        // becomes "18". A value without a '.' is used whole, and a
                                        // null value gives "".
                                        if (item.HomeMRU.Value.ToString().Contains("."))
                                            homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString().Substring(0, item.HomeMRU.Value.ToString().IndexOf('.'));
                                        else
                                            homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString();
                                    }
                                    else
                                        homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString();

                                    var homeOversAvailable = string.Empty;
                                    if (item.HomeMRUValue.HasValue)
                                    {
                                        if (item.HomeMRUValue.Value.ToString().Contains("."))
                                            homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString().Substring(0, item.HomeMRUValue.Value.ToString().IndexOf('.'));
                                        else
                                            homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString();
                                    }
                                    else
                                        homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString();

                                    // Split('.')[0] drops any fractional part of the score, so it
                                    // shows as a whole number.
                                    ParticipantOneScoreLabel.Text = $" {homeOversPlayed}/{homeOversAvailable} ({item.HomeScore.Value.ToString().Split('.')[0]}) ";
                                }

                                if (item.AwayScore.HasValue)
                                {
                                    awayScoreBoxView.IsVisible = true;

                                    // The away side repeats the home computation, using AwayMRU,
                                    // AwayMRUValue and AwayScore, and writes into the right-hand
                                    // label.
                                    var oversPlayed = string.Empty;
                                    if (item.AwayMRU.HasValue)
                                    {
                                        if (item.AwayMRU.Value.ToString().Contains("."))
                                            oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString().Substring(0, item.AwayMRU.Value.ToString().IndexOf('.'));
                                        else
                                            oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString();
                                    }
                                    else
                                        oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString();

                                    var oversAvailable = string.Empty;
                                    if (item.AwayMRUValue.HasValue)
                                    {
                                        if (item.AwayMRUValue.Value.ToString().Contains("."))
                                            oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString().Substring(0, item.AwayMRUValue.Value.ToString().IndexOf('.'));
                                        else
                                            oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString();
                                    }
                                    else
                                        oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString();

                                    ParticipantTwoScoreLabel.Text = $" {oversPlayed}/{oversAvailable} ({item.AwayScore.Value.ToString().Split('.')[0]}) ";
                                }
                            }
                            else
                            {
                                // Other sports show both plain numbers with the same "0.#####"
                                // format as the set scores.
                                homeScoreBoxView.IsVisible = true;
                                awayScoreBoxView.IsVisible = true;
                                ParticipantOneScoreLabel.Text = item.HomeScore.Value.ToString("0.#####");
                                ParticipantTwoScoreLabel.Text = item.AwayScore.Value.ToString("0.#####");
                            }
                        }
                    }
                }



                // The home-side trophy shows for HomePlayer1Wins, HomeForfeit and
                // HomePlayer1Retires, and the away-side trophy for the three matching Away
                // results. The partner trophies follow the same rule.
                winnerImgHome.IsVisible = item.MatchResult == Common.MatchResult.HomePlayer1Wins || item.MatchResult == Common.MatchResult.HomeForfeit || item.MatchResult == Common.MatchResult.HomePlayer1Retires;
                winnerImgAway.IsVisible = item.MatchResult == Common.MatchResult.AwayPlayer1Wins || item.MatchResult == Common.MatchResult.AwayForfeit || item.MatchResult == Common.MatchResult.AwayPlayer1Retires;

                winnerImgPartnerHome.IsVisible = item.MatchResult == Common.MatchResult.HomePlayer1Wins || item.MatchResult == Common.MatchResult.HomeForfeit || item.MatchResult == Common.MatchResult.HomePlayer1Retires;
                winnerImgPartnerAway.IsVisible = item.MatchResult == Common.MatchResult.AwayPlayer1Wins || item.MatchResult == Common.MatchResult.AwayForfeit || item.MatchResult == Common.MatchResult.AwayPlayer1Retires;
            }
            else if (item.ParticipantTwoId == item.HomeParticipantId)
            {
                ParticipantOne.Text = item.ParticipantTwo;
                ParticipantTwo.Text = item.ParticipantOne;

                participant2.ClassId = item.HomeTeamID;
                participant1.ClassId = item.AwayTeamID;

                awayTeamPeakLayout.ClassId = item.HomeTeamID;
                homeTeamPeakLayout.ClassId = item.AwayTeamID;

                if (item.HomeTeamImage.IsNotNull() && item.HomeTeamImage.Url.IsNotNullOrEmpty())
                {
                    AwayTeamImage.Source = ImageSource.FromUri(new Uri(item.HomeTeamImage.Url));
                }

                if (item.AwayTeamImage.IsNotNull() && item.AwayTeamImage.Url.IsNotNullOrEmpty())
                {
                    HomeTeamImage.Source = ImageSource.FromUri(new Uri(item.AwayTeamImage.Url));
                }

                if (item.MatchResult != Common.MatchResult.None)
                {
                    if (item.HomeScore.HasValue && item.AwayScore.HasValue)
                    {
                        if (IsCricket)
                        {
                            if (item.HomeScore.HasValue)
                            {
                                // In this branch the home figures go into the right-hand box and
                                // label, mirroring the first branch.
                                awayScoreBoxView.IsVisible = true;

                                var homeOversPlayed = string.Empty;
                                if (item.HomeMRU.HasValue)
                                {
                                    if (item.HomeMRU.Value.ToString().Contains("."))
                                        homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString().Substring(0, item.HomeMRU.Value.ToString().IndexOf('.'));
                                    else
                                        homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString();
                                }
                                else
                                    homeOversPlayed = item.HomeMRU == null ? "" : item.HomeMRU.Value.ToString();

                                var homeOversAvailable = string.Empty;
                                if (item.HomeMRUValue.HasValue)
                                {
                                    if (item.HomeMRUValue.Value.ToString().Contains("."))
                                        homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString().Substring(0, item.HomeMRUValue.Value.ToString().IndexOf('.'));
                                    else
                                        homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString();
                                }
                                else
                                    homeOversAvailable = item.HomeMRUValue == null ? "" : item.HomeMRUValue.Value.ToString();

                                // The score in brackets is written with the value's own ToString
                                // here, not cut at '.'.
                                ParticipantTwoScoreLabel.Text = $" {homeOversPlayed}/{homeOversAvailable} ({item.HomeScore.Value}) ";
                            }

                            if (item.AwayScore.HasValue)
                            {
                                homeScoreBoxView.IsVisible = true;

                                var oversPlayed = string.Empty;
                                if (item.AwayMRU.HasValue)
                                {
                                    if (item.AwayMRU.Value.ToString().Contains("."))
                                        oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString().Substring(0, item.AwayMRU.Value.ToString().IndexOf('.'));
                                    else
                                        oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString();
                                }
                                else
                                    oversPlayed = item.AwayMRU == null ? "" : item.AwayMRU.Value.ToString();

                                var oversAvailable = string.Empty;
                                if (item.AwayMRUValue.HasValue)
                                {
                                    if (item.AwayMRUValue.Value.ToString().Contains("."))
                                        oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString().Substring(0, item.AwayMRUValue.Value.ToString().IndexOf('.'));
                                    else
                                        oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString();
                                }
                                else
                                    oversAvailable = item.AwayMRUValue == null ? "" : item.AwayMRUValue.Value.ToString();

                                ParticipantOneScoreLabel.Text = $" {oversPlayed}/{oversAvailable} ({item.AwayScore.Value}) ";
                            }
                        }
                        else
                        {
                            homeScoreBoxView.IsVisible = true;
                            awayScoreBoxView.IsVisible = true;
                            ParticipantTwoScoreLabel.Text = item.HomeScore.Value.ToString("0.#####");
                            ParticipantOneScoreLabel.Text = item.AwayScore.Value.ToString("0.#####");
                        }
                    }
                }

                // The partner trophies are not set here. Partner views are built only for
                // TeamLeague, and TeamLeague always takes the first branch.
                winnerImgAway.IsVisible = item.MatchResult == Common.MatchResult.HomePlayer1Wins || item.MatchResult == Common.MatchResult.HomeForfeit || item.MatchResult == Common.MatchResult.HomePlayer1Retires;
                winnerImgHome.IsVisible = item.MatchResult == Common.MatchResult.AwayPlayer1Wins || item.MatchResult == Common.MatchResult.AwayForfeit || item.MatchResult == Common.MatchResult.AwayPlayer1Retires;
            }

            // Void shows "Void", both forfeits and AwayNocount show "W/O", and Abandoned shows
            // "Abandoned". Any other result leaves the label's text unset.
            switch (item.MatchResult)
            {
                case (MatchResult.Void):
                    drawVoidWOlbl.Text = "Void";
                    break;
                case MatchResult.HomeForfeit:
                case MatchResult.AwayForfeit:
                case MatchResult.AwayNocount:
                    drawVoidWOlbl.Text = "W/O";
                    break;
                case MatchResult.Abandoned:
                    drawVoidWOlbl.Text = "Abandoned";
                    break;
            }

            // When there is a result word, the score pair collapses to one auto column whose only
            // box holds that word in place of the home score label.
            if (drawVoidWOlbl.Text.IsNotNullOrEmpty())
            {
                YellowTeamStack.Children.Clear();

                YellowTeamStack.ColumnDefinitions.Clear();
                YellowTeamStack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                homeScoreBoxView.Content = drawVoidWOlbl;
                YellowTeamStack.Children.Add(homeScoreBoxView, 0, 0);
                homeScoreBoxView.IsVisible = true;
            }

            // The fixed 30-unit width applies only to numeric non-cricket scores. Cricket text and
            // result words size the boxes to their content.
            if (!IsCricket && drawVoidWOlbl.Text.IsNullOrEmpty())
            {
                awayScoreBoxView.WidthRequest = 30;
                homeScoreBoxView.WidthRequest = 30;
            }

            // The middle score row takes space only when at least one box has something to show.
            YellowTeamStack.IsVisible = homeScoreBoxView.IsVisible || awayScoreBoxView.IsVisible;

            // Card body order: title, participants, count strip, then footer. The availability
            // controls and tempfooterStack are appended later, so they appear below these.
            var stack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5,
                Padding = 0,
                Children =
                {
                     titleNameLabel,
                     participantsStack,
                     playerStatusCountSLScrollView,
                     footerStack
                }
            };

            // A spacer for the footer's middle column between the two Select team buttons. Its
            // transparent copy of the date matches the width of the date column above.
            var botHolder = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { dateLabelForSpacing }
            };


            // With both teamsheets, the footer becomes star, auto and star, holding home, spacer
            // and away. With only one teamsheet, selectTeamButton sits in the centre column of
            // three equal ones and carries whichever side's TeamId exists.
            if (item.HomeTeamsheetDetails.IsNotNull() || item.AwayTeamsheetDetails.IsNotNull())
            {
                if (item.HomeTeamsheetDetails.IsNotNull() && item.AwayTeamsheetDetails.IsNotNull())
                {
                    selectTeamButton.ClassId = item.HomeTeamsheetDetails.TeamId;

                    selectTeamButtonForTeamB.ClassId = item.AwayTeamsheetDetails.TeamId;
                    footerStack.ColumnDefinitions.Clear();
                    footerStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    footerStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                    footerStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                    footerStack.Children.Add(selectTeamButtonFrame, 0, 0);
                    footerStack.Children.Add(botHolder, 1, 0);
                    footerStack.Children.Add(selectTeamButtonFrameForTeamB, 2, 0);
                }
                else if (item.HomeTeamsheetDetails.IsNotNull())
                {
                    selectTeamButton.ClassId = item.HomeTeamsheetDetails.TeamId;
                    footerStack.Children.Add(selectTeamButtonFrame, 1, 0);
                }
                else if (item.AwayTeamsheetDetails.IsNotNull())
                {
                    selectTeamButton.ClassId = item.AwayTeamsheetDetails.TeamId;
                    footerStack.Children.Add(selectTeamButtonFrame, 1, 0);
                }
            }

            // A recorded result hides every availability element, whatever the teamsheet status.
            if (item.MatchResult != Common.MatchResult.None)
            {
                playerStatusCountSLScrollView.IsVisible = false;
                canYouPlayTextLabel.IsVisible = false;
                gridUserStatus.IsVisible = false;
            }
            else if (item.TeamsheetStatus != TeamsheetStatus.Empty)
            {
                // && binds tighter than ||, so this reads as (home is my team and dated) or (away
                // is my team and dated). The status controls appear only for a member of either
                // team in a fixture that has a date.
                if ((item.HomeTeamID == item.MyTeam.Id) && item.PlayedOn != null || (item.AwayTeamID == item.MyTeam.Id) && item.PlayedOn != null)
                {
                    // These are added after the footer, so the availability question appears below
                    // the Select team buttons.
                    stack.Children.Add(canYouPlayTextLabel);
                    stack.Children.Add(gridUserStatus);

                    playerStatusCountSLScrollView.IsVisible = true;
                    userStatusDownArrowIcon.IsVisible = true;

                    // Each known status builds either the pair of choice pills (Available) or one
                    // coloured pill. Any other value hides the question.
                    if (item.TeamsheetStatus.IsNotNull())
                    {
                        switch (item.TeamsheetStatus)
                        {
                            case Common.TeamsheetStatus.Available:
                                // On iOS the inner frame takes the pill colour itself. Elsewhere
                                // it is transparent, and the outer shadow frame's colour shows
                                // through.
                                userAvailableStatuFrame.Content = new CustomFrame
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = 5,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    BorderWidth = 1,
                                    Radius = 20,
                                    HasShadow = false,
                                    BackgroundColor = DeviceInfo.Platform == DevicePlatform.iOS ? CustomColors.IXVODEXLightGreenColorHex : Color.Transparent,
                                    Content = userAvailableStatusLabel
                                };

                                userNotAvailableStatuFrame.Content = new CustomFrame
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = 5,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    BorderWidth = 1,
                                    Radius = 20,
                                    HasShadow = false,
                                    BackgroundColor = DeviceInfo.Platform == DevicePlatform.iOS ? CustomColors.IXVODEXDarkRed : Color.Transparent,
                                    Content = userNotAvailableStatusLabel
                                };

                                // A second star column lets the two choice pills split the width
                                // equally, in columns 0 and 1.
                                gridUserStatus.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                gridUserStatus.Children.Add(userAvailableStatuFrame, 0, 0);
                                gridUserStatus.Children.Add(userNotAvailableStatuFrame, 1, 0);
                                break;
                            case Common.TeamsheetStatus.Selected:
                                userStatusLabel.Text = userAvailableStatusLabel.Text;
                                userStatusFrame.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                userStatusGrid.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            case Common.TeamsheetStatus.NotAvailable:
                                userStatusLabel.Text = userNotAvailableStatusLabel.Text;
                                userStatusFrame.BackgroundColor = CustomColors.IXVODEXDarkRed;
                                userStatusGrid.BackgroundColor = CustomColors.IXVODEXDarkRed;
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            case Common.TeamsheetStatus.Reserved:
                                userStatusLabel.Text = "Reserve";
                                userStatusFrame.BackgroundColor = Color.Black;
                                userStatusGrid.BackgroundColor = Color.Black;
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            // PlayerStatusNone hides the arrow because the tap handler takes no
                            // action for this status.
                            case Common.TeamsheetStatus.PlayerStatusNone:
                                userStatusDownArrowIcon.IsVisible = false;
                                userStatusLabel.Text = "You have been selected";
                                userStatusFrame.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                userStatusGrid.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            default:
                                canYouPlayTextLabel.IsVisible = false;
                                break;
                        }
                    }
                    else
                    {
                        canYouPlayTextLabel.IsVisible = false;
                    }
                }
            }

            // Appended last, so the Enter result footer sits at the very bottom of the card body.
            stack.Children.Add(tempfooterStack);

            // resultButton and fixtureInfoButton share one handler. Only resultButton's
            // "enterresult" ClassId switches the page to edit mode.
            resultButton.Clicked += FixtureInfoButton_Clicked;
            selectTeamButton.Clicked += SelectTeamButton_Clicked;
            selectTeamButtonForTeamB.Clicked += SelectTeamButton_Clicked;
            fixtureInfoButton.Clicked += FixtureInfoButton_Clicked;
            // MainContent and grdContent are exposed publicly, so callers can reach the built body
            // after construction.
            MainContent = stack;

            // Column 0, a star column, holds the card body. Column 1, an auto column, holds the
            // right arrow when it is added.
            grdContent = new Grid
            {
                Padding = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnSpacing = 5,
                RowSpacing = 0
            };


            grdContent.Children.Add(MainContent, 0, 0);

            if (!playerStatusCountSLScrollView.IsVisible && !footerStack.IsVisible && addGesture)
            {
                grdContent.Children.Add(rightArrowIcon, 1, 0);
            }

            MainFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                CornerRadius = 10,
                BackgroundColor = CustomColors.IXVODEXLightSkinColorV2
            };

            MainFrame.Content = grdContent;
            // With addGesture false, every interactive area is hidden. This includes
            // tempfooterStack and footerStack, even if they were made visible above.
            if (addGesture)
            {
                MainFrame.GestureRecognizers.Add(tgrFixtureInfo);
            }
            else
            {
                playerStatusCountSLScrollView.IsVisible = false;
                footerStack.IsVisible = false;
                tempfooterStack.IsVisible = false;
                canYouPlayTextLabel.IsVisible = false;
                gridUserStatus.IsVisible = false;
            }

            // With no teamsheet details, nothing was added to footerStack, and hiding it removes
            // the empty row.
            if (footerStack.Children.Count == 0)
            {
                footerStack.IsVisible = false;
            }

            // The stored ContentWidth string is parsed as a double, and 10 is subtracted. Example:
            // "400" gives 390. A value that fails to parse is swallowed, leaving the frame at its
            // default width.
            if (Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
            {
                try
                {
                    MainFrame.MinimumWidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth) - 10;
                    MainFrame.WidthRequest = Convert.ToDouble(Helpers.Settings.ContentWidth) - 10;
                }
                catch (Exception ex)
                {

                }
            }
            // A white wrapper becomes the view's Content and centres the rounded frame vertically.
            var layout2 = new StackLayout();
            layout2.Children.Add(MainFrame);
            layout2.Spacing = 0;
            layout2.Padding = 0;
            layout2.Margin = 0;
            layout2.VerticalOptions = LayoutOptions.Center;
            layout2.BackgroundColor = Color.White;

            Content = layout2;
        }

        /// <summary>
        /// Acts only when TeamsheetDetails exists, and branches on the current status. Available
        /// sends the tapped pill's ClassId directly. Selected, NotAvailable and Reserved first show
        /// an action sheet and send a fixed action only when its one option is chosen, so Cancel
        /// sends nothing. Exceptions are swallowed.
        /// </summary>
        private async void TgrChangeCurrentStatus_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (item.TeamsheetDetails.IsNotNull())
                {
                    switch (item.TeamsheetStatus)
                    {
                        case TeamsheetStatus.PlayerStatusNone:
                            break;
                        case TeamsheetStatus.Available:
                            // In the Available state only the two choice pills are in the grid, so
                            // the sender carries "MakeAvailable" or "NotAvailable" as its ClassId.
                            var frame = sender as CustomShadowFrame;
                            await ChangeMemberStatus(frame.ClassId);
                            break;
                        case TeamsheetStatus.Selected:
                            var actionType = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Set your fixture availability", "Cancel", null, new[] { "I'm not available" });
                            if (actionType == "I'm not available")
                            {
                                await ChangeMemberStatus("MakeUnavailable");
                            }
                            break;
                        case TeamsheetStatus.NotAvailable:
                            var actionType2 = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Set your fixture availability", "Cancel", null, new[] { "Available" });
                            if (actionType2 == "Available")
                            {
                                await ChangeMemberStatus("MakeAvailableFromUnavailable");
                            }
                            break;
                        case TeamsheetStatus.Reserved:
                            var actionType3 = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Set your fixture availability", "Cancel", null, new[] { "Remove" });
                            if (actionType3 == "Remove")
                            {
                                await ChangeMemberStatus("RemoveFromReserve");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends one availability change for the current member and mirrors it in the UI. The
        /// overlay is shown on the current CustomContentPage around the service call. On "Success"
        /// a toast appears and the lower-cased action selects the new status and layout. Any other
        /// reply is shown through ExceptionHelper. Null or empty actions do nothing.
        /// </summary>
        public async Task ChangeMemberStatus(string action)
        {
            try
            {
                if (action.IsNotNullOrEmpty())
                {
                    // The request names the community, a single-entry player list with the current
                    // member, the fixture's CalendarMatchId, the user name and the action string.
                    var input = new MovePlayers();
                    input.Id = Helpers.Settings.CurrentCommunityIdWithoutCollection;
                    input.AvailablePlayers = new List<string>() { Helpers.Settings.CurrentCommunityCurrentMemberId };
                    input.GroupPlayId = item.CalendarMatchId;
                    input.Username = Helpers.Settings.UserName;
                    input.ActionType = action;

                    var service = new TeamPlayServices();

                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    var result = await service.UpdateTeamPlayPlayerAvailable(input);
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    // Only the exact string "Success" counts as success. Any other reply,
                    // including an empty one, is passed to ExceptionHelper as the error text.
                    if (result == "Success")
                    {
                        DependencyService.Get<IToastNotification>().ShowMessage("Changes saved", false);
                        // Lower-casing lets ClassId values such as "MakeAvailable" and fixed
                        // strings such as "MakeAvailableFromUnavailable" match these cases. An
                        // action with no case here still shows the toast but leaves the UI
                        // unchanged.
                        switch (action.ToLower())
                        {
                            case "unselectplayers":
                            case "makeavailablefromunavailable":
                            case "makeavailable":
                                item.TeamsheetStatus = TeamsheetStatus.Selected;
                                userStatusLabel.Text = userAvailableStatusLabel.Text;
                                userStatusFrame.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                userStatusGrid.BackgroundColor = CustomColors.IXVODEXLightGreenColorHex;
                                // Children and columns are cleared before rebuilding, so repeated
                                // changes never pile up pills or columns. Example: going from two
                                // pills to Selected resets the grid to one column holding one
                                // pill.
                                gridUserStatus.Children.Clear();
                                gridUserStatus.ColumnDefinitions.Clear();
                                gridUserStatus.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            case "notavailable":
                                // After "notavailable" the next tap offers "Available", which
                                // sends "MakeAvailableFromUnavailable".
                                item.TeamsheetStatus = TeamsheetStatus.NotAvailable;
                                userStatusLabel.Text = userNotAvailableStatusLabel.Text;
                                userStatusFrame.BackgroundColor = CustomColors.IXVODEXDarkRed;
                                userStatusGrid.BackgroundColor = CustomColors.IXVODEXDarkRed;
                                gridUserStatus.Children.Clear();
                                gridUserStatus.ColumnDefinitions.Clear();
                                gridUserStatus.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                gridUserStatus.Children.Add(userStatusFrame);
                                break;
                            case "makeunavailable":
                            case "removefromreserve":
                                // Both actions return the user to Available, so the grid gets two
                                // star columns and both choice pills again.
                                item.TeamsheetStatus = TeamsheetStatus.Available;
                                gridUserStatus.Children.Clear();
                                gridUserStatus.ColumnDefinitions.Clear();
                                gridUserStatus.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                gridUserStatus.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                                // New inner frames are created each time. The shared status labels
                                // move into them, keeping their text and colour.
                                userAvailableStatuFrame.Content = new CustomFrame
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = 5,
                                    VerticalOptions = LayoutOptions.Fill,
                                    BorderWidth = 1,
                                    Radius = 20,
                                    HasShadow = false,
                                    BackgroundColor = DeviceInfo.Platform == DevicePlatform.iOS ? CustomColors.IXVODEXLightGreenColorHex : Color.Transparent,
                                    Content = userAvailableStatusLabel
                                };

                                userNotAvailableStatuFrame.Content = new CustomFrame
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = 5,
                                    VerticalOptions = LayoutOptions.Fill,
                                    BorderWidth = 1,
                                    Radius = 20,
                                    HasShadow = false,
                                    BackgroundColor = DeviceInfo.Platform == DevicePlatform.iOS ? CustomColors.IXVODEXDarkRed : Color.Transparent,
                                    Content = userNotAvailableStatusLabel
                                };

                                gridUserStatus.Children.Add(userAvailableStatuFrame, 0, 0);
                                gridUserStatus.Children.Add(userNotAvailableStatuFrame, 1, 0);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        await ExceptionHelper.ErrorMessage((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage, null, result, null);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the tapped view's ClassId. When the sender is not the type cast to, `as` gives
        /// null, and the NullReferenceException from .ClassId is swallowed, so whichever cast fits
        /// supplies the id. ERanking loads and opens the team hub, and the team types load member
        /// detail. The finally block always closes the popup, even when none was shown.
        /// </summary>
        private async void TgrTeamDetail_Tapped(object sender, EventArgs e)
        {

            try
            {


                string ID = string.Empty;
                try
                {
                    ID = (sender as AbsoluteLayout).ClassId;
                }
                catch (Exception ex)
                {
                }
                // Runs after the AbsoluteLayout attempt. For a peak layout this cast fails, and ID
                // keeps the value read above.
                try
                {
                    ID = (sender as StackLayout).ClassId;
                }
                catch (Exception ex)
                {
                }

                if (ID.IsNotNullOrEmpty())
                {


                    switch (TeamType)
                    {
                        case TeamType.ERanking:
                            var inp = new FilterTeamListInputForSingleTeam();
                            inp.TeamId = ID;
                            inp.Id = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                            inp.Username = Helpers.Settings.UserName;
                            var page = ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage;
                            (page as CustomContentPage).ShowPopup(ProgressLoadingView, true);


                            var result = await TeamServices.GetTeamDetailWithFixtureDates(inp);
                            (page as CustomContentPage).ClosePopup();


                            // A null result or one with an empty Id stops here. The finally block
                            // still closes the overlay shown above.
                            if (result.IsNull() || result.Id.IsNullOrEmpty())
                            {
                                return;
                            }
                            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(result, false));
                            break;
                        case TeamType.TeamTournament:
                        case TeamType.TeamLeague:


                            // For team fixtures the id is passed to
                            // MemberDetailSubView.LoadDetail, with no overlay shown first.
                            var view = new MemberDetailSubView();
                            view.LoadDetail(ID, null, null);
                            break;


                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {

                ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }

        /// <summary>
        /// Matches the button's ClassId against the home and then the away teamsheet TeamId, and
        /// opens the player list with that side's CalendarMatchId, TeamManagerId and the date as
        /// "dd-MM-yyyy". Otherwise it falls back to TeamsheetDetails when it has a CalendarMatchId
        /// and a PlayedOn. A null PlayedOn in the first two branches throws, and the catch swallows
        /// it, so nothing opens.
        /// </summary>
        private void SelectTeamButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var b = sender as Button;
                if (b.ClassId.IsNotNullOrEmpty() && item.HomeTeamsheetDetails.IsNotNull() && item.HomeTeamsheetDetails.TeamId == b.ClassId)
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TeamManagerPlayerListPage(item, item.HomeTeamsheetDetails.CalendarMatchId, item.HomeTeamsheetDetails.TeamManagerId, item.PlayedOn.Value.ToString("dd-MM-yyyy")));
                }
                else if (b.ClassId.IsNotNullOrEmpty() && item.AwayTeamsheetDetails.IsNotNull() && item.AwayTeamsheetDetails.TeamId == b.ClassId)
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TeamManagerPlayerListPage(item, item.AwayTeamsheetDetails.CalendarMatchId, item.AwayTeamsheetDetails.TeamManagerId, item.PlayedOn.Value.ToString("dd-MM-yyyy")));

                }
                else if (item.TeamsheetDetails.IsNotNull() && item.TeamsheetDetails.CalendarMatchId.IsNotNullOrEmpty() && item.PlayedOn.IsNotNull())
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TeamManagerPlayerListPage(item, item.TeamsheetDetails.CalendarMatchId, item.TeamsheetDetails.TeamManagerId, item.PlayedOn.Value.ToString("dd-MM-yyyy")));
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Called by resultButton, by fixtureInfoButton and by the card's frame tap. Only a Button
        /// whose ClassId is "enterresult" opens FixtureInfoPage in edit mode. The frame tap sends a
        /// Frame, so button is null and the page opens read-only.
        /// </summary>
        private void FixtureInfoButton_Clicked(object sender, EventArgs e)
        {
            var isEditMode = false;
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    isEditMode = button.ClassId.IsNotNullAndEmpty() && button.ClassId == "enterresult";
                }

                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new FixtureInfoPage(item, isEditMode, false));
            }
            catch (Exception ex)
            {

            }
        }
    }
}
