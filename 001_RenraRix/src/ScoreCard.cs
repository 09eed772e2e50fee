/*
 * Builds the score-card screen for one match from a MatchResultView and wires its controls to the
 * class's handler methods. The field initializers create the controls with default text and
 * layout. The constructor then reads the model's permissions, activity settings, teams, venues,
 * saved players, scores, notes and payment state. It fills and enables those controls and nests
 * them into sections. Those sections are the heading bar, payment box, date/venue frame, team
 * player pickers, rubber section and result section, all stacked into PageScrollView and set as
 * Content. Team order and the column of each home/away control come from indexes that
 * MethodExtensions.HomeAwayTeamIndex computes once at the start. Most enable flags come from
 * IsAuthorise, which CanEditScore() sets before any control that uses it is created.
 */
using FFImageLoading.Forms;
using RenraRix.Api;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.League;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Teams;
using Plugin.DeviceInfo;
using Sharpnado.MaterialFrame;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class ScoreCard : ContentView
    {
        setEntry stsetentry = new setEntry();
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        setEntry objsetEntry = new setEntry();
        setCustomListPicker objCLP = new setCustomListPicker();
        /// <summary>
        /// Platform downloader taken from the Xamarin.Forms DependencyService when the view is
        /// created; the constructor attaches Downloader_OnFileDownloaded to its OnFileDownloaded
        /// event.
        /// </summary>
        IDownloader downloader = DependencyService.Get<IDownloader>();

        /// <summary>
        /// Read-only editor for the venue notes, placed last in the date/venue frame. Its text
        /// starts as the literal "Venue Notes" and is replaced only when Model.VenueNotes is
        /// non-empty, so a match without notes shows that placeholder wording as text.
        /// </summary>
        MyEditor txtvenueNote = new MyEditor
        {
            Style = CustomStyles.MySmallEditorStyle,
            Text = "Venue Notes",
            Placeholder = "Venue Notes",
            IsEnabled = false,
            BgColor = Color.White,
            Margin = new Thickness(25, 0, 0, 0)
        };

        /// <summary>
        /// Date and time pickers for when the match is played. The constructor seeds them from
        /// Model.Match.PlayedOn and Model.Match.Time and enables them through CanEditDate() and
        /// CanEditTime().
        /// </summary>
        CustomDateView OnDatePicker = new CustomDateView("Select Date");
        CustomTimeView OnTimePicker = new CustomTimeView("Select Time");
        /// <summary>
        /// Result picker. Its options are built in the constructor from the team names and the
        /// walkover, draw and involuntary-walkover settings. It is enabled only when IsAuthorise is
        /// true, and a selection is handled by WinnerTypePicker_IteamChanged.
        /// </summary>
        CustomListPicker WinnerTypePicker = new CustomListPicker(CustomStrings.ResultScreen_SelectResult);
        /// <summary>
        /// Pickers for the home participant and the venue. Both are enabled only when Model.CanEdit
        /// is true, and their ItemSelected events go to drpSelectHomeTeam_IteamChanged and
        /// drpSelectHomeVenue_IteamChanged.
        /// </summary>
        CustomListPicker drpSelectHomeTeam = new CustomListPicker("Home Participant", Color.White);
        CustomListPicker drpSelectHomeVenue = new CustomListPicker("Venue", Color.White);

        MyLabel VenueDetailLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue details" };
        Image VenueDetailExpandArrow = new Image { Source = CustomImages.DownArrowImageSource, HorizontalOptions = LayoutOptions.End };
        /// <summary>
        /// Home markers for the result title row. HomeImage sits beside the home title and
        /// HomeImage2 beside the away title. The constructor shows at most one of them, depending
        /// on which team's ParticipantId equals Model.Match.HomeParticipantId.
        /// </summary>
        Image HomeImage = new Image { Source = CustomImages.HomeParticipantSolidIconImageSource, IsVisible = false, HeightRequest = 20, WidthRequest = 20 };
        Image HomeImage2 = new Image { Source = CustomImages.HomeParticipantSolidIconImageSource, IsVisible = false, HeightRequest = 20, WidthRequest = 20 };
        /// <summary>
        /// Payment-received ticks. One pair sits in the result title row and the other pair in the
        /// team section headers. Each is shown only when the pay gate is enabled and the matching
        /// team's FixturePayment entry reports IsPaymentReceived.
        /// </summary>
        MyImage homePaymentImage = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        MyImage awayPaymentImage = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        MyImage homePaymentImageForHeader = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        MyImage awayPaymentImageForHeader = new MyImage { Source = CustomImages.PaymentDoneImageSource, IsVisible = false, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        /// <summary>
        /// Text and picker inside the payment box. The constructor writes the label text from the
        /// fixture payment rule and fills the picker with one "Pay on behalf of" option per team; a
        /// choice is handled by TeamPaymentPicker_ItemSelected.
        /// </summary>
        MyLabel paymentHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderSmallLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
        CustomListPicker teamPaymentPicker = new CustomListPicker("Make Payment") { Margin = new Thickness(10, 0, 10, 0) };

        /// <summary>
        /// Centred title between the date/venue frame and the team sections; the constructor puts
        /// it in its own stack and sets no text on it.
        /// </summary>
        MyLabel MatchResultTitle = new MyLabel { Style = CustomStyles.MyLadderWinResultLabelStyle };
        /// <summary>
        /// Team name labels. All of them get their final text in the constructor from homeTeam and
        /// awayTeam after the "Home Team" or "Away Team" fallback is applied, so the values given
        /// here are only initial.
        /// </summary>
        MyLabel HomeTeamTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = homeTeam };
        MyLabel AwayTeamTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = awayTeam };
        MyLabel ChooseHomeTeamTitle = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Home Participant" };
        MyLabel ResultHomeTeamTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = homeTeam };
        MyLabel ResultAwayTeamTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = awayTeam };
        MyLabel HomeTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = homeTeam, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H4 };
        MyLabel AwayTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = awayTeam, HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H4 };
        MyLabel DoubleRubberTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Doubles" };
        MyLabel SinglesRubberTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Singles" };
        MyLabel ResultTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Match Result" };
        MyLabel Notes_Label = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.ManageJustPlay_Notes_Label };
        MyLabel SelectVenue = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue" };
        MyLabel venueNotelbl = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue Notes" };
        /// <summary>
        /// Captain caption for each team, built from MethodExtensions.TeamCaptainPluralString
        /// followed by " : ". It sits in column 0 of the team detail grid.
        /// </summary>
        MyLabel lblhomeTeamCaptainTitle = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = MethodExtensions.TeamCaptainPluralString + " : " };
        MyLabel lblawayTeamCaptainTitle = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = MethodExtensions.TeamCaptainPluralString + " : " };
        /// <summary>
        /// Category and captain value labels. The constructor fills them from
        /// TeamCategory1/TeamCategory2 and Model.HomeCaptains/AwayCaptains, and writes " --- " when
        /// there is nothing to show.
        /// </summary>
        MyLabel lblhomeTeamCategory = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand };
        MyLabel lblawayTeamCategory = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand };
        MyLabel lblHomeTeamCaptain = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, TextColor = CustomColors.CustomBlueHex, HorizontalTextAlignment = TextAlignment.Start };
        MyLabel lblAwayTeamCaptain = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, TextColor = CustomColors.CustomBlueHex, HorizontalTextAlignment = TextAlignment.Start };

        /// <summary>
        /// Defaults that the constructor overwrites from Model.ActivitySettings before use.
        /// PlayersPerTeam sets how many player pickers each team gets. For example, a value of 4
        /// gives pickers titled Player 1 to Player 4.
        /// </summary>
        int PlayersPerTeam = 4;
        int DoubleRubberCount = 5;
        int SingleRubberCount = 6;
        int SetsInRubberCount = 2;

        /// <summary>
        /// Captain row for the home team. The caption label goes in the Auto column 0 and the
        /// captain names go in the star column 2, with a zero-width column 1 between them.
        /// </summary>
        Grid HomeTeamDetailGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) }
            },
            Padding = 10,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        /// <summary>
        /// Same three-column captain row for the away team, filled with the away caption and
        /// captain names.
        /// </summary>
        Grid AwayTeamDetailGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) }
            },
            Padding = 10,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        /// <summary>
        /// Header row for each team section: the team title in column 0 and its payment tick in
        /// column 1, both sized to content.
        /// </summary>
        Grid HomeTeamHeader = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            Padding = 10,
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        /// <summary>
        /// Section header grids. The constructor puts the section title in the star column 0 and
        /// leaves a fixed 15-unit column on the right.
        /// </summary>
        Grid ResultHeader = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
            },
            Padding = 10,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        Grid AwayTeamHeader = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            Padding = 10,
            ColumnSpacing = 10,
            RowSpacing = 0
        };

        Grid DoubleRubberHeader = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
            },
            Padding = 10,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        Grid SingleRubberHeader = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
            },
            Padding = 10,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        /// <summary>
        /// Stacks that sit under the Doubles and Singles headers inside RubberSection. The
        /// constructor adds no rows to them.
        /// </summary>
        StackLayout DoubleLayoutGrid = new StackLayout { Padding = 15, Spacing = 20, BackgroundColor = Color.White };
        StackLayout SingleLayoutGrid = new StackLayout { Padding = 15, Spacing = 20, BackgroundColor = Color.White };

        Grid RubberButtonGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 15,
            BackgroundColor = Color.White
        };

        Grid ResultButtonGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 15,
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Button row at the foot of the result section. Its columns and the placement of Cancel,
        /// Save and Approve depend on the edit permissions, isFromTeamHub and IsOrganizer.
        /// </summary>
        Grid ResultButtonGrid1 = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 15,
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Rubber, set and game totals, one grid each, all hidden at first. The middle column 1
        /// always holds the caption label. The home and away entries go in the columns given by
        /// TwoZeroHomeTeamTeamIndex, so they can swap sides to follow the home participant.
        /// </summary>
        Grid ResultLayoutGrid0 = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 10,
            BackgroundColor = Color.White,
            IsVisible = false
        };

        Grid ResultLayoutGrid1 = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 10,
            BackgroundColor = Color.White,
            IsVisible = false
        };

        Grid ResultLayoutGrid2 = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 10,
            BackgroundColor = Color.White,
            IsVisible = false
        };

        /// <summary>
        /// Two-column row holding the home and away title stacks. OneZeroHomeAwayTeamIndex decides
        /// which side each team takes.
        /// </summary>
        Grid ResultTitleGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            ColumnSpacing = 15,
            Padding = 10,
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Score component table. The middle column holds the component label and the outer columns
        /// hold the home and away values at TwoZeroHomeTeamTeamIndex. The home component loop adds
        /// one Auto row for each displayed component.
        /// </summary>
        Grid ScoreComponentsGridLayout = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowSpacing = 20,
            ColumnSpacing = 15,
            BackgroundColor = Color.White,
            Padding = new Thickness(0, 10, 0, 10)
        };

        /// <summary>
        /// Notes row. The constructor places Notes_Entry spanning all three columns, so the
        /// label-width and 5-unit columns take no separate control.
        /// </summary>
        Grid NotesGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = 10
        };

        /// <summary>
        /// Single-column holder for WinnerTypePicker inside the result section.
        /// </summary>
        Grid AddResultGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowSpacing = 0,
            ColumnSpacing = 5,
            Padding = 10
        };

        MyButton btnBackMainsection = new MyButton { Text = "Back", Style = CustomStyles.CancelButtonStyle };
        /// <summary>
        /// "Update Players" button. It is placed in BtnCreateRubbersStk, which sits between two
        /// separators at the end of MainSection. Its click goes to btnCreateRubbers_Clicked.
        /// </summary>
        MyButton btnCreateRubbers = new MyButton { Text = "Update Players", Style = CustomStyles.SaveButtonStyle };

        StackLayout BtnCreateRubbersStk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = 10,
            Spacing = 0
        };

        /// <summary>
        /// Calculate is shown only to users who may edit the date or the result. Save and Approve
        /// both call OnSaveScoreCard, so that handler serves both buttons.
        /// </summary>
        MyButton btnCalculateResult = new MyButton { Text = "Calculate Result", Style = CustomStyles.SaveButtonStyle };
        MyButton btnSaveMatchResult = new MyButton { Text = "Save", Style = CustomStyles.SaveButtonStyle };
        MyButton btnApprove = new MyButton { Text = "Approve", Style = CustomStyles.AdminButtonStyleforRequest };
        MyButton btnCancelResult = new MyButton { Text = "Close", Style = CustomStyles.CancelButtonStyle };
        MyButton btnBackRubberSection = new MyButton { Text = "Back", Style = CustomStyles.CancelButtonStyle };

        /// <summary>
        /// Heading bar: the page name on the left, and a right-aligned stack with the licence-card
        /// icon and the match-card button.
        /// </summary>
        StackLayout ScreenHeadingstk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = 10,
            Spacing = 0,
            BackgroundColor = CustomColors.ListPickerBgColorHex,
            Orientation = StackOrientation.Horizontal
        };

        MyLabel PageNamelbl = new MyLabel
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Style = CustomStyles.MyHeaderBlackTxtLabelStyle,
            Text = "Match Result"
        };

        List<ScoreComponentValue> HomeScoreComponents = new List<ScoreComponentValue>();
        List<ScoreComponentValue> AwayScoreComponents = new List<ScoreComponentValue>();

        /// <summary>
        /// Replaced by the constructor's argument before any control reads it; this empty instance
        /// only stands until then.
        /// </summary>
        MatchResultView Model = new MatchResultView();

        /// <summary>
        /// Match-card button. The constructor sets its text to "Actions" or "View match card" when
        /// an attachment URL exists. Without one, the button is visible only to users who pass
        /// CanEditScore().
        /// </summary>
        MyButton uploadMatchCardButton = new MyButton
        {
            Style = CustomStyles.SaveButtonStyle,
            Text = "Upload match card",
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50,
            WidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50
        };

        /// <summary>
        /// Licence-card icon, tinted with AppThemeColor2 or green as the fallback. It is shown only
        /// for competition management users who can view licence cards, and a tap runs
        /// LicenceCardTapGestureRecognizer_Tapped.
        /// </summary>
        MyImage LicenceCardIcon = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            Source = "user_card.png",
            HeightRequest = 40,
            WidthRequest = 40,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            IsVisible = false
        };

        TapGestureRecognizer LicenceCardImgTapGestureRecognizer = new TapGestureRecognizer();

        /// <summary>
        /// isFromTeamHub changes the layout. When true, the result buttons use a 1:2:1 grid with
        /// only Save, the Close button is never added, and OnAppearing runs at the end of
        /// construction.
        /// </summary>
        public ScoreCard(MatchResultView _Model, bool isFromTeamHub = false)
        {
            // Any exception while building is caught at the end and discarded. A failure part-way
            // means the line that assigns Content is never reached, and the view keeps whatever
            // state it had before.
            try
            {
                BindingContext = new LeagueViewModel();
                this.isFromTeamHub = isFromTeamHub;
                Model = _Model;
                // Computes OneZeroHomeAwayTeamIndex and TwoZeroHomeTeamTeamIndex from whether
                // HomeParticipantId equals the home side's ParticipantId; the constructor uses
                // them as grid column indexes. The first is used in two-column grids. The second
                // is used in three-column grids whose middle column holds a caption.
                // HomeParticipantIsHomeTeam decides the order of the team blocks in MainSection.
                MethodExtensions.HomeAwayTeamIndex(Model.Match.HomeParticipantId, Model.Match.Home.ParticipantId, out OneZeroHomeAwayTeamIndex, out TwoZeroHomeTeamTeamIndex, out HomeParticipantIsHomeTeam);

                StackLayout rightStkForHeader = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0,
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = CustomColors.ListPickerBgColorHex,
                    Children = { LicenceCardIcon, uploadMatchCardButton }
                };
                ScreenHeadingstk.Children.Add(PageNamelbl);
                ScreenHeadingstk.Children.Add(rightStkForHeader);

                // The licence icon is shown only when both IsCompMgmt and CanViewLicenseCards are
                // true.
                if (Model.IsCompMgmt && Model.CanViewLicenseCards)
                {
                    LicenceCardIcon.IsVisible = true;
                }
                else
                {
                    LicenceCardIcon.IsVisible = false;
                }

                LicenceCardIcon.GestureRecognizers.Add(LicenceCardImgTapGestureRecognizer);
                LicenceCardImgTapGestureRecognizer.Tapped += LicenceCardTapGestureRecognizer_Tapped;
                // Calculate Result is shown when the user may edit either the date or the result.
                btnCalculateResult.IsVisible = Model.CurrentUserCanEditDate || Model.CurrentUserCanEditResult;
                IsAdmin = Settings.IsAdministrator;
                IsFixedPairings = Model.ActivitySettings.FixedPairings;
                // IsAuthorise must be set before the controls below are created, because their
                // IsEnabled reads it once at creation time. Assigning it later would leave those
                // controls as they are.
                IsAuthorise = CanEditScore();
                IsOrganizer = Model.IsOrganiser;
                // Empty or null names fall back to "Home Team" and "Away Team". For example, an
                // empty HomeName gives HomeWinText "Home Team - Winner".
                homeTeam = !string.IsNullOrEmpty(Model.HomeName) ? Model.HomeName : "Home Team";
                awayTeam = !string.IsNullOrEmpty(Model.AwayName) ? Model.AwayName : "Away Team";
                // These strings are used as both the title and the value of the result options. An
                // option's value therefore changes with the team names.
                HomeWinText = $"{homeTeam} - Winner";
                AwayWinText = $"{awayTeam} - Winner";
                HomeWalkOverText = $"{homeTeam} - WalkOver";
                AwayWalkOverText = $"{awayTeam} - WalkOver";
                InvoluntaryWalkoverText = "Involuntary Walkover";
                // Takes the team size and the rubber and set counts from the activity settings,
                // replacing the field defaults.
                PlayersPerTeam = Model.ActivitySettings.PlayersPerTeam;
                DoubleRubberCount = Model.ActivitySettings.NumberDoublesRubbers;
                SingleRubberCount = Model.ActivitySettings.NumberSinglesRubbers;
                SetsInRubberCount = Model.ActivitySettings.NumberSetsInRubber;

                HomeTeamTitle.Text = homeTeam;
                AwayTeamTitle.Text = awayTeam;

                // Captain names are joined with a bare comma. For example, captains A and B show
                // as "A,B", and an empty list shows " --- ".
                if (Model.HomeCaptains.IsNotNullAndEmpty())
                {
                    lblHomeTeamCaptain.Text = string.Join(",", Model.HomeCaptains.Select(x => x.Name));
                }
                else
                {
                    lblHomeTeamCaptain.Text = " --- ";
                }

                // The category shows in brackets only when TeamCategory1 is set and has a name at
                // this point in the constructor, for example "(Open)"; otherwise it shows " --- ".
                if (TeamCategory1 != null && !string.IsNullOrEmpty(TeamCategory1.Name))
                {
                    lblhomeTeamCategory.Text = "(" + TeamCategory1.Name + ")";
                }
                else
                {
                    lblhomeTeamCategory.Text = " --- ";
                }

                if (Model.AwayCaptains.IsNotNullAndEmpty())
                {
                    lblAwayTeamCaptain.Text = string.Join(",", Model.AwayCaptains.Select(x => x.Name));
                }
                else
                {
                    lblAwayTeamCaptain.Text = " --- ";
                }

                // The away category follows the same rule from TeamCategory2.
                if (TeamCategory2 != null && !string.IsNullOrEmpty(TeamCategory2.Name))
                {
                    lblawayTeamCategory.Text = "(" + TeamCategory2.Name + ")";
                }
                else
                {
                    lblawayTeamCategory.Text = " --- ";
                }

                ResultHomeTeamTitle.Text = homeTeam;
                ResultAwayTeamTitle.Text = awayTeam;

                HomeTitle.Text = homeTeam;
                AwayTitle.Text = awayTeam;
                // Wires each control to its handler. Save and Approve share OnSaveScoreCard.
                WinnerTypePicker.ItemSelected += WinnerTypePicker_IteamChanged;
                btnCreateRubbers.Clicked += btnCreateRubbers_Clicked;
                btnBackMainsection.Clicked += btnBackMainsection_Clicked;
                btnCalculateResult.Clicked += btnCalculateResult_Clicked;
                btnSaveMatchResult.Clicked += OnSaveScoreCard;
                btnBackRubberSection.Clicked += btnBackRubberSection_Clicked;
                btnCancelResult.Clicked += btnCancelResult_Clicked;
                btnApprove.Clicked += OnSaveScoreCard;
                // Removing the handler before adding it keeps this instance's
                // Downloader_OnFileDownloaded from being attached to the shared downloader twice.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;
                uploadMatchCardButton.Clicked += UploadMatchCardButton_Clicked;
                drpSelectHomeTeam.ItemSelected += drpSelectHomeTeam_IteamChanged;
                drpSelectHomeVenue.ItemSelected += drpSelectHomeVenue_IteamChanged;

                // The team and venue pickers follow Model.CanEdit, while the result picker follows
                // the score-edit check in IsAuthorise.
                drpSelectHomeTeam.IsEnabled = Model.CanEdit;
                drpSelectHomeVenue.IsEnabled = Model.CanEdit;
                WinnerTypePicker.IsEnabled = IsAuthorise;
                MyLabel PlayDatelbl = new MyLabel
                {
                    Style = CustomStyles.MyHeaderLabelStyle,
                    Text = "Play Date"
                };

                // Seeds the date. A saved PlayedOn wins; otherwise today is used only when the
                // date is editable. DefaultDate keeps the accepted date so that a rejected change
                // can be reverted. Any exception here is ignored and construction goes on.
                try
                {
                    if (Model.Match.PlayedOn != null)
                        OnDatePicker.SetDate(Model.Match.PlayedOn.Value);
                    else if (CanEditDate())
                        OnDatePicker.SetDate(DateTime.Now);

                    OnDatePicker.IsEnabled = CanEditDate();
                    DefaultDate = OnDatePicker.SelectedDate;
                }
                catch (Exception)
                {
                }

                try
                {
                    // Time strings are trimmed and cut to their first five characters before being
                    // parsed as HH:mm. For example, "19:30:00" becomes "19:30" and then 19:30.
                    if (!string.IsNullOrEmpty(Model.Match.Time))
                    {
                        // A string shorter than five characters, or one that does not parse,
                        // throws here. The catch then skips the line that sets
                        // OnTimePicker.IsEnabled.
                        string Time = Model.Match.Time.Trim().Substring(0, 5);
                        OnTimePicker.SetTime((DateTime.ParseExact(Time, "HH:mm", new CultureInfo("en-GB"))).TimeOfDay);
                    }

                    OnTimePicker.IsEnabled = CanEditTime();
                }
                catch (Exception)
                {
                }

                // A date change is checked against the play-by lock. A later date than
                // Model.EndDate is undone by restoring DefaultDate, and an alert is shown.
                OnDatePicker.DateChanged += async (object sender, DateTime e) =>
                {
                    try
                    {
                        // Only the date parts are compared. For example, with EndDate on the 10th,
                        // choosing the 11th is rejected while choosing the 10th is accepted.
                        if (Model.LockFixturesAfterPlayByDate && Model.EndDate != null && e.Date > Model.EndDate.Value.Date)
                        {
                            OnDatePicker.SetDate(DefaultDate);

                            // Uses the league message when the match belongs to a league, and the
                            // tournament message otherwise.
                            string messageText = Model.League != null ? Model.LeagueMessage : Model.TournamentMessage;

                            // The alert is shown through the current page of the app's
                            // NavigationPage, cast to CustomContentPage. A different page type
                            // throws, and the catch below ignores it.
                            await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", messageText, "OK");
                            return;
                        }

                        // An accepted date becomes the new point to revert to.
                        DefaultDate = e.Date;
                    }
                    catch (Exception)
                    {
                    }
                };

                StackLayout PlayDatestk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 0, 0, 0),
                    Children = { OnDatePicker }
                };

                // The time picker is indented 60 units from the date picker within the shared
                // horizontal row.
                StackLayout PlayTimestk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(60, 0, 0, 0),
                    Children = { OnTimePicker }
                };

                StackLayout PlayDateTimestk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Padding = 0,
                    Orientation = StackOrientation.Horizontal,
                    Children = { PlayDatestk, PlayTimestk }
                };

                // Venue and team icons are tinted with AppThemeColor1, falling back to blue.
                MyImage MatchImage = new MyImage()
                {
                    Source = CustomImages.LocationPinBrownIconImageSource,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex)
                };

                MyImage TeamImage = new MyImage()
                {
                    Source = CustomImages.HomeParticipantSolidIconImageSource,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex)
                };

                drpSelectHomeTeam.HorizontalOptions = LayoutOptions.FillAndExpand;
                drpSelectHomeVenue.HorizontalOptions = LayoutOptions.FillAndExpand;

                StackLayout srpSelectHomeTeamstk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { TeamImage, drpSelectHomeTeam },
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5,
                    Padding = 0
                };

                StackLayout drpSelectHomeVenuestk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { MatchImage, drpSelectHomeVenue },
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5,
                    Padding = 0
                };

                // Date/venue frame content in order: date and time, home participant picker, venue
                // picker, and the venue notes editor.
                StackLayout FirstSectionstk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    Padding = 10,
                    Children = { PlayDateTimestk, srpSelectHomeTeamstk, drpSelectHomeVenuestk, txtvenueNote }
                };

                Frame FirstSectionFrame = new Frame()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                    HasShadow = false,
                    Padding = 0,
                    CornerRadius = 5,
                    Content = FirstSectionstk
                };

                StackLayout MainAreaInScrollView = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    Children = { FirstSectionFrame }
                };

                StackLayout MatchResultTitlestk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children = { MatchResultTitle }
                };

                // Participant options come from Model.ParticipantList; a null or empty list gives
                // the picker an empty source.
                List<ListData> participantSource = new List<ListData>();
                if (Model.ParticipantList != null && Model.ParticipantList.Count > 0)
                {
                    foreach (SelectListItem teamParticipants in Model.ParticipantList)
                    {
                        participantSource.Add(new ListData
                        {
                            Title = teamParticipants.Text,
                            Value = teamParticipants.Value
                        });
                    }
                }
                drpSelectHomeTeam.ItemSource(participantSource);

                // Preselects the home participant and shows the marker on the matching side. An id
                // that matches neither team leaves the picker unset and both markers hidden.
                if (Model.Match.HomeParticipantId != null)
                {
                    if (Model.Match.HomeParticipantId == Model.Match.Home.ParticipantId)
                    {
                        drpSelectHomeTeam.SetItemValue(new ListData { Title = Model.HomeName, Value = Model.Match.Home.ParticipantId });
                        HomeImage.IsVisible = true;
                        HomeImage2.IsVisible = false;
                    }
                    else if (Model.Match.HomeParticipantId == Model.Match.Away.ParticipantId)
                    {
                        drpSelectHomeTeam.SetItemValue(new ListData { Title = Model.AwayName, Value = Model.Match.Away.ParticipantId });
                        HomeImage2.IsVisible = true;
                        HomeImage.IsVisible = false;
                    }
                }

                // Builds the venue options and preselects the one flagged Selected. If several are
                // flagged, the last one in the list wins, because each later match overwrites
                // venueSelectedItems.
                if (Model.VenueList != null && Model.VenueList.Count > 0)
                {
                    List<ListData> pickerSource = new List<ListData>();
                    ListData venueSelectedItems = null;

                    foreach (SelectListItem venueList in Model.VenueList)
                    {
                        pickerSource.Add(new ListData
                        {
                            Title = venueList.Text,
                            Value = venueList.Value
                        });

                        if (venueList.Selected)
                        {
                            venueSelectedItems = new ListData
                            {
                                Title = venueList.Text,
                                Value = venueList.Value
                            };
                        }
                    }

                    drpSelectHomeVenue.ItemSource(pickerSource);
                    if (venueSelectedItems != null)
                    {
                        drpSelectHomeVenue.SetItemValue(venueSelectedItems);
                    }
                }

                // The match's own VenueId overrides the Selected flag. SingleOrDefault expects at
                // most one venue with that value.
                if (!string.IsNullOrEmpty(Model.Match.VenueId))
                {
                    var selected = new SelectListItem();
                    var venuItem = new ListData();
                    selected = Model.VenueList.SingleOrDefault(i => i.Value == Model.Match.VenueId);
                    if (selected != null)
                    {
                        venuItem.Title = selected.Text;
                        venuItem.Value = selected.Value;
                        drpSelectHomeVenue.SetItemValue(venuItem);
                        // Calls the venue handler directly with null sender and arguments, so the
                        // selection is applied as if the user had picked it.
                        drpSelectHomeVenue_IteamChanged(null, null);
                    }
                }

                if (!string.IsNullOrEmpty(Model.VenueNotes))
                {
                    txtvenueNote.Text = Model.VenueNotes;
                }

                // Fills the home header and captain row; the category label goes in its own stack
                // below them.
                HomeTeamHeader.Children.Add(HomeTeamTitle, 0, 0);
                HomeTeamHeader.Children.Add(homePaymentImageForHeader, 1, 0);
                HomeTeamDetailGrid.Children.Add(lblhomeTeamCaptainTitle, 0, 0);
                HomeTeamDetailGrid.Children.Add(lblHomeTeamCaptain, 2, 0);

                StackLayout lblhomeTeamCatstk = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = { lblhomeTeamCategory }
                };
                AwayTeamHeader.Children.Add(AwayTeamTitle, 0, 0);
                AwayTeamHeader.Children.Add(awayPaymentImageForHeader, 1, 0);

                AwayTeamDetailGrid.Children.Add(lblawayTeamCaptainTitle, 0, 0);
                AwayTeamDetailGrid.Children.Add(lblAwayTeamCaptain, 2, 0);

                StackLayout lblawayTeamCatstk = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = { lblawayTeamCategory }
                };

                // Player picker stacks are shown only to users who may edit the result.
                HomeTeamListEntry = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 5, 5),
                    IsVisible = Model.CurrentUserCanEditResult
                };

                AwayTeamListEntry = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 0, 5, 5),
                    IsVisible = Model.CurrentUserCanEditResult
                };

                BtnCreateRubbersStk.Children.Add(btnCreateRubbers);

                StackLayout BtnCreateRubbersStk1 = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 0, 5),
                    Children =
                    {
                        new SeparatorView(),
                        BtnCreateRubbersStk,
                        new SeparatorView()
                    },
                    IsVisible = Model.CurrentUserCanEditResult
                };

                // Adds one home picker and one away picker for each player slot, i from 0 to
                // PlayersPerTeam - 1.
                for (int i = 0; i < PlayersPerTeam; i++)
                {
                    List<ListData> homeTeamsource = new List<ListData>();
                    List<ListData> awayTeamsource = new List<ListData>();

                    int j = i + 1;
                    string homeName, awayName;
                    // A saved name is taken only when the score card has an entry at index i that
                    // is not null; a short list gives "". Without a score card, both names are
                    // null.
                    if (Model.Match.ScoreCard != null)
                    {
                        homeName = Model.Match.ScoreCard.HomePlayers.Count > i && Model.Match.ScoreCard.HomePlayers[i] != null ? Model.Match.ScoreCard.HomePlayers[i] : "";

                        awayName = Model.Match.ScoreCard.AwayPlayers.Count > i && Model.Match.ScoreCard.AwayPlayers[i] != null ? Model.Match.ScoreCard.AwayPlayers[i] : "";
                    }
                    else
                    {
                        homeName = null;
                        awayName = null;
                    }

                    // Each picker gets its own source list, rebuilt from all home team members in
                    // every pass of the loop.
                    if (Model.AllHomeTeamMembers != null && Model.AllHomeTeamMembers.Count > 0)
                    {
                        foreach (SelectListItem memberlists in Model.AllHomeTeamMembers)
                        {
                            homeTeamsource.Add(new ListData
                            {
                                Title = memberlists.Text,
                                Value = memberlists.Value
                            });
                        }
                    }
                    // ClassId tags the picker with its slot, for example "homeTeam0" for the first
                    // home slot and "AwayeTeam0" for the first away slot.
                    CustomListPicker playerSelctpicker = new CustomListPicker("") { ClassId = "homeTeam" + i.ToString(), IsEnabled = IsAuthorise };
                    playerSelctpicker.ItemSource(homeTeamsource);
                    // A saved player is shown as both the selected item (title only, no value) and
                    // the picker title. An empty slot is titled by position, for example "Player
                    // 1" when i is 0.
                    if (homeName.IsNotNullAndEmpty())
                    {
                        playerSelctpicker.SetItemValue(new ListData { Title = homeName });
                        playerSelctpicker.SetTitle(homeName);
                    }
                    else
                    {
                        playerSelctpicker.SetTitle("Player " + j.ToString());
                    }
                    HomeTeamListEntry.Children.Add(playerSelctpicker);

                    if (Model.AllAwayTeamMembers != null && Model.AllAwayTeamMembers.Count > 0)
                    {
                        foreach (SelectListItem memberlists in Model.AllAwayTeamMembers)
                        {
                            awayTeamsource.Add(new ListData
                            {
                                Title = memberlists.Text,
                                Value = memberlists.Value
                            });
                        }
                    }
                    CustomListPicker playerSelctpicker1 = new CustomListPicker("") { ClassId = "AwayeTeam" + i.ToString(), IsEnabled = IsAuthorise };
                    playerSelctpicker1.ItemSource(awayTeamsource);
                    if (awayName.IsNotNullAndEmpty())
                    {
                        playerSelctpicker1.SetItemValue(new ListData { Title = awayName });
                        playerSelctpicker1.SetTitle(awayName);
                    }
                    else
                    {
                        playerSelctpicker1.SetTitle("Player " + j.ToString());
                    }
                    AwayTeamListEntry.Children.Add(playerSelctpicker1);

                    if (((i + 1) / 2 % 1 != 0) && IsFixedPairings)
                    {
                        MyLabel plusLabel = new MyLabel()
                        {
                            Text = "+",
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.Black,
                            ClassId = "pluslable"
                        };
                        HomeTeamListEntry.Children.Add(plusLabel);
                        MyLabel plusLabel1 = new MyLabel()
                        {
                            Text = "+",
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.Black,
                            ClassId = "pluslable"
                        };
                        AwayTeamListEntry.Children.Add(plusLabel1);
                    }
                }

                StackLayout HomeLayoutGrid = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = { HomeTeamHeader, HomeTeamDetailGrid, lblhomeTeamCatstk }
                };
                StackLayout AwayLayoutGrid = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = { AwayTeamHeader, AwayTeamDetailGrid, lblawayTeamCatstk }
                };

                // The home participant's block comes first, so the team order follows who is
                // hosting. The Update Players button is always last.
                MainSection = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                };
                if (HomeParticipantIsHomeTeam)
                {
                    MainSection.Children.Add(HomeLayoutGrid);
                    MainSection.Children.Add(HomeTeamListEntry);
                    MainSection.Children.Add(AwayLayoutGrid);
                    MainSection.Children.Add(AwayTeamListEntry);
                }
                else
                {
                    MainSection.Children.Add(AwayLayoutGrid);
                    MainSection.Children.Add(AwayTeamListEntry);
                    MainSection.Children.Add(HomeLayoutGrid);
                    MainSection.Children.Add(HomeTeamListEntry);
                }
                MainSection.Children.Add(BtnCreateRubbersStk1);


                DoubleRubberHeader.Children.Add(DoubleRubberTitle, 0, 0);
                SingleRubberHeader.Children.Add(SinglesRubberTitle, 0, 0);
                StackLayout DoubleLayoutSection = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { DoubleRubberHeader, DoubleLayoutGrid },
                    Padding = 0,
                };

                StackLayout SingleLayoutSection = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { SingleRubberHeader, SingleLayoutGrid },
                    Padding = 0
                };

                // Rubber section: the doubles and singles stacks, then the Calculate Result button
                // between two separators.
                RubberSection = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { DoubleLayoutSection, SingleLayoutSection, new SeparatorView(), new StackLayout { Padding = new Thickness(5, 0), Children = { btnCalculateResult } }, new SeparatorView() },
                    Padding = 0
                };

                ResultHeader.Children.Add(ResultTitle, 0, 0);

                // Hidden stack that holds only the Close button, used when the user can edit
                // neither the date nor the result.
                StackLayout validationMessage = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false,
                    Padding = new Thickness(5, 0)
                };
                // Editors get the button row. From the team hub, the columns become 1:2:1 and only
                // Save is placed, in the wide middle column. Otherwise Close goes in column 0 and
                // Save in column 1.
                if (Model.CurrentUserCanEditDate || Model.CurrentUserCanEditResult)
                {
                    if (isFromTeamHub)
                    {
                        ResultButtonGrid1.ColumnDefinitions.Clear();
                        ResultButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        ResultButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                        ResultButtonGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        ResultButtonGrid1.Children.Add(btnSaveMatchResult, 1, 0);
                    }
                    else
                    {
                        ResultButtonGrid1.Children.Add(btnCancelResult, 0, 0);
                        ResultButtonGrid1.Children.Add(btnSaveMatchResult, 1, 0);
                    }
                    validationMessage.IsVisible = false;
                    ResultButtonGrid1.IsVisible = true;
                }
                else
                {
                    // Non-editors outside the team hub see only the Close button, inside
                    // validationMessage, and the button row is hidden. Non-editors from the team
                    // hub get neither.
                    if (!isFromTeamHub)
                    {
                        validationMessage.Children.Add(btnCancelResult);
                        validationMessage.IsVisible = true;
                        ResultButtonGrid1.IsVisible = false;
                    }
                }
                // Approve is placed in column 2 for organisers. If the button row is hidden,
                // Approve is hidden with it.
                if (IsOrganizer)
                {
                    ResultButtonGrid1.Children.Add(btnApprove, 2, 0);
                }
                // Title stacks for the result row. Each holds a home marker, the team name and the
                // payment tick.
                StackLayout HomeTeamStk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 5,
                    Orientation = StackOrientation.Horizontal,
                    Children = { HomeImage, HomeTitle, homePaymentImage }
                };

                StackLayout AwayTeamStk = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 5,
                    Orientation = StackOrientation.Horizontal,
                    Children = { HomeImage2, AwayTitle, awayPaymentImage }
                };

                ResultTitleGrid.Children.Add(HomeTeamStk, OneZeroHomeAwayTeamIndex[0], 0);
                ResultTitleGrid.Children.Add(AwayTeamStk, OneZeroHomeAwayTeamIndex[1], 0);
                // Result options always include the two winner entries and then add others by
                // setting. For example, with walkovers and draws enabled but no involuntary
                // walkovers, the options are home winner, away winner, home walkover, away
                // walkover and "Draw".
                List<ListData> resultValues = new List<ListData>();
                resultValues.Add(new ListData
                {
                    Title = HomeWinText,
                    Value = HomeWinText
                });

                resultValues.Add(new ListData
                {
                    Title = AwayWinText,
                    Value = AwayWinText
                });

                if (Model.ActivitySettings.HasWalkovers)
                {
                    resultValues.Add(new ListData
                    {
                        Title = HomeWalkOverText,
                        Value = HomeWalkOverText
                    });

                    resultValues.Add(new ListData
                    {
                        Title = AwayWalkOverText,
                        Value = AwayWalkOverText
                    });
                }
                if (Model.ActivitySettings.HasDraws)
                {
                    resultValues.Add(new ListData
                    {
                        Title = "Draw",
                        Value = "Draw"
                    });
                }
                if (Model.ActivitySettings.HasInvoluntaryWalkovers)
                {
                    resultValues.Add(new ListData
                    {
                        Title = InvoluntaryWalkoverText,
                        Value = InvoluntaryWalkoverText
                    });
                }
                WinnerTypePicker.ItemSource(resultValues);
                AddResultGrid.Children.Add(WinnerTypePicker, 0, 0);

                // Numeric entries for rubber totals on each side, with Model.SubMatchPlural as the
                // middle caption; they are enabled only through IsAuthorise.
                HomeTeamRubberEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                AwayTeamRubberEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                RubberResult = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = Model.SubMatchPlural,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                ResultLayoutGrid0.Children.Add(HomeTeamRubberEntry, TwoZeroHomeTeamTeamIndex[0], 0);
                ResultLayoutGrid0.Children.Add(RubberResult, 1, 0);
                ResultLayoutGrid0.Children.Add(AwayTeamRubberEntry, TwoZeroHomeTeamTeamIndex[1], 0);

                // Numeric set entries captioned with Model.MRUPlural, laid out like the rubber
                // row.
                HomeTeamSetsEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                AwayTeamSetsEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                SetsResult = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = Model.MRUPlural,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                ResultLayoutGrid1.Children.Add(HomeTeamSetsEntry, TwoZeroHomeTeamTeamIndex[0], 0);
                ResultLayoutGrid1.Children.Add(SetsResult, 1, 0);
                ResultLayoutGrid1.Children.Add(AwayTeamSetsEntry, TwoZeroHomeTeamTeamIndex[1], 0);

                // Numeric game entries captioned with Model.MRUValuePlural, laid out like the
                // rubber row.
                HomeTeamGamesEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                AwayTeamGamesEntry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    IsEnabled = IsAuthorise,
                    Keyboard = Keyboard.Numeric,
                };
                GamesResult = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = Model.MRUValuePlural,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                ResultLayoutGrid2.Children.Add(HomeTeamGamesEntry, TwoZeroHomeTeamTeamIndex[0], 0);
                ResultLayoutGrid2.Children.Add(GamesResult, 1, 0);
                ResultLayoutGrid2.Children.Add(AwayTeamGamesEntry, TwoZeroHomeTeamTeamIndex[1], 0);

                // Manual point entries, one for each side. They are placed in the second row of
                // points below the "Points" captions.
                ManualScore1Entry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = IsAuthorise
                };
                ManualScore2Entry = new MyEntry
                {
                    Style = CustomStyles.MyEntryStyle,
                    Keyboard = Keyboard.Numeric,
                    IsEnabled = IsAuthorise
                };

                Grid ScoreEntryLayoutGrid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition() { Width = new GridLength(1 , GridUnitType.Star)},
                        new ColumnDefinition() { Width = new GridLength(1 , GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10,
                };

                MyLabel ScoreEntryLayoutGrid1_Label = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = "Points"
                };

                MyLabel ScoreEntryLayoutGrid2_Label = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    Text = "Points"
                };

                var homePoint = new ContentView { Content = ScoreEntryLayoutGrid1_Label, Padding = new Thickness(10, 5), BackgroundColor = CustomColors.CustomGrayBackgroundHex };
                var awayPoint = new ContentView { Content = ScoreEntryLayoutGrid2_Label, Padding = new Thickness(10, 5), BackgroundColor = CustomColors.CustomGrayBackgroundHex };

                ScoreEntryLayoutGrid.Children.Add(homePoint, OneZeroHomeAwayTeamIndex[0], 0);
                ScoreEntryLayoutGrid.Children.Add(awayPoint, OneZeroHomeAwayTeamIndex[1], 0);

                Grid ScoreEntryLayoutGrid3 = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition() { Width = new GridLength(1 , GridUnitType.Star)},
                        new ColumnDefinition() { Width = new GridLength(1 , GridUnitType.Star)},
                    },
                    RowSpacing = 10,
                    ColumnSpacing = 10,
                };

                var homePoint1 = new ContentView { Content = ManualScore1Entry, BackgroundColor = CustomColors.CustomGrayBackgroundHex, Padding = new Thickness(10) };
                var awayPoint1 = new ContentView { Content = ManualScore2Entry, BackgroundColor = CustomColors.CustomGrayBackgroundHex, Padding = new Thickness(10) };

                ScoreEntryLayoutGrid3.Children.Add(homePoint1, OneZeroHomeAwayTeamIndex[0], 0);
                ScoreEntryLayoutGrid3.Children.Add(awayPoint1, OneZeroHomeAwayTeamIndex[1], 0);
                // Default-assigned, rained-off and walkover results lock the manual points and
                // leave them empty. Other results load the saved values.
                if (Model.Match.Result == MatchResult.DefaultAssigned || Model.Match.Result == MatchResult.RainedOff
                    || Model.Match.Result == MatchResult.HomeWalkOver || Model.Match.Result == MatchResult.AwayWalkOver
                    || Model.Match.Result == MatchResult.InvoluntaryWalkOver)
                {
                    ManualScore1Entry.IsEnabled = false; ManualScore2Entry.IsEnabled = false;
                }
                else
                {
                    // The "0.#####" format drops trailing zeros and keeps up to five decimals. For
                    // example, 3.50 shows "3.5" and 4 shows "4". A missing score shows "".
                    ManualScore1Entry.Text = Model.Match.Home.ManualScore != null ? ((decimal)Model.Match.Home.ManualScore).ToString("0.#####") : "";
                    ManualScore2Entry.Text = Model.Match.Away.ManualScore != null ? ((decimal)Model.Match.Away.ManualScore).ToString("0.#####") : "";
                }
                // The whole points block is shown only when manual scoring is enabled for the
                // activity.
                StackLayout PointEntryLayoutGrid = new StackLayout()
                {
                    Children =
                    {
                        ScoreEntryLayoutGrid,
                        ScoreEntryLayoutGrid3
                    },
                    IsVisible = Model.ActivitySettings.ManualScore,
                    Spacing = 10,
                    Padding = new Thickness(10,0)
                };

                string matchnote = Model.Match.Notes;
                // The editor's text starts as the literal "Notes" and is replaced only by a
                // non-empty match note, so a match without notes shows that word as content.
                Notes_Entry = new MyEditor
                {
                    Style = CustomStyles.MyEditorStyle,
                    Placeholder = "Notes",
                    Text = "Notes",
                    IsEnabled = IsAuthorise
                };
                if (!string.IsNullOrEmpty(matchnote))
                {
                    Notes_Entry.Text = matchnote;
                }
                // Places the notes editor in row 0 across columns 0 to 2, covering all three
                // columns.
                NotesGrid.Children.Add(Notes_Entry, 0, 3, 0, 1);
                // With a stored match card, the button stays visible, and its text depends on
                // whether the user may edit scores. Without one, only score editors see the
                // default upload button.
                if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
                {
                    if (IsAuthorise)
                    {
                        uploadMatchCardButton.Text = "Actions";
                    }
                    else
                    {
                        uploadMatchCardButton.Text = "View match card";
                    }
                }
                else
                {
                    uploadMatchCardButton.IsVisible = IsAuthorise;
                }
                // Score Board
                if(Model.Match.Home.ScoreComponents!= null && Model.Match.Home.ScoreComponents.Count > 0)
                {
                    // j counts only displayed components, so hidden ones leave no empty row. For
                    // example, components A (shown), B (hidden) and C (shown) go to rows 0 and 1
                    // with ClassIds "home0" and "home2".
                    int j = 0;
                    for (int i = 0; i < Model.Match.Home.ScoreComponents.Count; i++)
                    {
                        // Each home component is shown only when the definition in
                        // Model.ScoreComponents with the same Label has DisplayComponent set.
                        bool displayComponent = Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Home.ScoreComponents[i].Label)).DisplayComponent;
                        if (displayComponent == true)
                        {
                            MyLabel label = new MyLabel
                            {
                                Style = CustomStyles.MyLabelStyle,
                                Text = (Model.Match.Home.ScoreComponents[i].Label == null ? "" : Model.Match.Home.ScoreComponents[i].Label.ToString()),
                                HorizontalOptions = LayoutOptions.CenterAndExpand
                            };
                            var clabel = new ContentView { Content = label, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill,ClassId = "homelabel" + i };

                            MyEntry homeComponentValue = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                Keyboard = Keyboard.Numeric,
                                IsEnabled = IsAuthorise,
                                Text = Model.Match.Home.ScoreComponents[i].Value == null ? "" : Model.Match.Home.ScoreComponents[i].Value.ToString()
                            };

                            // Component values are locked for default-assigned, rained-off and
                            // walkover results, the same as the manual points.
                            if (Model.Match.Result == MatchResult.DefaultAssigned || Model.Match.Result == MatchResult.RainedOff
                                || Model.Match.Result == MatchResult.HomeWalkOver || Model.Match.Result == MatchResult.AwayWalkOver
                                || Model.Match.Result == MatchResult.InvoluntaryWalkOver)
                            {
                                homeComponentValue.IsEnabled = false;
                            }
                            // The wrapper is also disabled when the user may not edit scores. Its
                            // ClassId "home" + i keeps the component's original index.
                            var homeValue = new ContentView { Content = homeComponentValue, IsEnabled = IsAuthorise, ClassId = "home" + i };
                            // Rows are added only in the home loop. Away values line up with home
                            // rows only when both teams list the same components in the same
                            // order.
                            ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Auto) });
                            ScoreComponentsGridLayout.Children.Add(homeValue, TwoZeroHomeTeamTeamIndex[0], j);
                            ScoreComponentsGridLayout.Children.Add(clabel, 1, j++);
                        }
                    }
                }
                if (Model.Match.Away.ScoreComponents != null && Model.Match.Away.ScoreComponents.Count > 0)
                {
                    // k counts displayed away components the same way j does. The away value for
                    // the nth displayed component lands in row n beside the home value.
                    int k = 0;
                    for (int i = 0; i < Model.Match.Away.ScoreComponents.Count; i++)
                    {
                        bool displayComponent = Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Away.ScoreComponents[i].Label)).DisplayComponent;
                        if(displayComponent == true)
                        {
                            MyEntry awayComponentValue = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                Keyboard = Keyboard.Numeric,
                                IsEnabled = IsAuthorise,
                                Text = Model.Match.Away.ScoreComponents[i].Value == null ? "" : Model.Match.Away.ScoreComponents[i].Value.ToString()
                            };
                            if (Model.Match.Result == MatchResult.DefaultAssigned || Model.Match.Result == MatchResult.RainedOff
                                || Model.Match.Result == MatchResult.HomeWalkOver || Model.Match.Result == MatchResult.AwayWalkOver
                                || Model.Match.Result == MatchResult.InvoluntaryWalkOver)
                            {
                                awayComponentValue.IsEnabled = false;
                            }
                            // ClassId "away" + i keeps the component's original index, matching
                            // the home side's numbering.
                            var awayValue = new ContentView { Content = awayComponentValue, IsEnabled = IsAuthorise, ClassId = "away" + i };
                            ScoreComponentsGridLayout.Children.Add(awayValue, TwoZeroHomeTeamTeamIndex[1], k++);
                        }
                    }
                }
                var ScoreComponents = new StackLayout()
                {
                    Children = {
                        ScoreComponentsGridLayout
                    },
                    Padding = 0,
                    Spacing = 0,
                    Margin = new Thickness(10,0,10,0)
                };

                // Result section order: header, team titles, result picker, the three total rows,
                // points, score components, separator, notes, and then the button row or the Close
                // message.
                ResultSection = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { ResultHeader, ResultTitleGrid, AddResultGrid, ResultLayoutGrid0, ResultLayoutGrid1, ResultLayoutGrid2, PointEntryLayoutGrid, ScoreComponents, new SeparatorView(), NotesGrid, ResultButtonGrid1, validationMessage },
                    Padding = 0,
                    Spacing = 0
                };

                StackLayout paymentHeader = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = 10,
                    Spacing = 10,
                    Orientation = StackOrientation.Vertical,
                    Children = { paymentHeaderLabel, teamPaymentPicker }
                };

                teamPaymentPicker.ItemSelected += TeamPaymentPicker_ItemSelected;

                Frame paymentFrame = new Frame()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    OutlineColor = CustomColors.CustomGrayBackgroundHex,
                    HasShadow = false,
                    Padding = 0,
                    CornerRadius = 5,
                    Content = paymentHeader
                };

                // The payment box is hidden unless the pay-gate checks below pass.
                StackLayout paymentContainer = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10, 10, 10, 0),
                    IsVisible = false,
                    Children = { paymentFrame }
                };

                // The payment box appears only when fixture payments are configured with the gate
                // enabled, a non-null non-zero amount, and a known current member.
                if (Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.MatchPayments.Amount.IsNotNull())
                {
                    if (Model.MatchPayments.Amount != 0.0 && Model.CurrentMemberId.IsNotNullOrEmpty())
                    {
                        paymentContainer.IsVisible = true;
                        // The header wording follows the payment rule. ParticipantFee reads "All
                        // participant payments need to be made before results can be entered."
                        // MatchTypeFee starts "Match payment" instead.
                        if (Model.MatchPayments.FixturePaymentParticipantRule == FixturePaymentParticipantRules.ParticipantFee)
                        {
                            paymentHeaderLabel.Text = "All participant payments";
                        }
                        else if (Model.MatchPayments.FixturePaymentParticipantRule == FixturePaymentParticipantRules.MatchTypeFee)
                        {
                            paymentHeaderLabel.Text = "Match payment";
                        }

                        paymentHeaderLabel.Text += " need to be made before results can be entered.";

                        List<ListData> pickerSource = new List<ListData>();

                        // Each option pays for a team, and its value is that team's first member.
                        // An option is disabled once that team's fixture payment is received, so a
                        // team that has already paid cannot be chosen.
                        pickerSource.Add(new ListData
                        {
                            Title = $"Pay on behalf of {Model.HomeName}",
                            Value = Model.Match.Home.Members[0],
                            Disable = Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsPaymentReceived ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false
                        });

                        pickerSource.Add(new ListData
                        {
                            Title = $"Pay on behalf of {Model.AwayName}",
                            Value = Model.Match.Away.Members[0],
                            Disable = Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsPaymentReceived ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false
                        });

                        teamPaymentPicker.ItemSource(pickerSource);
                    }
                }

                // Each tick shows only when the gate is enabled and the matching team's payment
                // record exists with IsPaymentReceived true. The same value drives the result row
                // tick and the header tick.
                homePaymentImage.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsNotNull() ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false;
                awayPaymentImage.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsNotNull() ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false;
                homePaymentImageForHeader.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.HomePayment.IsNotNull() ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false;
                awayPaymentImageForHeader.IsVisible = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment.IsNotNull() && Model.Match.FixturePayment.AwayPayment.IsNotNull() ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false;

                // Stacks every section, from the heading bar down to the result section, in a
                // single content view that fills the remaining height.
                PageScrollView = new ContentView
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            ScreenHeadingstk,
                            paymentContainer,
                            MainAreaInScrollView,
                            MatchResultTitlestk,
                            MainSection,
                            RubberSection,
                            ResultSection
                        },
                        Spacing = 0
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var ScreenContainer = new StackLayout
                {
                    Children =
                    {
                        PageScrollView
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White
                };

                // Content is assigned only here, after every section has been built.
                Content = ScreenContainer;

                // From the team hub, OnAppearing is called right after the content is set.
                if (isFromTeamHub)
                {
                    OnAppearing();
                }
            }
            catch (Exception ex)
            {

            }

        }
    }
}
