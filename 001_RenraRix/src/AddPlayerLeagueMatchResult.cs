/*
 * Builds a match-result form for a league or ladder fixture from a MatchResultView: match-card and
 * licence-card controls, an optional payment section, participant, venue, date and time pickers, a
 * winner picker, paired score entries, score components, notes, player records and Save, Reset and
 * Cancel buttons. The constructor lays the form out, but the pickers are filled only by
 * LoadPlayerLeagueScoreCard through OnAppearing, so hosts must call it unless isFromTeamHub is
 * passed. Choosing a result runs SetWalkover, which clears or re-enables the entries. Save runs
 * ValidateForm, which reads the entries back by child position into shared lists, then posts a
 * Match through TournamentServices or PlayerLeagueServices, chosen by activity type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.League;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using ListData = RenraRix.ViewModels.Pickers.ListData;
using MatchType = RenraRix.Common.MatchType;

namespace RenraRix
{
    /// <summary>
    /// The whole visual tree is created in the constructor and assigned to Content at its end.
    /// Later handlers find score entries by their position among grid children rather than by
    /// stored references, so the order in which children are added below matters.
    /// </summary>
    public class AddPlayerLeagueMatchResult : ContentView
    {
        #region Variable Declaration

        /// <summary>
        /// Resolved through DependencyService in the constructor. Its OnFileDownloaded event closes
        /// the loading popup that the "Download Match Card" action opens, and then reports the
        /// outcome.
        /// </summary>
        private readonly IDownloader downloader;
        /// <summary>
        /// One popup instance is reused for every network call. Each ShowPopup in this class is
        /// followed by a ClosePopup on the success path and, in most handlers, again in the catch
        /// block.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        private bool participatCategory;
        /// <summary>
        /// Home score per MRU, rebuilt by ValidateForm on each Save. It holds one slot per MRU, and
        /// a slot stays null unless both entries of that row hold text and the result is not Void,
        /// Abandoned or Involuntary Walkover.
        /// </summary>
        List<decimal?> ParticipantOneSet = new List<decimal?>();
        /// <summary>
        /// Away counterpart of ParticipantOneSet, filled in the same loop so both lists always have
        /// the same length. Reset sends these lists as they are, without calling ValidateForm, so
        /// they hold whatever the last validation produced, or nothing if no save ran.
        /// </summary>
        List<decimal?> ParticipantTwoSet = new List<decimal?>();
        /// <summary>
        /// Label and value pairs read back from the home half of ScoreComponentsGridLayout by
        /// ValidateForm. A blank or non-numeric entry becomes a null value.
        /// </summary>
        List<ScoreComponentValue> HomeScoreComponents = new List<ScoreComponentValue>();
        /// <summary>
        /// Away label and value pairs, read from the second half of ScoreComponentsGridLayout
        /// starting at Children.Count / 2.
        /// </summary>
        List<ScoreComponentValue> AwayScoreComponents = new List<ScoreComponentValue>();
        /// <summary>
        /// Its item values are the strings built from participant names, such as HomeWinText, and
        /// the handlers identify the chosen result by comparing the selected Value with those
        /// strings.
        /// </summary>
        private CustomListPicker WinnerTypePicker = new CustomListPicker(CustomStrings.ResultScreen_SelectResult, Color.White);
        /// <summary>
        /// Filled from Model.WalkoverReasons in the constructor. SetWalkover inserts it into
        /// AddResultGrid row 1 only while a home or away walkover is selected, and ValidateForm
        /// refuses to save either walkover without a non-empty reason.
        /// </summary>
        private CustomListPicker WalkoverReasonsPicker = new CustomListPicker("Select walkover reason", Color.White);
        /// <summary>
        /// Set from Match.PlayedOn, or to today for date editors, by LoadPlayerLeagueScoreCard.
        /// Reset sets it to DateTime.MinValue, which Save turns into a null PlayedOnforMobile.
        /// </summary>
        CustomDateView DatePicker = new CustomDateView("Select Date");
        /// <summary>
        /// Its value is sent as Match.Time on Save and Reset. LoadPlayerLeagueScoreCard fills it
        /// from the first five characters of Match.Time.
        /// </summary>
        CustomTimeView OnTimePicker = new CustomTimeView("Select Time");
        /// <summary>
        /// Date and time halves sit side by side in DateTimeLayout. The time half has a 60 unit
        /// left pad that separates it from the date.
        /// </summary>
        StackLayout Datestk = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 0, 0), Spacing = 0, Orientation = StackOrientation.Horizontal };
        StackLayout Timestk = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(60, 0, 0, 0), Spacing = 0, Orientation = StackOrientation.Horizontal };
        /// <summary>
        /// Added to SelectHomeTeamStk for every sport, while the participant and venue rows are
        /// added only for single-MRU sports.
        /// </summary>
        StackLayout DateTimeLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0, Orientation = StackOrientation.Horizontal };

        //define view
        Grid SelectHomeTeamGrid = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(CustomStyles.FormBoxViewSize, GridUnitType.Absolute)},
                    new ColumnDefinition {Width=new GridLength(15,GridUnitType.Absolute) },
                    new ColumnDefinition {Width=new GridLength(1,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength(15,GridUnitType.Absolute) },
                    new ColumnDefinition {Width=new GridLength(2,GridUnitType.Star) },
                    new ColumnDefinition {Width=new GridLength(15,GridUnitType.Absolute) },
                },
            Padding = 0,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        /// <summary>
        /// Vertical stack for the date and time row and, for single-MRU sports, the participant
        /// picker, the venue picker and the venue notes editor.
        /// </summary>
        StackLayout SelectHomeTeamStk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 10,
            Padding = 10,
            Orientation = StackOrientation.Vertical
        };

        /// <summary>
        /// Rounded frame that wraps SelectHomeTeamStk. It is placed in selecthometeammainstk, which
        /// is the second child of the main stack.
        /// </summary>
        Frame SelectHomeTeamFrame = new Frame
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
            HasShadow = false,
            Padding = 0,
            CornerRadius = 5
        };

        /// <summary>
        /// Outer padded holder of the participant frame, added to Stk after the payment section.
        /// </summary>
        StackLayout selecthometeammainstk = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = 10
        };

        /// <summary>
        /// Row for the venue label and picker: icon column, gap, label at column 2, gap, control at
        /// column 4. It sits inside the collapsible VenueDetail section.
        /// </summary>
        Grid SelectVenueGrid1 = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(CustomStyles.FormBoxViewSize, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width=new GridLength(15,GridUnitType.Absolute)},
                    new ColumnDefinition { Width=new GridLength(2,GridUnitType.Star)},
                    new ColumnDefinition { Width=new GridLength(15,GridUnitType.Absolute)},
                },
            Padding = 0,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        /// <summary>
        /// Same six-column layout as SelectVenueGrid1, holding the venue notes label and
        /// txtvenueNote.
        /// </summary>
        Grid SelectVenueGrid2 = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(CustomStyles.FormBoxViewSize, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width=new GridLength(15,GridUnitType.Absolute)},
                    new ColumnDefinition {Width=new GridLength(2,GridUnitType.Star)},
                    new ColumnDefinition {Width=new GridLength(15,GridUnitType.Absolute)},
                },
            Padding = 0,
            ColumnSpacing = 0,
            RowSpacing = 0
        };

        MyLabel ChooseHomeTeamTitle = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Home Participant" };
        /// <summary>
        /// Choosing an item saves the home participant on the server through the view model and
        /// raises ReloadResult with the returned fixture. Save also reads its value as the home
        /// side id.
        /// </summary>
        CustomListPicker drpSelectHomeTeam = new CustomListPicker("Home Participant", Color.White);
        /// <summary>
        /// Choosing an item fetches that venue's notes into VenueNotesEditor.
        /// LoadPlayerLeagueScoreCard also calls the handler directly after preselecting a venue.
        /// </summary>
        CustomListPicker drpSelectHomeVenue = new CustomListPicker("Venue", Color.White);
        MyLabel SelectVenue = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue" };
        MyLabel venueNotelbl = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue Notes" };
        /// <summary>
        /// Placed in SelectVenueGrid2, and its text is not read by any save path in this class.
        /// </summary>
        MyEntry txtvenueNote = new MyEntry { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

        /// <summary>
        /// Score entry grid: each MRU row adds the home cell and then the away cell, so
        /// Children[2*i] is the home entry wrapper and Children[2*i+1] the away one for row i,
        /// whichever column each sits in. ValidateForm, SetWalkover and Reset all index it this
        /// way.
        /// </summary>
        Grid SetsLayout = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
            RowSpacing = 10,
            ColumnSpacing = 10,
        };

        /// <summary>
        /// All home component children are added first, three per displayed component (label, entry
        /// wrapper, spacer), and then all away children. With n components on each side Count is
        /// 6n, home entries sit at 1, 4, 7… and away entries at the same positions plus Count/2.
        /// For n = 2: home entries 1 and 4, away entries 7 and 10.
        /// </summary>
        Grid ScoreComponentsGridLayout = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
            RowSpacing = 0,
            ColumnSpacing = 10,
        };

        #region VenueNotes

        /// <summary>
        /// Read-only display of notes for the chosen venue. It starts with the text "Venue Notes"
        /// until Model.VenueNotes or a venue fetch replaces it.
        /// </summary>
        MyEditor VenueNotesEditor = new MyEditor
        {
            Style = CustomStyles.MySmallEditorStyle,
            Text = "Venue Notes",
            Placeholder = "Venue Notes",
            IsEnabled = false,
            BgColor = Color.White,
            Margin = new Thickness(25, 0, 0, 0),
        };
        #endregion
        #region Notes

        /// <summary>
        /// Starts with the text "Notes" and keeps it unless the match already has notes. Its text
        /// is sent as Match.Notes on Save, while Reset sends an empty string instead.
        /// </summary>
        MyEditor NotesEditor = new MyEditor
        {
            Style = CustomStyles.MySmallEditorStyle,
            Text = "Notes",
            Placeholder = "Notes",
            IsVisible = true,
            BgColor = Color.White
        };
        #endregion

        /// <summary>
        /// Top bar: the page title on the left, and the licence-card icon with the match-card
        /// button pushed to the right.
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
            VerticalTextAlignment = TextAlignment.Center,
            Text = "Match Result",
        };

        /// <summary>
        /// Assigned to the home name label in the constructor. Handlers colour it light red when
        /// the home side wins or gets a walkover, and reset it to the normal label colour
        /// otherwise.
        /// </summary>
        MyLabel Player1NameLabel;
        MyLabel Player2NameLabel;

        /// <summary>
        /// Tapping this header, or the arrow next to it, collapses and expands VenueDetail.
        /// </summary>
        MyLabel VenueDetailLabel = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            Text = "Venue details"
        };

        /// <summary>
        /// Starts as the down arrow even though VenueDetail starts visible. The tap handler swaps
        /// it on each toggle.
        /// </summary>
        Image VenueDetailExpandArrow = new Image
        {
            Source = CustomImages.DownArrowImageSource,
            HorizontalOptions = LayoutOptions.End
        };
        /// <summary>
        /// Three columns: a 10 unit indent, the label and an auto-sized arrow. Both the grid and
        /// the arrow carry the same tap recognizer.
        /// </summary>
        Grid VenueDetailGrid = new Grid
        {
            ColumnDefinitions =
                {
                    new ColumnDefinition { Width=new GridLength(10,GridUnitType.Absolute)},
                    new ColumnDefinition { Width=new GridLength(1,GridUnitType.Star)},
                    new ColumnDefinition { Width=new GridLength(1,GridUnitType.Auto)},
                },
            RowSpacing = 0,
            ColumnSpacing = 0,
            Padding = 5,
        };
        
        /// <summary>
        /// HomeImage sits beside the home name and HomeImage2 beside the away name.
        /// LoadPlayerLeagueScoreCard shows exactly one of them, depending on whether the chosen
        /// home participant's title equals homeNames, and Reset hides both.
        /// </summary>
        Image HomeImage = new Image { IsVisible = false, Source = CustomImages.HomeParticipantSolidIconImageSource, HeightRequest = 20,WidthRequest=20 };
        Image HomeImage2 = new Image { IsVisible = false, Source = CustomImages.HomeParticipantSolidIconImageSource, HeightRequest = 20, WidthRequest = 20 };

        /// <summary>
        /// Made visible by the constructor when the pay gate is on and that side's fixture payment
        /// has been received.
        /// </summary>
        MyImage homePaymentImage = new MyImage { IsVisible = false, Source = CustomImages.PaymentDoneImageSource, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };
        MyImage awayPaymentImage = new MyImage { IsVisible = false, Source = CustomImages.PaymentDoneImageSource, TintColor = CustomColors.PrimaryColorHex, HeightRequest = 20, WidthRequest = 20 };

        MyLabel paymentHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderSmallLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// Lists "Pay on behalf of" entries whose values are each side's first member id. Picking
        /// one opens MakePayment unless both sides have already paid.
        /// </summary>
        CustomListPicker teamPaymentPicker = new CustomListPicker("Make Payment") { Margin = new Thickness(10, 0, 10, 0) };

        /// <summary>
        /// Replaced by the constructor argument and again by Reset after a successful refetch.
        /// Every handler reads this field, so after Reset they see the new fixture.
        /// </summary>
        MatchResultView Model = new MatchResultView();
        /// <summary>
        /// Set to the same reference as Model in the constructor, so it is not a separate snapshot.
        /// </summary>
        MatchResultView ModelOrigin = new MatchResultView();

        /// <summary>
        /// Save asks this instance for team-sheet approvals and computed player scores.
        /// </summary>
        public PlayersRecordSubView playersRecordSubView;

        /// <summary>
        /// Raised by the home participant handler with the fixture returned by the server, so the
        /// host can rebuild the result view.
        /// </summary>
        public event EventHandler<MatchResultView> ReloadResult;

        /// <summary>
        /// Static, so it is shared by all instances. AddImage stores the resized match-card bytes
        /// here and treats a null result from the resizer as failure.
        /// </summary>
        public static byte[] resizedImage;
        #endregion

        /// <summary>
        /// Its Text decides what a tap does: "Upload match card" starts the picker, "View match
        /// card" opens the card, and any other text, set to "Actions" for editors, shows an action
        /// sheet.
        /// </summary>
        MyButton uploadMatchCardButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Upload match card", HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, MinimumWidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50, WidthRequest = CustomStyles.GroupPlayTeamPlayChangeStatusWidth + 50 };
        /// <summary>
        /// Column 1 holds WinnerTypePicker in row 0 and, during walkovers, WalkoverReasonsPicker in
        /// row 1. The side columns have the checkbox width.
        /// </summary>
        public Grid AddResultGrid;
        /// <summary>
        /// Attached to LicenceCardIcon in the constructor. A tap pushes LicenceCardDisplayPage for
        /// this match.
        /// </summary>
        TapGestureRecognizer LicenceCardImgTapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Hidden by default. It is shown only when the model is competition management and the
        /// user can view licence cards.
        /// </summary>
        MyImage LicenceCardIcon = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = "user_card.png", HeightRequest = 40, WidthRequest = 40, IsVisible = false };
        /// <summary>
        /// When true, the constructor calls OnAppearing itself, the button row has no Cancel
        /// button, and a successful save does not pop the page.
        /// </summary>
        bool isFromTeamHub = false;
        /// <summary>
        /// Filled by HomeAwayTeamIndex from the home participant ids. Element 0 is the column for
        /// home cells and element 1 for away cells in the two-column score grids.
        /// </summary>
        private List<int> OneZeroHomeAwayTeamIndex;
        /// <summary>
        /// Column indices for the home and away name stacks in the three-column header grid, where
        /// column 1 is a 5 unit spacer.
        /// </summary>
        private List<int> TwoZeroHomeTeamTeamIndex;
        /// <summary>
        /// Set by HomeAwayTeamIndex along with the two index lists. It is passed to both
        /// PlayersRecordSubView instances.
        /// </summary>
        private bool HomeParticipantIsHomeTeam;

        /// <summary>
        /// The order matters: Model is stored first because every later step reads it; the column
        /// indices are computed before any cell is placed; CanEdit and the result texts are set
        /// before the entries and picker items that use them are built. Date, time, participant and
        /// venue values are not loaded here.
        /// </summary>
        public AddPlayerLeagueMatchResult(MatchResultView _Model, string _ActivityId, string _MatchId, string _ActivityType, bool isFromTeamHub = false)
        {
            // The same downloader is used for match-card downloads and for subscribing to their
            // completion.
            downloader = DependencyService.Get<IDownloader>();
            // The ViewModel property casts BindingContext back to LeagueViewModel, so replacing
            // the BindingContext would break the home participant save.
            BindingContext = new LeagueViewModel();
            this.isFromTeamHub = isFromTeamHub;
            StackLayout stkLicenceCard = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = 0, Spacing = 10, BackgroundColor = CustomColors.ListPickerBgColorHex, Orientation = StackOrientation.Horizontal };
            stkLicenceCard.Children.Add(LicenceCardIcon);
            stkLicenceCard.Children.Add(uploadMatchCardButton);
            ScreenHeadingstk.Children.Add(PageNamelbl);
            ScreenHeadingstk.Children.Add(stkLicenceCard);

            // Both fields refer to the caller's object, so any change made through Model, such as
            // the time trimmed in LoadPlayerLeagueScoreCard, is visible to the caller.
            Model = _Model;
            ModelOrigin = Model;

            // Compares the match's chosen home participant with the home side's participant id to
            // decide column placement; the results fill the two index lists and the flag through
            // out parameters.
            MethodExtensions.HomeAwayTeamIndex(Model.Match.HomeParticipantId, Model.Match.Home.ParticipantId, out OneZeroHomeAwayTeamIndex, out TwoZeroHomeTeamTeamIndex, out HomeParticipantIsHomeTeam);
            
            // Created before the layout, and used only for computing scores and approvals on Save.
            playersRecordSubView = new PlayersRecordSubView(Model, OneZeroHomeAwayTeamIndex, TwoZeroHomeTeamTeamIndex, HomeParticipantIsHomeTeam);

            DivisionId = Model.Match.DivisionId;
            Season = Model.Match.SeasonId;
            IsDrawAllowed = Model.ActivitySettings.HasDraws;
            IsWalkOverAllowed = Model.ActivitySettings.HasWalkovers;
            // Heading over the score columns: the single-MRU label when the sport has one MRU,
            // otherwise the MRU plural term.
            gamesheadertext = Model.IsSingleMRUSport
                ? Model.HeaderLabelIfSingleMRU
                : Model.MRUPlural;
            // HasVoid and HasAbandoned, together with the draw and walkover flags above, decide
            // which optional items the winner picker gets.
            HasVoid = Model.ActivitySettings.HasVoids;
            HasAbandoned = Model.ActivitySettings.HasAbandoned;
            
            // CanEditScore reads Model, so this must follow the assignment above. The value then
            // sets the enabled state of the entries, notes and winner picker.
            CanEdit = CanEditScore();
            // Kept so that Reset can request fresh fixture details after posting.
            ActivityId = _ActivityId;
            MatchId = _MatchId;
            ActivityTypeString = _ActivityType;

            Datestk.Children.Add(DatePicker);
            Timestk.Children.Add(OnTimePicker);

            DateTimeLayout.Children.Add(Datestk);
            DateTimeLayout.Children.Add(Timestk);

            // Names from the model label the header and build the result texts below.
            homeNames = Model.HomeName;
            awayNames = Model.AwayName;

            // These properties are static, so every instance shares them and the most recently
            // constructed view sets them. For a home name "A" the texts are "A - Winner" and "A -
            // WalkOver", and the pickers compare against these exact strings.
            HomeWinText = $"{homeNames} - Winner";
            AwayWinText = $"{awayNames} - Winner";
            HomeWalkOverText = $"{homeNames} - WalkOver";
            AwayWalkOverText = $"{awayNames} - WalkOver";
            InvoluntaryWalkoverText = "Involuntary Walkover";

            // The participant ids are stored but not read by the save paths, which take the home
            // id from the picker and derive the away id from ParticipantList.
            participantone = Model.Match.Home.ParticipantId;
            participanttwo = Model.Match.Away.ParticipantId;
            // NumberOfMRU fixes how many entry rows are built and how many rows ValidateForm,
            // SetWalkover and Reset walk through SetsLayout. A mismatch between this count and the
            // built rows would cause out-of-range child access.
            NumberOfMRU = Model.ActivitySettings.NumberOfMRU;
            // Stored for validation, where it is copied into a local.
            Winninghasmorepoints = Model.SportsConfig.WinningHasMorePoints;
            headertext = Model.PlayerTermPlural;
            PlayerPerTeam = Model.ActivitySettings.PlayersPerTeam;
            IsSingleMRUSport = Model.SportsConfig.IsSingleMRUSport;
            // Attached once per instance. The handler branches on the button's current Text.
            uploadMatchCardButton.Clicked += UploadMatchCardButton_Clicked;
            #region Step 1 select participants

            // Columns 0, 2 and 4 are the content columns, and 1, 3 and 5 are fixed 15 unit gaps.
            SelectHomeTeamGrid.Children.Add(new IconView(), 0, 0);
            SelectHomeTeamGrid.Children.Add(ChooseHomeTeamTitle, 2, 0);
            SelectHomeTeamGrid.Children.Add(drpSelectHomeTeam, 4, 0);

            // Column 0 of VenueDetailGrid is left empty as an indent.
            VenueDetailGrid.Children.Add(VenueDetailLabel, 1, 0);
            VenueDetailGrid.Children.Add(VenueDetailExpandArrow, 2, 0);

            // Starts expanded. The tap handler toggles IsVisible and the arrow image together.
            StackLayout VenueDetail = new StackLayout
            {
                Children =
                {
                    SelectVenueGrid1,
                    SelectVenueGrid2
                },
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Stacks the tappable header above the collapsible body, inside the bordered frame
            // below.
            StackLayout VenueDetailStk = new StackLayout
            {
                Children =
                {
                    VenueDetailGrid,
                    VenueDetail
                },
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
            };
            // Rounded black border around the venue detail section. It is placed in column 1 of
            // firstCell, next to a blue bar.
            var frmBorder1 = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = VenueDetailStk,
                BorderWidth = 1,
                Radius = 10,
                BorderColor = Color.Black
            };
            // Adds a 5 unit bottom pad on Android only; other platforms keep zero padding.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                frmBorder1.Padding = new Thickness(0, 0, 0, 5);
            }
            
            //VenueDetailTab
            var VenueDetailTapGestureRecognizer = new TapGestureRecognizer();
            // Toggles VenueDetail. When collapsing it sets the arrow from the "downarrow.png" file
            // name, and when expanding it uses CustomImages.UpArrowImageSource.
            VenueDetailTapGestureRecognizer.Tapped += delegate
            {
                if(VenueDetail.IsVisible)
                {
                    VenueDetail.IsVisible = false;
                    VenueDetailExpandArrow.Source = "downarrow.png";
                }
                else 
                {
                    VenueDetail.IsVisible = true;
                    VenueDetailExpandArrow.Source = CustomImages.UpArrowImageSource;
                }
            };
            // One recognizer instance is shared by the arrow and the header grid, so tapping
            // either toggles the section once.
            VenueDetailExpandArrow.GestureRecognizers.Add(VenueDetailTapGestureRecognizer);
            VenueDetailGrid.GestureRecognizers.Add(VenueDetailTapGestureRecognizer);


            // Two columns: a 5 unit coloured strip and the bordered venue frame.
            var firstCell = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                },
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            // Fills column 0 of firstCell to draw the blue strip.
            var firstBoxView = new BoxView { BackgroundColor = CustomColors.CustomBlueHex, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            firstCell.Children.Add(firstBoxView, 0, 0);
            firstCell.Children.Add(frmBorder1, 1, 0);

            //Boxview
            var boxView2 = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle, BackgroundColor = Color.Transparent };
            // Transparent placeholders that keep the icon column of each venue row at its size
            // without showing anything.
            var boxView3 = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle, BackgroundColor = Color.Transparent };


            // The label goes in column 2 and the picker in column 4, matching the six-column
            // layout.
            SelectVenueGrid1.Children.Add(boxView2, 0, 0);
            SelectVenueGrid1.Children.Add(SelectVenue, 2, 0);
            SelectVenueGrid1.Children.Add(drpSelectHomeVenue, 4, 0);

            // Notes row of the venue section, using the same column positions as the venue row
            // above.
            SelectVenueGrid2.Children.Add(boxView3, 0, 0);
            SelectVenueGrid2.Children.Add(venueNotelbl, 2, 0);
            SelectVenueGrid2.Children.Add(txtvenueNote, 4, 0);


            #region Venue Notes

            // Despite its name, this grid holds NotesEditor (the match notes), which is added
            // later. It sits inside the last frame of Contentgrid.
            var VenueNotesGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 10
            };

            //Frame
            var SelectHomeTeamDialogFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HasShadow = false,
                Padding = 0,
                CornerRadius = 5,
                Content = VenueNotesGrid
            };

            // When fixtures lock after the play-by date and the chosen date is later than
            // EndDate's date, the picker is set back to DefaultDate and a warning is shown;
            // otherwise the date becomes the new DefaultDate. Errors are swallowed so a bad date
            // never stops the form.
            DatePicker.DateChanged += async delegate(object sender, DateTime e)
            {
                try
                {
                    // With no locking, or no EndDate, every date is accepted and recorded.
                    if (Model.LockFixturesAfterPlayByDate)
                    {
                        if (Model.EndDate != null)
                        {
                            // Only the date parts are compared, so any time on the same day as
                            // EndDate still passes. A date one day after EndDate is rejected.
                            if (e.Date > Model.EndDate.Value.Date)
                            {
                                // DefaultDate holds the last accepted date, first set by
                                // LoadPlayerLeagueScoreCard, so the picker returns to that value.
                                DatePicker.SetDate(DefaultDate);
                                var lockAfterByDateMessage = Model.League != null ? Model.LeagueMessage : Model.TournamentMessage;
                                await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", lockAfterByDateMessage, "OK");
                                return;
                            }
                        }
                    }

                    // Records the accepted date as the new baseline for later reverts.
                    DefaultDate = e.Date;
                }
                catch (Exception)
                {
                }
            };



            // Grey holder for the venue notes editor, added only in the single-MRU layout below.
            var vanueNotesHeaderGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 0,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex
            };
            // VenueNotesEditor is placed in the grey header grid, which becomes the last child of
            // SelectHomeTeamStk in the single-MRU branch.
            vanueNotesHeaderGrid.Children.Add(VenueNotesEditor, 0, 0);
            // The date and time row is added for every sport, so even multi-MRU sports can set a
            // played date and time.
            SelectHomeTeamStk.Children.Add(DateTimeLayout);
            // Only single-MRU sports get the participant picker, the venue picker and the venue
            // notes inside this stack.
            if (IsSingleMRUSport)
            {
                var homeImg = new MyImage
                {
                    Source = CustomImages.LocationPinBrownIconImageSource,
                    TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20
                };

                var homeImg1 = new MyImage
                {
                    TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                    Source = CustomImages.HomeParticipantSolidIconImageSource,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 20,
                    WidthRequest = 20
                };

                // Lets each picker take the remaining width beside its 20 by 20 icon in the
                // horizontal rows below.
                drpSelectHomeTeam.HorizontalOptions = LayoutOptions.FillAndExpand;
                drpSelectHomeVenue.HorizontalOptions = LayoutOptions.FillAndExpand;

                var firststk1 = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        homeImg1,
                        drpSelectHomeTeam
                    }
                };

                var firststk2 = new StackLayout
                {
                    Padding = 0,
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        homeImg,
                        drpSelectHomeVenue
                    }
                };
                // Order in the stack: date and time row first, then participant, venue and venue
                // notes.
                SelectHomeTeamStk.Children.Add(firststk1);
                SelectHomeTeamStk.Children.Add(firststk2);
                SelectHomeTeamStk.Children.Add(vanueNotesHeaderGrid);
            }

            // The filled stack goes into the rounded frame, which goes into the padded outer
            // stack.
            SelectHomeTeamFrame.Content = SelectHomeTeamStk;
            selecthometeammainstk.Children.Add(SelectHomeTeamFrame);

            // Attached after construction of the pickers. Their items are loaded later by
            // LoadPlayerLeagueScoreCard.
            drpSelectHomeTeam.ItemSelected += this.drpSelectHomeTeam_IteamChanged;
            drpSelectHomeVenue.ItemSelected += this.drpSelectHomeVenue_IteamChanged;


            // Removing before adding means this instance never has its handler attached twice to
            // the downloader.
            downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
            downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

            var stackBeforGestureSeletion = new StackLayout
            {
                Children =
                {
                    SelectHomeTeamGrid,
                    firstCell,
                    new SeparatorView()
                },
                Spacing = 0,
                IsVisible = IsSingleMRUSport
            };

            #endregion

            // Header row for the players section, showing PlayerTermPlural in its single
            // auto-width column.
            var stackBeforeGestureScore = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                },
                RowSpacing = 0,
                ColumnSpacing = 20,
                Padding = new Thickness(10, 10, 0, 0)
            };


            // Uses the player term captured earlier as the heading text.
            var labHeader = new MyLabel { Text = headertext, Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            if (Model.IsCompMgmt && Model.CanViewLicenseCards)
            {
                LicenceCardIcon.IsVisible = true;
            }
            else
            {
                LicenceCardIcon.IsVisible = false;
            }
            // The heading goes in row 0, column 0. The licence-card icon itself lives in the top
            // bar, not in this grid.
            stackBeforeGestureScore.Children.Add(labHeader, 0, 0);
            LicenceCardIcon.GestureRecognizers.Add(LicenceCardImgTapGestureRecognizer);
            // The tap opens the licence card page for this match.
            LicenceCardImgTapGestureRecognizer.Tapped += LicenceCardTapGestureRecognizer_Tapped;
            #endregion

            #region Header

            // Name header over the score area: two equal columns split by a 5 unit spacer, with
            // extra spacing from CustomStyles.tabSize.
            var AddResultHeaderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowSpacing = 0,
                ColumnSpacing = 3 + CustomStyles.tabSize,
            };


            // Only the home label requests FillAndExpand vertically; the away label keeps the
            // style default.
            var homeNamesLabel = new MyLabel { Text = homeNames, Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.FillAndExpand };
            var awayNamesLabel = new MyLabel { Text = awayNames, Style = CustomStyles.MyLabelStyle };

            // The fields keep these labels so the result handlers can recolour them.
            Player1NameLabel = homeNamesLabel;
            Player2NameLabel = awayNamesLabel;

            var stack1 = new StackLayout
            {
                Children =
                {
                    HomeImage,
                    Player1NameLabel,
                    homePaymentImage

                },
                Spacing = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var stack2 = new StackLayout
            {
                Children =
                {
                    HomeImage2,
                    Player2NameLabel,
                    awayPaymentImage
                },
                Spacing = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            // Column positions come from TwoZeroHomeTeamTeamIndex, so the home name lands in
            // whichever outer column that list chose for it.
            AddResultHeaderGrid.Children.Add(stack1, TwoZeroHomeTeamTeamIndex[0], 0);
            AddResultHeaderGrid.Children.Add(stack2, TwoZeroHomeTeamTeamIndex[1], 0);

            #endregion

            #region Result

            // Three columns: checkbox-width margins around a wide middle column that holds the
            // pickers.
            AddResultGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(CustomStyles.GridCheckBoxSize, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(CustomStyles.GridCheckBoxSize, GridUnitType.Absolute)}
                },
            };

            //Actions

            WinnerTypePicker.ItemSelected += WinnerTypePicker_SelectedIndexChanged;

            // Both win entries are always present. Walkover, Draw, Void, Abandoned and Involuntary
            // Walkover are appended in that order when the activity settings allow them. With
            // walkovers and draws allowed and nothing else, the list has five entries.
            var items = new List<ListData>
            {
                new ListData {Title = HomeWinText, Value = HomeWinText},
                new ListData {Title = AwayWinText, Value = AwayWinText}
            };

            // Both walkover directions are added together and only when walkovers are allowed.
            if (IsWalkOverAllowed)
            {
                items.Add(new ListData { Title = HomeWalkOverText, Value = HomeWalkOverText });
                items.Add(new ListData { Title = AwayWalkOverText, Value = AwayWalkOverText });
            }

            // Draw, Void and Abandoned use fixed text for both title and value, and the handlers
            // compare against those literals.
            if (IsDrawAllowed)
            {
                items.Add(new ListData { Title = "Draw", Value = "Draw" });
            }

            if (HasVoid)
                items.Add(new ListData { Title = "Void", Value = "Void" });

            if (HasAbandoned)
                items.Add(new ListData { Title = "Abandoned", Value = "Abandoned" });

            if (Model.ActivitySettings.HasInvoluntaryWalkovers)
                items.Add(new ListData { Title = InvoluntaryWalkoverText, Value = InvoluntaryWalkoverText });

            // Items are supplied before any preselection below, so SetItemValue can match one of
            // them.
            WinnerTypePicker.ItemSource(items);

            // Only row 0 is filled now; row 1 is reserved for the walkover reasons picker.
            AddResultGrid.Children.Add(WinnerTypePicker, 1, 0);

            // Preselects the stored result and colours the winning name. For example, a stored
            // Home result selects "A - Winner" and turns the home label light red; Draw, Void,
            // Abandoned and Involuntary Walkover colour neither name. A result with no branch
            // leaves the picker empty.
            if (Model.Match.Result == MatchResult.Home)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = HomeWinText, Value = HomeWinText });
                Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }
            else if (Model.Match.Result == MatchResult.Away)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = AwayWinText, Value = AwayWinText });
                Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }
            else if (Model.Match.Result == MatchResult.HomeWalkOver)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = HomeWalkOverText, Value = HomeWalkOverText });
                Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }
            else if (Model.Match.Result == MatchResult.AwayWalkOver)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = AwayWalkOverText, Value = AwayWalkOverText });
                Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }
            else if (Model.Match.Result == MatchResult.Draw)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = "Draw", Value = "Draw" });
            }
            else if (Model.Match.Result == MatchResult.Void)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = "Void", Value = "Void" });
            }
            else if (Model.Match.Result == MatchResult.Abandoned)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = "Abandoned", Value = "Abandoned" });
            }
            else if (Model.Match.Result == MatchResult.InvoluntaryWalkover)
            {
                WinnerTypePicker.SetItemValue(new ListData { Title = InvoluntaryWalkoverText, Value = InvoluntaryWalkoverText });
            }

            // Reasons come from SelectListItem text and value pairs. A null or empty list gives an
            // empty picker, which makes any walkover impossible to save.
            var walkoverReaonslist = new List<ListData>();
            if (Model.WalkoverReasons != null && Model.WalkoverReasons.Count > 0)
            {
                foreach (SelectListItem item in Model.WalkoverReasons)
                {
                    walkoverReaonslist.Add(new ListData { Title = item.Text, Value = item.Value });
                }
            }

            // Loaded even when walkovers are not allowed. The picker is shown only while a
            // walkover is selected.
            WalkoverReasonsPicker.ItemSource(walkoverReaonslist);

            // Both the picker and its grid follow CanEdit, so users without result rights cannot
            // change the result.
            WinnerTypePicker.IsEnabled = CanEdit;
            AddResultGrid.IsEnabled = CanEdit;

            #endregion

            #region Scrore

            // Holds only the name header grid, above the result picker grid inside AddResultstk.
            var Scrorestk = new StackLayout
            {
                Children =
                {
                    AddResultHeaderGrid
                },
                Spacing = 0,
                Padding = 0
            };

            // Name header first, then the result picker grid, all padded inside the frame below.
            var AddResultstk = new StackLayout
            {
                Children =
                {
                    Scrorestk,
                    AddResultGrid
                },
                Padding = 10,
                Spacing = 10,
            };

            // Flat frame with no shadow for the result area; it is the first child of Contentgrid.
            var frmBorder = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = AddResultstk,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                HasShadow = false
            };

            #endregion

            // Holds the two "games" headings over the score columns; it is placed above SetsLayout
            // in MatchNotes.
            var gameStatsGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                },
                RowSpacing = 10,
                ColumnSpacing = 10,
            };

            // With zero MRUs no headings or entry rows are built, and the loops in ValidateForm
            // and SetWalkover run zero times.
            if (NumberOfMRU != 0)
            {
                // Tracks the grid row and always equals i, since it increments once per iteration.
                int sets = 0;
                var Home = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = gamesheadertext };
                var Away = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = gamesheadertext };
                var Homez = new ContentView
                {
                    Content = Home,
                    Padding = new Thickness(10, 5, 10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };
                var Awayz = new ContentView
                {
                    Content = Away,
                    Padding = new Thickness(10, 5, 10, 5),
                    BackgroundColor = CustomColors.CustomGrayBackgroundHex
                };

                // Headings use the same column indices as the score cells, so each heading sits
                // above its side.
                gameStatsGrid.Children.Add(Homez, OneZeroHomeAwayTeamIndex[0], 0);
                gameStatsGrid.Children.Add(Awayz, OneZeroHomeAwayTeamIndex[1], 0);

                // One row of two numeric entries per MRU.
                for (int i = 0; i < NumberOfMRU; i++)
                {
                    // The away entry is created first, but home is added to the grid first below,
                    // which is what fixes the 2*i and 2*i+1 child positions.
                    var AwaySet = new MyEntry
                    {
                        Style = CustomStyles.MyEntryStyle,
                        Keyboard = Keyboard.Numeric,
                        IsEnabled = CanEdit,
                        bgColor = Color.White
                    };

                    var AwayContent = new ContentView
                    {
                        Content = AwaySet,
                        BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                        Padding = 10,
                        IsEnabled = CanEdit
                    };

                    var HomeSet = new MyEntry
                    {
                        Style = CustomStyles.MyEntryStyle,
                        Keyboard = Keyboard.Numeric,
                        IsEnabled = CanEdit,
                        bgColor = Color.White
                    };

                    var HomeContent = new ContentView
                    {
                        Content = HomeSet,
                        BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                        Padding = 10,
                        IsEnabled = CanEdit
                    };

                    // Prefills from stored scores only for indices within the list and non-null
                    // values, so fewer stored scores than MRUs leaves the later rows blank.
                    if (Model.Match.Home.Scores != null && Model.Match.Home.Scores.Count > 0 && i < Model.Match.Home.Scores.Count)
                    {
                        if (Model.Match.Home.Scores[i] != null)
                        {
                            // Rounds to two decimals and drops trailing zeros through the round
                            // trip: 21.50 becomes "21.5" and 3.456 becomes "3.46". The conversions
                            // use the current culture.
                            HomeSet.Text = Convert.ToDecimal(Convert.ToDecimal(Model.Match.Home.Scores[i].Value).ToString("0.##")).ToString();
                        }
                    }
                    if (Model.Match.Away.Scores != null && Model.Match.Away.Scores.Count > 0 && i < Model.Match.Away.Scores.Count)
                    {
                        if (Model.Match.Away.Scores[i] != null)
                        {
                            AwaySet.Text = Convert.ToDecimal(Convert.ToDecimal(Model.Match.Away.Scores[i].Value).ToString("0.##")).ToString();
                        }
                    }

                    // Results that carry no scores open with both entries disabled. Their wrappers
                    // stay enabled per CanEdit, so SetWalkover can re-enable the entries later.
                    if (Model.Match.Result == MatchResult.Void ||
                        Model.Match.Result == MatchResult.Abandoned ||
                        Model.Match.Result == MatchResult.HomeWalkOver ||
                        Model.Match.Result == MatchResult.AwayWalkOver ||
                        Model.Match.Result == MatchResult.InvoluntaryWalkover)
                    {
                        AwaySet.IsEnabled = false;
                        HomeSet.IsEnabled = false;
                    }


                    // Home is added before away in each row, so Children[2*i] is home. The columns
                    // come from OneZeroHomeAwayTeamIndex.
                    SetsLayout.Children.Add(HomeContent, OneZeroHomeAwayTeamIndex[0], sets);
                    SetsLayout.Children.Add(AwayContent, OneZeroHomeAwayTeamIndex[1], sets);

                    sets++;
                }
            }

            // Home component rows are built only when the home side has components. The away block
            // after this appends its children later, which gives the Count/2 split.
            if (Model.Match.Home.ScoreComponents != null && Model.Match.Home.ScoreComponents.Count > 0)
            {

                int sets = 0;

                // i walks the stored home components; only the ones marked for display produce
                // children.
                for (int i = 0; i < Model.Match.Home.ScoreComponents.Count; i++)
                {
                    // Each stored label must have a matching definition in Model.ScoreComponents;
                    // with none, FirstOrDefault returns null, reading DisplayComponent throws, and
                    // the constructor fails.
                    if (Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Home.ScoreComponents[i].Label)).DisplayComponent)
                    {
                        // A null label shows as empty text. ValidateForm later reads this label
                        // text back as the component's Label.
                        var Home = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.Match.Home.ScoreComponents[i].Label == null ?  "" : Model.Match.Home.ScoreComponents[i].Label.ToString() };

                        var Homez = new ContentView
                        {
                            Content = Home,
                            Padding = new Thickness(10, 5, 10, 5),
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalOptions = LayoutOptions.Fill
                        };

                        // Uses the same two-decimal formatting as the set scores, for example 12.0
                        // shows as "12"; a null value shows as empty.
                        var HomeSet = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            bgColor = Color.White,
                            Text = Model.Match.Home.ScoreComponents[i].Value == null ? "" : Convert.ToDecimal(Convert.ToDecimal(Model.Match.Home.ScoreComponents[i].Value).ToString("0.##")).ToString(),
                        };

                       


                        // Components are locked for the same no-score results as the set entries.
                        if (Model.Match.Result == MatchResult.Void ||
                            Model.Match.Result == MatchResult.Abandoned ||
                            Model.Match.Result == MatchResult.HomeWalkOver ||
                            Model.Match.Result == MatchResult.AwayWalkOver ||
                            Model.Match.Result == MatchResult.InvoluntaryWalkover)
                        {
                            HomeSet.IsEnabled = false;
                        }

                        // Wrapper enabled state follows CanEdit, independent of the entry's own
                        // state.
                        var HomeContent = new ContentView
                        {
                            Content = HomeSet,
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            Padding = 10,
                            IsEnabled = CanEdit
                        };

                        // 10 unit spacer; it is the third child of each component block, and the
                        // positional loops step over it.
                        var boxView1 = new BoxView { HeightRequest = 10, BackgroundColor = Color.Transparent };

                        // Three rows per displayed home component: label, entry and spacer. The
                        // first GridLength value is ignored because the unit is Auto. The away
                        // block adds no rows of its own and reuses these.
                        ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30, GridUnitType.Auto) });
                        ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        ScoreComponentsGridLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });

                        // The post-increments place the block in rows 3k, 3k+1 and 3k+2. The
                        // second displayed component (k = 1) takes rows 3, 4 and 5.
                        ScoreComponentsGridLayout.Children.Add(Homez, OneZeroHomeAwayTeamIndex[0], sets++);
                        ScoreComponentsGridLayout.Children.Add(HomeContent, OneZeroHomeAwayTeamIndex[0], sets++);
                        ScoreComponentsGridLayout.Children.Add(boxView1, OneZeroHomeAwayTeamIndex[0], sets++);
                    }
                }
            }
            // Away components mirror the home block in the away column, and their children are
            // appended after all home children.
            if (Model.Match.Away.ScoreComponents != null && Model.Match.Away.ScoreComponents.Count > 0)
            {

                int sets = 0;

                for (int i = 0; i < Model.Match.Away.ScoreComponents.Count; i++)
                {
                    // Same lookup and precondition as the home loop: an unmatched label throws.
                    if (Model.ScoreComponents.FirstOrDefault(x => x.Label.Equals(Model.Match.Away.ScoreComponents[i].Label)).DisplayComponent)
                    {
                        var Away = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Model.Match.Away.ScoreComponents[i].Label == null ? "" : Model.Match.Away.ScoreComponents[i].Label.ToString() };

                        var Awayz = new ContentView
                        {
                            Content = Away,
                            Padding = new Thickness(10, 5, 10, 5),
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalOptions = LayoutOptions.Fill
                        };

                        // Prefilled with the same formatting as the home entry.
                        var AwaySet = new MyEntry
                        {
                            Style = CustomStyles.MyEntryStyle,
                            Keyboard = Keyboard.Numeric,
                            IsEnabled = CanEdit,
                            bgColor = Color.White,
                            Text = Model.Match.Away.ScoreComponents[i].Value == null ? "" : Convert.ToDecimal(Convert.ToDecimal(Model.Match.Away.ScoreComponents[i].Value).ToString("0.##")).ToString(),
                        };

                       
                        if (Model.Match.Result == MatchResult.Void ||
                            Model.Match.Result == MatchResult.Abandoned ||
                            Model.Match.Result == MatchResult.HomeWalkOver ||
                            Model.Match.Result == MatchResult.AwayWalkOver ||
                            Model.Match.Result == MatchResult.InvoluntaryWalkover)
                        {
                            AwaySet.IsEnabled = false;
                        }

                        var AwayContent = new ContentView
                        {
                            Content = AwaySet,
                            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                            Padding = 10,
                            IsEnabled = CanEdit
                        };

                        var boxView1 = new BoxView { HeightRequest = 10, BackgroundColor = Color.Transparent };

                        // sets restarted at zero, so each away block shares the rows of the home
                        // block with the same position.
                        ScoreComponentsGridLayout.Children.Add(Awayz, OneZeroHomeAwayTeamIndex[1], sets++);
                        ScoreComponentsGridLayout.Children.Add(AwayContent, OneZeroHomeAwayTeamIndex[1], sets++);
                        ScoreComponentsGridLayout.Children.Add(boxView1, OneZeroHomeAwayTeamIndex[1], sets++);
                    }
                }
            }


            // Wraps the component grid as the third child of Contentgrid.
            var ScoreComponentsLayout = new StackLayout
            {
                Children =
                {
                    ScoreComponentsGridLayout
                },
                Spacing = 0,
                Padding = 0,
            };

            // The MRU headings sit above the entry grid; together they form the second child of
            // Contentgrid.
            var MatchNotes = new StackLayout
            {
                Children =
                {
                    gameStatsGrid,
                    SetsLayout
                },
                Spacing = 0,
                Padding = 0,
            };


            var NotesLbl = new MyLabel { Text = "Notes", Style = CustomStyles.MyLabelStyle };

            // Only non-empty stored notes replace the editor's starting text.
            if (!string.IsNullOrEmpty(Model.Match.Notes))
                NotesEditor.Text = Model.Match.Notes;

            // The notes editor lives in the grid labelled as venue notes, inside the last frame of
            // Contentgrid.
            VenueNotesGrid.Children.Add(NotesEditor, 0, 0);
            NotesEditor.IsEnabled = CanEdit;

            // Vertical order: result frame, MRU scores, score components, notes.
            var Contentgrid = new StackLayout
            {
                Children =
                {
                    frmBorder,
                    MatchNotes,
                    ScoreComponentsLayout,
                    SelectHomeTeamDialogFrame

                },
                Spacing = 10,
                Padding = 10,
            };

            // Text and enabled state are decided by the permission checks below.
            MyButton btnSave = new MyButton { Style = CustomStyles.SaveButtonStyle };
            // Two equal columns; the non team-hub path adds a third for Cancel.
            Grid btnGrid = new Grid()
            {
                ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)},
                                new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)}
                },
                ColumnSpacing = 10,
                Padding = 10,
            };

            // Full save needs date or result rights, a writable fixture, an entry date not passed
            // and both payment rules satisfied. Then IsStatisticsButtonVisible is false, which
            // Save sends as OnlyEditStats.
            if ((Model.CurrentUserCanEditDate || Model.CurrentUserCanEditResult) && !Model.ReadOnly && !Model.IsEntryDatePassed && Model.IsPaymentRuleSatisfiedForEachParticipant && Model.IsPaymentRuleSatisfiedForEitherParticipant)
            {
                btnSave.Text = "Save";
                IsStatisticsButtonVisible = false;
            }
            else if (Model.CurrentUserCanEditStats && !Model.ReadOnly)
            {
                // Users who can only edit statistics get this label, and OnlyEditStats becomes
                // true on save.
                btnSave.Text = "Save Statistics";
                IsStatisticsButtonVisible = true;
            }
            else
            {
                // Anyone else sees a disabled Save button.
                btnSave.Text = "Save";
                btnSave.IsEnabled = false;
            }

            // The handler runs ValidateForm and then posts the result.
            btnSave.Clicked += SaveButton_Clicked;

            MyButton btnCancel = new MyButton { Text = "Cancel", Style = CustomStyles.CancelButtonStyle };

            // Reset is shown only to users who can edit the date on a writable fixture.
            MyButton btnRemove = new MyButton
            {
                Text = "Reset",
                Style = CustomStyles.CancelButtonStyle,
                BorderColor = CustomColors.CustomRedHex,
                TextColor = CustomColors.CustomRedHex,
                IsVisible = Model.CurrentUserCanEditDate && !Model.ReadOnly
            };
            // Cancel is wired even when it is never added to the layout in the team-hub case.
            btnCancel.Clicked += CancelButton_Clicked;
            btnRemove.Clicked += ResetButton_Clicked;

            // Inside the team hub the view has no Cancel button, because saving there does not pop
            // a page either.
            if(isFromTeamHub)
            {
                btnGrid.Children.Add(btnSave, 0, 0);
                btnGrid.Children.Add(btnRemove, 1, 0);
            }
            else
            {
                // Adds the third equal column so Save, Reset and Cancel sit side by side.
                btnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                btnGrid.Children.Add(btnSave, 0, 0);
                btnGrid.Children.Add(btnRemove, 1, 0);
                btnGrid.Children.Add(btnCancel, 2, 0);
            }

            // Empty unless either side has players.
            var playersRecordLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0
            };

            // A player record view is added when at least one side has players.
            if (Model.HomePlayers.IsNotNullAndEmpty() || Model.AwayPlayers.IsNotNullAndEmpty())
            {
                playersRecordLayout.Children.Add(new PlayersRecordSubView(Model, OneZeroHomeAwayTeamIndex, TwoZeroHomeTeamTeamIndex, HomeParticipantIsHomeTeam));
            }

            // With an existing card, editors get the "Actions" sheet and others can only view it.
            // Without a card the button keeps its "Upload match card" text and is visible only to
            // editors.
            if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
            {
                if (CanEdit)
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
                // No stored card: read-only users see no match-card button at all.
                uploadMatchCardButton.IsVisible = CanEdit;
            }


            // Header text above the payment picker; the header is filled below when the pay gate
            // applies.
            var payTeamStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 10,
                Padding = 10,
                Orientation = StackOrientation.Vertical,
                Children = {
                    paymentHeaderLabel,teamPaymentPicker
                }
            };

            // Clears its selection after each pick, in the handler's finally block.
            teamPaymentPicker.ItemSelected += this.TeamPaymentPicker_ItemSelected;

            var payFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White,
                OutlineColor=CustomColors.CustomGrayBackgroundHex,
                HasShadow = false,
                Padding = 0,
                CornerRadius = 5,
                Content = payTeamStk
            };

            // Hidden unless the pay-gate conditions below hold.
            var payFrameView = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 10, 10, 0),
                IsVisible = false,
                Children = {
                    payFrame
                }
            };

            // The payment section appears only with the pay gate enabled, a non-null non-zero
            // amount and a current member id.
            if (Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.MatchPayments.Amount.IsNotNull() && Model.MatchPayments.Amount != 0)
            {
                if (!string.IsNullOrEmpty(Model.CurrentMemberId))
                {
                    payFrameView.IsVisible = true;

                    // All and Individual have their own headings; any other rule leaves the header
                    // empty before the suffix is appended.
                    if (Model.MatchPayments.FixturePaymentParticipantRule == FixturePaymentParticipantRules.All)
                    {
                        paymentHeaderLabel.Text = "All participant payments";
                    }
                    else if (Model.MatchPayments.FixturePaymentParticipantRule == FixturePaymentParticipantRules.Individual)
                    {
                        paymentHeaderLabel.Text = "Match payment";
                    }
                    // Appended in every case, so an unmatched rule shows only this suffix.
                    paymentHeaderLabel.Text += " need to be made before results can be entered.";

                    var source = new List<ListData>();

                    // The value is the side's first member id, which requires at least one member.
                    // The item is disabled once that side's payment is received.
                    var teamSource1 = new ListData()
                    {
                        Title = $"Pay on behalf of {Model.HomeName}",
                        Value = Model.Match.Home.Members[0],
                        Disable = Model.Match.FixturePayment != null && Model.Match.FixturePayment.HomePayment != null ? Model.Match.FixturePayment.HomePayment.IsPaymentReceived : false
                    };

                    source.Add(teamSource1);

                    // Away entry built the same way as the home one, from Members[0] and
                    // AwayPayment.
                    var teamSource2 = new ListData()
                    {
                        Title = $"Pay on behalf of {Model.AwayName}",
                        Value = Model.Match.Away.Members[0],
                        Disable = Model.Match.FixturePayment != null && Model.Match.FixturePayment.AwayPayment != null ? Model.Match.FixturePayment.AwayPayment.IsPaymentReceived : false

                    };

                    source.Add(teamSource2);

                    // Both entries are always offered, with paid sides disabled.
                    teamPaymentPicker.ItemSource(source);

                }
            }

            // Tick icons follow the received flags whenever the pay gate is on and the side has a
            // payment record, even if the payment section itself stays hidden.
            if (Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment != null && Model.Match.FixturePayment.HomePayment != null)
            {
                homePaymentImage.IsVisible = Model.Match.FixturePayment.HomePayment.IsPaymentReceived;
            }

            if (Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures && Model.Match.FixturePayment != null && Model.Match.FixturePayment.AwayPayment != null)
            {
                awayPaymentImage.IsVisible = Model.Match.FixturePayment.AwayPayment.IsPaymentReceived;
            }

            // Top-to-bottom page order: payment, participant section, players heading, result and
            // scores, player records, buttons.
            var Stk = new StackLayout
            {
                Children =
                {
                    payFrameView,
                    selecthometeammainstk,
                    stackBeforeGestureScore,
                    Contentgrid,
                    playersRecordLayout,
                    btnGrid
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing=0,
            };
            // Wraps the title bar and the body in a white view that fills vertically.
            ContentView ContentView1 = new Xamarin.Forms.ContentView
            {
                Content = new StackLayout
                {
                    Children =
                {
                    ScreenHeadingstk,
                    Stk
                },
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };


            // Content is assigned last, after every child has been built.
            Content = new StackLayout
                {
                    Children =
                    {
                        ContentView1
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White
                };

            // Hosts other than the team hub must call OnAppearing themselves, or the date, time
            // and pickers stay empty.
            if (isFromTeamHub)
            {
                OnAppearing();
            }
        }

        /// <summary>
        /// Opens the licence cards for this match in the current community.
        /// </summary>
        private async void LicenceCardTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
             // Pushed without animation; the other constructor arguments are passed as null.
             await Application.Current.MainPage.Navigation.PushAsync(new LicenceCardDisplayPage(null, null, Model.Match.Id, Settings.CurrentCommunityIdWithoutCollection, null), false);
        }

        #region Event Handlers

        /// <summary>
        /// Saves the chosen home participant and hands the refreshed fixture to the host through
        /// ReloadResult. On any error it closes the popup, guarding against a second failure, and
        /// shows a generic message.
        /// </summary>
        async void drpSelectHomeTeam_IteamChanged(object sender, RenraRix.ViewModels.Pickers.ListData e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                // Reads the picker's SelectedItem rather than the event argument; a null selection
                // throws into the catch below.
                var fixture = await ViewModel.SaveHomeParticipantAndReloadResult(Model, drpSelectHomeTeam.SelectedItem.Value);
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // A null fixture ends the handler quietly, with no error shown and no reload.
                if (fixture is null) 
                {
                    return;
                }

                // Without subscribers the saved change does not refresh the view.
                if (ReloadResult != null)
                {
                    ReloadResult(this, fixture);
                }
            }
            catch (Exception)
            {
                // ClosePopup can itself fail, for example when no popup is open, so it gets its
                // own empty catch.
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
                // The generic error is shown after the popup is dealt with.
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Fetches the notes of the chosen venue. LoadPlayerLeagueScoreCard also calls this with
        /// null arguments, which works because the method reads both pickers directly. A null
        /// participant or venue selection throws into the catch.
        /// </summary>
        async void drpSelectHomeVenue_IteamChanged(object sender, RenraRix.ViewModels.Pickers.ListData e)
        {
            try
            {
                // Not read afterwards; the input below takes the venue value from the picker
                // again.
                var venueId = drpSelectHomeVenue.SelectedItem.Value;
                var response = "";
                var service = new PlayerLeagueServices();

                // Id is the part of CurrentCommunityId after its first "/", so "abc/42" gives
                // "42"; with no "/", IndexOf returns -1 and the whole id is used.
                var input = new VenueNotesInput
                {
                    Username = Settings.UserName,
                    RavenId = Settings.CurrentCommunityId,
                    Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                    Slug = Settings.CurrentCommunitySlug,
                    ParticipantId = drpSelectHomeTeam.SelectedItem.Value,
                    MatchId = Model.Match.Id,
                    VenueId = drpSelectHomeVenue.SelectedItem.Value,
                    InnerId = Model.ActivityId,
                    ActivityTypeName = Model.ActivityType
                };

                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                // The response string replaces the editor text without any further check.
                response = await service.GetVenueNote(input);
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();

                // This also overwrites Model.VenueNotes text applied earlier by
                // LoadPlayerLeagueScoreCard, because the fetch finishes later.
                VenueNotesEditor.Text = response;
            }
            catch (Exception)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
            }
        }

        /// <summary>
        /// Recolours the names and then adjusts the score entries through SetWalkover.
        /// </summary>
        void WinnerTypePicker_SelectedIndexChanged(object sender, RenraRix.ViewModels.Pickers.ListData e)
        {
            // Both names are reset first, so only the current winner stays highlighted.
            Player1NameLabel.TextColor = CustomColors.CustomLabelColor;
            Player2NameLabel.TextColor = CustomColors.CustomLabelColor;

            // A win or a walkover highlights the side that benefits; Draw, Void, Abandoned and
            // Involuntary Walkover highlight neither.
            if (WinnerTypePicker.SelectedItem.Value == HomeWinText || WinnerTypePicker.SelectedItem.Value == HomeWalkOverText)
            {
                Player1NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }

            if (WinnerTypePicker.SelectedItem.Value == AwayWinText || WinnerTypePicker.SelectedItem.Value == AwayWalkOverText)
            {
                Player2NameLabel.TextColor = CustomColors.CustomLightRedHex;
            }

            // The boolean result is ignored; SetWalkover shows its own error message on failure.
            SetWalkover();
        }
        #endregion

        /// <summary>
        /// Players heading text, taken from Model.PlayerTermPlural.
        /// </summary>
        public string headertext { get; set; }

        public string gamesheadertext { get; set; }

        public string ActivityId { get; set; }

        public string MatchId { get; set; }

        public string ActivityTypeString { get; set; }

        /// <summary>
        /// Fixed at construction from CanEditScore and not recomputed after Reset replaces Model.
        /// </summary>
        public bool CanEdit { get; set; }

        private string LeagueId { get; set; }

        private int DivisionTab { get; set; }

        private string DivisionId { get; set; }

        private string Season { get; set; }

        private string participantone { get; set; }

        private string participanttwo { get; set; }

        private string homeNames { get; set; }

        private string awayNames { get; set; }

        private int homeposition { get; set; }

        private int awayposition { get; set; }

        private int NumberOfMRU { get; set; }

        private bool Winninghasmorepoints { get; set; }

        /// <summary>
        /// The static result texts are shared by every instance and rebuilt in each constructor.
        /// </summary>
        private static string HomeWinText { get; set; }

        private static string AwayWinText { get; set; }

        private static string HomeWalkOverText { get; set; }

        private static string AwayWalkOverText { get; set; }

        private static string InvoluntaryWalkoverText { get; set; }

        public bool IsDrawAllowed { get; set; }

        public bool IsWalkOverAllowed { get; set; }

        /// <summary>
        /// Set from the save-button branch and sent as OnlyEditStats.
        /// </summary>
        public bool IsStatisticsButtonVisible { get; set; }

        public bool HasVoid { get; set; }

        public bool HasAbandoned { get; set; }

        /// <summary>
        /// ValidateForm sets it once any entered score or component differs from the stored match.
        /// Within this class, once true it stays true, which then blocks OnlySaveStats.
        /// </summary>
        public bool IsHomeAwayValueChange { get; set; }

        public bool SaveStatsValue { get; set; }

        /// <summary>
        /// Set by the photo picker paths and passed to the save services; it stays null when no
        /// card was chosen.
        /// </summary>
        public MediaFile SelectedMediaFile { get; set; }

        string ImageString { get; set; }

        public LeagueFixturesView Data { get; set; }

        /// <summary>
        /// Set by "Delete Match Card" and sent with the next Save.
        /// </summary>
        public bool IsDeleteMatchCard { get; set; }

        /// <summary>
        /// Null whenever BindingContext is replaced with something else.
        /// </summary>
        public LeagueViewModel ViewModel { get { return BindingContext as LeagueViewModel; } }

        public bool RecordPlayers { get; set; }

        public int PlayerPerTeam { get; set; }

        public bool IsSingleMRUSport { get; set; }

        /// <summary>
        /// Last accepted play date, used by the date handlers to undo a date after the lock.
        /// </summary>
        public DateTime DefaultDate { get; set; }



        #region EventHanler

        /// <summary>
        /// Errors from RemoveResultScreen are ignored, and the page is popped regardless. PopAsync
        /// is not awaited.
        /// </summary>
        async void CancelButton_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Runs before the pop, so any result screen state is cleared first.
                await MethodExtensions.RemoveResultScreen();
            }
            catch (Exception)
            {
            }
            // Returns the Task without awaiting, so navigation errors are not observed here.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Validates and collects the entries, builds the sides and the Match, wraps them in a
        /// MatchResultView and posts it by activity type. On success it flags the fixture list for
        /// refresh, removes the result screen, pops unless in the team hub, and shows a toast. Any
        /// exception closes the popup and shows a generic error.
        /// </summary>
        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A false result, from a walkover without a reason or a parse failure, ends the
                // handler with nothing sent.
                if (ValidateForm())
                {
                    MatchSide homeSide = new MatchSide();
                    // An empty string stands for no home participant selection.
                    homeSide.ParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                    homeSide.PreviousMatchId = null;
                    homeSide.Seed = null;
                    homeSide.Members = null;
                    homeSide.Scores = ParticipantOneSet;
                    homeSide.ScoreComponents = HomeScoreComponents;

                    MatchSide awaySide = new MatchSide();
                    try
                    {
                        // The away side is the one ParticipantList entry with a non-empty value
                        // different from the home id. With entries "", A and B and home A, it is
                        // B. With no home selected, both A and B match, SingleOrDefault throws,
                        // and the catch sets null.
                        var awayParticipant = Model.ParticipantList.SingleOrDefault(x => x.Value != null && x.Value != "" && x.Value != homeSide.ParticipantId);
                        if (awayParticipant != null)
                        {
                            awaySide.ParticipantId = awayParticipant.Value;
                        }
                        else
                        {
                            awaySide.ParticipantId = null;
                        }
                    }
                    catch (Exception)
                    {
                        // Any lookup failure sends a null away participant instead of failing the
                        // save.
                        awaySide.ParticipantId = null;
                    }

                    awaySide.PreviousMatchId = null;
                    awaySide.Seed = null;
                    awaySide.Members = null;
                    awaySide.Scores = ParticipantTwoSet;
                    awaySide.ScoreComponents = AwayScoreComponents;

                    Match match = new Match();

                    // The null-conditional makes every flag false when nothing is selected,
                    // leaving match.Result at its default.
                    bool homeWon = this.WinnerTypePicker.SelectedItem?.Value == HomeWinText;
                    bool awayWon = this.WinnerTypePicker.SelectedItem?.Value == AwayWinText;
                    bool isDraw = this.WinnerTypePicker.SelectedItem?.Value == "Draw";
                    bool isHomeWalkOver = this.WinnerTypePicker.SelectedItem?.Value == HomeWalkOverText;
                    bool isAwayWalkOver = this.WinnerTypePicker.SelectedItem?.Value == AwayWalkOverText;
                    bool isVoid = this.WinnerTypePicker.SelectedItem?.Value == "Void";
                    bool isAbandoned = this.WinnerTypePicker.SelectedItem?.Value == "Abandoned";
                    bool isInvoluntaryWalkover = this.WinnerTypePicker.SelectedItem?.Value == InvoluntaryWalkoverText;

                    // Win results are checked first; the walkover chain below starts a fresh if,
                    // which is harmless because one selected value matches only one text in
                    // practice.
                    if (homeWon)
                    {
                        match.Result = MatchResult.Home;
                    }
                    else if (awayWon)
                    {
                        match.Result = MatchResult.Away;
                    }
                    // Covers every non-win result in turn; a selection matching none of them
                    // leaves Result unchanged.
                    if (isHomeWalkOver)
                    {
                        match.Result = MatchResult.HomeWalkOver;
                    }
                    else if (isAwayWalkOver)
                    {
                        match.Result = MatchResult.AwayWalkOver;
                    }
                    else if (isDraw)
                    {
                        match.Result = MatchResult.Draw;
                    }
                    else if (isVoid)
                    {
                        match.Result = MatchResult.Void;
                    }
                    else if (isAbandoned)
                    {
                        match.Result = MatchResult.Abandoned;
                    }
                    else if (isInvoluntaryWalkover)
                    {
                        match.Result = MatchResult.InvoluntaryWalkover;
                    }

                    string PlayedOn = "";
                    try
                    {
                        PlayedOn = DateTimeConverter.DateTimeToUnixTimestamp(DatePicker.SelectedDate).ToString();
                        if (PlayedOn.Contains("."))
                        {
                            PlayedOn = PlayedOn.Substring(0, PlayedOn.IndexOf("."));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The original match id ties the post to this fixture; the division, season
                    // and ladder ids are sent as null.
                    match.Id = Model.Match.Id;
                    match.Type = MatchType.Manual;
                    match.Home = homeSide;
                    match.Away = awaySide;
                    match.Locked = false;
                    // Sends the picker's time through ToString; LoadPlayerLeagueScoreCard later
                    // keeps only the first five characters when reading it back.
                    match.Time = OnTimePicker.SelectedTime.ToString();
                    match.Notes = NotesEditor.Text;
                    // The home participant id is repeated at match level from the same picker.
                    match.HomeParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                    match.TournamentScoreCard = null;
                    match.VenueId = drpSelectHomeVenue.SelectedItem == null ? "" : drpSelectHomeVenue.SelectedItem.Value;
                    match.IsTournamentMatch = false;
                    match.TournamentName = null;
                    match.ScoreCard = null;
                    match.LeagueScoreCard = null;
                    match.FixtureState = FixtureState.Valid;
                    match.ChangeRequest = null;
                    // Approval values come from the player record view, starting from the model's
                    // current approvals.
                    match.HomeApproval = playersRecordSubView.CalculateTeamSheetApproval(Model.HomeApproval, PlayerTypeEnum.HomeApproval);
                    match.AwayApproval = playersRecordSubView.CalculateTeamSheetApproval(Model.AwayApproval, PlayerTypeEnum.AwayApproval);
                    match.DivisionId = null;
                    match.SeasonId = null;
                    match.LadderId = null;
                    // Empty when no reason is picked; ValidateForm already required one for
                    // walkovers.
                    match.WalkoverReason = WalkoverReasonsPicker.SelectedItem == null ? "" : WalkoverReasonsPicker.SelectedItem.Value;

                    // Most descriptive fields are nulled; the post carries ids, indices, the built
                    // match, player scores and the permission and stats flags.
                    MatchResultView resultingModel = new MatchResultView();
                    resultingModel.ActivityId = Model.ActivityId;
                    resultingModel.RoundIndex = Model.RoundIndex;
                    resultingModel.MatchIndex = Model.MatchIndex;
                    resultingModel.ReadOnly = Model.ReadOnly;
                    resultingModel.Reset = false;
                    resultingModel.MRUPlural = null;
                    resultingModel.MatchId = null;
                    resultingModel.ParticipantList = null;
                    resultingModel.VenueList = null;
                    resultingModel.VenueNotes = null;
                    resultingModel.HomeCaptain = null;
                    resultingModel.AwayCaptain = null;
                    resultingModel.MRU = null;
                    resultingModel.SubMatchPlural = null;
                    resultingModel.SubMatch = null;
                    resultingModel.MRUValuePlural = null;
                    resultingModel.IsOrganiser = false;
                    resultingModel.AwayTeam = null;
                    resultingModel.HomeTeam = null;
                    resultingModel.CanEdit = true;
                    resultingModel.ActivityType = null;
                    resultingModel.PlayerTermPlural = null;
                    resultingModel.SportsConfig = null;
                    resultingModel.IsCompMgmt = false;
                    resultingModel.Match = match;
                    resultingModel.HomeName = null;
                    resultingModel.AwayName = null;
                    // Each list is recalculated from the model's players through the player record
                    // view.
                    resultingModel.HomePlayers = playersRecordSubView.CalculatePlayerScore(Model.HomePlayers, PlayerTypeEnum.HomePlayer);
                    resultingModel.HomeReserves = playersRecordSubView.CalculatePlayerScore(Model.HomeReserves, PlayerTypeEnum.HomeReserve);
                    resultingModel.AwayPlayers = playersRecordSubView.CalculatePlayerScore(Model.AwayPlayers, PlayerTypeEnum.AwayPlayer);
                    resultingModel.AwayReserves = playersRecordSubView.CalculatePlayerScore(Model.AwayReserves, PlayerTypeEnum.AwayReserve);

                    resultingModel.HomeTmId = null;
                    resultingModel.AwayTmId = null;
                    resultingModel.IsLinkedTeamManager = false;
                    resultingModel.League = null;
                    resultingModel.ResultHeading = null;
                    resultingModel.IsHomeCaptainOrTm = false;
                    resultingModel.IsAwayCaptainOrTm = false;
                    resultingModel.HomeApproval = null;
                    resultingModel.AwayApproval = null;
                    resultingModel.PlayerActions = null;

                    // Same community id suffix rule as the venue request: the text after the first
                    // "/".
                    resultingModel.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    resultingModel.Username = Settings.UserName;
                    // Invariant "dd/M/yyyy" has a two-digit day and an unpadded month, so day 5 of
                    // month 3 gives "05/3/" plus the year. DateTime.MinValue formats as
                    // "01/1/0001" and is sent as null, which is how an unset or reset date goes
                    // out.
                    resultingModel.PlayedOnforMobile = DatePicker.SelectedDate.ToString("dd/M/yyyy", CultureInfo.InvariantCulture) == "01/1/0001" ? null : DatePicker.SelectedDate.ToString("dd/M/yyyy", CultureInfo.InvariantCulture);
                    resultingModel.CurrentUserCanEditDate = Model.CurrentUserCanEditDate;
                    resultingModel.CurrentUserCanEditResult = Model.CurrentUserCanEditResult;
                    resultingModel.IsDeleteMatchCard = IsDeleteMatchCard;
                    resultingModel.IsSingleMRUSport = Model.IsSingleMRUSport;
                    resultingModel.OnlyEditStats = IsStatisticsButtonVisible;
                    resultingModel.NameUserIdPair = Model.NameUserIdPair;

                    // Stats-only saving applies only when no score changed and the app-wide stats
                    // flag is set.
                    if (this.IsHomeAwayValueChange == false && App.IsSaveStatsValueChange)
                    {
                        resultingModel.OnlySaveStats = true;
                    }
                    else
                    {
                        resultingModel.OnlySaveStats = false;
                    }
                    // The app-wide flag is consumed here whatever the outcome of the post.
                    App.IsSaveStatsValueChange = false;


                    // Activity types are matched against lower-cased enum names; ladders are
                    // posted as club management leagues. Other activity types post nothing and
                    // show no message.
                    if (Model.ActivityType == ActivityType.clubmgmtleague.ToString().ToLower() || Model.ActivityType == ActivityType.clubmgmtladder.ToString().ToLower())
                    {
                        // The service receives the enum name unchanged, while the original
                        // lower-case type goes as a separate argument.
                        resultingModel.ActivityType = ActivityType.clubmgmtleague.ToString();
                        TournamentServices service = new TournamentServices();
                        string response = null;
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                        // SelectedMediaFile is null when no card was chosen.
                        response = await service.SaveMatchWithMatchCard(resultingModel, SelectedMediaFile, Model.ActivityType);
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        // This service reports success with the word "success", compared
                        // case-insensitively; a null response throws into the catch.
                        if (response.ToLower() == "success")
                        {
                            // Tells other screens to reload the fixture list.
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch (Exception)
                            {
                            }
                            // Team-hub hosts keep the page; everyone else returns to the previous
                            // page.
                            if (isFromTeamHub == false) 
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            // The toast is shown on both hosting paths.
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, response);
                        }
                    }
                    else if (Model.ActivityType == ActivityType.playerleague.ToString().ToLower())
                    {
                        // The player league service takes no separate activity type argument.
                        var service = new PlayerLeagueServices();
                        string response = null;
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                        response = await service.SaveMatchWithMatchCard(resultingModel, SelectedMediaFile);
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        // This service reports success as "match saved", compared
                        // case-insensitively.
                        if (response.ToLower() == "match saved")
                        {
                            MethodExtensions.RefreshFixtureList = true;
                            try
                            {
                                await MethodExtensions.RemoveResultScreen();
                            }
                            catch (Exception)
                            {
                            }
                            if (isFromTeamHub == false)
                            {
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            DependencyService.Get<IToastNotification>().ShowMessage("Match saved", true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, response);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The popup may or may not be open at this point, so closing it is guarded.
                try
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                catch (Exception)
                {
                }
                // Generic message after any failure in building or posting.
                await MethodExtensions.ErrorMessage(null, null);
            }
        }
        /// <summary>
        /// Validate the form and collect the set scores and score components
        /// </summary>
        /// <returns><c>true</c>, if form was validated, <c>false</c> otherwise.</returns>
        bool ValidateForm()
        {
            // Returns false for a walkover with no reason or when any entry cannot be parsed;
            // otherwise true. When a result is selected it refills the four shared lists and may
            // set IsHomeAwayValueChange. Several local counters are computed without affecting the
            // return value.
            try
            {
                bool higher = Winninghasmorepoints;
                int participantOnePoints = 0;
                int participantTwoPoints = 0;
                int participantOnesets = 0;
                int participantTwosets = 0;
                int SetsPlayed = 0;
                decimal sumOfParticipantOneScore=0;
                decimal sumOfParticipantTwoScore = 0;
                int sets = NumberOfMRU;
                double ceil = Math.Ceiling(Convert.ToDouble(sets) / 2);

                // A null selection makes every flag false, and the method then returns true
                // without refilling the lists.
                var homewin = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == HomeWinText;
                var awaywin = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == AwayWinText;
                var isDraw = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Draw";
                var ishomeWalkOver = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == HomeWalkOverText;
                var isAwayWalkOver = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == AwayWalkOverText;
                var isVoid = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Void";
                var isAbandoned = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Abandoned";
                var isInvoluntaryWalkover = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == InvoluntaryWalkoverText;


                // Only home and away walkovers need a reason; Involuntary Walkover does not.
                if (ishomeWalkOver || isAwayWalkOver)
                {
                    // Rejects a missing selection and an empty value. The alert is not awaited, so
                    // false returns at once.
                    if (this.WalkoverReasonsPicker.SelectedItem == null || this.WalkoverReasonsPicker.SelectedItem.Value == string.Empty)
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "Please enter a walkover reason", "OK");
                        // The caller sends nothing when this returns false.
                        return false;
                    }
                }
                //isWalkOver
                if (homewin || awaywin || isDraw || ishomeWalkOver || isAwayWalkOver || isVoid || isAbandoned || isInvoluntaryWalkover)
                {
                    // Clearing happens only inside this branch, so a save with no result selected
                    // keeps the lists from the previous validation.
                    ParticipantOneSet.Clear();
                    ParticipantTwoSet.Clear();
                    HomeScoreComponents.Clear();
                    AwayScoreComponents.Clear();

                    // Walks the MRU rows by child position, relying on home being added before
                    // away in each row.
                    for (int i = 0; i < sets; i++)
                    {
                        // Unwraps ContentView then Entry; a different child layout would throw an
                        // invalid cast into the outer catch.
                        ContentView Cell1 = (ContentView)SetsLayout.Children[2 * i];
                        ContentView Cell2 = (ContentView)SetsLayout.Children[2 * i + 1];
                        Entry Set1 = (Entry)Cell1.Content;
                        Entry Set2 = (Entry)Cell2.Content;

                        // Adds a null slot first, so the lists always have NumberOfMRU entries
                        // even where nothing was typed.
                        ParticipantOneSet.Add(null);
                        ParticipantTwoSet.Add(null);

                        string score1 = Set1.Text;
                        string score2 = Set2.Text;
                        // Counts non-empty entries on either side.
                        if (!string.IsNullOrEmpty(score1))
                        {
                            SetsPlayed++;
                        }
                        if (!string.IsNullOrEmpty(score2))
                        {
                            SetsPlayed++;
                        }
                        // A row is stored only when both entries hold text and the result allows
                        // scores. A row with one side blank stays null on both sides.
                        if (!string.IsNullOrEmpty(score1) && !string.IsNullOrEmpty(score2) && !isVoid && !isAbandoned && !isInvoluntaryWalkover)
                        {
                            // Parses with the current culture; non-numeric text throws, the outer
                            // catch shows an error, and validation fails.
                            decimal set1score = Convert.ToDecimal(score1);
                            decimal set2score = Convert.ToDecimal(score2);

                            // Replaces the null placeholders added above for this row.
                            ParticipantOneSet[i] = set1score;
                            ParticipantTwoSet[i] = set2score;

                            sumOfParticipantOneScore = sumOfParticipantOneScore + set1score;
                            sumOfParticipantTwoScore = sumOfParticipantTwoScore + set2score;

                            if (set1score > set2score)
                                participantOnesets++;
                            else if (set1score < set2score)
                                participantTwosets++;

                            participantOnePoints++;
                        }
                        // Change detection stops at the first difference because the flag stays
                        // true. Stored 6 with "6" typed counts as unchanged, stored null with a
                        // blank entry is unchanged, and stored 6 with "7" typed sets the flag.
                        if (!this.IsHomeAwayValueChange)
                        {
                            // Stored scores beyond the list length count as null.
                            decimal? storedHome = Model.Match.Home.Scores != null && i < Model.Match.Home.Scores.Count ? Model.Match.Home.Scores[i] : null;
                            decimal? storedAway = Model.Match.Away.Scores != null && i < Model.Match.Away.Scores.Count ? Model.Match.Away.Scores[i] : null;
                            decimal? enteredHome = string.IsNullOrEmpty(Set1.Text) ? (decimal?)null : Convert.ToDecimal(Set1.Text);
                            decimal? enteredAway = string.IsNullOrEmpty(Set2.Text) ? (decimal?)null : Convert.ToDecimal(Set2.Text);
                            // Nullable comparison treats null and null as equal and null and any
                            // number as different.
                            this.IsHomeAwayValueChange = storedHome != enteredHome || storedAway != enteredAway;
                        }
                    }


                    // Skipped when no components are shown.
                    if (ScoreComponentsGridLayout.Children.Count > 0)
                    {
                        int i = 0;
                        // j starts at the away half, which begins at Count / 2 because all home
                        // children were added first.
                        int j = ScoreComponentsGridLayout.Children.Count / 2;

                        // Count / 6 is the number of components per side, since each side adds
                        // three children per component. With Count 12 the loop reads home children
                        // 0 and 1 and away 6 and 7, then home 3 and 4 and away 9 and 10.
                        for (int k = 0; k < ScoreComponentsGridLayout.Children.Count / 6; k++)
                        {
                            // i++ twice takes the label and then the entry; the i++ after the Add
                            // skips the spacer.
                            MyLabel HomeCell = (MyLabel)((ContentView)ScoreComponentsGridLayout.Children[i++]).Content;
                            MyEntry HomeSet = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[i++]).Content;
                            decimal? HomeSetValue = null;

                            try
                            {
                                // Compares with the stored component at the same index k.
                                // Convert.ToDecimal throws on an empty entry, so the catch skips
                                // both this check and the value parse, leaving the value null.
                                if (!this.IsHomeAwayValueChange)
                                {
                                    this.IsHomeAwayValueChange = Model.Match.Home.ScoreComponents[k].Value != Convert.ToDecimal(HomeSet.Text);
                                }
                                // Blank entries stay null instead of becoming zero.
                                if (!string.IsNullOrEmpty(HomeSet.Text))
                                    HomeSetValue = Convert.ToDecimal(HomeSet.Text);
                            }
                            catch (Exception)
                            {
                            }
                            // The label comes from the on-screen label text, so it matches what
                            // was displayed.
                            HomeScoreComponents.Add(new ScoreComponentValue { Label = HomeCell.Text, Value = HomeSetValue });
                            // Skips the spacer so the next iteration starts at the next label.
                            i++;

                            // The away side is read the same way from the second half of the
                            // children.
                            MyLabel AwayCell = (MyLabel)((ContentView)ScoreComponentsGridLayout.Children[j++]).Content;
                            MyEntry AwaySet = (MyEntry)((ContentView)ScoreComponentsGridLayout.Children[j++]).Content;
                            decimal? AwaySetValue = null;
                            try
                            {
                                if (!this.IsHomeAwayValueChange)
                                {
                                    this.IsHomeAwayValueChange = Model.Match.Away.ScoreComponents[k].Value != Convert.ToDecimal(AwaySet.Text);
                                }
                                if (!string.IsNullOrEmpty(AwaySet.Text))
                                    AwaySetValue = Convert.ToDecimal(AwaySet.Text);
                            }
                            catch (Exception)
                            {
                            }
                            // The away spacer is skipped the same way.
                            AwayScoreComponents.Add(new ScoreComponentValue { Label = AwayCell.Text, Value = AwaySetValue });
                            j++;
                        }
                    }

                    // Both branches return true; only the early walkover check or an exception
                    // gives false.
                    return true;
                }
                return true;
            }
            catch (Exception)
            {
                // The error message is not awaited before returning false.
                MethodExtensions.ErrorMessage(null, null);
                return false;
            }
        }

        /// <summary>
        /// Shows the reasons picker for home or away walkovers. For walkovers, Void, Abandoned and
        /// Involuntary Walkover it clears and disables every set and component entry; for any other
        /// result it re-enables them and keeps their text. Returns false after showing an error if
        /// a child cast or access fails.
        /// </summary>
        bool SetWalkover()
        {
            try
            {

                int sets = NumberOfMRU;

                // Both walkover directions count, compared against the static texts.
                bool isWalkOver = this.WinnerTypePicker.SelectedItem == null ? false : (this.WinnerTypePicker.SelectedItem.Value == HomeWalkOverText || this.WinnerTypePicker.SelectedItem.Value == AwayWalkOverText);
                bool isVoid = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Void";
                bool isAbandoned = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Abandoned";
                // Compared with the literal "Involuntary Walkover", which matches
                // InvoluntaryWalkoverText as set in the constructor.
                bool isInvoluntaryWalkover = this.WinnerTypePicker.SelectedItem == null ? false : this.WinnerTypePicker.SelectedItem.Value == "Involuntary Walkover";

                // Adds the reasons picker under the result picker, and removes it again for any
                // other choice.
                if (isWalkOver)
                {
                    AddResultGrid.Children.Add(this.WalkoverReasonsPicker, 1, 1);
                }
                else
                {
                    AddResultGrid.Children.Remove(this.WalkoverReasonsPicker);
                }
                // Results that carry no scores wipe and lock every entry.
                if (isWalkOver || isVoid || isAbandoned || isInvoluntaryWalkover)
                {
                    // Uses the same 2*i and 2*i+1 positions as ValidateForm.
                    for (int i = 0; i < sets; i++)
                    {

                        ContentView HomeContent = (ContentView)SetsLayout.Children[2 * i];
                        ContentView AwayContent = (ContentView)SetsLayout.Children[2 * i + 1];
                        Entry HomeSet = (Entry)HomeContent.Content;
                        Entry AwaySet = (Entry)AwayContent.Content;

                        // Walkovers leave empty text; Void, Abandoned and Involuntary Walkover
                        // then set it to null. Both read as empty in ValidateForm.
                        HomeSet.Text = "";
                        AwaySet.Text = "";
                        // Null text is applied only for the three no-contest results, after the
                        // empty string above.
                        if (isVoid || isAbandoned || isInvoluntaryWalkover)
                        {
                            HomeSet.Text = null;
                            AwaySet.Text = null;
                        }

                        // Only the entries are disabled; their wrappers keep the CanEdit state.
                        HomeSet.IsEnabled = false;
                        AwaySet.IsEnabled = false;
                    }

                    // Component entries are cleared and locked the same way.
                    if (ScoreComponentsGridLayout.Children.Count > 0)
                    {
                        // Starts at 1, the first home entry, and steps by 3 over label, entry and
                        // spacer. The matching away entry is at i + Count/2, for example 1 and 7
                        // when Count is 12.
                        int i = 1;
                        for (int k = 0; k < ScoreComponentsGridLayout.Children.Count / 6; k++)
                        {
                            Entry HomeSet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i]).Content;
                            HomeSet.Text = "";
                            HomeSet.IsEnabled = false;
                            
                            // Home components of each block pair with the away block at the same
                            // position.
                            Entry AwaySet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i + ScoreComponentsGridLayout.Children.Count / 2]).Content;
                            AwaySet.Text = "";
                            AwaySet.IsEnabled = false;
                            i = i + 3;
                        }
                    }

                }
                else
                {
                    // For a win, a draw or no selection, every entry is re-enabled with its text
                    // kept, so a switch from Home to Draw keeps the typed scores.
                    for (int i = 0; i < sets; i++)
                    {
                        ContentView HomeContent = (ContentView)SetsLayout.Children[2 * i];
                        ContentView AwayContent = (ContentView)SetsLayout.Children[2 * i + 1];
                        Entry HomeSet = (Entry)HomeContent.Content;
                        Entry AwaySet = (Entry)AwayContent.Content;
                        if (this.WinnerTypePicker.SelectedItem != null && !this.WinnerTypePicker.SelectedItem.Value.Equals(HomeWinText) && !this.WinnerTypePicker.SelectedItem.Value.Equals(AwayWinText) && !this.WinnerTypePicker.SelectedItem.Value.Equals("Draw"))
                        {
                            HomeSet.Text = null;
                            AwaySet.Text = null;
                        }

                        // Enables the entries even when the stored result had locked them in the
                        // constructor.
                        HomeSet.IsEnabled = true;
                        AwaySet.IsEnabled = true;
                    }

                    // Component entries are re-enabled with the same position stepping as above.
                    if (ScoreComponentsGridLayout.Children.Count > 0)
                    {
                        int i = 1;
                        for (int k = 0; k < ScoreComponentsGridLayout.Children.Count / 6; k++)
                        {
                            Entry HomeSet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i]).Content;
                            Entry AwaySet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i + ScoreComponentsGridLayout.Children.Count / 2]).Content;
                            if (this.WinnerTypePicker.SelectedItem != null && !this.WinnerTypePicker.SelectedItem.Value.Equals(HomeWinText) && !this.WinnerTypePicker.SelectedItem.Value.Equals(AwayWinText) && !this.WinnerTypePicker.SelectedItem.Value.Equals("Draw"))
                            {
                                AwaySet.Text = "";
                                HomeSet.Text = "";
                            }

                            HomeSet.IsEnabled = true;
                            AwaySet.IsEnabled = true;
                            i = i + 3;
                        }
                    }

                }
                // True means the entries were updated without error.
                return true;
            }
            catch (Exception)
            {
                // The error message is not awaited before returning false.
                MethodExtensions.ErrorMessage(null, null);
                return false;
            }
        }

        /// <summary>
        /// Fills the date, time, participant and venue pickers from Model and sets their enabled
        /// states. Each section has its own try, so a bad date or time does not stop the rest. The
        /// final enabled states sit outside the try and are always applied.
        /// </summary>
        public void LoadPlayerLeagueScoreCard()
        {
            try
            {
                try
                {
                    // A stored play date wins; otherwise users who can edit the date start at
                    // today, and other users leave the picker unset.
                    if (Model.Match.PlayedOn != null)
                    {
                        DatePicker.SetDate(Model.Match.PlayedOn.Value);
                    }
                    else if(CanEditDate())
                    {
                        DatePicker.SetDate(DateTime.Now);
                    }
                    // Date editing follows CanEditDate, which locks a date that has already been
                    // played for users without date rights.
                    DatePicker.IsEnabled = CanEditDate();
                    // Sets the baseline that the date lock reverts to.
                    this.DefaultDate = DatePicker.SelectedDate;
                    
                }
                catch (Exception)
                {
                }

                try
                {
                    // An empty stored time leaves the time picker unset.
                    if (!string.IsNullOrEmpty(Model.Match.Time))
                    {
                        // Keeps only the first five characters, so "19:45:00" becomes "19:45".
                        // This changes Model.Match.Time itself.
                        if (Model.Match.Time.Length > 5)
                        {
                            Model.Match.Time = Model.Match.Time.Substring(0, 5);
                        }

                        // Parses strictly as HH:mm with the en-GB culture; any other shape throws,
                        // the catch swallows it, and the picker stays unset.
                        OnTimePicker.SetTime(DateTime.ParseExact(Model.Match.Time, "HH:mm", new CultureInfo("en-GB")).TimeOfDay);
                    }
                    // Time editing follows the same rule as the date here, and is set again by
                    // CanEditTime at the end.
                    OnTimePicker.IsEnabled = CanEditDate();
                }
                catch (Exception)
                {
                }

                // A null ParticipantList skips participant loading and the home icons entirely.
                if (Model.ParticipantList != null)
                {
                    var participantList = new System.Collections.Generic.List<ListData>();

                    var listdata = new ListData();

                    // An empty list sets no items, and the home participant override below then
                    // throws because nothing matches.
                    if (Model.ParticipantList.Count > 0)
                    {
                        foreach (SelectListItem team in Model.ParticipantList)
                        {
                            participantList.Add(new ListData { Title = team.Text, Value = team.Value });

                            // The last selected entry wins. With none selected, an empty ListData
                            // is applied.
                            if (team.Selected)
                            {
                                listdata.Title = team.Text;
                                listdata.Value = team.Value;
                            }
                        }

                        // Items are supplied before the selection so SetItemValue can match.
                        drpSelectHomeTeam.ItemSource(participantList);
                        drpSelectHomeTeam.SetItemValue(listdata);
                    }

                    // The match's own home participant overrides the list's Selected flag.
                    if (!string.IsNullOrEmpty(Model.Match.HomeParticipantId))
                    {
                        var home = new SelectListItem();

                        // SingleOrDefault returns null with no match and throws with duplicates. A
                        // null result makes the next line throw, and the outer catch then skips
                        // venue loading.
                        home = Model.ParticipantList.SingleOrDefault(i => i.Value == Model.Match.HomeParticipantId);
                        listdata.Title = home.Text;
                        listdata.Value = home.Value;
                        drpSelectHomeTeam.SetItemValue(listdata);
                    }

                    // Decides which name gets the home icon.
                    if (drpSelectHomeTeam.SelectedItem != null)
                    {
                        // Compares titles with Model.HomeName, so the icon moves to the away name
                        // when the other participant was chosen as home.
                        if (drpSelectHomeTeam.SelectedItem.Title.Equals(homeNames))
                        {
                            HomeImage.IsVisible = true;
                            HomeImage2.IsVisible = false;
                        }
                        else
                        {
                            HomeImage.IsVisible = false;
                            HomeImage2.IsVisible = true;
                        }
                    }
                }

                // Venue items are built like the participant items, with the last Selected entry
                // chosen.
                var venueList = new System.Collections.Generic.List<ListData>();
                var listdata1 = new ListData();

                // An empty or null venue list leaves the venue picker without items.
                if (Model.VenueList != null && Model.VenueList.Count() > 0)
                {
                    foreach (SelectListItem team in Model.VenueList)
                    {
                        venueList.Add(new ListData { Title = team.Text, Value = team.Value });

                        if (team.Selected)
                        {
                            listdata1.Title = team.Text;
                            listdata1.Value = team.Value;
                        }
                    }

                    // Items first, then the selection, as with participants.
                    drpSelectHomeVenue.ItemSource(venueList);
                    drpSelectHomeVenue.SetItemValue(listdata1);
                }

                // The match's stored venue overrides the Selected flag and triggers a notes fetch.
                if (!string.IsNullOrEmpty(Model.Match.VenueId))
                {
                    var venue = new SelectListItem();

                    // A null VenueList or an unmatched id throws here and skips the venue notes
                    // step below.
                    venue = Model.VenueList.SingleOrDefault(i => i.Value == Model.Match.VenueId);
                    listdata1.Title = venue.Text;
                    listdata1.Value = venue.Value;
                    drpSelectHomeVenue.SetItemValue(listdata1);
                    // Called directly with null arguments because the handler reads both pickers
                    // itself. It is not awaited, so the code below runs before the fetch finishes.
                    drpSelectHomeVenue_IteamChanged(null, null);
                }

                // Applied at once, but the fetch started above can replace this text when it
                // completes.
                if (!string.IsNullOrEmpty(Model.VenueNotes))
                {
                    VenueNotesEditor.Text = Model.VenueNotes;
                }
            }
            catch (Exception)
            {
            }

            // Both pickers follow Model.CanEdit, unlike the score entries, which follow
            // CanEditScore.
            drpSelectHomeTeam.IsEnabled = Model.CanEdit;
            drpSelectHomeVenue.IsEnabled = Model.CanEdit;
            // Final enabled states, applied even when a section above failed.
            OnTimePicker.IsEnabled = CanEditTime();
            DatePicker.IsEnabled = CanEditDate();
        }

        /// <summary>
        /// Loads the pickers, then shows at most one warning toast: a passed entry date first, then
        /// an unmet per-participant payment rule, then an unmet either-participant rule, each only
        /// when its message is non-empty.
        /// </summary>
        public void OnAppearing()
        {
            // Must run before any save, since the pickers supply participant, venue, date and
            // time.
            LoadPlayerLeagueScoreCard();

            // The three toasts form an else-if chain, so only the first applicable one appears.
            if (Model.IsEntryDatePassed && Model.DatePassedMessage.IsNotNullOrEmpty())
                DependencyService.Get<IToastNotification>().ShowMessage(Model.DatePassedMessage, false);

            else if (!Model.IsPaymentRuleSatisfiedForEachParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);

            else if (!Model.IsPaymentRuleSatisfiedForEitherParticipant && Model.PaymentMessage.IsNotNullOrEmpty())
                DependencyService.Get<IToastNotification>().ShowMessage(Model.PaymentMessage, false);


        }

        /// <summary>
        /// Scores can be edited only with result rights on a fixture that is not read-only.
        /// </summary>
        public bool CanEditScore()
        {
            if (!this.Model.CurrentUserCanEditResult || this.Model.ReadOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts from the result right. A result editor without date rights loses date editing
        /// once a play date is stored. A user with date rights but no result rights also gets
        /// false, since nothing raises the value.
        /// </summary>
        public bool CanEditDate()
        {
            // Without the result right the answer is always false.
            var canedit = Model.CurrentUserCanEditResult;
            // The only case that can turn true into false: a result editor without date rights on
            // a match with a stored play date.
            if (!Model.CurrentUserCanEditDate && Model.CurrentUserCanEditResult)
            {
                if (Model.Match.PlayedOn != null)
                {
                    canedit = false;
                }
            }

            return canedit;
        }

        /// <summary>
        /// Same rule as CanEditDate, so time and date lock together.
        /// </summary>
        public bool CanEditTime()
        {
            var canedit = Model.CurrentUserCanEditResult;

            if (!Model.CurrentUserCanEditDate && Model.CurrentUserCanEditResult)
            {
                if (Model.Match.PlayedOn != null)
                {
                    canedit = false;
                }
            }

            return canedit;
        }
        #endregion

        /// <summary>
        /// Posts a result marked Reset = true built from the current picker selections and the
        /// lists left by the last validation, with empty notes and null approvals and players. On
        /// success it refetches the fixture, clears the winner, scores, icons, date, time and
        /// notes, replaces Model and reloads the pickers. Errors close the popup and show a generic
        /// message.
        /// </summary>
        async void ResetButton_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The side participant ids are null here, unlike in Save.
                MatchSide homeSide = new MatchSide();
                homeSide.ParticipantId = null;
                homeSide.PreviousMatchId = null;
                homeSide.Seed = null;
                homeSide.Members = null;
                // Uses the lists as ValidateForm last left them, without validating again.
                homeSide.Scores = ParticipantOneSet;
                homeSide.ScoreComponents = HomeScoreComponents;

                MatchSide awaySide = new MatchSide();
                awaySide.ParticipantId = null;
                awaySide.PreviousMatchId = null;
                awaySide.Seed = null;
                awaySide.Members = null;
                awaySide.Scores = ParticipantTwoSet;
                awaySide.ScoreComponents = AwayScoreComponents;

                Match match = new Match();

                // The result is derived exactly as in Save, from the winner picker's text.
                bool homeWon = this.WinnerTypePicker.SelectedItem?.Value == HomeWinText;
                bool awayWon = this.WinnerTypePicker.SelectedItem?.Value == AwayWinText;
                bool isDraw = this.WinnerTypePicker.SelectedItem?.Value == "Draw";
                bool isHomeWalkOver = this.WinnerTypePicker.SelectedItem?.Value == HomeWalkOverText;
                bool isAwayWalkOver = this.WinnerTypePicker.SelectedItem?.Value == AwayWalkOverText;
                bool isVoid = this.WinnerTypePicker.SelectedItem?.Value == "Void";
                bool isAbandoned = this.WinnerTypePicker.SelectedItem?.Value == "Abandoned";
                bool isInvoluntaryWalkover = this.WinnerTypePicker.SelectedItem?.Value == InvoluntaryWalkoverText;

                if (homeWon)
                {
                    match.Result = MatchResult.Home;
                }
                else if (awayWon)
                {
                    match.Result = MatchResult.Away;
                }
                if (isHomeWalkOver)
                {
                    match.Result = MatchResult.HomeWalkOver;
                }
                else if (isAwayWalkOver)
                {
                    match.Result = MatchResult.AwayWalkOver;
                }
                else if (isDraw)
                {
                    match.Result = MatchResult.Draw;
                }
                else if (isVoid)
                {
                    match.Result = MatchResult.Void;
                }
                else if (isAbandoned)
                {
                    match.Result = MatchResult.Abandoned;
                }
                else if (isInvoluntaryWalkover)
                {
                    match.Result = MatchResult.InvoluntaryWalkover;
                }

                // Empty string when the date picker holds DateTime.MinValue.
                string PlayedOn = "";
                // MinValue means no date, so the reset sends an empty date instead of "01/1/0001".
                if (DatePicker.SelectedDate != DateTime.MinValue)
                {
                    try
                    {
                        // Same invariant "dd/M/yyyy" format as Save.
                        PlayedOn = DatePicker.SelectedDate.ToString("dd/M/yyyy", CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                    }
                }

                match.Id = Model.Match.Id;
                match.Type = MatchType.Manual;
                match.Home = homeSide;
                match.Away = awaySide;
                match.Locked = false;
                match.Time = OnTimePicker.SelectedTime.ToString();
                // The reset always sends empty notes, whatever the editor holds.
                match.Notes = "";
                match.HomeParticipantId = drpSelectHomeTeam.SelectedItem == null ? "" : drpSelectHomeTeam.SelectedItem.Value;
                match.TournamentScoreCard = null;
                match.VenueId = drpSelectHomeVenue.SelectedItem == null ? "" : drpSelectHomeVenue.SelectedItem.Value;
                match.IsTournamentMatch = false;
                match.TournamentName = null;
                match.ScoreCard = null;
                match.LeagueScoreCard = null;
                match.FixtureState = FixtureState.Valid;
                match.ChangeRequest = null;
                // Approvals are sent as null rather than computed as in Save.
                match.HomeApproval = null;
                match.AwayApproval = null;
                match.DivisionId = null;
                match.SeasonId = null;
                match.LadderId = null;

                // Mirrors the Save model, but with Reset = true and no player lists.
                var _resetResultsModel = new MatchResultView();
                _resetResultsModel.ActivityId = Model.ActivityId;
                _resetResultsModel.RoundIndex = Model.RoundIndex;
                _resetResultsModel.MatchIndex = Model.MatchIndex;
                _resetResultsModel.ReadOnly = Model.ReadOnly;
                // Tells the server this post is a reset rather than a normal save.
                _resetResultsModel.Reset = true;
                _resetResultsModel.MRUPlural = null;
                _resetResultsModel.MatchId = null;
                _resetResultsModel.ParticipantList = null;
                _resetResultsModel.VenueList = null;
                _resetResultsModel.VenueNotes = null;
                _resetResultsModel.HomeCaptain = null;
                _resetResultsModel.AwayCaptain = null;
                _resetResultsModel.MRU = null;
                _resetResultsModel.SubMatchPlural = null;
                _resetResultsModel.SubMatch = null;
                _resetResultsModel.MRUValuePlural = null;
                _resetResultsModel.IsOrganiser = false;
                _resetResultsModel.AwayTeam = null;
                _resetResultsModel.HomeTeam = null;
                _resetResultsModel.CanEdit = true;
                _resetResultsModel.ActivityType = null;
                _resetResultsModel.PlayerTermPlural = null;
                _resetResultsModel.SportsConfig = null;
                _resetResultsModel.IsCompMgmt = false;
                _resetResultsModel.Match = match;
                _resetResultsModel.HomeName = null;
                _resetResultsModel.AwayName = null;
                _resetResultsModel.HomePlayers = null;
                _resetResultsModel.HomeReserves = null;
                _resetResultsModel.League = null;
                _resetResultsModel.AwayPlayers = null;
                _resetResultsModel.AwayReserves = null;
                _resetResultsModel.HomeTmId = null;
                _resetResultsModel.AwayTmId = null;
                _resetResultsModel.IsLinkedTeamManager = false;
                _resetResultsModel.ResultHeading = null;
                _resetResultsModel.IsHomeCaptainOrTm = false;
                _resetResultsModel.IsAwayCaptainOrTm = false;
                _resetResultsModel.HomeApproval = null;
                _resetResultsModel.AwayApproval = null;
                _resetResultsModel.PlayerActions = null;

                // Community id suffix after the first "/", as in Save.
                _resetResultsModel.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                _resetResultsModel.Username = Settings.UserName;
                _resetResultsModel.PlayedOnforMobile = PlayedOn;
                _resetResultsModel.CurrentUserCanEditDate = Model.CurrentUserCanEditDate;
                _resetResultsModel.CurrentUserCanEditResult = Model.CurrentUserCanEditResult;
                // The OnlyEditStats and IsDeleteMatchCard flags set by Save are not set here.
                _resetResultsModel.NameUserIdPair = Model.NameUserIdPair;

                // Same stats-only rule as Save, and the app flag is consumed here too.
                if (this.IsHomeAwayValueChange == false && App.IsSaveStatsValueChange)
                {
                    _resetResultsModel.OnlySaveStats = true;
                }
                else
                {
                    _resetResultsModel.OnlySaveStats = false;
                }
                // Cleared whatever the outcome.
                App.IsSaveStatsValueChange = false;

                string response = "";
                // Activity type routing matches Save. For any other type, response stays empty and
                // the error branch below runs.
                if (Model.ActivityType == ActivityType.clubmgmtleague.ToString().ToLower() || Model.ActivityType == ActivityType.clubmgmtladder.ToString().ToLower())
                {
                    _resetResultsModel.ActivityType = ActivityType.clubmgmtleague.ToString();
                    TournamentServices service = new TournamentServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                    // Any match card chosen earlier is sent with the reset as well.
                    response = await service.SaveMatchWithMatchCard(_resetResultsModel, SelectedMediaFile, Model.ActivityType);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    if (response.ToLower() != "success")
                    {
                        await MethodExtensions.ErrorMessage(null, response);
                    }
                }
                else if (Model.ActivityType == ActivityType.playerleague.ToString().ToLower())
                {
                    // Player league resets post through PlayerLeagueServices, and their response
                    // is judged below.
                    var service = new PlayerLeagueServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                    response = await service.SaveMatchWithMatchCard(_resetResultsModel, SelectedMediaFile);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }

                // Accepts either service's success word, compared case-insensitively.
                if (response.ToLower() == "match saved" || response.ToLower() == "success")
                {
                    // ActivityId serves as both ActivityId and InnerId for the fixture request.
                    PlayerLeagueScoreCardInput scorecard = new PlayerLeagueScoreCardInput
                    {
                        Username = Settings.UserName,
                        ActivityId = ActivityId,
                        InnerId = ActivityId,
                        MatchId = MatchId,
                        ActivityType = ActivityTypeString,
                        Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1)
                    };

                    // The new model is fetched only after the reset post succeeds.
                    MatchResultView model = new MatchResultView();
                    PlayerLeagueServices services = new PlayerLeagueServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    // Refetches the fixture so the form reloads the server's state after the
                    // reset.
                    model = await services.GetFixtureDetails(scorecard);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    DivisionParticipantView divisionDetails = new DivisionParticipantView();

                    // A null fixture shows a generic error and leaves the form as it was.
                    if (model != null)
                    {
                        // An empty ListData clears the selection, and the label is put back to the
                        // prompt text.
                        this.WinnerTypePicker.SetItemValue(new ListData { Title = null, Value = null });
                        this.WinnerTypePicker.PickerLabel.Text = CustomStrings.ResultScreen_SelectResult;
                        // Only the text of the set entries is cleared; their enabled state stays
                        // as it was.
                        for (int i = 0; i < NumberOfMRU; i++)
                        {
                            ContentView HomeContent = (ContentView)SetsLayout.Children[2 * i];
                            ContentView AwayContent = (ContentView)SetsLayout.Children[2 * i + 1];
                            Entry HomeSet = (Entry)HomeContent.Content;
                            Entry AwaySet = (Entry)AwayContent.Content;
                            HomeSet.Text = "";
                            AwaySet.Text = "";
                        }
                        this.HomeImage.IsVisible = false;
                        this.HomeImage2.IsVisible = false;
                        this.Player1NameLabel.TextColor = CustomColors.CustomLabelColor;
                        this.Player2NameLabel.TextColor = CustomColors.CustomLabelColor;
                        // DateTime.MinValue makes a later save send no date. The date picker's
                        // handler may run on this change and record it as DefaultDate when no lock
                        // applies.
                        this.DatePicker.SetDate(new DateTime(1, 1, 1));
                        // Time returns to midnight.
                        this.OnTimePicker.SetTime(new TimeSpan(00, 00, 00));
                        this.DatePicker.PickerLabel.Text = "Select Date";
                        this.OnTimePicker.PickerLabel.Text = "Select Time";
                        // Emptied here, unlike the constructor's starting text.
                        this.NotesEditor.Text = "";
                        // Component entries are cleared and re-enabled per CanEdit, with the same
                        // positional stepping as SetWalkover.
                        if (ScoreComponentsGridLayout.Children.Count > 0)
                        {
                            int i = 1;
                            for (int k = 0; k < ScoreComponentsGridLayout.Children.Count / 6; k++)
                            {
                                Entry HomeSet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i]).Content;
                                HomeSet.Text = "";
                                HomeSet.IsEnabled = this.CanEdit;

                                Entry AwaySet = (Entry)((ContentView)ScoreComponentsGridLayout.Children[i + ScoreComponentsGridLayout.Children.Count / 2]).Content;
                                AwaySet.Text = "";
                                AwaySet.IsEnabled = this.CanEdit;
                                i = i + 3;
                            }
                        }
                        // Only Model changes. Values computed in the constructor, such as CanEdit,
                        // NumberOfMRU and the result texts, stay from the original model.
                        this.Model = model;
                        // Refills date, time, participant and venue from the refetched model.
                        this.LoadPlayerLeagueScoreCard();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, response);
                }
            }
            catch (Exception)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Lets the user take or pick a match-card photo after a permission request. The photo work
        /// runs inside BeginInvokeOnMainThread without being awaited, so this method returns before
        /// a photo is chosen, and errors inside that lambda are not caught by the surrounding try
        /// blocks.
        /// </summary>
        private async Task ImageUploadClicked()
        {
            try
            {
                // Requests permissions first; the statuses are checked separately below.
                await MethodExtensions.AskStorageAndCamera();

                // The sheet opens when either permission is granted, and each action then checks
                // its own permission.
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                // Either permission is enough to show the sheet.
                if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                {
                    string action = "";

                    try
                    {
                        // A failure to show the sheet leaves action empty, and nothing happens.
                        action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                    }
                    catch (Exception)
                    {
                    }

                    // Camera needs camera permission; the gallery needs storage permission.
                    if (action == "From Camera")
                    {
                        if (status == PermissionStatus.Granted)
                        {
                            try
                            {
                                // Runs on the UI thread; the awaits inside belong to the lambda,
                                // not to this method.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    // Devices without a usable camera get a warning, and nothing
                                    // is stored.
                                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                                    {
                                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }

                                    // Takes a photo at 70 percent compression, not saved to the
                                    // album, with no metadata.
                                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                                    {
                                        Directory = "Sample",
                                        Name = "test.jpg",
                                        CompressionQuality = 70,
                                        SaveToAlbum = false,
                                        SaveMetaData = false
                                    });

                                    // A cancelled capture returns null and leaves the earlier file
                                    // in place.
                                    if (file == null)
                                        return;

                                    // AddImage fails when reading or resizing fails; the message
                                    // then calls the file too large.
                                    bool isDone = AddImage(file);
                                    if (!isDone) 
                                    {
                                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                    }
                                    else
                                    {
                                        // The file is uploaded only with the next save; until then
                                        // it only sits in this property.
                                        SelectedMediaFile = file;
                                        // Only the camera path fills ImageString.
                                        ImageString = MediaUtility.ConvertMediaToBase64String(file);
                                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be uploaded when you save the match", true);
                                    }

                                });
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else
                        {
                            await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                        }
                    }
                    else if (action == "From Gallery")
                    {

                        // The gallery path requires storage permission.
                        if (statusStorage == PermissionStatus.Granted)
                        {
                            try
                            {


                                // Same main-thread pattern as the camera path.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!CrossMedia.Current.IsPickPhotoSupported)
                                    {
                                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }

                                    // Picks without metadata or rotation.
                                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { SaveMetaData = false, RotateImage = false });

                                    if (file == null)
                                        return;

                                    bool isDone = AddImage(file);
                                    if (!isDone)
                                    {
                                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                    }
                                    else
                                    {
                                        // The gallery path stores the file without building
                                        // ImageString.
                                        SelectedMediaFile = file;

                                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be uploaded when you save the match", true);
                                    }
                                });
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else
                        {
                            await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    // Reached when neither permission is granted and the camera status is not
                    // Unknown.
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }
            }
            catch (Exception ex)
            {
                // Failures outside the main-thread lambdas go to the common exception helper.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Reads the photo into memory and asks the platform resizer for a 400 by 400 version.
        /// Returns true when the resizer returns bytes, and false on null or on any exception.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            bool isDone = false;
            try
            {
                // The stream is read to its end here; the ImageSource below asks for a fresh
                // stream.
                var stream = result.GetStream();
                byte[] bytes = null;

                // Copies into a MemoryStream to get the complete byte array.
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    bytes = memoryStream.ToArray();
                }

                // The resized bytes are kept in the static field, shared across instances.
                resizedImage = DependencyService.Get<IImageResizer>().ResizeImage(bytes, 400, 400);

                // A null from the resizer counts as failure.
                if (resizedImage == null)
                    return false;

                // The created image source is discarded; only the call to GetStream inside it
                // would run when it is used.
                ImageSource.FromStream(() =>
                {
                    return result.GetStream();
                });
                // Success means the bytes were resized.
                return true;
            }
            catch (Exception)
            {
                // isDone is still false here, so any exception reports failure.
                return isDone;
            }
        }

        /// <summary>
        /// Branches on the button text set in the constructor. Upload starts the photo picker, view
        /// opens the card page, and otherwise an action sheet offers view, upload again, delete
        /// and, when a card exists, download. Every exception ends the handler silently.
        /// </summary>
        private async void UploadMatchCardButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Lower-cased comparison with the constructor's texts, so changing those texts
                // changes this routing.
                if (uploadMatchCardButton.Text.ToLower().Equals("upload match card"))
                {
                    await ImageUploadClicked();
                    return;
                }
                else if (uploadMatchCardButton.Text.ToLower().Equals("view match card"))
                {
                    // Opens the stored card URL in the display page.
                    await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                    return;
                }

                // Reached only for the "Actions" text, which is set only when a card exists.
                string action = "";
                // The download option is listed only when a card URL exists.
                if (Model.Match.MatchCardAttachment != null && Model.Match.MatchCardAttachment.Url.IsNotNullOrEmpty())
                {
                    action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card", "Download Match Card");
                }
                else
                {
                    action = await Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "View Match Card", "Upload Again", "Delete Match Card");
                }

                // Read before the choice is checked; with no attachment this throws and the
                // handler ends silently, even on Cancel.
                var url = Model.Match.MatchCardAttachment.Url;
                // Viewing failures go to the exception helper.
                if (action == "View Match Card")
                {
                    try
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new LeagueMatchCardDisplayPage(Model.Match.MatchCardAttachment.Url));
                        return;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.CommanException(ex);
                    }
                }
                else if (action == "Upload Again")
                {
                    // Uploading again uses the same picker flow as the first upload.
                    await ImageUploadClicked();
                    return;
                }
                else if (action == "Delete Match Card")
                {
                    // Deletion is confirmed first; declining changes nothing.
                    var isConfirmed = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Alert", "Are you sure you want to remove this macth card?", "YES", "NO");
                    if (isConfirmed)
                    {
                        // Only flags the deletion; the card is removed when the match is saved
                        // with IsDeleteMatchCard.
                        IsDeleteMatchCard = true;
                        // Hides the button so the removed card cannot be acted on again before
                        // saving.
                        uploadMatchCardButton.IsVisible = false;
                        DependencyService.Get<IToastNotification>().ShowMessage("Match card will be removed when you save the match", true);
                    }
                    return;
                }
                else if (action == "Download Match Card")
                {
                    // Permissions are requested before the download starts.
                    await MethodExtensions.AskStorageAndCamera();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                    // Starts the download and leaves the popup open; Downloader_OnFileDownloaded
                    // closes it and reports the result.
                    downloader.DownloadFile(url, "Synorex");
                }
            }

            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Opens the payment page for the chosen side unless both sides have already paid. The
        /// selection is cleared in finally, whatever happened.
        /// </summary>
        private void TeamPaymentPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                // Accepts only values equal to either side's first member id, which are the values
                // the picker was given.
                if (e.Value == Model.Match.Home.Members[0] || e.Value == Model.Match.Away.Members[0])
                {
                    // When both payments are received the pick does nothing.
                    if (Model.Match.FixturePayment != null && Model.Match.FixturePayment.HomePayment != null && Model.Match.FixturePayment.HomePayment.IsPaymentReceived && Model.Match.FixturePayment != null && Model.Match.FixturePayment.AwayPayment != null && Model.Match.FixturePayment.AwayPayment.IsPaymentReceived)
                    {

                    }
                    else
                    {
                        try
                        {
                            // Builds the pay-gate request from the match payment settings and the
                            // current member; the match date is sent as "dd/MM/yyyy", or
                            // "01/01/0001" when none is stored.
                            var paymentInput = new ProcessPayGateInputForFixtures()
                            {
                                MerchantId = Model.MatchPayments.PaymentRecipientId,
                                MerchantPaymentTag = Model.MatchPayments.PaymentTag,
                                Amount = Model.MatchPayments.Amount.GetValueOrDefault(),
                                StripePublishableKey = Model.StripePublishableKey,
                                FixtureId = Model.Match.Id,
                                MemberBalanceForMerchant = Model.MemberBalanceForMerchant,
                                PaymentRecipientId = Model.MatchPayments.PaymentRecipientId,
                                EnablePayGateFixture = Model.MatchPayments.IsNotNull() && Model.MatchPayments.EnablePayGateForFixtures,
                                CurrentMatchDate = "/Date(1532585143)/",
                                CurrentMatchDateForMobile = Model.Match.PlayedOn.IsNotNull() ? Model.Match.PlayedOn.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "01/01/0001",
                                MatchParticipantId = e.Value,
                                Id = Settings.CurrentCommunityIdWithoutCollection,
                                InnerId = Model.ActivityId,
                                InnerName = Model.ActivityName,
                                FixtureActivityType = Model.ActivityType,
                                MemberId = Settings.CurrentCommunityCurrentMemberId,
                                Username = Settings.UserName
                            };

                            // Screen model for the payment page, with the charge, the member
                            // balance and the match date, which is DateTime.MinValue when none is
                            // stored.
                            var model = new MakePaymentModel()
                            {
                                RoutInfo = "FixturePayment",
                                MerchantId = paymentInput.MerchantId,
                                ChargeAmount = paymentInput.Amount,
                                CurrentBalance = paymentInput.MemberBalanceForMerchant,
                                EventName = paymentInput.InnerName,
                                EventDate = Model.Match.PlayedOn.GetValueOrDefault()
                            };

                            // Not awaited; isFromTeamHub is passed through to the payment page.
                            Application.Current.MainPage.Navigation.PushAsync(new MakePayment(model, null, null, false, null, false, null, false, null, paymentInput, isFromTeamHub));
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Clears with a null argument in every case.
                teamPaymentPicker.ClearSelection(null);
            }
        }

        /// <summary>
        /// Closes the download popup and reports success or failure; errors go to the exception
        /// helper.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                // FileSaved decides which alert is shown.
                if (e.FileSaved)
                {
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("", "Downloaded successfully", "Ok");
                }
                else
                {
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("", "Download Failed", "Cancel");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Applies the same play-by-date lock as the constructor's inline handler: with EndDate on
        /// day 10 and day 12 chosen, the picker returns to DefaultDate and a warning appears, while
        /// day 10 itself is accepted.
        /// </summary>
        private async void DatePicker_DateChanged(object sender, DateTime e)
        {
            try
            {
                if (Model.LockFixturesAfterPlayByDate)
                {
                    if (Model.EndDate != null)
                    {
                        // Date-only comparison, so the EndDate day itself is allowed.
                        if (e.Date > Model.EndDate.Value.Date)
                        {
                            DatePicker.SetDate(DefaultDate);
                            var lockAfterByDateMessage = Model.League != null ? Model.LeagueMessage : Model.TournamentMessage;
                            await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", lockAfterByDateMessage, "OK");
                            return;
                        }
                    }
                }

                // Accepted dates become the new revert baseline.
                DefaultDate = e.Date;
            }
            catch (Exception)
            {
            }
        }
    }
}
