/*
 * Shows one league's season as a page of swipeable panels: a standings table, a fixtures list with
 * filters and a calendar, league rules, player statistics and, when present, play-off and knockout
 * tournaments. The constructor only builds the views; OnAppearing calls LoadSeasonDetails, which
 * fetches league detail plus the first fixtures page in one request, fills the pickers and rule
 * rows, then hands the same response to UpdateDivisions, UpdateStatsView and LoadFixtures so none
 * of them needs its own first fetch. UpdateDivisions draws the table through GridDefination,
 * GenerateHeader and bindLeague, which pages rows PageSize at a time into LeagueGridName. Tab taps
 * and carousel swipes stay in step by mapping tab names to panel indexes. Shared state such as
 * data, league, the fixture filter fields and the static CurrentDivision and SeasonNo is
 * overwritten by each reload.
 */
using Plugin.Media;
using RenraRix.Common;
using RenraRix.Common.Models.PlayerStats;
using RenraRix.Common.Models.Users;
using RenraRix.Common.Services;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.WebViewRenderer;
using RenraRix.Views;
using RenraRix.Views.Community;
using RenraRix.Views.Community.SubView;
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public class PlayerLeagueDisplay : CustomContentPage
    {
        #region variables
        /// <summary>
        /// Shared loading popup opened before service calls and closed after them;
        /// LoadSeasonDetails and LoadFixtures also close it in a finally block, so an exception
        /// does not leave it on screen.
        /// </summary>
        private LoadingView progressLoadingView;
        private HeaderView MyHeader;
        private bool IsDisablePrivateMessaging;
        private int AutoPromotionDemotionCount { get; set; }
        private int PlayOffPromotionCount { get; set; }

        private StackLayout stkPlayerStateList;
        private CustomListPicker SeasonPicker;
        private CustomListPicker pickerDivision;
        /// <summary>
        /// Collects the Team entries of every table row bound so far: UpdateDivisions clears it and
        /// GenerateLeagueIteam appends per row, so after the first page of 10 rows it holds only
        /// those rows' members until Load More adds more. ArrangeGameButton_Clicked hands this same
        /// list to ArrangeGameView.
        /// </summary>
        public List<PlayerInput> ActiveMembers;



        private CollectionView playerStateListView;

        /// <summary>
        /// Play-off and knockout tournaments of the selected division, rebuilt by UpdateDivisions:
        /// promote tournament first, demote second, then each knockout tournament. SetupTabSection
        /// adds the extra tabs only when it is non-empty, and UpdateDivisions adds the fifth
        /// carousel panel on the same test.
        /// </summary>
        private List<ListData> TournamentList;
        /// <summary>
        /// Backing collection for the Stats panel; UpdateStatsView clears and refills it with one
        /// entry per statistics widget.
        /// </summary>
        private ObservableCollection<PlayerStateViewModel> ListState;
        private int PlayOffDemotionCount;
        private bool IsFirstTime;
        private string SubMatchColumn;
        private string MRUPlural;
        private string MRUValuePlural;
        private PlayerStatsServices playerStatsServices;
        private MyLabel NoDatasMessageLabel;
        private StackLayout MainContentStackLayout;
        private StackLayout NoContentStackLayout;
        private Grid DivisionEndDateGrid;
        private MyLabel Endslbl;
        private MyLabel DivisionNameLabel;
        private MyLabel DivisionEndDateLabel;
        private StackLayout LeagueDetailStackLayout;
        private InnerScrollView LeagueGridNameScroll;
        private Grid LeagueGridName;
        private InnerScrollView LeagueGridDataScroll;
        private Grid LeagueGridData;
        private StackLayout LeagueInfoStackLayout;
        private StackLayout TableView;
        private StackLayout DetailsView;
        private StackLayout StatsView;
        private StackLayout AllFixtureView;
        private StackLayout KnockoutAndPlayOffsSL;
        private Grid StartDateGrid;
        private Grid EndDateGrid;
        private Grid PointsForWinGrid;
        private Grid PointsForDrawGrid;
        private Grid PointsForWinningGrid;
        private Grid PointsForLoosingGrid;
        private Grid PointsForWinning1Grid;
        private Grid PointsForConcedingGrid;
        private Grid PointsForPlayingGrid;
        private Grid PointsForWalkoverGrid;
        private Grid HasChampionShipTieGrid;
        private Grid DivisionsGrid;
        private StackLayout DescriptionGrid;
        private StackLayout Descriptionstk;
        private MyLabel Description;
        private MyLabel StartDate;
        private MyLabel EndDate;
        private MyLabel PointsForWin;
        private MyLabel PointsForDraw;
        private MyLabel PointsForWinning;
        private MyLabel PointsForLoosing;
        private MyLabel PointsForWinning1;
        private MyLabel PointsForConceding;
        private MyLabel PointsForPlaying;
        private MyLabel PointsForwalkOver;
        private MyLabel PointsForConcedingWalkOver;
        private MyLabel HasChampionShipTieBreak;
        private MyLabel PointsForWinningLabel;
        private MyLabel PointsForLoosingLabel;
        private MyLabel PointsForWinning1Label;
        private MyLabel PointsForConcedingLabel;
        private string LeagueId;
        private string PlayerText;
        private string LeagueName;
        /// <summary>
        /// Season number from the last successful load; public and static, so it is shared by every
        /// instance of this page and readable from other code.
        /// </summary>
        public static int SeasonNo;
        /// <summary>
        /// Running counter that gives each rendered table row a distinct TieBreak id. Nothing in
        /// this class resets it, so ids keep growing across reloads within one page instance;
        /// TgrComment_Tapped finds rows by these ids.
        /// </summary>
        private int TieBreakAdjustmentId;
        private Dictionary<int, string> PlayerColor;
        private HeaderWithLableView Headerview;
        private FooterView footerview;
        private MyButton fixtureTabLoadMoreButton;
        private MyButton btnLoadMoreForLeague;
        /// <summary>
        /// Number of standings rows bindLeague adds per call, set to 10 in the constructor. Fixture
        /// paging uses its own literal 10 in LoadFixtures.
        /// </summary>
        private int PageSize;
        private int CurrentIndex;
        /// <summary>
        /// Count of rows in the division whose PointsAdjustment is non-zero; any value above 0 adds
        /// the adjusted-points column in GridDefination, GenerateHeader and GenerateLeagueIteam.
        /// </summary>
        private int PointsAdjustment;
        /// <summary>
        /// Count of rows carrying an adjustment comment; above 0 it widens the points column from
        /// 60 to 70, left-aligns the points text and adds the info cell beside each value.
        /// </summary>
        private int HasPointsAdjustmentComment;
        private bool isFinished;
        private bool isPaused;
        /// <summary>
        /// This flag, the two MRU flags and IsHasDrow are copied from the league response by
        /// LoadSeasonDetails and read by GridDefination, GenerateHeader and GenerateLeagueIteam;
        /// all three must see the same values or header and row cells land in different columns.
        /// </summary>
        private bool DisplaySubMatchColumn;
        private bool DisplayMRUColumn;
        private bool DisplayMRUValueForColumn;
        private bool IsHasDrow;
        private int Mainnumberoftimesauserisinteam;
        private CustomListPicker pickerTeam;
        private CustomDatePicker pickerFromDate;
        private CustomDatePicker pickerToDate;
        private FixtureCalendarView fixtureCalendarView;
        /// <summary>
        /// One-based page of the fixture list; reset to 1 by a season load, a filter change or a
        /// refresh, and increased by the Load More button so LoadFixtures appends instead of
        /// clearing.
        /// </summary>
        private int fixturePageNo;
        /// <summary>
        /// True until the first LoadFixtures call that gets a reply; that call fills the team
        /// picker from ParticipantQueryList once and then clears the flag.
        /// </summary>
        private bool isInit;
        private StackLayout slFixtureTabFixturesList;
        private StackLayout slFixtureFilter;
        private StackLayout slFixtureCalendar;
        private StackLayout slFixtureTabCalendarFixturesList;
        private MyLabel lblNoMessageForFixture;
        private MyLabel lblNoMessageForFixtureCalendarTab;
        private StackLayout FilterAndFixturesList;
        /// <summary>
        /// Participant choices for the fixture team filter, taken from the league response by
        /// LoadSeasonDetails.
        /// </summary>
        private List<SelectListItem> ParticipantQueryList;
        private InnerScrollView AllFixtureListViewScrollView;
        private StackLayout ScrollElementSL;
        private CarouselLayout ContentScrollView;
        private MyLabel lblFilterTeamHeader;
        private MyLabel lblFilterViewHeader;
        private MyLabel lblFilterDateRangeHeader;
        private MyLabel lblFilterMatchStatusHeader;
        private RoundRadioButton radioList;
        private RoundRadioButton radioCalendar;
        private RoundRadioButton radioAll;
        private RoundRadioButton radioComingUp;
        private RoundRadioButton radioNotPlayed;
        private RoundRadioButton radioCompleted;
        private StackLayout slFilterView;
        private StackLayout slTeamFilterView;
        private StackLayout slFilterDateRange;
        private StackLayout slFilterMatchStatus;
        private Grid gridFixtureFilterHeader;
        private Grid gridFilterButton;
        private Button btnSeeFixture;
        private Button btnClearFilter;
        private MyScrollView fixturesCalendarScrollView;
        private MyImage imgFilter;
        private MyLabel lblFilter;
        private MyLabel fixturesListHeaderDescriptionLabel;
        private MyLabel PlayerStatsLabel;
        private ContentView TableViewCV;
        private ContentView DetailsViewCV;
        private ContentView StatsViewCV;
        private ContentView AllFixtureViewCV;
        private ContentView KnockoutAndPlayOffsSLCV;
        private TapGestureRecognizer tgrFilter;
        private TapGestureRecognizer tgrComment;
        private FavoriteSubView favoriteSubView;
        /// <summary>
        /// Most recent league view; LoadSeasonDetails sets it and UpdateDivisions replaces it with
        /// each division's data. Row colouring, the play-off request, invites, follow and the
        /// adjustment alert all read it, so they depend on a completed load.
        /// </summary>
        private DisplayLeagueView data;
        private IList<CommunityGroup> inviteGroups;
        private string inviteUrl;

        private bool isFilterApplied { get; set; }
        private bool IsPromotion { get; set; }
        private bool IsDemotion { get; set; }
        private bool isCricket { get; set; }
        /// <summary>
        /// Division number currently shown, static and so shared across instances. UpdateDivisions
        /// sets it from the division picker, and GenerateLeagueIteam compares it with 1 and with
        /// the division count to choose promotion and demotion colours.
        /// </summary>
        public static int CurrentDivision { get; set; }
        /// <summary>
        /// Match-status filter sent with list-mode fixture requests; it defaults to NotCompleted,
        /// which matches the Coming up radio button being created checked.
        /// </summary>
        public MatchStatus filterMatchStatus { get; set; }
        /// <summary>
        /// Date filter for list-mode requests: empty, one "dd/MM/yyyy" date, or two such dates
        /// joined by " - ", as built in BtnSeeFixture_Clicked.
        /// </summary>
        private string filterDate { get; set; }
        /// <summary>
        /// Chooses between the paged list and the calendar in the fixtures panel;
        /// RadioList_CheckChanged sets it and LoadFixtures and BtnSeeFixture_Clicked read it.
        /// </summary>
        private bool isListView { get; set; }
        #endregion

        /// <summary>
        /// Builds every panel once; no data is requested here, loading starts in OnAppearing. A
        /// null isFav hides the favourite button, otherwise it starts in the given state, and
        /// LoadSeasonDetails shows it after a successful load.
        /// </summary>
        public PlayerLeagueDisplay(string leagueId, bool? isFav = null)
        {
            LeagueId = leagueId;
            IsFirstTime = true;
            isInit = true;
            isListView = true;
            PageSize = 10;
            fixturePageNo = 1;
            // Coming up is the default status filter; keep this in step with radioComingUp being
            // created checked and with the resets in LoadSeasonDetails and BtnClearFilter_Clicked.
            filterMatchStatus = MatchStatus.NotCompleted;
            ActiveMembers = new List<PlayerInput>();
            ListState = new ObservableCollection<PlayerStateViewModel>();
            playerStatsServices = new PlayerStatsServices();
            // The tab list is created up front because SetupTabSection clears and refills it on
            // each division load.
            lsttabbinding = new List<TabBindings>();
            NavigationPage.SetHasNavigationBar(this, false);

            progressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            footerview = new FooterView();

            Headerview = new HeaderWithLableView();
            // Header buttons route to this page's handlers; the play-off and arrange actions rely
            // on data and ActiveMembers having been filled by a load.
            Headerview.FollowButtonClicked += Headerview_FollowButtonClicked;
            Headerview.StartPlayOffsClicked += BannerView_StartPlayOffsClicked;
            Headerview.PlayOffsKnockoutsClicked += BannerView_PlayOffsKnockoutsClicked;
            Headerview.ArrangeGameButtonClicked += ArrangeGameButton_Clicked;

            #region Season and division
            SeasonPicker = new CustomListPicker("Season") { HorizontalOptions = LayoutOptions.FillAndExpand };
            // Changing season reloads the whole page through LoadSeasonDetails, while changing
            // division refreshes only the table, tournaments and header through UpdateDivisions.
            SeasonPicker.ItemSelected += SeasonPicker_SelectedIndexChanged;
            pickerDivision = new CustomListPicker("Division") { HorizontalOptions = LayoutOptions.FillAndExpand };
            pickerDivision.ItemSelected += PickerDivision_ItemSelected;

            Endslbl = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Ends" };
            DivisionEndDateLabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            // Two-column row for the season end date, its label width shared with the Detail
            // panel; LoadSeasonDetails places it in DivisionsGrid only when the season has an end
            // date.
            DivisionEndDateGrid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            DivisionEndDateGrid.Children.Add(Endslbl, 0, 0);
            DivisionEndDateGrid.Children.Add(DivisionEndDateLabel, 1, 0);

            // Row 1 is added by LoadSeasonDetails for the division end date.
            DivisionsGrid = new Grid { Padding = new Thickness(10, 5, 10, 3), RowDefinitions = { new RowDefinition { Height = GridLength.Auto } } };
            DivisionsGrid.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { SeasonPicker, pickerDivision } }, 0, 0);
            #endregion

            // Tab strip above the carousel; its SelectedIndexChanged passes the tab's display
            // text, which TabSection_SelectedIndexChanged turns into a panel index.
            TabSection = new TabView(true, false, true);
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;

            MainContentStackLayout = new StackLayout { Spacing = 0, Children = { DivisionsGrid, TabSection } };
            NoDatasMessageLabel = new MyLabel { Style = CustomStyles.MyMessageLabelStyle, Text = "No Data Found" };
            // Swapped in as the carousel content when a load fails or returns errors.
            NoContentStackLayout = new StackLayout { Padding = 10, IsVisible = false, Children = { NoDatasMessageLabel } };

            #region Table tab
            DivisionNameLabel = new MyLabel { Style = CustomStyles.MyCenterHeaderLabelStyle, Margin = new Thickness(0, 5) };
            // Standings are drawn into LeagueGridName, which sits in a horizontal scroller so wide
            // tables with many optional columns can scroll sideways; RowSpacing 1 leaves thin gaps
            // between rows.
            LeagueGridName = new Grid { ColumnSpacing = 0, RowSpacing = 1 };
            LeagueGridNameScroll = new InnerScrollView { Orientation = ScrollOrientation.Horizontal, Content = LeagueGridName };
            LeagueGridData = new Grid { ColumnSpacing = 0, RowSpacing = 1 };
            LeagueGridDataScroll = new InnerScrollView { Orientation = ScrollOrientation.Horizontal, Content = LeagueGridData };
            // Hidden until bindLeague finds rows beyond the ones already bound.
            btnLoadMoreForLeague = new MyButton { Text = "Load More", Style = CustomStyles.SaveButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
            btnLoadMoreForLeague.Clicked += BtnLoadMoreForLeague_Clicked;
            // One recognizer shared by every points-adjustment info cell; the handler tells rows
            // apart by the tapped cell's ClassId.
            tgrComment = new TapGestureRecognizer();
            tgrComment.Tapped += TgrComment_Tapped;

            // Kept hidden until a load succeeds, so an empty or stale table is not shown while
            // fetching.
            LeagueInfoStackLayout = new StackLayout { Spacing = 0, IsVisible = false, Children = { DivisionNameLabel, LeagueGridNameScroll, LeagueGridDataScroll, btnLoadMoreForLeague } };
            TableView = new StackLayout { Spacing = 0, Children = { LeagueInfoStackLayout } };
            TableViewCV = new ContentView { Content = new ScrollView { Content = TableView }, IsVisible = false };
            #endregion

            #region Detail tab
            // Lays out label and value views in pairs: each title goes in column 1 and its value
            // in column 3, one pair per row, with fixed gutters at the sides. Views are taken two
            // at a time, so the count must be even; for four views, i runs 0 and 2 and the pairs
            // land in rows 0 and 1.
            Grid DetailGrid(params View[] rows)
            {
                var grid = new Grid
                {
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
                    },
                    ColumnSpacing = 0
                };
                for (int i = 0; i < rows.Length; i += 2)
                {
                    grid.Children.Add(rows[i], 1, i / 2);
                    grid.Children.Add(rows[i + 1], 3, i / 2);
                }
                return grid;
            }
            MyLabel TitleLabel(string text) => new MyLabel { Text = text, Style = CustomStyles.MyLabelStyle };
            MyLabel ValueLabel() => new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };

            StartDate = ValueLabel();
            EndDate = ValueLabel();
            PointsForWin = ValueLabel();
            PointsForDraw = ValueLabel();
            PointsForWinning = ValueLabel();
            PointsForLoosing = ValueLabel();
            PointsForWinning1 = ValueLabel();
            PointsForConceding = ValueLabel();
            PointsForPlaying = ValueLabel();
            PointsForwalkOver = ValueLabel();
            PointsForConcedingWalkOver = ValueLabel();
            // These four titles start empty because their text depends on the sport's MRU names,
            // which UpdateDetailsView fills in.
            PointsForWinningLabel = TitleLabel("");
            PointsForLoosingLabel = TitleLabel("");
            PointsForWinning1Label = TitleLabel("");
            PointsForConcedingLabel = TitleLabel("");

            StartDateGrid = DetailGrid(TitleLabel("Start date"), StartDate);
            EndDateGrid = DetailGrid(TitleLabel("End date"), EndDate);
            PointsForWinGrid = DetailGrid(TitleLabel("Points for a win"), PointsForWin);
            PointsForDrawGrid = DetailGrid(TitleLabel("Points for a draw"), PointsForDraw);
            PointsForWinningGrid = DetailGrid(PointsForWinningLabel, PointsForWinning);
            PointsForLoosingGrid = DetailGrid(PointsForLoosingLabel, PointsForLoosing);
            PointsForWinning1Grid = DetailGrid(PointsForWinning1Label, PointsForWinning1);
            PointsForConcedingGrid = DetailGrid(PointsForConcedingLabel, PointsForConceding);
            PointsForPlayingGrid = DetailGrid(TitleLabel("Points for playing"), PointsForPlaying);
            // The walkover grid holds two pairs, win and loss, so one visibility switch shows or
            // hides both rows together.
            PointsForWalkoverGrid = DetailGrid(TitleLabel("Points for a walkover win"), PointsForwalkOver, TitleLabel("Points for a walkover loss"), PointsForConcedingWalkOver);

            Descriptionstk = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Spacing = 0, Padding = 0 };
            // Hidden until UpdateDetailsView finds a non-empty description.
            DescriptionGrid = new StackLayout { Spacing = 0, Padding = new Thickness(15, 0, 10, 0), IsVisible = false };

            DetailsView = new StackLayout
            {
                Padding = new Thickness(0, 5),
                Children = { StartDateGrid, EndDateGrid, PointsForWinGrid, PointsForDrawGrid, PointsForWinningGrid, PointsForLoosingGrid, PointsForWinning1Grid, PointsForConcedingGrid, PointsForPlayingGrid, PointsForWalkoverGrid, DescriptionGrid }
            };
            DetailsViewCV = new ContentView { Content = new ScrollView { Content = DetailsView }, IsVisible = false };
            #endregion

            #region Stats tab
            // Stats panel list; its items and item template are assigned only after
            // UpdateStatsView gets a reply.
            playerStateListView = new CollectionView { Margin = new Thickness(5, 10, 5, 0) };
            stkPlayerStateList = new StackLayout { Children = { playerStateListView } };
            StatsView = new StackLayout { Children = { stkPlayerStateList } };
            StatsViewCV = new ContentView { Content = StatsView, IsVisible = false };
            #endregion

            #region Fixture tab
            tgrFilter = new TapGestureRecognizer();
            tgrFilter.Tapped += TgrFilter_Tapped;

            lblFilterTeamHeader = new MyLabel { Style = CustomStyles.LeftAllignBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Select your team", Margin = new Thickness(5, 10, 5, 0) };
            lblFilterViewHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "SELECT VIEW", Margin = new Thickness(5, 10, 5, 0) };
            lblFilterDateRangeHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "DATE RANGE", Margin = new Thickness(5, 5, 5, 0) };
            lblFilterMatchStatusHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "MATCH STATUS", Margin = new Thickness(5, 0, 5, 0) };

            // ClassId is the key RadioList_CheckChanged switches on: "0" and "1" pick list or
            // calendar view, "00" to "33" pick All, Coming up, Not Played and Completed. Changing
            // a ClassId means changing that switch too.
            radioList = new RoundRadioButton("List View", false, false) { ClassId = "0", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            radioCalendar = new RoundRadioButton("Calendar View", false, false) { ClassId = "1", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            radioAll = new RoundRadioButton("All", false, false) { ClassId = "00", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            // The only radio button created checked, matching filterMatchStatus starting as
            // NotCompleted.
            radioComingUp = new RoundRadioButton("Coming up", true, false) { ClassId = "11", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            radioNotPlayed = new RoundRadioButton("Not Played", false, false) { ClassId = "22", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            radioCompleted = new RoundRadioButton("Completed", false, false) { ClassId = "33", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
            // All six buttons share one handler, which unchecks the other buttons of the same
            // group itself so each group keeps one choice.
            radioList.CheckChanged += RadioList_CheckChanged;
            radioCalendar.CheckChanged += RadioList_CheckChanged;
            radioAll.CheckChanged += RadioList_CheckChanged;
            radioComingUp.CheckChanged += RadioList_CheckChanged;
            radioNotPlayed.CheckChanged += RadioList_CheckChanged;
            radioCompleted.CheckChanged += RadioList_CheckChanged;

            slFilterView = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(20, 0, 20, 0), Children = { radioList, radioCalendar } };

            // Has no items until the first LoadFixtures reply, which fills it from
            // ParticipantQueryList.
            pickerTeam = new CustomListPicker("") { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = CustomStyles.EntryHeight - 8 };
            pickerFromDate = new CustomDatePicker(CustomStrings.FixtureCalender_FromDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = CustomStyles.EntryHeight - 8 };
            pickerToDate = new CustomDatePicker(CustomStrings.FixtureCalender_ToDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HeightRequest = CustomStyles.EntryHeight - 8 };
            pickerFromDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;
            pickerToDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;
            pickerFromDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;
            pickerToDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;

            slTeamFilterView = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { lblFilterTeamHeader, pickerTeam } };
            slFilterDateRange = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Children = {
                    lblFilterDateRangeHeader,
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { pickerFromDate, pickerToDate } }
                }
            };
            slFilterMatchStatus = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { radioAll, radioComingUp, radioNotPlayed, radioCompleted } };

            // SEE FIXTURES applies the filter fields; CLEAR FILTERS restores the defaults and
            // reloads the list.
            btnSeeFixture = new Button { Margin = new Thickness(0, 10, 0, 0), BackgroundColor = Color.FromHex("#F0B429"), Text = "SEE FIXTURES", FontSize = CustomFonts.H4, TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand };
            btnSeeFixture.Clicked += BtnSeeFixture_Clicked;
            btnClearFilter = new Button { Margin = new Thickness(0, 10, 0, 0), BackgroundColor = Color.FromHex("#1F70B4"), Text = "CLEAR FILTERS", FontSize = CustomFonts.H4, TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand };
            btnClearFilter.Clicked += BtnClearFilter_Clicked;
            gridFilterButton = new Grid
            {
                Margin = new Thickness(5, 5, 5, 0),
                Padding = 5,
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }
            };
            gridFilterButton.Children.Add(btnSeeFixture, 0, 0);
            gridFilterButton.Children.Add(btnClearFilter, 1, 0);

            // Filter panel, hidden until the filter icon is tapped and hidden again when a filter
            // is applied or cleared.
            slFixtureFilter = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                IsVisible = false,
                Children = { lblFilterViewHeader, slFilterView, slTeamFilterView, slFilterDateRange, lblFilterMatchStatusHeader, slFilterMatchStatus, gridFilterButton }
            };

            imgFilter = new MyImage { Margin = 5, Source = "fixtureFilterDark.png", HeightRequest = 40, WidthRequest = 40, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            imgFilter.GestureRecognizers.Add(tgrFilter);
            // Hidden until a filter is applied through SEE FIXTURES.
            lblFilter = new MyLabel { Style = CustomStyles.TitleFontInMontserratBoldLabel, Text = "Filters applied", FontSize = CustomFonts.H3, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            // The header takes FixtureTitleString once at construction, so a title set later by
            // LoadSeasonDetails does not show here until the page is created again.
            fixturesListHeaderDescriptionLabel = new MyLabel { Style = CustomStyles.DarkBlueBlackGrayBoldLabel, Text = MethodExtensions.FixtureTitleString, FontSize = CustomFonts.H2, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
            gridFixtureFilterHeader = new Grid
            {
                Padding = new Thickness(10, 5, 5, 0),
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                }
            };
            gridFixtureFilterHeader.Children.Add(fixturesListHeaderDescriptionLabel, 0, 0);
            gridFixtureFilterHeader.Children.Add(lblFilter, 1, 0);
            gridFixtureFilterHeader.Children.Add(imgFilter, 2, 0);

            // These labels are single instances that LoadFixtures adds to and removes from the
            // lists, so each appears at most once in its list.
            lblNoMessageForFixture = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Fixture found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblNoMessageForFixtureCalendarTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Match found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
            // LoadFixtures removes this button before appending matches and adds it back at the
            // end, so it stays below the last fixture.
            fixtureTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
            fixtureTabLoadMoreButton.Clicked += FixtureTabLoadMoreButton_Clicked;

            // The list container pages through results; the calendar container shows the matches
            // of one chosen day beneath the calendar.
            slFixtureTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
            slFixtureTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
            slFixtureCalendar = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 2, IsVisible = false };
            FilterAndFixturesList = new StackLayout { Spacing = 2, Children = { slFixtureCalendar, slFixtureTabCalendarFixturesList } };
            fixturesCalendarScrollView = new MyScrollView { Content = FilterAndFixturesList, IsVisible = false };
            AllFixtureListViewScrollView = new InnerScrollView { Content = slFixtureTabFixturesList, VerticalOptions = LayoutOptions.FillAndExpand };

            AllFixtureView = new StackLayout { Spacing = 0, Children = { gridFixtureFilterHeader, slFixtureFilter, AllFixtureListViewScrollView, fixturesCalendarScrollView } };
            AllFixtureViewCV = new ContentView { Content = AllFixtureView, IsVisible = false };
            #endregion

            // Filled with the play-off and knockout tournaments and added to the carousel by
            // UpdateDivisions.
            KnockoutAndPlayOffsSL = new StackLayout { Spacing = 0 };
            KnockoutAndPlayOffsSLCV = new ContentView();

            // Panel order matches the indexes used by TabSection_SelectedIndexChanged.
            ScrollElementSL = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Children = { TableViewCV, AllFixtureViewCV, DetailsViewCV, StatsViewCV } };
            // Swipes report the new panel index to ContentScrollView_SelectedIndexChanged so the
            // tab strip follows.
            ContentScrollView = new CarouselLayout { Orientation = ScrollOrientation.Horizontal, Content = ScrollElementSL, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            ContentScrollView.OnSwipe += ContentScrollView_SelectedIndexChanged;

            favoriteSubView = new FavoriteSubView();
            if (isFav.IsNull())
            {
                favoriteSubView.IsVisible = false;
            }
            else
            {
                favoriteSubView.IsFav = isFav.Value;
            }
            favoriteSubView.UpdateImageWithFrame();

            ContentView contentView = new ContentView
            {
                Content = new StackLayout { Spacing = 0, Children = { Headerview, MainContentStackLayout, ContentScrollView } },
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout absoluteLayoutParentLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The page body fills the whole absolute layout and the favourite button floats above
            // it; PositionProportional at 0.98, 0.98 keeps it near the lower right whatever the
            // screen size.
            AbsoluteLayout.SetLayoutFlags(contentView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentView, new Rectangle(0, 0, 1, 1));
            absoluteLayoutParentLayout.Children.Add(contentView);
            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayoutParentLayout.Children.Add(favoriteSubView);

            PageContent = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { MyHeader, absoluteLayoutParentLayout, footerview },
                BackgroundColor = Color.White
            };
            UpdateContent();
        }

        #region Private method
        /// <summary>
        /// Asks for confirmation, then asks the server to create knockout tournaments from the
        /// play-off places. A reply of "success" in any letter case reloads the season so the new
        /// tournaments appear; any other reply is shown as the error text.
        /// </summary>
        private async void BannerView_StartPlayOffsClicked(object sender, bool e)
        {
            if (await DisplayAlert("Information", "This will create knockout tournaments for all your divisions play-off places. Please make sure that your league is complete with all results up to date and ready to go to play-offs. Do you want to continue?",
                       "Yes", "No") == true)
            {
                try
                {
                    PlayerLeagueServices playerLeagueService = new PlayerLeagueServices();
                    ShowPopup(progressLoadingView);

                    // The division goes as the static CurrentDivision and the total as
                    // data.DivisionCount, so this needs a completed load; user and community come
                    // from Settings.
                    var result = await playerLeagueService.StartPlayOff(LeagueId, CurrentDivision.ToString(), data.DivisionCount.ToString(), Settings.UserName, Settings.CurrentCommunityIdWithoutCollection);
                    ClosePopup();
                    if (result.ToLower().Equals("success"))
                    {
                        await DisplayAlert("Information", "Tournament/s created", "OK");
                        // LoadSeasonDetails is async void, so this handler does not wait for the
                        // reload to finish.
                        LoadSeasonDetails();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, result);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                    ClosePopup();
                }
            }
        }

        private void BannerView_PlayOffsKnockoutsClicked(object sender, bool e)
        {
        }

        /// <summary>
        /// Sets up the tab section.
        /// </summary>
        /// <param name="IsKnockOutStage">Whether the league is in the knockout stage.</param>
        public void SetupTabSection(bool IsKnockOutStage)
        {
            // Rebuilds the tab list for the current division: Tables, Fixtures and Detail first
            // and Stats last, with PLAY-OFFS between them when tournaments exist and the league
            // has play-off promotion or demotion, and KNOCKOUT when tournaments exist and the
            // league is in its knockout stage. A league with play-off promotion that is in its
            // knockout stage, for example, gets six tabs.
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = TabNames.Tables });
            lsttabbinding.Add(new TabBindings { TabName = TabNames.Fixtures });
            lsttabbinding.Add(new TabBindings { TabName = TabNames.Detail });
            if (TournamentList != null && TournamentList.Count > 0)
            {
                if (data.HasPlayOffPromotion || data.HasPlayOffDemotion)
                {
                    lsttabbinding.Add(new TabBindings { TabName = TabNames.PlayOffs });
                }
                if (IsKnockOutStage)
                {
                    lsttabbinding.Add(new TabBindings { TabName = TabNames.Knockout });
                }
            }
            lsttabbinding.Add(new TabBindings { TabName = TabNames.Stats });
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");
        }

        /// <summary>
        /// On season picker changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">EventArgs.</param>
        private void SeasonPicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                LoadSeasonDetails();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        public void ArrangeGameButton_Clicked(object sender, bool e)
        {
            // Opens the arrange-game page with the members of the table rows bound so far and the
            // league name from the last load; the push is not awaited.
            Application.Current.MainPage.Navigation.PushAsync(new ArrangeGameView(ActiveMembers, LeagueName));
        }

        /// <summary>
        /// called when the page becomes visible
        /// </summary>
        protected async override void OnAppearing()
        {
            // The full load runs only on the first appearance. Later appearances reload only when
            // another page has set MethodExtensions.RefreshFixtureList, and then only the division
            // table and the fixtures from page 1.
            base.OnAppearing();
            if (IsFirstTime)
            {
                IsFirstTime = false;
                LoadSeasonDetails();
            }
            else if (MethodExtensions.RefreshFixtureList)
            {
                fixturePageNo = 1;
                await UpdateDivisions();
                await LoadFixtures();
                // Cleared after both reloads because UpdateDivisions reads it to skip
                // SetupTabSection, which keeps the current tabs during this refresh.
                MethodExtensions.RefreshFixtureList = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page is hidden.
            GC.Collect();
        }

        /// <summary>
        /// Requests league detail together with the first fixtures page for the selected season and
        /// division 1. If the request throws, the error is logged and null is returned, which
        /// LoadSeasonDetails treats like an empty reply.
        /// </summary>
        public async Task<FixtureListView> LoadAllDetail()
        {
            try
            {
                DisplayLeagueResultData detail = new DisplayLeagueResultData();
                DisplayLeagueInput input = new DisplayLeagueInput();

                input.SeasonId = SeasonPicker.SelectedItem?.Value;
                input.DivisionNumber = 1;
                input.Message = null;

                // The community id is cut after its first "/": with "x/y" the Id is "y", and with
                // no "/" IndexOf gives -1, so the whole string is kept.
                detail.DisplayLeagueDetail = new DisplayLeagueDetail { Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1), InnerId = LeagueId, Username = Settings.UserName, displayLeagueInput = input };
                FixtureListView Model = new FixtureListView();
                PlayerLeagueServices leagueService = new PlayerLeagueServices();
                ShowPopup(progressLoadingView);
                Model = await leagueService.LeagueDetailWithFixture(detail);
                ClosePopup();
                return Model;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
                return null;
            }
        }

        /// <summary>
        /// Loads the season details.
        /// </summary>
        private async void LoadSeasonDetails()
        {
            // Runs the full season load: resets the fixture filter, fetches through LoadAllDetail,
            // copies settings and column flags, fills the season and division pickers, then passes
            // the same response to UpdateDetailsView, UpdateDivisions and UpdateStatsView and
            // finally to LoadFixtures. Any failure swaps the carousel content for the No Data
            // message, and the finally block closes the popup.
            DisplayLeagueView res;
            try
            {
                // Same reset as BtnClearFilter_Clicked, so a season change starts on the list view
                // with Coming up fixtures and no team or date filter.
                filterDate = string.Empty;
                filterMatchStatus = MatchStatus.NotCompleted;
                fixturePageNo = 1;
                pickerFromDate.SetDate(null);
                pickerToDate.SetDate(null);
                pickerTeam.SetItemValue(null);
                isListView = true;
                radioList.Checked = false;
                radioCalendar.Checked = false;
                radioAll.Checked = false;
                radioComingUp.Checked = true;
                radioNotPlayed.Checked = false;
                radioCompleted.Checked = false;
                isFilterApplied = false;
                slFixtureFilter.IsVisible = false;
                slFixtureTabFixturesList.IsVisible = true;
                fixturesCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;
                LeagueInfoStackLayout.IsVisible = false;
                // LoadAllDetail closes the popup before returning, so it is shown again for the
                // rest of the work.
                FixtureListView Model = await LoadAllDetail();
                res = Model?.DisplayLeagueData;
                ShowPopup(progressLoadingView);
                if (Model != null && res != null)
                {
                    try
                    {
                        // A reply with errors is still a reply; only its first error message is
                        // shown.
                        if (Model.Errors == null || Model.Errors.Count == 0)
                        {
                            // The favourite button is loaded with this league's activity and
                            // current state before being shown.
                            var manuallyFavorite = new ManuallyFavoriteInput { CommunityId = Settings.CurrentCommunityId.StripCollectionName(), ActivityId = LeagueId, UserName = Settings.UserName, ActivityType = ActivityType.League, IsFav = Model.DisplayLeagueData.IsFavourite };
                            favoriteSubView.LoadData(manuallyFavorite);
                            favoriteSubView.IsVisible = true;
                            // Stored globally, so other pages see this user's administrator status
                            // for the league.
                            Settings.IsAdministrator = res.IsUserAdministrator;

                            // Gives the fixtures tab a default title before any settings arrive.
                            if (MethodExtensions.IsNull(MethodExtensions.FixtureTitleModifyString))
                            {
                                MethodExtensions.FixtureTitleModifyString = "FIXTURES";
                            }
                            if (MethodExtensions.IsNotNull(res.Settings))
                            {
                                MethodExtensions.HelpguideTitleString = res.Settings.HelpguidTitleString;
                                MethodExtensions.TeamSupportString = res.Settings.TeamSupportTitleString;
                                MethodExtensions.TeamCategorySingleString = res.Settings.TeamCategorySingleString;
                                MethodExtensions.TeamCategoryPluralString = res.Settings.TeamCategoryPluralString;
                                MethodExtensions.LicenseCardsString = res.Settings.LicenseCardsString;
                                MethodExtensions.TeamCaptainSingleString = res.Settings.TeamCaptainSingleString;
                                MethodExtensions.TeamCaptainPluralString = res.Settings.TeamCaptainPluralString;
                                MethodExtensions.FixtureTitleString = res.Settings.FixtureTitleString;
                                // Titles longer than 14 characters are cut to 12 plus "..":
                                // "FIXTURES AND RESULTS" (20 characters) becomes "FIXTURES AND..",
                                // while a 14-character title is kept whole. The shortened form is
                                // what the tab shows and what TabSection_SelectedIndexChanged
                                // compares against.
                                if (res.Settings.FixtureTitleString.Length > 14)
                                {
                                    MethodExtensions.FixtureTitleModifyString = res.Settings.FixtureTitleString.Substring(0, 12) + "..";
                                }
                                else
                                {
                                    MethodExtensions.FixtureTitleModifyString = res.Settings.FixtureTitleString;
                                }
                            }
                            // TabNames.Fixtures is static and must be set before UpdateDivisions
                            // calls SetupTabSection, or the tab would carry the previous title.
                            TabNames.Fixtures = MethodExtensions.FixtureTitleModifyString.ToUpper();
                            if (res.TeamType != TeamType.players)
                            {
                                pickerTeam.SetTitle(string.Format("{0}s", PlayerText));
                                lblFilterTeamHeader.Text = string.Format("Select your {0}", PlayerText);
                            }
                            SeasonNo = res.SeasonNumber;
                            LeagueInfoStackLayout.IsVisible = true;
                            MainContentStackLayout.IsVisible = true;
                            NoContentStackLayout.IsVisible = false;
                            Headerview.HeaderlblText.Text = res.Name + " - " + res.LeagueName;
                            LeagueName = res.LeagueName; ;
                            data = res;
                            // Cleared before the new item source is set, then pointed at the
                            // loaded season by number and id.
                            SeasonPicker.SetItemValue(null);
                            // Cricket is recognised by sport name in any letter case; it adds the
                            // net run rate column.
                            isCricket = res.SportConfig != null && !string.IsNullOrEmpty(res.SportConfig.Name) && res.SportConfig.Name.ToLower() == "cricket";

                            // These values decide which optional columns GridDefination,
                            // GenerateHeader and GenerateLeagueIteam add, so they must be set
                            // before UpdateDivisions runs below.
                            DisplaySubMatchColumn = res.DisplaySubMatchColumn;
                            DisplayMRUColumn = res.DisplayMRUColumn;
                            DisplayMRUValueForColumn = res.DisplayMRUValueColumn;
                            IsHasDrow = res.HasDraws;
                            SubMatchColumn = res.SubMatchPlural;
                            MRUPlural = res.MRUPlural;
                            MRUValuePlural = res.MRUValuePlural;
                            var lstData = new List<ListData>();

                            foreach (var item in data.Seasons)
                            {
                                lstData.Add(new ListData() { Title = item.Text, Value = item.Value });
                            }
                            SeasonPicker.ItemSource(lstData);
                            // The loaded season is selected by an item built from its number and
                            // id; LoadFixtures converts the selected item's Title to an int for
                            // the season number.
                            SeasonPicker.SetItemValue(new ListData() { Title = res.SeasonNumber.ToString(), Value = res.SeasonId.ToString() });
                            var divisionList = new List<ListData>();
                            // The division picker is filled only when the reply lists divisions,
                            // and the first one is selected.
                            if (Model.DivisionsForMobile.IsNotNullAndEmpty())
                            {
                                foreach (var item in Model.DivisionsForMobile)
                                {
                                    divisionList.Add(new ListData() { Title = item.DivisionName, Value = item.DivisionNumber.ToString() });
                                }
                                pickerDivision.ItemSource(divisionList);
                                pickerDivision.SetItemValue(divisionList[0]);
                            }
                            // With an end date, a second row is added to DivisionsGrid and the end
                            // date grid placed in it, formatted "dd MMM yyyy"; without one the
                            // grid is hidden and the top padding removed.
                            if (res.EndDate.HasValue)
                            {
                                DivisionEndDateLabel.Text = Convert.ToDateTime(res.EndDate.Value).ToString("dd MMM yyyy");
                                DivisionsGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                                DivisionsGrid.Children.Add(DivisionEndDateGrid, 0, 1);
                            }
                            else
                            {
                                DivisionEndDateGrid.IsVisible = false;
                                DivisionsGrid.Padding = new Thickness(10, 0, 10, 3);
                            }
                            // Only administrators and members get the invite handler; removing it
                            // before adding keeps repeated loads from attaching it twice.
                            if (res.IsUserAdministrator || res.IsUserMember)
                            {
                                if (Headerview.Popup.DataBindings.Count() != 0)
                                {
                                    Headerview.UtilityImageStack.IsVisible = true;
                                }
                                inviteGroups = res.CommunityGroups;
                                inviteUrl = res.AddParticipantUrl;
                                Headerview.InviteButtonClicked -= Headerview_InviteButtonClicked;
                                Headerview.InviteButtonClicked += Headerview_InviteButtonClicked;
                            }
                            // All three get the same res; UpdateDivisions and UpdateStatsView are
                            // not awaited here, so the stats request can complete after
                            // LoadFixtures starts.
                            UpdateDetailsView(res);
                            UpdateDivisions(res);
                            UpdateStatsView(res);

                            // Must be set before LoadFixtures runs its first-time step, which
                            // fills the team picker from this list.
                            ParticipantQueryList = res.ParticipantQueryList;
                        }
                        else
                        {
                            MainContentStackLayout.IsVisible = false;
                            NoContentStackLayout.IsVisible = true;
                            ContentScrollView.Content = NoContentStackLayout;
                            await MethodExtensions.ErrorMessage(null, Model.Errors[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        MainContentStackLayout.IsVisible = false;
                        NoContentStackLayout.IsVisible = true;
                        ContentScrollView.Content = NoContentStackLayout;
                    }
                    ShowPopup(progressLoadingView);
                    // The fixtures already in Model are reused, so the first fixtures page needs
                    // no extra request.
                    await LoadFixtures(Model);
                }
                else
                {
                    MainContentStackLayout.IsVisible = false;
                    NoContentStackLayout.IsVisible = true;
                    ContentScrollView.Content = NoContentStackLayout;
                }
                ShowPopup(progressLoadingView);
                // The panels start hidden in the constructor and are shown after the first load
                // whether it succeeded or not.
                TableViewCV.IsVisible = true;
                DetailsViewCV.IsVisible = true;
                StatsViewCV.IsVisible = true;
                AllFixtureViewCV.IsVisible = true;
                KnockoutAndPlayOffsSLCV.IsVisible = true;
                DivisionsGrid.IsVisible = true;
                ClosePopup();
                filterMatchStatus = MatchStatus.NotCompleted;
                filterDate = "";
            }
            catch (Exception ex)
            {
                MainContentStackLayout.IsVisible = false;
                NoContentStackLayout.IsVisible = true;
                ContentScrollView.Content = NoContentStackLayout;
            }
            finally
            {
                ClosePopup();
            }
        }

        private void Headerview_InviteButtonClicked(object sender, bool e)
        {
            InviteUser(inviteGroups, inviteUrl);
        }

        /// <summary>
        /// Chooses the invite path by group count: none goes to the member list; a single group
        /// titled "All members" also goes there; any other single group opens its invite page with
        /// the join link; two or more open a popup to pick one. Each join link is JoinupUrl with
        /// the group's id appended.
        /// </summary>
        private void InviteUser(IList<CommunityGroup> GroupList, string JoinupUrl)
        {
            List<ListDataWithURL> listSource = new List<ListDataWithURL>();
            foreach (var item in GroupList)
            {
                listSource.Add(new ListDataWithURL { Title = item.Name, Value = item.Id, JoinupUrl = JoinupUrl + item.Id });
            }
            if (listSource.Count == 0)
            {
                Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
            }
            else if (listSource.Count == 1)
            {
                if (listSource[0].Title == "All members")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(listSource[0].Value, true, false, listSource[0].JoinupUrl, data?.LeagueName));
                }
            }
            else
            {
                AlertListGroups alertList = new AlertListGroups(listSource, data?.LeagueName);

                ShowPopup(alertList, 0, 0, true);
            }
        }

        /// <summary>
        /// Updates the divisions.
        /// </summary>
        private async Task UpdateDivisions(DisplayLeagueView Model = null)
        {
            // Reads the division number from the picker value, falling back to 1 when nothing is
            // selected.
            Int16 divNo = pickerDivision.SelectedItem.IsNotNull() ? Convert.ToInt16(pickerDivision.SelectedItem.Value) : (Int16)1;
            // Kept static so GenerateLeagueIteam and the play-off request see the division being
            // drawn.
            CurrentDivision = divNo;
            try
            {
                ShowPopup(progressLoadingView);
                // Table paging starts over: the index returns to 0 and both grids are cleared, so
                // rows from the previous division do not remain.
                leagueCurrentIndex = 0;
                LeagueGridData.Children.Clear();
                LeagueGridName.Children.Clear();
                ActiveMembers?.Clear();
                DisplayLeagueResultData detail = new DisplayLeagueResultData();
                DisplayLeagueInput input = new DisplayLeagueInput();
                input.SeasonId = SeasonPicker.SelectedItem?.Value;
                input.DivisionNumber = CurrentDivision;
                detail.DisplayLeagueDetail = new DisplayLeagueDetail { Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1), InnerId = LeagueId, Username = Settings.UserName, displayLeagueInput = input };
                DisplayLeagueView viewModel = new DisplayLeagueView();

                PlayerLeagueServices leagueService = new PlayerLeagueServices();
                ShowPopup(progressLoadingView);
                // With a Model from LoadSeasonDetails no request is made; division changes and
                // refreshes fetch that division's details instead.
                if (Model == null)
                {
                    viewModel = await leagueService.GetDetails(detail);
                }
                else
                {
                    viewModel = Model;
                }
                ClosePopup();
                if (viewModel != null)
                {
                    data = viewModel;

                    // The division label and the row source come from the first division in the
                    // reply; bindLeague pages through league.
                    if (viewModel.Divisions.Count != 0)
                    {
                        DivisionNameLabel.Text = viewModel.Divisions.Select(x => x.DivisionName).FirstOrDefault();
                        league = viewModel.Divisions.Select(x => x.League).FirstOrDefault();
                    }

                    if (viewModel.Divisions != null && viewModel.Divisions.Count > 0)
                    {
                        // Built from the first division only: its promote and demote tournaments
                        // are included when both id and name are non-empty, followed by every
                        // knockout tournament of the league.
                        TournamentList = new List<ListData>();
                        if (!string.IsNullOrEmpty(viewModel.Divisions[0].PromoteTournamentId) && !string.IsNullOrEmpty(viewModel.Divisions[0].PromoteTournamentName))
                        {
                            TournamentList.Add(new ListData { Title = viewModel.Divisions[0].PromoteTournamentName, Value = viewModel.Divisions[0].PromoteTournamentId });
                        }
                        if (!string.IsNullOrEmpty(viewModel.Divisions[0].DemoteTournamentId) && !string.IsNullOrEmpty(viewModel.Divisions[0].DemoteTournamentName))
                        {
                            TournamentList.Add(new ListData { Title = viewModel.Divisions[0].DemoteTournamentName, Value = viewModel.Divisions[0].DemoteTournamentId });
                        }

                        if (viewModel.KnockoutTournaments != null)
                        {
                            foreach (var item in viewModel.KnockoutTournaments)
                            {
                                TournamentList.Add(new ListData { Title = item.TournamentName, Value = item.TournamentId });

                            }
                        }

                        // The tournaments panel is rebuilt on every call, one cell and one
                        // separator per tournament.
                        KnockoutAndPlayOffsSL.Children.Clear();
                        foreach (var item in TournamentList)
                        {
                            AllActivityTournamentCell cell = new AllActivityTournamentCell(new TournamentListItem { Id = item.Value, Name = item.Title });

                            KnockoutAndPlayOffsSL.Children.Add(cell);
                            KnockoutAndPlayOffsSL.Children.Add(new SeparatorView());
                        }

                        // The header's start-play-offs option is offered while the league has
                        // play-off promotion or demotion and is not yet in the knockout stage.
                        Headerview.FromLeague(true, viewModel.IsUserAdministrator, false, viewModel.TeamType,
                            (data.HasPlayOffPromotion || data.HasPlayOffDemotion) && !viewModel.IsKnockOutStage, false, false,
                            MethodExtensions.CommunityFollowEnable);

                        // The utility icons are shown only when the header popup has entries.
                        Headerview.UtilityImageStack.IsVisible = false;
                        if (Headerview.Popup.DataBindings.Count() != 0)
                        {
                            Headerview.UtilityImageStack.IsVisible = true;
                        }
                        // During an OnAppearing refresh the tabs are left as they are; otherwise
                        // they are rebuilt from the knockout stage flag.
                        if (!MethodExtensions.RefreshFixtureList)
                        {
                            SetupTabSection(viewModel.IsKnockOutStage);
                        }
                    }
                    // The tournaments panel joins the carousel as its fifth child at most once and
                    // is sized to the page width so it lines up with the other panels.
                    if (TournamentList.Any())
                    {
                        if (!ScrollElementSL.Children.Contains(KnockoutAndPlayOffsSL))
                        {
                            ScrollElementSL.Children.Add(KnockoutAndPlayOffsSL);
                        }
                        KnockoutAndPlayOffsSL.WidthRequest = Content.Width;
                        KnockoutAndPlayOffsSL.MinimumWidthRequest = Content.Width;
                    }
                    else if (ScrollElementSL.Children.Count > 3)
                    {
                        // Without tournaments the fifth panel is taken back out of the carousel.
                        ScrollElementSL.Children.Remove(KnockoutAndPlayOffsSL);
                    }
                    // These two counts must be ready before GridDefination and GenerateHeader,
                    // which size and add columns from them.
                    PointsAdjustment = viewModel.Division.League.Count(e => e.PointsAdjustment != 0);
                    HasPointsAdjustmentComment = viewModel.Division.League.Count(e => e.PointAdjustmentComment.IsNotNullOrEmpty());
                    // Order matters: GridDefination sets columns and resets currentRow to 0,
                    // GenerateHeader fills row 0, the increment moves to row 1, and bindLeague
                    // adds the first page of rows from there.
                    GridDefination();
                    GenerateHeader();
                    currentRow += 1;
                    bindLeague();
                    LeagueInfoStackLayout.IsVisible = true;
                    ClosePopup();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }
        /// <summary>
        /// Standings rows of the current division in table order; bindLeague pages through it and
        /// TgrComment_Tapped searches it by TieBreak.
        /// </summary>
        List<DivisionListItem> league;
        private List<TabBindings> lsttabbinding;
        private TabView TabSection;
        /// <summary>
        /// Turns the tapped tab's text into a carousel index, scrolls there and marks the tab.
        /// TABLES, the fixtures title, DETAIL and STATS give 0, 1, 2 and 3, matching the child
        /// order of ScrollElementSL; PLAY-OFFS and KNOCKOUT both give 4, the tournaments panel
        /// added by UpdateDivisions; any other text falls back to 0.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                int index = 0;
                if (e.Equals("TABLES"))
                {
                    index = 0;
                }
                else if (e.ToLower().Equals(MethodExtensions.FixtureTitleModifyString.ToLower()))
                {
                    // The fixtures tab text is configurable, so it is compared without case
                    // against the shortened title set in LoadSeasonDetails.
                    index = 1;
                }
                else if (e.Equals("PLAY-OFFS") || e.Equals("KNOCKOUT"))
                {
                    index = 4;
                }
                else if (e.Equals("DETAIL"))
                {
                    index = 2;
                }
                else if (e.Equals("STATS"))
                {
                    index = 3;
                }
                ContentScrollView.SelectedIndex = index;
                // Each panel is one page width wide (see OnSizeAllocated), so index 2 on a
                // 400-wide page scrolls to x = 800.
                ContentScrollView.ScrollToAsync(ContentScrollView.SelectedIndex * Content.Width, ContentScrollView.ScrollY, true);
                // ActivateTab is given a number one above the panel index.
                TabSection.ActivateTab(index + 1);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// On league grid defination added
        /// </summary>
        private void GridDefination()
        {
            try
            {
                // Rebuilds the column set from scratch: a fixed position column, a star-sized name
                // column, then fixed widths, with optional columns added under the same flags
                // GenerateHeader and GenerateLeagueIteam check. For a cricket league with draws
                // and nothing else optional, the widths are position, name, 140, 60, 60, 60, 60
                // and 60.
                LeagueGridName.ColumnDefinitions.Clear();

                LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight + 10, GridUnitType.Absolute) });
                LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The row counter starts at 0 for the header; UpdateDivisions moves it to 1 before
                // rows are bound.
                currentRow = 0;
                LeagueGridData.ColumnDefinitions.Clear();

                LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(140, GridUnitType.Absolute) });

                // 70 rather than 60 leaves room for the info icon beside the points value.
                var w = HasPointsAdjustmentComment > 0 ? 70 : 60;

                LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(w, GridUnitType.Absolute) });
                LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                if (IsHasDrow)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }

                // Three columns each for sub-match, MRU and MRU value, matching their for, against
                // and difference cells.
                if (DisplaySubMatchColumn)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }

                if (DisplayMRUColumn)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }
                if (DisplayMRUValueForColumn)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }
                if (PointsAdjustment > 0)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }
                // Non-cricket leagues get one trailing column, cricket leagues two.
                if (!isCricket)
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }
                else
                {
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                    LeagueGridName.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        int leagueCurrentIndex;
        int currentRow = 0;
        /// <summary>
        /// gets up to N (PageSize) records and adds to the view
        /// </summary>
        private void bindLeague()
        {
            // Adds the next page of at most PageSize rows from league, advancing
            // leagueCurrentIndex and currentRow one step per row, then shows Load More only while
            // rows remain. With 23 rows and PageSize 10, successive calls bind rows 0-9, 10-19 and
            // 20-22, and the button disappears after the third.
            try
            {
                if (league != null)
                {
                    List<DivisionListItem> nextLeague = new List<DivisionListItem>();
                    btnLoadMoreForLeague.IsVisible = false;
                    // Rows not yet bound; when fewer than PageSize remain only that many are
                    // taken, so GetRange never runs past the end.
                    int totalRecords = league.Count - leagueCurrentIndex;

                    if (totalRecords < PageSize)
                    {
                        nextLeague = league.GetRange(leagueCurrentIndex, totalRecords);
                    }
                    else
                    {
                        nextLeague = league.GetRange(leagueCurrentIndex, PageSize);
                    }

                    foreach (var item in nextLeague)
                    {
                        GenerateLeagueIteam(item);
                        // The index moves after GenerateLeagueIteam, which reads it as the row's
                        // zero-based position for numbering and colouring.
                        leagueCurrentIndex++;
                        currentRow += 1;
                    }

                    if (leagueCurrentIndex < league.Count)
                    {
                        btnLoadMoreForLeague.IsVisible = true;
                    }

                    else
                    {
                        btnLoadMoreForLeague.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #region Load More Button Event
        /// <summary>
        /// gets the next N records when loadmore button is tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnLoadMoreForLeague_Clicked(object sender, EventArgs e)
        {
            // Appends the next page below the rows already shown; the grid is not cleared.
            bindLeague();
        }

        /// <summary>
        /// gets the next N records when loadmore button is tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void FixtureTabLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            // The page number goes up first, so LoadFixtures asks for the next page and, since it
            // is not 1, appends to the list instead of clearing it.
            fixturePageNo += 1;
            await LoadFixtures();
        }

        #endregion Load More Button Event

        /// <summary>
        /// Activates the tab matching the selected page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentScrollView_SelectedIndexChanged(object sender, int e)
        {
            // Tab numbers are one above panel indexes, as in TabSection_SelectedIndexChanged.
            TabSection.ActivateTab(e + 1);
        }

        /// <summary>
        /// Generates the league iteam.
        /// </summary>
        /// <param name="Item">Item.</param> 
        private void GenerateLeagueIteam(DivisionListItem item, bool ShowDiv = false, bool useActiveDiv = false)
        {
            // Draws one standings row into LeagueGridName at currentRow. The row's zero-based
            // position, leagueCurrentIndex, picks a background colour; then position, name,
            // played, points, won, lost and any optional cells are added left to right in the
            // order GenerateHeader uses. Team entries go into ActiveMembers, and named players get
            // a tap handler that opens their team or member detail.
            try
            {
                // The shown position is one-based: the row at index 0 is numbered 1.
                int currentCaptions = leagueCurrentIndex + 1;
                // White unless a promotion, demotion or knockout rule below picks another colour;
                // later rules overwrite earlier ones.
                string backgroundColor = "#ffffff";
                if (item != null)
                {
                    AutoPromotionDemotionCount = 1;
                    PlayOffPromotionCount = 2;
                    int currentColumn = 0;

                    foreach (var team in item.Team)
                    {
                        ActiveMembers.Add(team);
                    }
                    // Adds current position
                    MyButton currentCaptionLabel = new MyButton { Style = CustomStyles.PlayerLeagueRoundButtonStyle, Text = currentCaptions.ToString() };
                    StackLayout captionTemplate = new StackLayout { Children = { currentCaptionLabel }, Padding = 0, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
                    StackLayout packageStackLayout = new StackLayout { Children = { captionTemplate }, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HeightRequest = CustomStyles.RoundButtonHeight, WidthRequest = CustomStyles.RoundButtonHeight, Padding = 0 };
                    StackLayout captionLayout = new StackLayout { Padding = 0, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
                    StackLayout teamsStackLayout = new StackLayout { BackgroundColor = CustomColors.CustomGrayBackgroundHex, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 0) };

                    // Position colours apply only in CM communities, and only when no entry in the
                    // row has a placeholder name, so rows without a real team stay white.
                    if (data.IsCMCommunity)
                    {
                        if (item.LeagueTeam.All(x => x.PlayerName != "--TEAM NOT SET--" && x.PlayerName != "-- MEMBER NOT SET --"))
                        {
                            if (data.HasPlayOffPromotion || data.HasPlayOffDemotion)
                            {
                                // These decide whether the play-off bands are coloured.
                                // IsFloatController is true, suppressing the play-off promotion
                                // band, when there is no play-off promotion, when the play-off
                                // boundary is one place past the automatic promotions, when the
                                // division has at most one row, or when automatic demote and
                                // promote counts differ by one or less. IsFloatController2 applies
                                // similar tests to the play-off demotion band. With
                                // AutoPromoteCount 2 and PlayOffPromoteBoundary 3 the gap is 1, so
                                // index 2 stays white.
                                var IsFloatController = data.HasPlayOffPromotion == false || ((data.Division.PlayOffPromoteBoundary - data.Division.AutoPromoteCount) == 1 || data.Division.League.Count <= 1) || (data.HasPlayOffDemotion && data.Division.AutoDemoteCount - data.Division.AutoPromoteCount <= 1); var IsFloatController2 = data.HasPlayOffDemotion == false || ((data.Division.AutoDemoteCount - data.Division.PlayOffPromoteBoundary) == 1 || data.Division.League.Count <= 1) || (data.Division.AutoDemoteCount - data.Division.AutoPromoteCount <= 1);
                                // Division 1 gets no promotion colours because CurrentDivision
                                // must be above 1; elsewhere, rows with index below
                                // AutoPromoteCount take the automatic promotion colour, which with
                                // AutoPromoteCount 2 means positions 1 and 2.
                                if (data.HasPlayOffPromotion && CurrentDivision > 1 && leagueCurrentIndex < data.Division.AutoPromoteCount)
                                {
                                    backgroundColor = "#58de94";
                                }
                                else if (data.HasPlayOffPromotion && CurrentDivision > 1 && leagueCurrentIndex < data.Division.PlayOffPromoteBoundary && !IsFloatController)
                                {
                                    // Rows from AutoPromoteCount up to PlayOffPromoteBoundary
                                    // minus one take the play-off colour: with counts 2 and 4 that
                                    // is indexes 2 and 3, positions 3 and 4.
                                    backgroundColor = "#f5e9ae";
                                }
                                else if (data.HasPlayOffDemotion && data.DivisionCount != CurrentDivision && leagueCurrentIndex >= data.Division.PlayOffDemoteBoundary && !IsFloatController2)
                                {
                                    // The play-off demotion colour covers rows at or after
                                    // PlayOffDemoteBoundary, except in the last division, where
                                    // DivisionCount equals CurrentDivision.
                                    backgroundColor = "#f5e9ae";
                                }

                                // Checked after the chain above, so automatic demotion overrides
                                // it: every row whose index is at least AutoDemoteCount takes this
                                // colour. With AutoDemoteCount 8 that is position 9 downwards; a
                                // count of 0 turns it off.
                                if (data.HasPlayOffDemotion && data.DivisionCount != CurrentDivision && data.Division.AutoDemoteCount > 0 && leagueCurrentIndex > data.Division.AutoDemoteCount - 1)
                                {
                                    backgroundColor = "#ff9d8c";
                                }
                            }
                        }
                    }

                    /*---KO Table Start----*/
                    if (data.IsCMCommunity)
                    {
                        // In the knockout stage the knockout bands are painted after the promotion
                        // colours and so replace them.
                        if (item.LeagueTeam.All(x => x.PlayerName != "--TEAM NOT SET--" && x.PlayerName != "-- MEMBER NOT SET --") && data.IsKnockOutStage && data.KnockoutTournaments != null)
                        {
                            for (int i = 0; i < data.KnockoutTournaments.Count; i++)
                            {

                                // FromPosition and ToPosition are one-based and inclusive: a
                                // tournament for positions 1 to 4 covers indexes 0 to 3.
                                if (leagueCurrentIndex >= data.KnockoutTournaments[i].FromPosition - 1 && leagueCurrentIndex <= data.KnockoutTournaments[i].ToPosition - 1)
                                {
                                    // Only the first five tournaments have a colour; a sixth or
                                    // later leaves the colour unchanged. When ranges overlap, the
                                    // later tournament's colour wins because the loop keeps going.
                                    switch (i)
                                    {
                                        case 0: backgroundColor = "#40e02c"; break;
                                        case 1: backgroundColor = "#cbeea4"; break;
                                        case 2: backgroundColor = "#fbf69f"; break;
                                        case 3: backgroundColor = "#fdc58e"; break;
                                        case 4: backgroundColor = "#f59597"; break;
                                    }

                                }
                            }
                        }
                    }
                    /*-----KO Table End----*/
                    // Adds one or more players to a team layout
                    foreach (LeagueTeam player in item.LeagueTeam)
                    {
                        // ClassId carries the player id so the tap handler can read it from
                        // whichever view was tapped.
                        MyLabel teamLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = player.PlayerName, ClassId = player.PlayerId };
                        // With several players in one row, the layout keeps the id of the last
                        // one, which is the id read when the layout itself is tapped.
                        teamsStackLayout.ClassId = player.PlayerId;
                        // Placeholder names and players without an id get no tap handler.
                        if (player.PlayerId != null && player.PlayerName != "-- MEMBER NOT SET --" && player.PlayerName != "--TEAM NOT SET--")
                        {
                            var tapGestureRecognizer = new TapGestureRecognizer();
                            tapGestureRecognizer.Tapped += async (sender, e) =>
                            {
                                try
                                {
                                    // In player-type leagues the tapped id is sent as a team id to
                                    // open that team's hub, and a null reply or empty id stops
                                    // quietly; other team types open the member detail view for
                                    // the player captured by this handler.
                                    if (data.TeamType == TeamType.players)
                                    {
                                        FilterTeamListInputForSingleTeam input = new FilterTeamListInputForSingleTeam();
                                        input.TeamId = ((Element)sender).ClassId;
                                        input.Id = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                                        input.Username = Settings.UserName;

                                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView);
                                        TeamHubView result = await TeamServices.GetTeamDetailWithFixtureDates(input);
                                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                                        if (result.IsNull() || result.Id.IsNullOrEmpty())
                                        {
                                            return;
                                        }
                                        Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(result, false));
                                    }
                                    else
                                    {
                                        MemberDetailSubView memberDetailSubView = new MemberDetailSubView();
                                        memberDetailSubView.LoadDetail(player.PlayerId, null,null);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ((Application.Current.MainPage as NavigationPage)?.CurrentPage as CustomContentPage)?.ClosePopup();
                                    ExceptionHelper.CommanException(ex);
                                }
                            };
                            teamLabel.GestureRecognizers.Add(tapGestureRecognizer);
                            teamsStackLayout.GestureRecognizers.Add(tapGestureRecognizer);
                        }
                        teamsStackLayout.Children.Add(teamLabel);
                        // Set inside the loop, but the value is the same for every player since
                        // backgroundColor is fixed by this point.
                        teamsStackLayout.BackgroundColor = Color.FromHex(backgroundColor);
                    }
                    captionLayout.Children.Add(teamsStackLayout);
                    captionLayout.BackgroundColor = Color.FromHex(backgroundColor);
                    StackLayout arrowStack = new StackLayout() { Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };

                    MyImage imgPlayOff = new MyImage();
                    arrowStack.Children.Add(imgPlayOff);
                    arrowStack.BackgroundColor = Color.FromHex(backgroundColor);
                    arrowStack.VerticalOptions = LayoutOptions.Center;

                    // A play-off place gets an up arrow beside the name and a play-off demotion
                    // place a down arrow; both use the one image view.
                    if (item.IsPlayOffPlace)
                    {
                        imgPlayOff.Source = CustomImages.GreenUpImageSource;
                        captionLayout.Children.Add(arrowStack);
                    }
                    if (item.IsPlayOffDemotionPlace)
                    {
                        imgPlayOff.Source = CustomImages.RedDownImageImageSource;
                        captionLayout.Children.Add(arrowStack);
                    }

                    // Every cell copies the row colour so the whole row reads as one band.
                    MyLabel playedLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Convert.ToString(item.MatchesPlayed), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout playedTemplate = new StackLayout { Children = { playedLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    MyLabel clmWon = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Convert.ToString(item.Won), HorizontalOptions = LayoutOptions.CenterAndExpand };

                    StackLayout clmWonTemplate = new StackLayout { Children = { clmWon }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    // This cell shows Lost and goes in the sixth column, under the Lost heading;
                    // the next cell shows Drawn and is added only when IsHasDrow, under the Drawn
                    // heading.
                    MyLabel drawnLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Convert.ToString(item.Lost), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout drawnTemplate = new StackLayout { Children = { drawnLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel lostLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Convert.ToString(item.Drawn), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout lostTemplate = new StackLayout { Children = { lostLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    // "0.#####" prints up to five decimals and drops trailing zeros: 2.5 gives
                    // "2.5", 3.0 gives "3" and 1.234567 gives "1.23457".
                    MyLabel clubForLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreSubMatchForTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout ClubForTemplate = new StackLayout { Children = { clubForLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel clubAgainstLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreSubMatchAgainstTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout clubAgainstTemplate = new StackLayout { Children = { clubAgainstLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel clubDifferenceLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreSubMatchDifference.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout clubDifferenceTemplate = new StackLayout { Children = { clubDifferenceLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruForLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUForTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout MruForTemplate = new StackLayout { Children = { mruForLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruAgainstLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUAgainstTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout mruAgainstTemplate = new StackLayout { Children = { mruAgainstLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruDifferenceLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUDifference.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout mruDifferenceTemplate = new StackLayout { Children = { mruDifferenceLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruValueForLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUValueForTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout MruValueForTemplate = new StackLayout { Children = { mruValueForLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruValueAgainstLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUValueAgainstTally.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout mruValueAgainstTemplate = new StackLayout { Children = { mruValueAgainstLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    MyLabel mruValueDifferenceLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.ScoreMRUValueDifference.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout mruValueDifferenceTemplate = new StackLayout { Children = { mruValueDifferenceLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    // The icon appears only on rows whose own comment is non-empty.
                    MyImage clubAdjustmentInfoButton = new MyImage { Source = "orangeinfo.png", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, TintColor = CustomColors.PrimaryColorHex, WidthRequest = 20, MinimumWidthRequest = 20, IsVisible = item.PointAdjustmentComment.IsNotNullOrEmpty() };

                    // Each row gets a fresh id, written into item.TieBreak and the info cell's
                    // ClassId, which is how TgrComment_Tapped finds the row again.
                    TieBreakAdjustmentId += 1;
                    item.TieBreak = TieBreakAdjustmentId.ToString();

                    // The info cell is present on every row whenever any row has a comment,
                    // keeping the points column layout the same down the table; rows without a
                    // comment just show no icon.
                    StackLayout infoAdjustmentTemplate = new StackLayout { Children = { clubAdjustmentInfoButton }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, ClassId = item.TieBreak, WidthRequest = 20, MinimumWidthRequest = 20, Spacing = 0, Padding = 0, IsVisible = HasPointsAdjustmentComment > 0 };
                    infoAdjustmentTemplate.GestureRecognizers.Add(tgrComment);
                    MyLabel pointAdjusmentLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.Points.ToString("0.#####"), HorizontalOptions = HasPointsAdjustmentComment > 0 ? LayoutOptions.Start : LayoutOptions.CenterAndExpand };
                    StackLayout pointAdjusmentTemplate = new StackLayout { Children = { pointAdjusmentLabel, infoAdjustmentTemplate }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, Spacing = 0, Padding = 0 };

                    MyLabel clubAdjustmentsLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.PointsAdjustment.ToString("0.#####"), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout clubAdjustmentsTemplate = new StackLayout { Children = { clubAdjustmentsLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    // Net run rate uses the default ToString, not the "0.#####" format used by the
                    // other figures.
                    MyLabel nrrLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = item.NetRunRate.ToString(), HorizontalOptions = LayoutOptions.CenterAndExpand };
                    StackLayout NRRTemplate = new StackLayout { Children = { nrrLabel }, BackgroundColor = Color.FromHex(backgroundColor), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    // currentColumn grows by one per cell, so leaving out an optional cell shifts
                    // every later cell left; the conditions below must match GenerateHeader and
                    // GridDefination.
                    LeagueGridName.Children.Add(packageStackLayout, currentColumn++, currentRow);
                    LeagueGridName.Children.Add(captionLayout, currentColumn++, currentRow);
                    LeagueGridName.Children.Add(playedTemplate, currentColumn++, currentRow);
                    LeagueGridName.Children.Add(pointAdjusmentTemplate, currentColumn++, currentRow);
                    LeagueGridName.Children.Add(clmWonTemplate, currentColumn++, currentRow);
                    LeagueGridName.Children.Add(drawnTemplate, currentColumn++, currentRow);
                    if (IsHasDrow)
                    {
                        LeagueGridName.Children.Add(lostTemplate, currentColumn++, currentRow);
                    }

                    if (DisplaySubMatchColumn)
                    {
                        LeagueGridName.Children.Add(ClubForTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(clubAgainstTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(clubDifferenceTemplate, currentColumn++, currentRow);
                    }
                    if (DisplayMRUColumn)
                    {
                        LeagueGridName.Children.Add(MruForTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(mruAgainstTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(mruDifferenceTemplate, currentColumn++, currentRow);
                    }
                    if (DisplayMRUValueForColumn)
                    {
                        LeagueGridName.Children.Add(MruValueForTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(mruValueAgainstTemplate, currentColumn++, currentRow);
                        LeagueGridName.Children.Add(mruValueDifferenceTemplate, currentColumn++, currentRow);
                    }
                    if (PointsAdjustment > 0)
                    {
                        LeagueGridName.Children.Add(clubAdjustmentsTemplate, currentColumn++, currentRow);
                    }
                    if (isCricket)
                    {
                        LeagueGridName.Children.Add(NRRTemplate, currentColumn++, currentRow);
                    }
                }
                LeagueInfoStackLayout.IsVisible = true;

                // Closes the loading popup after each row.
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Generates the header rows.
        /// </summary>
        public void GenerateHeader()
        {
            // Fills row 0 with column titles in the order GenerateLeagueIteam places cells:
            // position, name, played, points, won and lost, then drawn, sub-match, MRU, MRU value,
            // adjusted and net run rate as their flags allow. UpdateDivisions clears the grid
            // before calling this, so titles are not stacked.
            int currentColumn = 0;
            MyLabel titleLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Position, HorizontalOptions = LayoutOptions.CenterAndExpand };
            StackLayout titleTemplate = new StackLayout { Children = { titleLabel }, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            MyLabel teamLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Name };
            StackLayout teamTemplate = new StackLayout { Children = { teamLabel }, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel lblPlayed = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Played, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout playedTemplate = new StackLayout { Children = { lblPlayed }, Padding = new Thickness(5, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel lblWon = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Won, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout wonTemplate = new StackLayout { Children = { lblWon }, Padding = new Thickness(5, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel lblLost = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Lost, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout lostTemplate = new StackLayout { Children = { lblLost }, Padding = new Thickness(5, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel lblDrawn = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Drawn, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout drawnTemplate = new StackLayout { Children = { lblDrawn }, Padding = new Thickness(5, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            // Left-aligned when adjustment comments exist, matching the row cells where an info
            // icon follows the value.
            MyLabel PointsLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Points, HorizontalOptions = HasPointsAdjustmentComment > 0 ? LayoutOptions.Start : LayoutOptions.CenterAndExpand };

            StackLayout pointsTemplate = new StackLayout { Children = { PointsLabel }, Padding = new Thickness(0, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            // The three sub-match titles share the same text and differ only by icon; the MRU and
            // MRU value groups follow the same pattern.
            MyLabel lblClub = new MyLabel { Text = SubMatchColumn, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgClubClub = new MyImage { Source = "puls.png", HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout clubForTemplate = new StackLayout { Children = { lblClub, ImgClubClub }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };

            MyLabel lblAgainstClub = new MyLabel { Text = SubMatchColumn, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgAgsinstClub = new MyImage { Source = "subtract.png", HeightRequest = 10, MinimumHeightRequest = 10, WidthRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout clubAgainstTemplate = new StackLayout { Children = { lblAgainstClub, ImgAgsinstClub }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblTotalClub = new MyLabel { Text = SubMatchColumn, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgRepeatClub = new MyImage { Source = CustomImages.RepeatLeagueImageSource, HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout clubTotalTemplate = new StackLayout { Children = { lblTotalClub, ImgRepeatClub }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblMru = new MyLabel { Text = MRUPlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgClubMru = new MyImage { Source = "puls.png", HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout MruTemplate = new StackLayout { Children = { lblMru, ImgClubMru }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblAgainstMRU = new MyLabel { Text = MRUPlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgAgsinstMRU = new MyImage { Source = "subtract.png", HeightRequest = 10, MinimumHeightRequest = 10, WidthRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout mruAgainstTemplate = new StackLayout { Children = { lblAgainstMRU, ImgAgsinstMRU }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblTotalMRU = new MyLabel { Text = MRUPlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgRepeatMRU = new MyImage { Source = CustomImages.RepeatLeagueImageSource, HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout mruTotalTemplate = new StackLayout { Children = { lblTotalMRU, ImgRepeatMRU }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblMruValue = new MyLabel { Text = MRUValuePlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgClubMruValue = new MyImage { Source = "puls.png", HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout MruValueTemplate = new StackLayout { Children = { lblMruValue, ImgClubMruValue }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblAgainstMRUValue = new MyLabel { Text = MRUValuePlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgAgsinstMRUValue = new MyImage { Source = "subtract.png", HeightRequest = 10, MinimumHeightRequest = 10, WidthRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout mruValueAgainstTemplate = new StackLayout { Children = { lblAgainstMRUValue, ImgAgsinstMRUValue }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel lblTotalMRUValue = new MyLabel { Text = MRUValuePlural, Style = CustomStyles.MyLabelEndStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.White };
            MyImage ImgRepeatMRUValue = new MyImage { Source = CustomImages.RepeatLeagueImageSource, HeightRequest = 10, MinimumHeightRequest = 10, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = Color.Black, BackgroundColor = Color.White };

            StackLayout mruValueTotalTemplate = new StackLayout { Children = { lblTotalMRUValue, ImgRepeatMRUValue }, Padding = new Thickness(5, 0, 5, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Spacing = 2 };
            MyLabel PointsAdjustmnetLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_Adjusted, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout pointsAdjustmentTemplate = new StackLayout { Children = { PointsAdjustmnetLabel }, Padding = new Thickness(0, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel PointsAdjustmnetCommentLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_AdjustedComment, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout pointsAdjustmentCommentTemplate = new StackLayout { Children = { PointsAdjustmnetCommentLabel }, Padding = new Thickness(0, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel NrrLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayerLeague_NetRunRate, HorizontalOptions = LayoutOptions.CenterAndExpand };

            StackLayout NRRAdjustmentTemplate = new StackLayout { Children = { NrrLabel }, Padding = new Thickness(0, 0, 5, 0), BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            LeagueGridName.Children.Add(titleTemplate, currentColumn++, 0);
            LeagueGridName.Children.Add(teamTemplate, currentColumn++, 0);
            LeagueGridName.Children.Add(playedTemplate, currentColumn++, 0);
            LeagueGridName.Children.Add(pointsTemplate, currentColumn++, 0);
            LeagueGridName.Children.Add(wonTemplate, currentColumn++, 0);
            LeagueGridName.Children.Add(lostTemplate, currentColumn++, 0);

            if (IsHasDrow)
            {
                LeagueGridName.Children.Add(drawnTemplate, currentColumn++, 0);
            }

            if (DisplaySubMatchColumn)
            {
                LeagueGridName.Children.Add(clubForTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(clubAgainstTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(clubTotalTemplate, currentColumn++, 0);
            }

            if (DisplayMRUColumn)
            {
                LeagueGridName.Children.Add(MruTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(mruAgainstTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(mruTotalTemplate, currentColumn++, 0);
            }

            if (DisplayMRUValueForColumn)
            {
                LeagueGridName.Children.Add(MruValueTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(mruValueAgainstTemplate, currentColumn++, 0);
                LeagueGridName.Children.Add(mruValueTotalTemplate, currentColumn++, 0);
            }

            if (PointsAdjustment > 0)
            {
                LeagueGridName.Children.Add(pointsAdjustmentTemplate, currentColumn++, 0);

            }

            if (isCricket)
            {
                LeagueGridName.Children.Add(NRRAdjustmentTemplate, currentColumn++, 0);
            }
        }
        #region screen size change
        /// <summary>
        /// Each panel is sized to the full page width so the horizontal carousel shows one at a
        /// time and index times width lands on a panel edge. The carousel height is the content
        /// height minus fixed allowances and the tab size, 10 more on non-Android: with
        /// Content.Height 800 and tabSize 50, Android gets 549 and other platforms 539.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            TableViewCV.WidthRequest = width;
            TableViewCV.MinimumWidthRequest = width;
            DetailsViewCV.WidthRequest = width;
            DetailsViewCV.MinimumWidthRequest = width;
            StatsViewCV.WidthRequest = width;
            StatsViewCV.MinimumWidthRequest = width;
            AllFixtureViewCV.WidthRequest = width;
            AllFixtureViewCV.MinimumWidthRequest = width;
            KnockoutAndPlayOffsSLCV.WidthRequest = width;
            KnockoutAndPlayOffsSLCV.MinimumWidthRequest = width;


            if (Device.RuntimePlatform == Device.Android)
            {
                ContentScrollView.HeightRequest = Content.Height - 80 - 40 - 81 - CustomStyles.tabSize;
                ContentScrollView.MinimumHeightRequest = Content.Height - 80 - 40 - 81 - CustomStyles.tabSize;

            }
            else
            {
                ContentScrollView.HeightRequest = Content.Height - 80 - 40 - 91 - CustomStyles.tabSize;
                ContentScrollView.MinimumHeightRequest = Content.Height - 80 - 40 - 91 - CustomStyles.tabSize;
            }
        }
        #endregion
        /// <summary>
        /// Builds a web view from description text and appends it to the Table panel's stack,
        /// adding another one on each call. Text without an existing anchor has bare http, https
        /// and ftp links wrapped in anchors. Text containing "\r\n" is wrapped in a font element
        /// unchanged; otherwise each "\n" becomes "&lt;br&gt;", so "a\nb" becomes "a&lt;br&gt;b".
        /// </summary>
        private void SetDescriptionView(string Description)
        {
            StackLayout DiscritpionStk = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 0,
                Padding = 0,
                Margin = new Thickness(0, 10, 0, 10)
            };

            var txt = Description;

            if (!txt.Contains("<a href=\""))
            {
                txt = System.Text.RegularExpressions.Regex.Replace(txt,
                   @"((http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?)", "<a target='_blank' href='$1'>$1</a>");
            }

            var htmlDescription = new ExtendedWebView
            {
                WidthRequest = 100,
                HeightRequest = 100
            };

            var htmlSource = new CustomHtmlWebViewSource();
            if (txt.Contains("\r\n"))
            {
                htmlSource.Html = "<font style=\"font-size: 12;\">" + txt + "<font>";
            }
            else
            {
                string mystr = txt.Replace("\n", "<br>");
                htmlSource.Html = mystr;
            }
            htmlDescription.Source = htmlSource;
            DiscritpionStk.Children.Add(htmlDescription);
            TableView.Children.Add(DiscritpionStk);
        }
        /// <summary>
        /// Fills the Detail panel from the league view. Description, dates and points rows are each
        /// shown or hidden from the model on every call, so a row hidden for one season shows again
        /// when the next season has that value.
        /// </summary>
        private void UpdateDetailsView(DisplayLeagueView model)
        {


            if (!string.IsNullOrEmpty(model.LeagueDescription))
            {
                var txt = model.LeagueDescription;

                // Same link wrapping and line-break handling as SetDescriptionView, but the result
                // replaces the description in the Detail panel.
                if (!txt.Contains("<a href=\""))
                {
                    txt = System.Text.RegularExpressions.Regex.Replace(txt,
                       @"((http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?)", "<a target='_blank' href='$1'>$1</a>");
                }

                var htmlLabel = new ExtendedWebView
                {
                    WidthRequest = 100,
                    HeightRequest = 100,
                    Margin = -10
                };

                var htmlSource = new CustomHtmlWebViewSource();
                if (txt.Contains("\r\n"))
                {
                    htmlSource.Html = "<font style=\"font-size: 12;\">" + txt + "<font>";
                }
                else
                {
                    string mystr = txt.Replace("\n", "<br>");
                    htmlSource.Html = mystr;
                }
                htmlLabel.Source = htmlSource;
                // The container is emptied first so a reload replaces the web view rather than
                // stacking it, and it is added to its grid only once.
                this.Descriptionstk.Children.Clear();
                this.Descriptionstk.Children.Add(htmlLabel);
                if (!this.DescriptionGrid.Children.Contains(Descriptionstk))
                {
                    this.DescriptionGrid.Children.Add(Descriptionstk);
                }

                this.DescriptionGrid.IsVisible = true;
            }
            else
            {
                this.DescriptionGrid.IsVisible = false;
            }

            if (model.StartDate.HasValue)
            {
                this.StartDateGrid.IsVisible = true;
                // Detail dates use "dd/MM/yyyy", unlike the "dd MMM yyyy" end date above the tabs.
                this.StartDate.Text = model.StartDate.Value.ToString("dd/MM/yyyy");
            }
            else
            {
                this.StartDateGrid.IsVisible = false;
            }

            if (model.EndDate.HasValue)
            {
                this.EndDateGrid.IsVisible = true;
                this.EndDate.Text = model.EndDate.Value.ToString("dd/MM/yyyy");
            }
            else
            {
                this.EndDateGrid.IsVisible = false;
            }

            // Points for a win always show; draw points only when the league has draws.
            this.PointsForWin.Text = Convert.ToString(model.PointsForWin);

            if (model.HasDraws)
            {
                this.PointsForDraw.Text = Convert.ToString(model.PointsForDraw);
                this.PointsForDrawGrid.IsVisible = true;
            }
            else
            {
                this.PointsForDrawGrid.IsVisible = false;
            }

            // MRU bonus rows appear when their points are positive; the titles use the sport's MRU
            // or MRU value name in lower case.
            if (model.PointsForMRU > 0)
            {
                this.PointsForWinningLabel.Text = "Points for winning a " + model.MRU.ToLower();
                this.PointsForWinning.Text = Convert.ToString(model.PointsForMRU);
                this.PointsForWinningGrid.IsVisible = true;
            }
            else
            {
                this.PointsForWinningGrid.IsVisible = false;
            }

            // Conceding rows appear only when the value is below zero.
            if (model.PointsForWinnerConcededMRU < 0)
            {
                this.PointsForLoosingLabel.Text = "Points for winner losing a " + model.MRU.ToLower();
                this.PointsForLoosing.Text = Convert.ToString(model.PointsForWinnerConcededMRU);
                this.PointsForLoosingGrid.IsVisible = true;
            }
            else
            {
                this.PointsForLoosingGrid.IsVisible = false;
            }

            if (model.PointsForMRUValue > 0)
            {
                this.PointsForWinning1Label.Text = "Points for winning a " + model.MRUValue.ToLower();
                this.PointsForWinning1.Text = Convert.ToString(model.PointsForMRUValue);
                this.PointsForWinning1Grid.IsVisible = true;
            }
            else
            {
                this.PointsForWinning1Grid.IsVisible = false;
            }

            if (model.PointsForWinnerConcededMRUValue < 0)
            {
                this.PointsForConcedingLabel.Text = "Points for conceding a " + model.MRUValue.ToLower() + " (winner only)";
                this.PointsForConceding.Text = Convert.ToString(model.PointsForWinnerConcededMRUValue);
                this.PointsForConcedingGrid.IsVisible = true;
            }
            else
            {
                this.PointsForConcedingGrid.IsVisible = false;
            }
            // Playing points show only when above zero.
            if (model.PointsForPlaying > 0)
            {
                this.PointsForPlaying.Text = Convert.ToString(model.PointsForPlaying);
                this.PointsForPlayingGrid.IsVisible = true;
            }
            else
            {
                this.PointsForPlayingGrid.IsVisible = false;
            }

            // The walkover win and loss values share one row group and show only when HasWalkovers
            // converts to true.
            if (Convert.ToBoolean(model.HasWalkovers))
            {
                this.PointsForwalkOver.Text = Convert.ToString(model.PointsForWalkover);
                this.PointsForConcedingWalkOver.Text = Convert.ToString(model.PointsForWalkoverLoss);
                this.PointsForWalkoverGrid.IsVisible = true;
            }
            else
            {
                this.PointsForWalkoverGrid.IsVisible = false;
            }


        }

        /// <summary>
        /// Updates the stats view.
        /// </summary>
        /// <param name="res"></param>
        private async void UpdateStatsView(DisplayLeagueView res)
        {
            // Requests competition statistics for this league and rebuilds the Stats panel. For
            // each widget with entries, the first entry is shown as the leader with photo or
            // initials and the rest go into its list; widgets without entries show a no-data view.
            // When the reply is null the panel keeps its previous items.
            var data = new PlayerStatsInput
            {
                CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                CompetitionId = res.LeagueId,
                Slug = res.Slug,
                UserId = Helpers.Settings.CurrentCommunityCurrentMemberId
            };

            var response = await playerStatsServices.getCompetitionStats(data);

            if (response.IsNotNull())
            {
                ListState.Clear();
                foreach (var item in response.StatsWidgets)
                {
                    if (item.StatsList.Count > 0)
                    {
                        foreach (var itemList in item.StatsList)
                        {
                            // Every entry gets initials and a colour, so list rows can fall back
                            // to initials when no photo URL is set.
                            itemList.ParticipantImageUrlVisible = itemList.ParticipantImageUrl != null ? true : false;
                            itemList.InitialsVisible = !itemList.ParticipantImageUrlVisible;
                            itemList.Initials = MethodExtensions.PlayerShortName(itemList.ParticipantName);
                            itemList.InitialsBackgroundColor = MethodExtensions.GetHSLForInitials(itemList.Initials);
                        }

                        // Photo and initials views are both built and the wrapper picks one by the
                        // leader's image URL; the 100-wide wrapper with corner radius 50 clips
                        // either into a circle.
                        var playerPhoto = new CircleImage
                        {
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFill,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 100,
                            WidthRequest = 100,
                            Source = item.StatsList?.FirstOrDefault().ParticipantImageUrl
                        };

                        var playerInitials = new MyLabel
                        {
                            Style = CustomStyles.FeatureBoldLabelStyle,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = CustomFonts.H0,
                            TextColor = Color.White,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,

                            Text = item.StatsList?.FirstOrDefault().Initials,
                            BackgroundColor = (Color)item.StatsList?.FirstOrDefault().InitialsBackgroundColor
                        };

                        var wrapperLayout = new PancakeView
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = 0,
                            Padding = 0,
                            HeightRequest = 100,
                            WidthRequest = 100,
                            CornerRadius = 50,
                            IsClippedToBounds = true,

                            Content = item.StatsList?.FirstOrDefault().ParticipantImageUrl != null ? playerPhoto : playerInitials
                        };
                        // The list under the leader is a copy without the first entry: five
                        // entries give a leader plus four rows, while item.StatsList itself keeps
                        // all five.
                        var groupitem = new List<StatsList>(item.StatsList);
                        if (groupitem.Count > 0)
                        {
                            groupitem.RemoveAt(0);
                        }


                        // The leader's rank gets a trailing dot, so rank 1 reads "1.". The
                        // statistics link joins the server URL, community slug and id, the
                        // statistic name as given and the league id.
                        ListState.Add(new PlayerStateViewModel
                        {
                            StateTitle = item.StatisticName,
                            PlayerImage = wrapperLayout,
                            PlayerRank = item.StatsList.FirstOrDefault().Rank + ".",
                            PlayerName = item.StatsList.FirstOrDefault().ParticipantName,
                            PlayerScore = item.StatsList.FirstOrDefault().TotalValue.ToString(),
                            TeamName = item.StatsList.FirstOrDefault().SubParticipantName,
                            StatsList = groupitem,
                            PlayerListDataTemplate = new DataTemplate(typeof(PlayerListDataTemplate)),
                            PlayerStackViewVisible = true,
                            StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" +  Helpers.Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + item.StatisticName + "&competitionId=" + res.LeagueId

                        });
                    }
                    else
                    {
                        // Empty widgets still get a title and a statistics link, showing only the
                        // no-data view.
                        ListState.Add(new PlayerStateViewModel
                        {
                            StateTitle = item.StatisticName,
                            PlayerImage = null,
                            NoDataViewVisible = true,
                            StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" +  Helpers.Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + item.StatisticName + "&competitionId=" + res.LeagueId
                        });

                    }
                }
                // Item source and template are set after the collection is filled.
                playerStateListView.ItemsSource = ListState;
                playerStateListView.ItemTemplate = new DataTemplate(typeof(PlayerStateView));
            }
        }

        /// <summary>
        /// Loads the fixtures.
        /// </summary> 
        public async Task LoadFixtures(FixtureListView Model = null, string date = "", MatchStatus MatchStates = MatchStatus.All, bool forResultTab = false, bool forCalendar = false)
        {
            // Loads a page of fixtures, or one day's fixtures for the calendar, and renders them.
            // Page 1 clears the list first and later pages append; calendar calls always clear the
            // calendar list. A Model passed in is used as the reply without a request, which
            // LoadSeasonDetails does for the first page.
            if (fixturePageNo == 1)
            {
                slFixtureTabFixturesList.Children.Clear();
            }
            if (forCalendar)
            {
                slFixtureTabCalendarFixturesList.Children.Clear();
            }
            try
            {


                // The visible container follows isListView on every call.
                if (isListView)
                {
                    fixturesCalendarScrollView.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = true;
                }
                else
                {
                    fixturesCalendarScrollView.IsVisible = true;
                    slFixtureTabFixturesList.IsVisible = false;
                }
                FixtureFilterInputClass op = new FixtureFilterInputClass();

                // Both modes ask for 10 matches; the season number is parsed from the season
                // picker's Title, or 0 when nothing is selected.
                op = new FixtureFilterInputClass()
                {
                    FixtureFilterInput = new FixtureFilterInput
                    {
                        Id = Helpers.Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                        ActivityType = ActivityType.League,
                        Username = Settings.UserName,
                        TeamId = pickerTeam.SelectedItem?.Value,
                        InnerId = LeagueId,
                        SeasonNumber = SeasonPicker.SelectedItem.IsNull() ? 0 : Convert.ToInt32(SeasonPicker.SelectedItem.Title),
                        SeasonId = SeasonPicker.SelectedItem?.Value,
                        PageSize = 10
                    },
                };
                // Calendar requests ask for one date with the given status and no page number;
                // list requests use the stored date filter, page number and status.
                if (forCalendar)
                {
                    op.FixtureFilterInput.IsSingleDate = true;
                    op.FixtureFilterInput.MatchStatus = MatchStates;
                    op.FixtureFilterInput.Date = date;
                }
                else
                {
                    op.FixtureFilterInput.Date = filterDate;
                    op.FixtureFilterInput.PageNumber = fixturePageNo;
                    op.FixtureFilterInput.MatchStatus = filterMatchStatus;
                }
                TeamServices fixtureService = new TeamServices();
                FixtureListView outputModel = new FixtureListView();
                ShowPopup(progressLoadingView);
                if (Model == null)
                {
                    outputModel = await fixtureService.GetAllFixtures(op);
                }
                else
                {
                    outputModel = Model;
                }
                // With no reply, the matching no-fixture label is added and nothing else changes.
                if (outputModel == null)
                {
                    if (forCalendar)
                    {
                        slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    else
                    {
                        slFixtureTabFixturesList.Children.Add(lblNoMessageForFixture);
                    }
                }
                else
                {
                    // First reply only: the team picker gets its choices from
                    // ParticipantQueryList, so that list must be set before this runs.
                    if (isInit)
                    {
                        isInit = false;
                        if (outputModel != null && ParticipantQueryList != null && ParticipantQueryList.Count > 0)
                        {
                            List<ListData> filterParticipants = new List<ListData>();

                            filterParticipants = ParticipantQueryList.Select(x => new ListData
                            {
                                Title = x.Text,
                                Value = x.Value
                            }).ToList();
                            pickerTeam.ItemSource(filterParticipants);
                        }
                    }

                    // The message and Load More button are taken out before appending and added
                    // back as needed, so each appears at most once and the button ends up last.
                    if (slFixtureTabFixturesList.Children.Contains(lblNoMessageForFixture))
                    {
                        slFixtureTabFixturesList.Children.Remove(lblNoMessageForFixture);
                    }
                    if ((slFixtureTabFixturesList.Children.Contains(fixtureTabLoadMoreButton)))
                    {
                        slFixtureTabFixturesList.Children.Remove(fixtureTabLoadMoreButton);
                    }

                    if (outputModel.Matches != null && outputModel.Matches.Count > 0)
                    {
                        foreach (var item in outputModel.Matches)
                        {
                            try
                            {
                                // Each match becomes its own view, given the admin flag, lock
                                // state, team type, season number and league and tournament
                                // messages from the reply.
                                AllFixtureSubView allFixureView = new AllFixtureSubView(item, outputModel.IsUserAdministrator, true, false, item.LockFixtureDates, item.TeamType,
                                    SeasonPicker.SelectedItem.IsNull() ? 0 : Convert.ToInt32(SeasonPicker.SelectedItem.Title), outputModel.LeagueMessage, outputModel.TournamentMessage);

                                // Saving a fixture from its view shows a short "Fixture saved"
                                // toast.
                                allFixureView.IsUpdated += (object sender, bool e) =>
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("Fixture saved");
                                };

                                if (forCalendar)
                                {
                                    slFixtureTabCalendarFixturesList.Children.Add(allFixureView);
                                }
                                else
                                {
                                    slFixtureTabFixturesList.Children.Add(allFixureView);
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }


                    }
                    // Either list that ends up empty shows its own message.
                    if (slFixtureTabFixturesList.Children.Count == 0)
                    {
                        slFixtureTabFixturesList.Children.Add(lblNoMessageForFixture);
                    }
                    if (slFixtureTabCalendarFixturesList.Children.Count == 0)
                    {
                        slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    // A full page of 10 is taken as a sign that more may exist, so Load More is
                    // added; a page of 9 or fewer ends paging. If the last page holds exactly 10,
                    // the next tap returns no rows and the button is not added again.
                    if (outputModel.Matches.Count == 10)
                    {
                        slFixtureTabFixturesList.Children.Add(fixtureTabLoadMoreButton);

                    }
                }
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);

                await MethodExtensions.ErrorMessage(null, null);
            }
            finally
            {
                // Runs on success too, after the close above.
                ClosePopup();
            }
        }
        #endregion

        #region Fixture Filter Events
        /// <summary>
        /// Open Filter block
        /// </summary>
        /// <param name="e"></param>
        private void TgrFilter_Tapped(object sender, EventArgs e)
        {
            // Opens the filter panel in place of both fixture lists and the calendar.
            try
            {
                slFixtureTabFixturesList.IsVisible = false;
                slFixtureFilter.IsVisible = true;
                fixturesCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Set the selected radiobutton
        /// </summary>
        /// <param name="e"></param>
        private void RadioList_CheckChanged(object sender, bool e)
        {
            try
            {
                // Acts on the sender's ClassId and ignores the checked value; each case sets its
                // filter field and unchecks the other buttons of its group. The view choice takes
                // effect only when SEE FIXTURES is pressed.
                switch ((sender as RoundRadioButton).ClassId)
                {
                    case "0": isListView = true; radioCalendar.Checked = false; break; //ListView
                    case "1": isListView = false; radioList.Checked = false; break; //Calendar

                    case "00": filterMatchStatus = MatchStatus.All; radioComingUp.Checked = false; radioNotPlayed.Checked = false; radioCompleted.Checked = false; break; //All
                    case "11": filterMatchStatus = MatchStatus.NotCompleted; radioAll.Checked = false; radioNotPlayed.Checked = false; radioCompleted.Checked = false; break; //ComingUp
                    case "22": filterMatchStatus = MatchStatus.InCompleteWithoutResult; radioAll.Checked = false; radioComingUp.Checked = false; radioCompleted.Checked = false; break; //Not Played
                    case "33": filterMatchStatus = MatchStatus.Completed; radioAll.Checked = false; radioComingUp.Checked = false; radioNotPlayed.Checked = false; break; //Completed
                    default: break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// On Click of See Fixture Button
        /// </summary>
        /// <param name="e"></param>
        private async void BtnSeeFixture_Clicked(object sender, EventArgs e)
        {
            // Turns the filter fields into a request. List mode reloads page 1 with the built date
            // filter; calendar mode creates the calendar once, loads which days of the chosen
            // month have fixtures and shows the calendar.
            try
            {
                string date = string.Empty;
                // An unset picker is detected by comparing SelectedDate with default(DateTime);
                // both set gives "from - to" in dd/MM/yyyy, one set gives that single date.
                if (pickerFromDate.SelectedDate == default && pickerToDate.SelectedDate == default)
                {
                    date = string.Empty;
                }
                else if (pickerFromDate.SelectedDate != default && pickerToDate.SelectedDate != default)
                {
                    date = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy") + " - " + pickerToDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                else if (pickerFromDate.SelectedDate != default)
                {
                    date = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                else if (pickerToDate.SelectedDate != default)
                {
                    date = pickerToDate.SelectedDate.ToString("dd/MM/yyyy");
                }

                fixturePageNo = 1;
                isFilterApplied = true;
                imgFilter.IsVisible = true;
                lblFilter.IsVisible = true;
                filterDate = date;

                // The list is hidden and then shown so that it is the only fixture view left
                // visible.
                if (isListView)
                {
                    slFixtureFilter.IsVisible = false;
                    slFixtureCalendar.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = false;
                    fixturesCalendarScrollView.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = true;
                    await LoadFixtures();
                }
                else
                {
                    // The calendar view is built and wired on first use only, so its handlers are
                    // attached once.
                    if (fixtureCalendarView.IsNull())
                    {
                        fixtureCalendarView = new FixtureCalendarView();
                        slFixtureCalendar.Children.Add(fixtureCalendarView);
                        fixtureCalendarView.DateChanged += FixtureCalendarView_DateChanged;
                        fixtureCalendarView.MonthYearChanged += FixtureCalendarView_MonthChanged;
                    }
                    // Without a date the calendar opens on the current month, and today's fixtures
                    // load only when today is among the returned dates.
                    if (date.IsNullOrEmpty())
                    {
                        var data = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = pickerTeam.SelectedItem?.Value,
                            Month = DateTime.Now.ToString("MM"),
                            Year = DateTime.Now.ToString("yyyy"),
                            MatchStatus = filterMatchStatus,
                            ActivityId = LeagueId,
                            ActivityType = ActivityType.League,
                        };

                        ShowPopup(progressLoadingView);
                        var res = await TeamServices.GetTeamFixturesDate(data);
                        ClosePopup();
                        if (res.IsNotNullAndEmpty())
                        {
                            // The service returns dates with "/" separators; they are stored with
                            // "-" so they match the "dd-MM-yyyy" strings compared below.
                            fixtureCalendarView.myDateList = res.Select(x => x.Value.Replace('/', '-')).ToList();
                        }

                        fixtureCalendarView.Todaydate = DateTime.Now;
                        fixtureCalendarView.UserSelectedDate = DateTime.Now;
                        fixtureCalendarView.UpdateCalendar(DateTime.Now);
                        // Compared as "dd-MM-yyyy", the same form the list was converted to.
                        if (fixtureCalendarView.myDateList.Any(x => x == DateTime.Now.ToString("dd-MM-yyyy")))
                        {
                            await LoadFixtures(null, DateTime.Now.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);
                        }
                        else
                        {
                            slFixtureTabCalendarFixturesList.Children.Clear();
                        }
                    }
                    else
                    {
                        // Only the first date is used: splitting on a space keeps the start of a
                        // range, then "/" splits it, so datearr holds day, month and year in that
                        // order. The month and year strings are sent as they are.
                        var datearr = date.Split(' ')[0].Split('/');
                        var selecteDate = new DateTime(Convert.ToInt16(datearr[2]), Convert.ToInt16(datearr[1]), Convert.ToInt16(datearr[0]));
                        var data = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = pickerTeam.SelectedItem?.Value,
                            Month = datearr[1],
                            Year = datearr[2],
                            MatchStatus = filterMatchStatus,
                            ActivityId = LeagueId,
                            ActivityType = ActivityType.League,
                        };

                        ShowPopup(progressLoadingView);
                        var res = await TeamServices.GetTeamFixturesDate(data);
                        ClosePopup();
                        // The day list is emptied here and not reloaded; fixtures appear once a
                        // day is picked in the calendar.
                        slFixtureTabCalendarFixturesList.Children.Clear();
                        if (res.IsNotNullAndEmpty())
                        {
                            fixtureCalendarView.myDateList = res.Select(x => x.Value.Replace('/', '-')).ToList();
                        }

                        fixtureCalendarView.Todaydate = selecteDate;
                        fixtureCalendarView.UserSelectedDate = selecteDate;
                        fixtureCalendarView.SetMonth(selecteDate);
                        fixtureCalendarView.UpdateCalendar(selecteDate);

                    }


                    slFixtureCalendar.IsVisible = true;
                    slFixtureFilter.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = false;
                    fixturesCalendarScrollView.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Restores the default filter, list view with Coming up and no team or dates, and reloads
        /// the first page.
        /// </summary>
        private async void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            try
            {
                filterDate = string.Empty;
                filterMatchStatus = MatchStatus.NotCompleted;
                fixturePageNo = 1;
                pickerFromDate.SetDate(null);
                pickerToDate.SetDate(null);
                pickerTeam.SetItemValue(null);
                isListView = true;
                radioList.Checked = false;
                radioCalendar.Checked = false;
                radioAll.Checked = false;
                radioComingUp.Checked = true;
                radioNotPlayed.Checked = false;
                radioCompleted.Checked = false;
                isFilterApplied = false;
                slFixtureFilter.IsVisible = false;
                slFixtureTabFixturesList.IsVisible = true;
                fixturesCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;

                await LoadFixtures();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion
        /// <summary>
        /// Follows the league for the user; a non-empty reply is shown as the message, and an empty
        /// one gets the generic error.
        /// </summary>
        private async void Headerview_FollowButtonClicked(object sender, bool e)
        {
            try
            {
                UserServices userService = new UserServices();
                ShowPopup(progressLoadingView);
                var result = await userService.FollowActivity(ActivityTypeForCRM.League, LeagueId, Settings.CurrentCommunityIdWithoutCollection, data.LeagueName, Settings.UserName);
                ClosePopup();
                if (result.IsNotNullOrEmpty())
                {
                    await DisplayAlert("Information", result, "OK");
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        private async void FixtureCalendarView_DateChanged(object sender, EventArgs<DateTime> e)
        {
            try
            {
                // The calendar redraws around the chosen day, then that day's fixtures load with
                // the current status filter.
                fixtureCalendarView.UpdateCalendar(e.Value);
                await LoadFixtures(null, e.Value.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// When the calendar moves to another month, the days with fixtures are fetched for it; an
        /// empty reply clears the marks so the previous month's days are not carried over. If the
        /// new date has fixtures they load, otherwise the day list is emptied.
        /// </summary>
        private async void FixtureCalendarView_MonthChanged(object sender, DateTime e)
        {
            try
            {
                var data = new TeamFixturesDateInput
                {
                    CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                    TeamId = pickerTeam.SelectedItem?.Value,
                    Month = e.Date.ToString("MM"),
                    Year = e.Date.ToString("yyyy"),
                    MatchStatus = filterMatchStatus,
                    ActivityId = LeagueId,
                    ActivityType = ActivityType.League
                };
                ShowPopup(progressLoadingView);
                var res = await TeamServices.GetTeamFixturesDate(data);
                ClosePopup();
                if (res.IsNotNullAndEmpty())
                {
                    fixtureCalendarView.myDateList = res.Select(x => x.Value.Replace('/', '-')).ToList();
                }
                else
                {
                    fixtureCalendarView.myDateList = new List<string>();
                }

                fixtureCalendarView.Todaydate = e;
                fixtureCalendarView.UserSelectedDate = e;
                fixtureCalendarView.UpdateCalendar(e);
                if (fixtureCalendarView.myDateList.Any(x => x == e.ToString("dd-MM-yyyy")))
                {
                    await LoadFixtures(null, e.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);
                }
                else
                {
                    slFixtureTabCalendarFixturesList.Children.Clear();
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }



        #region Picker
        private void PickerDivision_ItemSelected(object sender, ListData e)
        {
            try
            {
                // Not awaited; UpdateDivisions catches its own exceptions.
                UpdateDivisions();

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

        }
        #endregion

        #region Click Events
        /// <summary>
        /// Shows the adjustment details of the row whose info cell was tapped, found by matching
        /// the cell's ClassId against each row's TieBreak. The text starts with the points
        /// adjustment heading and comment when there is a comment or any non-zero tie-break value,
        /// then adds a score difference section listing each non-zero sub-match, MRU and MRU value
        /// figure under the sport's names.
        /// </summary>
        private void TgrComment_Tapped(object sender, EventArgs e)
        {
            try
            {
                var classId = sender as StackLayout;
                if (classId.IsNotNull())
                {
                    if (classId.ClassId.IsNotNullOrEmpty())
                    {
                        var TgrClassId = classId.ClassId;
                        var leagueItem = new List<DivisionListItem>(league.Where(x => x.TieBreak == TgrClassId).ToList());
                        if (leagueItem != null && leagueItem.Count > 0)
                        {
                            foreach (var p in leagueItem)
                            {
                                var completedInfo = "";
                                MyLabel caption = new MyLabel();
                                MyLabel caption1 = new MyLabel();
                                // The type test also rules out a null TieBreakerAdjustment, so
                                // such rows show nothing.
                                if (p.TieBreakerAdjustment is TieBreakerAdjustment)
                                {
                                    if (p.TieBreakerAdjustment.SubMatch != 0 || p.TieBreakerAdjustment.MRU != 0 || p.TieBreakerAdjustment.MRUValue != 0 || p.PointAdjustmentComment.IsNotNullOrEmpty())
                                    {
                                        var captionFormattedString = new FormattedString();
                                        captionFormattedString.Spans.Add(new Span { Text = CustomStrings.PointsAdjustmentTxt, FontFamily = "Nunito-SemiBold" });
                                        caption.FormattedText = captionFormattedString;
                                        completedInfo += caption.FormattedText.ToString() + " " + p.PointAdjustmentComment;
                                    }

                                    if (p.TieBreakerAdjustment.SubMatch != 0 || p.TieBreakerAdjustment.MRU != 0 || p.TieBreakerAdjustment.MRUValue != 0)
                                    {
                                        var caption1FormattedSctring = new FormattedString();
                                        caption1FormattedSctring.Spans.Add(new Span { Text = CustomStrings.ScoredifferenceTxt, FontFamily = "Nunito-SemiBold" });
                                        caption1.FormattedText = caption1FormattedSctring;
                                        // Only the span text reaches the alert; the font set on
                                        // the span is not carried into the plain string.
                                        completedInfo += "\n\n" + caption1.FormattedText.ToString();

                                        if (p.TieBreakerAdjustment.SubMatch != 0)
                                        {
                                            completedInfo += "\n" + data.SportConfig.SubMatch + ": " + p.TieBreakerAdjustment.SubMatch.ToString();
                                        }
                                        if (p.TieBreakerAdjustment.MRU != 0)
                                        {
                                            completedInfo += "\n" + data.SportConfig.MRU + ": " + p.TieBreakerAdjustment.MRU.ToString();
                                        }
                                        if (p.TieBreakerAdjustment.MRUValue != 0)
                                        {
                                            completedInfo += "\n" + data.SportConfig.MRUValue + ": " + p.TieBreakerAdjustment.MRUValue.ToString();
                                        }
                                    }
                                    // The alert is not awaited.
                                    Application.Current.MainPage.DisplayAlert("", completedInfo, "OK");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Tab display texts; TabSection_SelectedIndexChanged matches tabs by these strings, so
        /// renaming one changes which panel it opens.
        /// </summary>
        public class TabNames
        {
            public const string Tables = "TABLES";
            public const string PlayOffs = "PLAY-OFFS";
            public const string Knockout = "KNOCKOUT";
            public const string Detail = "DETAIL";
            public const string Stats = "STATS";
            /// <summary>
            /// Not constant: LoadSeasonDetails overwrites it with the shortened fixtures title in
            /// upper case before the tabs are built.
            /// </summary>
            public static string Fixtures = MethodExtensions.FixtureTitleModifyString.ToUpper();
        }
    }
}
