/*
 * Shows a community's fixtures in two tabs, upcoming fixtures and results, each as a paged list or
 * as a month calendar, with a filter panel for view mode, team, category, fixture type, date range
 * and match status. CurrentActiveTab ("0" or "1") picks which tab's saved state every handler
 * reads and writes: page counter, team, dates, category ticks, view mode and target containers.
 * TabChange copies the chosen tab's saved state into the shared pickers and fields after any tab
 * switch, clear or refresh. On first appearance BtnClearFilter_Clicked resets the filters, has
 * LoadFilter fetch the filter options once, then calls LoadFixtures, which requests ten fixtures
 * at a time and appends them as rows with a Load More button after a full page. In calendar mode a
 * month change fetches the days that have fixtures, and tapping a day loads that day's fixtures.
 */
using DLToolkit.Forms.Controls;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    /// <summary>
    /// All views are built and wired in the constructor. State for the two tabs is kept in paired
    /// members (fixture/result prefixes), and CurrentActiveTab decides which member of each pair a
    /// handler uses.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class AllFixtureList : CustomContentPage
    {
        /// <summary>
        /// A single loading popup, shown by ShowPopup before each service call and hidden by
        /// ClosePopup; several paths call ClosePopup more than once for the same load.
        /// </summary>
        private LoadingView progressLoadingView;
        private HeaderView MyHeader;
        private FooterView MyFooterView;
        /// <summary>
        /// True from construction until LoadFilter starts. BtnClearFilter_Clicked calls LoadFilter
        /// only while it is true, so the filter options are fetched once per page instance.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Makes the first OnAppearing run the full reset in BtnClearFilter_Clicked, which clears
        /// this flag.
        /// </summary>
        private bool isFirstTime;
        /// <summary>
        /// The Results tab is loaded on the first tab switch only. Later switches just show
        /// whatever slResultTabFixturesList already holds.
        /// </summary>
        private bool isResultFirstTime;
        /// <summary>
        /// The team picked on each tab, restored into teamId and pickerTeam by TabChange; null
        /// means no team filter on that tab.
        /// </summary>
        private ListData fixtureTabTeam;
        private ListData resultTabTeam;
        /// <summary>
        /// One-based page numbers sent as PageNumber. The constructor sets only fixturePageNo, so
        /// resultPageNo stays 0 until TabView_SelectedIndexChanged raises it to 1 on the first
        /// Results visit.
        /// </summary>
        private int fixturePageNo;
        private int resultPageNo;
        private bool IsFromLoadMoreButton;

        /// <summary>
        /// Used both as the first tab's caption and as the name compared in
        /// TabView_SelectedIndexChanged, so the two uses always hold the same string.
        /// </summary>
        private string UpcomingFixtureTabText;
        #region Property

        /// <summary>
        /// Team filter for the active tab, sent as TeamId with fixture and calendar-date requests.
        /// TabChange overwrites it from fixtureTabTeam or resultTabTeam, and
        /// pickerTeamCategory_PopupClosed sets it to the first team returned.
        /// </summary>
        public string teamId { get; set; }
        public string TeamName { get; set; }

        /// <summary>
        /// Holds the int value of FixtureType.Competition or FixtureType.Friendly, or null for all
        /// fixtures. Both tabs share it, and BtnClearFilter_Clicked resets it.
        /// </summary>
        public int? FixtureTypeName { get; set; }

        /// <summary>
        /// LoadFixtures sends PlayerLeagueId as InnerId when activityType is Scorer, and
        /// TeamLeagueId for every other activity.
        /// </summary>
        public string PlayerLeagueId { get; set; }

        public string TeamLeagueId { get; set; }

        /// <summary>
        /// Empty, a single "dd/MM/yyyy" date, or "dd/MM/yyyy - dd/MM/yyyy". The load-more handlers
        /// pass it again, so later pages use the same date filter as the first page.
        /// </summary>
        private string filterDate { get; set; }

        /// <summary>
        /// "0" is the upcoming tab and "1" the results tab. Every branch compares against these
        /// strings.
        /// </summary>
        private string CurrentActiveTab { get; set; }

        /// <summary>
        /// Date picker values saved per tab so TabChange can restore them. default(DateTime) means
        /// unset, and BtnSeeFixture_Clicked treats that as no bound.
        /// </summary>
        public DateTime FixtureTabFromSelectedDate { get; set; }
        public DateTime FixtureTabToSelectedDate { get; set; }

        public DateTime ResultTabFromSelectedDate { get; set; }
        public DateTime ResultTabToSelectedDate { get; set; }

        /// <summary>
        /// The day each tab's calendar last showed. It is null until the calendar is first used on
        /// that tab, and TabChange then defaults it to now.
        /// </summary>
        public DateTime? FixtureTabCalendarDate { get; set; }
        public DateTime? ResultTabCalendarDate { get; set; }

        #endregion Property

        /// <summary>
        /// Sent in every fixture request and passed to each AllFixtureSubView row.
        /// </summary>
        private int SeasonNumber { get; set; }
        private int CurrentDivision { get; set; }

        private bool? isFilterApplied { get; set; }

        /// <summary>
        /// View mode of the active tab, which LoadFixtures reads to choose between list and
        /// calendar containers. TabChange copies it from isFixtureTabListView or
        /// isResultTabListView, and the view radios update it together with the active tab's flag.
        /// </summary>
        private bool isListView { get; set; }

        private bool isFixtureTabListView { get; set; }

        private bool isResultTabListView { get; set; }

        /// <summary>
        /// Status used for the next load. On the results tab TabChange and BtnClearFilter_Clicked
        /// force it to Completed. On the upcoming tab the radios mirror it into
        /// fixtureTabFilterMatchStatus, so it survives a tab switch.
        /// </summary>
        private MatchStatus filterMatchStatus { get; set; }

        private MatchStatus fixtureTabFilterMatchStatus { get; set; }

        #region Variabls

        private TabView tabView;
        private System.Collections.Generic.List<TabBindings> tabBindings;
        private CustomListPicker pickerTeam;
        private CustomListPicker pickerCompetition;
        private CustomMultiItemListPicker pickerTeamCategory;
        /// <summary>
        /// Two separate copies of the server's category options, so each tab keeps its own ticks.
        /// TabChange swaps which copy the category picker shows.
        /// </summary>
        private List<MultiSelectList> FixtureTabCategoryFilterData;
        private List<MultiSelectList> ResultTabCategoryFilterData;
        private RoundRadioButton radioList;
        private RoundRadioButton radioCalendar;
        private RoundRadioButton radioAll;
        private RoundRadioButton radioComingUp;
        private RoundRadioButton radioNotPlayed;
        private RoundRadioButton radioCompleted;
        private CustomDatePicker pickerFromDate;
        private CustomDatePicker pickerToDate;
        private StackLayout slFixtureTabFixturesList;
        private StackLayout slResultTabFixturesList;
        private StackLayout slFixtureFilter;
        private StackLayout slFixtureTabCalendarFixturesList;
        private StackLayout slResultTabCalendarFixturesList;
        private StackLayout slFixtureCalendar;
        private StackLayout slFilterView;
        private StackLayout slTeamFilterView;
        private StackLayout slCategoryFilterView;
        private StackLayout slFilterDateRange;
        private StackLayout slFilterMatchStatus;
        private Grid gridFixtureFilterHeader;
        private Grid gridFilterButton;
        private MyLabel lblNoMessageForResultTab;
        private MyLabel lblNoMessageForFixtureTab;
        private MyLabel lblNoMessageForFixtureCalendarTab;
        /// <summary>
        /// Sent with each fixture request; it also decides which league id goes out as InnerId.
        /// </summary>
        private ActivityType activityType;
        private ScrollView MyScrollView;
        /// <summary>
        /// Optional team options from the caller. When it is non-empty, LoadFilter fills the team
        /// picker from it instead of from the server's list.
        /// </summary>
        private List<SelectListItem> ParticipantQueryList;
        #endregion Variabls

        #region Labels/Button/ImageIcon

        private MyLabel FixtureHeaderlbl;
        private MyLabel fixturesListHeaderDescriptionLabel;
        private MyLabel lblFilter;
        private MyLabel lblFilterViewHeader;

        private MyLabel lblFilterDateRangeHeader;
        private MyLabel lblFilterMatchStatusHeader;
        private MyLabel lblFilterTeamHeader;
        private MyLabel lblFilterCategoryHeader;
        private MyLabel lblFilterCompetitionHeader;

        private MyImage imgFilter;
        private MyImage shadowImageForTab;
        private MyButton fixtureTabLoadMoreButton;
        private MyButton resultTabLoadMoreButton;
        private MyButton resultTabCalendarLoadMoreButton;
        private MyButton fixturetabTabCalendarLoadMoreButton;
        private Button btnSeeFixture;
        private Button btnClearFilter;
        private MyScrollView fixturesCalendarScrollView;
        private MyScrollView resultsCalendarScrollView;
        private TapGestureRecognizer tgrFilter;
        /// <summary>
        /// Created on first calendar use in BtnSeeFixture_Clicked and null before that, which is
        /// why the reset paths check IsNotNull before touching it.
        /// </summary>
        private FixtureCalendarView fixtureCalendarView;

        #endregion Labels/Button/ImageIcon

        #region Constructor

        /// <summary>
        /// The community's fixture list: an upcoming tab and a results tab, each with its own
        /// filters. The community Fixture tile passes the activity and its ids; the parameterless
        /// form opens the same community-wide list.
        /// </summary>
        public AllFixtureList() : this(ActivityType.TournamentBracketQualification, string.Empty, string.Empty, string.Empty, 0, 1, null)
        {
        }

        /// <summary>
        /// Stores the caller's ids and sets the starting state: upcoming tab active, page 1, list
        /// view on both tabs, and the three first-run flags. It then builds every view and wires
        /// its handlers. Nothing is fetched here; the first OnAppearing starts loading. Exceptions
        /// during construction go to ExceptionHelper.
        /// </summary>
        public AllFixtureList(ActivityType activityType, string playerLeagueId, string teamLeagueId, string teamId, int seasonNumber, int currentDivision, List<SelectListItem> participantQueryList)
        {
            try
            {
                this.activityType = activityType;
                this.PlayerLeagueId = playerLeagueId;
                this.TeamLeagueId = teamLeagueId;
                this.teamId = teamId;
                this.SeasonNumber = seasonNumber;
                this.CurrentDivision = currentDivision;
                this.ParticipantQueryList = participantQueryList;

                // isInit gates the one LoadFilter call, isFirstTime gates the full reset in
                // OnAppearing, and isResultFirstTime gates the first Results load.
                this.isInit = true;
                this.isFirstTime = true;
                this.isResultFirstTime = true;
                this.CurrentActiveTab = "0";
                this.fixturePageNo = 1;
                // All three start in list view, matching the radioList check that TabChange makes
                // through SetSelectedView.
                this.isListView = this.isFixtureTabListView = this.isResultTabListView = true;
                this.FixtureTabCategoryFilterData = new List<MultiSelectList>();
                this.ResultTabCategoryFilterData = new List<MultiSelectList>();
                // Assigned before LoadTab, which uses it as the first tab's name.
                this.UpcomingFixtureTabText = CustomStrings.FixtureHeaderText;

                NavigationPage.SetHasNavigationBar(this, false);
                progressLoadingView = new LoadingView("Loading");
                MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
                MyFooterView = new FooterView();

                #region Header and tabs
                FixtureHeaderlbl = new MyLabel
                {
                    Style = CustomStyles.MyTabHeaderLabelStyle,
                    Text = MethodExtensions.FixtureTitleString,
                    FontSize = CustomFonts.H0,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // A single recognizer is attached to both the filter icon and the "Filter" label,
                // so tapping either one opens the filter panel.
                tgrFilter = new TapGestureRecognizer();
                tgrFilter.Tapped += TgrFilter_Tapped;
                imgFilter = new MyImage
                {
                    Source = CustomImages.FilterImageSource,
                    HeightRequest = 25,
                    MinimumHeightRequest = 25,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TintColor = Color.Black
                };
                imgFilter.GestureRecognizers.Add(tgrFilter);
                lblFilter = new MyLabel
                {
                    Style = CustomStyles.MyTabHeaderLabelStyle,
                    Text = "Filter",
                    TextColor = Color.Black,
                    FontSize = CustomFonts.H2,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                lblFilter.GestureRecognizers.Add(tgrFilter);
                gridFixtureFilterHeader = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    },
                    Padding = new Thickness(15, 15, 15, 5),
                    ColumnSpacing = 5
                };
                gridFixtureFilterHeader.Children.Add(FixtureHeaderlbl, 0, 0);
                gridFixtureFilterHeader.Children.Add(imgFilter, 1, 0);
                gridFixtureFilterHeader.Children.Add(lblFilter, 2, 0);

                tabBindings = new List<TabBindings>();
                // Raises SelectedIndexChanged with the selected tab's name as a string, which
                // TabView_SelectedIndexChanged compares with the names given in LoadTab.
                tabView = new TabView(true, false, true)
                {
                    TabBackgroundColor = Color.White,
                    TextColor = CustomColors.IXVODEXDarkGray,
                    SelectedTabBoxColor = CustomColors.PrimaryColorHex,
                    TabFontSize = CustomFonts.H4,
                    IsBold = true
                };
                tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;
                shadowImageForTab = new MyImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Source = CustomImages.HorizontalShadowImgImageSource,
                    HeightRequest = 7,
                    MinimumHeightRequest = 7
                };
                fixturesListHeaderDescriptionLabel = new MyLabel
                {
                    Style = CustomStyles.DarkBlueBlackGrayBoldLabel,
                    Text = MethodExtensions.FixtureTitleString,
                    FontSize = CustomFonts.H2,
                    Margin = new Thickness(15, 5, 15, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                #endregion

                #region Fixture Filter
                lblFilterViewHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "SELECT VIEW", Margin = new Thickness(5, 10, 5, 0) };
                lblFilterTeamHeader = new MyLabel { Style = CustomStyles.LeftAllignBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Select your team", Margin = new Thickness(5, 10, 5, 0) };
                lblFilterCategoryHeader = new MyLabel { Style = CustomStyles.LeftAllignBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(5, 10, 5, 0) };
                lblFilterCompetitionHeader = new MyLabel { Style = CustomStyles.LeftAllignBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Select fixture type", Margin = new Thickness(5, 10, 5, 0) };
                lblFilterDateRangeHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "DATE RANGE", Margin = new Thickness(5, 5, 5, 0) };
                lblFilterMatchStatusHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "MATCH STATUS", Margin = new Thickness(5, 0, 5, 0) };

                // The ClassId values are the keys RadioList_CheckChanged switches on: "0" and "1"
                // for view mode, "00" to "33" for match status. The buttons are not grouped, so
                // the shared handler unchecks the siblings itself.
                radioList = new RoundRadioButton("List View", false, false) { ClassId = "0", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioCalendar = new RoundRadioButton("Calendar View", false, false) { ClassId = "1", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioAll = new RoundRadioButton("All", false, false) { ClassId = "00", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioComingUp = new RoundRadioButton("Coming up", false, false) { ClassId = "11", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioNotPlayed = new RoundRadioButton("Not Played", false, false) { ClassId = "22", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioCompleted = new RoundRadioButton("Completed", false, false) { ClassId = "33", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioList.CheckChanged += RadioList_CheckChanged;
                radioCalendar.CheckChanged += RadioList_CheckChanged;
                radioAll.CheckChanged += RadioList_CheckChanged;
                radioComingUp.CheckChanged += RadioList_CheckChanged;
                radioNotPlayed.CheckChanged += RadioList_CheckChanged;
                radioCompleted.CheckChanged += RadioList_CheckChanged;

                // A team choice is stored per tab as soon as it is made. The category picker
                // reports only when its popup closes, and the team list is then reloaded for the
                // ticked categories.
                pickerTeam = new CustomListPicker("All Teams") { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                pickerTeam.ItemSelected += PickerTeam_ItemSelected;
                pickerTeamCategory = new CustomMultiItemListPicker { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                pickerTeamCategory.PopupClosed += pickerTeamCategory_PopupClosed;
                pickerCompetition = new CustomListPicker("All Fixtures") { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                pickerCompetition.ItemSelected += PickerCompetition_ItemSelected;
                // Changing a date only saves it into the active tab's From or To field. It takes
                // effect as a filter when SEE FIXTURES is pressed.
                pickerFromDate = new CustomDatePicker(CustomStrings.FixtureCalender_FromDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                pickerFromDate.DateChanged += FromDateChanged;
                pickerToDate = new CustomDatePicker(CustomStrings.FixtureCalender_ToDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                pickerToDate.DateChanged += ToDateChanged;

                slFilterView = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(20, 0, 20, 0), Children = { radioList, radioCalendar } };
                slTeamFilterView = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { lblFilterTeamHeader, pickerTeam } };
                slCategoryFilterView = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { lblFilterCategoryHeader, pickerTeamCategory, lblFilterCompetitionHeader, pickerCompetition } };
                slFilterDateRange = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Children =
                    {
                        lblFilterDateRangeHeader,
                        new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { pickerFromDate, pickerToDate } }
                    }
                };
                slFilterMatchStatus = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Children =
                    {
                        lblFilterMatchStatusHeader,
                        new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, Children = { radioAll, radioComingUp, radioNotPlayed, radioCompleted } }
                    }
                };

                // SEE FIXTURES applies the panel's current values to the active tab. CLEAR FILTERS
                // resets that tab to its defaults and reloads it.
                btnSeeFixture = new Button
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.FromHex("#F0B429"),
                    Text = "SEE FIXTURES",
                    FontSize = CustomFonts.H4,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                btnSeeFixture.Clicked += BtnSeeFixture_Clicked;
                btnClearFilter = new Button
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.FromHex("#1F70B4"),
                    Text = "CLEAR FILTERS",
                    FontSize = CustomFonts.H4,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                btnClearFilter.Clicked += BtnClearFilter_Clicked;
                gridFilterButton = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    Margin = new Thickness(5, 5, 5, 0),
                    Padding = 5
                };
                gridFilterButton.Children.Add(btnSeeFixture, 0, 0);
                gridFilterButton.Children.Add(btnClearFilter, 1, 0);

                // The filter panel stays hidden until TgrFilter_Tapped shows it. While it is open,
                // the lists and the calendar are hidden.
                slFixtureFilter = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 10),
                    IsVisible = false,
                    Children =
                    {
                        lblFilterViewHeader,
                        slFilterView,
                        slTeamFilterView,
                        slCategoryFilterView,
                        slFilterDateRange,
                        slFilterMatchStatus,
                        gridFilterButton
                    }
                };
                #endregion

                #region Lists
                // Labels shown when a container ends up empty. The calendar label is one instance,
                // added to whichever tab's calendar list is empty.
                lblNoMessageForFixtureTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Fixture found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                lblNoMessageForResultTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Result found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                lblNoMessageForFixtureCalendarTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Match found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };

                // Both list-view Load More buttons share one handler that reads CurrentActiveTab;
                // the two calendar buttons have their own handlers. LoadFixtures appends a button
                // only after a full page and removes it before adding the next page, so it always
                // sits last.
                fixtureTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                fixtureTabLoadMoreButton.Clicked += FixtureTabLoadMoreButton_Clicked;
                resultTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                resultTabLoadMoreButton.Clicked += FixtureTabLoadMoreButton_Clicked;
                fixturetabTabCalendarLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                fixturetabTabCalendarLoadMoreButton.Clicked += FixturetabTabCalendarLoadMoreButton_Clicked;
                resultTabCalendarLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                resultTabCalendarLoadMoreButton.Clicked += ResultTabCalendarLoadMoreButton_Clicked;

                // The results list starts hidden because the upcoming tab is active at start. The
                // two calendar lists sit inside their own scroll views, which are also hidden
                // until calendar mode is used.
                slFixtureTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slResultTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0, IsVisible = false };
                slFixtureTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slResultTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slFixtureCalendar = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 2, IsVisible = false };
                fixturesCalendarScrollView = new MyScrollView { Content = slFixtureTabCalendarFixturesList, IsVisible = false };
                resultsCalendarScrollView = new MyScrollView { Content = slResultTabCalendarFixturesList, IsVisible = false };
                #endregion

                // Filters, calendar and both tabs' lists share one scroll area; visibility decides
                // which of them shows.
                MyScrollView = new ScrollView
                {
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = new StackLayout
                    {
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.White,
                        Children =
                        {
                            gridFixtureFilterHeader,
                            tabView,
                            shadowImageForTab,
                            fixturesListHeaderDescriptionLabel,
                            slFixtureFilter,
                            slFixtureCalendar,
                            fixturesCalendarScrollView,
                            resultsCalendarScrollView,
                            slFixtureTabFixturesList,
                            slResultTabFixturesList
                        }
                    }
                };

                PageContent = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        MyHeader,
                        new ContentView { Content = MyScrollView, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand },
                        MyFooterView
                    }
                };

                // LoadTab creates the two tabs. flo resizes the picker labels each time the
                // content size changes.
                LoadTab();
                UpdateContent();
                Content.SizeChanged += flo;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #endregion Constructor

        #region Overridden Methods

        /// <summary>
        /// Loads on the first appearance and whenever MethodExtensions.RefreshFixtureList has been
        /// set. The first time runs the full reset, which loads the filter options and the first
        /// page. A refresh keeps the current filters, restores the active tab through TabChange and
        /// reloads from page 1.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstTime || MethodExtensions.RefreshFixtureList)
            {
                // The flag is cleared before loading, so one refresh request causes a single
                // reload.
                MethodExtensions.RefreshFixtureList = false;
                if (isFirstTime)
                {
                    BtnClearFilter_Clicked(null, null);
                }
                else
                {
                    TabChange();
                    // Both counters go back to 1 so that LoadFixtures clears the active container
                    // and replaces its rows instead of appending a later page.
                    this.resultPageNo = this.fixturePageNo = 1;
                    // The returned Task is not awaited, so OnAppearing finishes while the request
                    // is still running.
                    LoadFixtures(filterDate, filterMatchStatus, false, false, false);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        #endregion Overridden Methods

        #region Private Methods
        /// <summary>
        /// Fills the filter panel from GetFixtureFilter: the team picker, the category options for
        /// both tabs and the fixture-type picker. isInit is cleared before the call, which keeps
        /// BtnClearFilter_Clicked from calling this method again. Errors go to ExceptionHelper, and
        /// the popup is closed in every case.
        /// </summary>
        public async Task LoadFilter()
        {
            try
            {
                GetTeamFixtureInputModel model = new GetTeamFixtureInputModel();
                model.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                model.UserName = Settings.UserName;
                this.isInit = false;
                ShowPopup(progressLoadingView);
                var result = await TeamServices.GetFixtureFilter(model);
                if (result != null)
                {
                    // A caller-supplied team list is used in preference to the server's list. If
                    // neither is present, the team picker is left unchanged.
                    if (ParticipantQueryList != null && ParticipantQueryList.Count > 0)
                    {
                        List<ListData> dataList = new List<ListData>();
                        dataList = ParticipantQueryList.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                        pickerTeam.ItemSource(dataList);
                        ListData selectedQuery = new ListData();
                        var item = result.ParticipantQueryList.FirstOrDefault(x => x.Selected == true);
                        // When no returned entry is marked Selected, the picker shows its "All
                        // Teams" title instead of a value.
                        if (item.IsNotNull())
                        {
                            selectedQuery.Title = item.Text;
                            selectedQuery.Value = item.Value;
                            pickerTeam.SetItemValue(selectedQuery);
                        }
                        else
                        {
                            pickerTeam.SetTitle("All Teams");
                        }
                    }
                    else if (result.ParticipantQueryList.IsNotNullAndEmpty())
                    {
                        List<ListData> dataList = new List<ListData>();
                        dataList = result.ParticipantQueryList.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                        pickerTeam.ItemSource(dataList);
                        ListData selectedQuery = new ListData();
                        var item = result.ParticipantQueryList.FirstOrDefault(x => x.Selected == true);
                        if (item.IsNotNull())
                        {
                            selectedQuery.Title = item.Text;
                            selectedQuery.Value = item.Value;
                            pickerTeam.SetItemValue(selectedQuery);
                        }
                        else
                        {
                            pickerTeam.SetTitle("All Teams");
                        }
                    }
                    // The header becomes "Select your " followed by the server's singular name for
                    // a category, and the picker's placeholder also comes from the server.
                    lblFilterCategoryHeader.Text = string.Format("Select your {0}", result.TeamCategorySingleString);
                    pickerTeamCategory.UpdateTitle(result.TeamCategoryPlaceHolderString);
                    if (result.CategoryList.IsNotNullAndEmpty())
                    {
                        // Categories the server marks as selected start ticked and carry the
                        // selected image. The upcoming tab's copy goes to the picker now because
                        // that tab is active when the filters load.
                        FixtureTabCategoryFilterData = result.CategoryList.Select(x => new MultiSelectList { Title = x.Text, Value = x.Value, SelectedImageName = x.Selected ? CustomImages.InactiveWizardImageSource : null, IsSelected = x.Selected }).ToList();
                        pickerTeamCategory.ItemSource(FixtureTabCategoryFilterData);
                        // A second projection builds new objects from the same data, so a tick on
                        // one tab never shows on the other.
                        ResultTabCategoryFilterData = result.CategoryList.Select(x => new MultiSelectList { Title = x.Text, Value = x.Value, SelectedImageName = x.Selected ? CustomImages.InactiveWizardImageSource : null, IsSelected = x.Selected }).ToList();
                        var selectedTeamCategory = new MultiSelectList
                        {
                            Title = result.CategoryList[0].Text,
                            Value = result.CategoryList[0].Value,
                        };
                    }
                    // The values are FixtureType names, which PickerCompetition_ItemSelected maps
                    // back to enum values. The first entry, All Fixtures, is set as the starting
                    // value.
                    List<ListData> dataCompetition = new List<ListData>
                    {
                        new ListData{Title = "All Fixtures", Value = FixtureType.All.ToString()},
                        new ListData{Title = "Competition Fixtures", Value = FixtureType.Competition.ToString()},
                        new ListData{Title = "Friendly Fixtures", Value = FixtureType.Friendly.ToString()}
                    };
                    pickerCompetition.ItemSource(dataCompetition);
                    pickerCompetition.SetItemValue(dataCompetition[0]);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Fetches one page of ten fixtures for the active tab and adds them as AllFixtureSubView
        /// rows, to the list or calendar container chosen by forCalendar. On page 1 the target is
        /// cleared first, so later pages append. With changeView true it only switches visibility
        /// and returns without a request, which TabChange relies on. Example: upcoming tab in list
        /// view with fixturePageNo 2 sends PageNumber 2 and appends up to ten rows below the first
        /// ten.
        /// </summary>
        public async Task LoadFixtures(string date = "", MatchStatus MatchStates = MatchStatus.All, bool forResultTab = false, bool forCalendar = false, bool changeView = false)
        {
            // Containers are cleared only on page 1 of the active tab and never for a view switch.
            // These list clears also run on calendar loads, because they do not check forCalendar.
            if (this.fixturePageNo == 1 && this.CurrentActiveTab == "0" && !changeView)
            {
                this.slFixtureTabFixturesList.Children.Clear();
            }
            if (this.resultPageNo == 1 && this.CurrentActiveTab == "1" && !changeView)
            {
                this.slResultTabFixturesList.Children.Clear();
            }
            // The calendar containers follow the same page-1 rule, limited to the active tab.
            if (forCalendar)
            {
                if (this.CurrentActiveTab == "0" && this.fixturePageNo == 1 && !changeView)
                {
                    this.slFixtureTabCalendarFixturesList.Children.Clear();
                }
                else if (this.resultPageNo == 1 && this.CurrentActiveTab == "1" && !changeView)
                {
                    this.slResultTabCalendarFixturesList.Children.Clear();
                }
            }
            try
            {
                // List mode shows only the active tab's list stack. Calendar mode hides both list
                // stacks and shows the active tab's calendar scroll view.
                if (this.isListView)
                {
                    this.fixturesCalendarScrollView.IsVisible = false;
                    this.slFixtureTabFixturesList.IsVisible = false;
                    this.slResultTabFixturesList.IsVisible = false;
                    if (this.CurrentActiveTab == "0")
                    {
                        this.slFixtureTabFixturesList.IsVisible = true;
                    }
                    if (this.CurrentActiveTab == "1")
                    {
                        this.slResultTabFixturesList.IsVisible = true;
                    }
                }
                else
                {
                    this.slFixtureTabFixturesList.IsVisible = false;
                    this.slResultTabFixturesList.IsVisible = false;
                    if (this.CurrentActiveTab == "0")
                    {
                        this.fixturesCalendarScrollView.IsVisible = true;
                    }
                    else
                    {
                        this.resultsCalendarScrollView.IsVisible = true;
                    }
                }
                // For a view switch, calendar mode also shows the calendar grid and closes the
                // filter panel. No request is made in this case.
                if (changeView)
                {
                    if (!this.isListView)
                    {
                        this.slFixtureCalendar.IsVisible = true;
                        this.slFixtureFilter.IsVisible = false;
                    }
                    return;
                }
                FixtureFilterInputClass fixtureFilterInput = new FixtureFilterInputClass();
                fixtureFilterInput = new FixtureFilterInputClass
                {
                    FixtureFilterInput = new FixtureFilterInput
                    {
                        Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                        ActivityType = activityType,
                        Username = Settings.UserName,
                        InnerId = activityType == ActivityType.Scorer ? this.PlayerLeagueId : this.TeamLeagueId,
                        MatchStatus = MatchStates,
                        SeasonNumber = this.SeasonNumber,
                        Date = date,
                        TeamId = this.teamId,
                        FixtureType = this.FixtureTypeName,
                        CategoryIdList = pickerTeamCategory.SelectedMemebers.IsNotNullAndEmpty() ? pickerTeamCategory.SelectedMemebers : null,
                        PageSize = 10
                    }
                };
                // The page number comes from the active tab's own counter, so paging one tab never
                // moves the other.
                if (this.CurrentActiveTab == "0")
                {
                    fixtureFilterInput.FixtureFilterInput.PageNumber = this.fixturePageNo;
                }
                else if (this.CurrentActiveTab == "1")
                {
                    fixtureFilterInput.FixtureFilterInput.PageNumber = this.resultPageNo;
                }
                TeamServices TeamServices = new TeamServices();
                FixtureListView fixtureList = new FixtureListView();
                ShowPopup(progressLoadingView);
                fixtureList = await TeamServices.GetAllFixtures(fixtureFilterInput);
                // A null response adds the matching no-result label in place of rows.
                if (fixtureList == null)
                {
                    if (forCalendar)
                    {
                        if (this.CurrentActiveTab == "0")
                        {
                            this.slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                        }
                        if (this.CurrentActiveTab == "1")
                        {
                            this.slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                        }
                    }
                    else if (this.CurrentActiveTab == "0")
                    {
                        this.slFixtureTabFixturesList.Children.Add(lblNoMessageForFixtureTab);
                    }
                    else if (this.CurrentActiveTab == "1")
                    {
                        this.slResultTabFixturesList.Children.Add(lblNoMessageForResultTab);
                    }
                }
                else
                {
                    // Any Load More button already in the target is removed first, so it can be
                    // added again after the new rows and stay last.
                    if (forCalendar)
                    {
                        if (this.slFixtureTabCalendarFixturesList.Children.Contains(this.fixturetabTabCalendarLoadMoreButton) && this.CurrentActiveTab == "0")
                        {
                            this.slFixtureTabCalendarFixturesList.Children.Remove(this.fixturetabTabCalendarLoadMoreButton);
                        }
                        if (this.slResultTabCalendarFixturesList.Children.Contains(this.resultTabCalendarLoadMoreButton) && this.CurrentActiveTab == "1")
                        {
                            this.slResultTabCalendarFixturesList.Children.Remove(this.resultTabCalendarLoadMoreButton);
                        }
                    }
                    else
                    {
                        if (this.slFixtureTabFixturesList.Children.Contains(this.fixtureTabLoadMoreButton) && this.CurrentActiveTab == "0")
                        {
                            this.slFixtureTabFixturesList.Children.Remove(this.fixtureTabLoadMoreButton);
                        }
                        if (this.slResultTabFixturesList.Children.Contains(this.resultTabLoadMoreButton) && this.CurrentActiveTab == "1")
                        {
                            this.slResultTabFixturesList.Children.Remove(this.resultTabLoadMoreButton);
                        }
                    }

                    if (fixtureList.Matches != null && fixtureList.Matches.Count > 0)
                    {
                        foreach (var fixture in fixtureList.Matches)
                        {
                            try
                            {
                                // Each match becomes one row. An exception while building a single
                                // row is swallowed, so the remaining rows are still added.
                                var fixtureSubView = new AllFixtureSubView(fixture, fixtureList.IsUserAdministrator, true, false, fixture.LockFixtureDates, fixture.TeamType, SeasonNumber, fixtureList.LeagueMessage, fixtureList.TournamentMessage, false, true, true, true);
                                // After a row reports a save, the active tab is reloaded from page
                                // 1 in list mode with no date filter and All status, replacing its
                                // rows.
                                fixtureSubView.IsUpdated += async (object sender, bool e) =>
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("Fixture saved", false);
                                    if (this.CurrentActiveTab == "0")
                                    {
                                        this.fixturePageNo = 1;
                                    }
                                    else
                                    {
                                        this.resultPageNo = 1;
                                    }
                                    await LoadFixtures("", MatchStatus.All, false, false, false);
                                };
                                if (forCalendar)
                                {
                                    if (CurrentActiveTab == "0")
                                    {
                                        this.slFixtureTabCalendarFixturesList.Children.Add(fixtureSubView);
                                    }
                                    else if (CurrentActiveTab == "1")
                                    {
                                        this.slResultTabCalendarFixturesList.Children.Add(fixtureSubView);
                                    }
                                }
                                else
                                {
                                    if (this.CurrentActiveTab == "0")
                                    {
                                        this.slFixtureTabFixturesList.Children.Add(fixtureSubView);
                                    }
                                    else if (this.CurrentActiveTab == "1")
                                    {
                                        this.slResultTabFixturesList.Children.Add(fixtureSubView);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // A full page means there may be more, so the button is offered. Example:
                        // with 23 matches, the pages hold 10, 10 and 3, and the button follows
                        // only the first two. With exactly 20 matches, the third request returns
                        // none and the button is simply not added again.
                        if (fixtureList.Matches.Count == 10)
                        {
                            if (forCalendar)
                            {
                                if (CurrentActiveTab == "0")
                                {
                                    this.slFixtureTabCalendarFixturesList.Children.Add(this.fixturetabTabCalendarLoadMoreButton);
                                }
                                else
                                    this.slResultTabCalendarFixturesList.Children.Add(this.resultTabCalendarLoadMoreButton);
                            }
                            else if (CurrentActiveTab == "0")
                                this.slFixtureTabFixturesList.Children.Add(this.fixtureTabLoadMoreButton);
                            else
                                this.slResultTabFixturesList.Children.Add(this.resultTabLoadMoreButton);
                        }
                    }
                }
                // After any outcome, an empty target gets its no-result label. This covers an
                // empty match list as well as a page-1 clear that added nothing.
                if (forCalendar)
                {
                    if (this.slFixtureTabCalendarFixturesList.Children.Count == 0 && CurrentActiveTab == "0")
                    {
                        this.slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    else if (this.slResultTabCalendarFixturesList.Children.Count == 0 && CurrentActiveTab == "1")
                    {
                        this.slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                }
                else
                {
                    if (this.slFixtureTabFixturesList.Children.Count == 0 && CurrentActiveTab == "0")
                    {
                        this.slFixtureTabFixturesList.Children.Add(lblNoMessageForFixtureTab);
                    }
                    else if (this.slResultTabFixturesList.Children.Count == 0 && CurrentActiveTab == "1")
                    {
                        this.slResultTabFixturesList.Children.Add(lblNoMessageForResultTab);
                    }
                }
                // The popup is also closed in finally. Any exception in the load shows the generic
                // message from ErrorMessage.
                ClosePopup();
            }
            catch (Exception)
            {
                await MethodExtensions.ErrorMessage(null, null);
            }
            finally
            {
                ClosePopup();
            }
        }

        #endregion Private Methods

        #region Events

        /// <summary>
        /// Applies the filter panel to the active tab. It turns From and To into filterDate, resets
        /// both page counters, then either reloads the list or sets up the calendar. For the
        /// calendar it fetches which days of the month have fixtures, marks those days and
        /// positions the calendar. On the results tab the status is always Completed.
        /// </summary>
        private async void BtnSeeFixture_Clicked(object sender, EventArgs e)
        {
            try
            {
                string filterCalendarDateList = string.Empty;
                // With both dates unset there is no date filter. With both set, the string is
                // "dd/MM/yyyy - dd/MM/yyyy". With only one set, that date alone is used, so a To
                // date of 09/03/yyyy with no From gives "09/03/yyyy".
                if (pickerFromDate.SelectedDate == default && pickerToDate.SelectedDate == default)
                {
                    filterCalendarDateList = string.Empty;
                }
                else if (pickerFromDate.SelectedDate != default && pickerToDate.SelectedDate != default)
                {
                    // Invariant culture keeps "/" as the separator whatever the device culture is,
                    // and the calendar branch below splits on that character.
                    filterCalendarDateList = $"{pickerFromDate.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)} - {pickerToDate.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}";
                }
                else if (pickerFromDate.SelectedDate != default)
                {
                    filterCalendarDateList = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else if (pickerToDate.SelectedDate != default)
                {
                    filterCalendarDateList = pickerToDate.SelectedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                this.filterDate = filterCalendarDateList;
                this.fixturePageNo = 1;
                this.resultPageNo = 1;
                this.isFilterApplied = true;
                imgFilter.IsVisible = true;
                lblFilter.IsVisible = true;
                // The match status section is hidden on the results tab, and its loads always use
                // Completed.
                if (this.CurrentActiveTab == "1")
                {
                    this.filterMatchStatus = MatchStatus.Completed;
                }
                if (this.isListView)
                {
                    slFixtureFilter.IsVisible = false;
                    this.slFixtureCalendar.IsVisible = false;
                    this.slFixtureTabFixturesList.IsVisible = false;
                    this.fixturesCalendarScrollView.IsVisible = false;
                    if (this.CurrentActiveTab == "0")
                    {
                        this.slFixtureTabFixturesList.IsVisible = true;
                    }
                    else
                    {
                        this.slResultTabFixturesList.IsVisible = true;
                    }
                    await LoadFixtures(filterCalendarDateList, this.filterMatchStatus, false, false, false);
                    return;
                }
                else
                {
                    // An existing calendar has its marked days emptied before the new fetch. On
                    // first calendar use the view is created, added to slFixtureCalendar, and its
                    // day and month events are subscribed.
                    if (this.fixtureCalendarView.IsNotNull())
                    {
                        this.fixtureCalendarView.myDateList = new List<string>();
                    }
                    if (this.fixtureCalendarView.IsNull())
                    {
                        this.fixtureCalendarView = new FixtureCalendarView(false, false);
                        this.slFixtureCalendar.Children.Add(this.fixtureCalendarView);
                        this.fixtureCalendarView.DateChanged += FixtureCalendarView_DateChanged;
                        this.fixtureCalendarView.MonthYearChanged += FixtureCalendarView_MonthChanged;
                    }
                    // Without a date filter the calendar opens on the current month. Today's
                    // fixtures are loaded only when today is among the returned days; otherwise
                    // the upcoming calendar list is cleared.
                    if (filterCalendarDateList.IsNullOrEmpty())
                    {
                        TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = this.teamId,
                            Month = DateTime.Now.ToString("MM"),
                            Year = DateTime.Now.ToString("yyyy"),
                            MatchStatus = this.filterMatchStatus
                        };
                        teamFixturesDateInput.CategoryIdList = pickerTeamCategory.SelectedMemebers.IsNotNullAndEmpty() ? pickerTeamCategory.SelectedMemebers : null;
                        ShowPopup(progressLoadingView);
                        var dateList = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                        this.ClosePopup();
                        if (dateList.IsNotNullAndEmpty())
                        {
                            // "/" is replaced by "-" in each returned day so it matches the
                            // "dd-MM-yyyy" strings that the day checks compare against.
                            this.fixtureCalendarView.myDateList = dateList.Select(x => x.Value.Replace('/', '-')).ToList();
                        }
                        this.fixtureCalendarView.Todaydate = DateTime.Now;
                        this.fixtureCalendarView.UserSelectedDate = DateTime.Now;
                        this.fixtureCalendarView.UpdateCalendar(DateTime.Now);
                        if (this.fixtureCalendarView.myDateList.Any(x => x == DateTime.Now.ToString("dd-MM-yyyy")))
                        {
                            await LoadFixtures(DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), this.filterMatchStatus, false, true, false);
                        }
                        else
                        {
                            this.slFixtureTabCalendarFixturesList.Children.Clear();
                        }
                    }
                    else
                    {
                        // With a date filter the calendar opens on the first date in the string.
                        // Splitting at the space keeps the part before " - ", and splitting that
                        // at "/" gives day, month and year. Example: "07/11/yyyy - ..." gives day
                        // 7, month 11, and "11" is sent as Month.
                        var date = filterCalendarDateList.Split(' ')[0].Split('/');
                        DateTime selecteDate = new DateTime(Convert.ToInt16(date[2]), Convert.ToInt16(date[1]), Convert.ToInt16(date[0]));
                        TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = this.teamId,
                            Month = date[1],
                            Year = date[2],
                            MatchStatus = this.filterMatchStatus,
                            CategoryIdList = pickerTeamCategory.SelectedMemebers.IsNotNullAndEmpty() ? pickerTeamCategory.SelectedMemebers : null,

                        }; ShowPopup(progressLoadingView);
                        var dateList = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                        this.ClosePopup();
                        // Only the active tab's calendar list is cleared here; fixtures for the
                        // chosen day are not requested by this branch.
                        if (this.CurrentActiveTab == "0")
                        {
                            this.slFixtureTabCalendarFixturesList.Children.Clear();
                        }
                        else
                        {
                            this.slResultTabCalendarFixturesList.Children.Clear();
                        }
                        if (dateList.IsNotNullAndEmpty())
                        {
                            this.fixtureCalendarView.myDateList = dateList.Select(x => x.Value.Replace('/', '-')).ToList();
                        }
                        this.fixtureCalendarView.Todaydate = selecteDate;
                        this.fixtureCalendarView.UserSelectedDate = selecteDate;
                        this.fixtureCalendarView.SetMonth(selecteDate);
                        this.fixtureCalendarView.UpdateCalendar(selecteDate);
                    }
                }
                // Both calendar paths end by showing the calendar grid and the active tab's
                // calendar scroll view, with the filter panel and the upcoming list hidden.
                this.slFixtureCalendar.IsVisible = true;
                this.slFixtureFilter.IsVisible = false;
                this.slFixtureTabFixturesList.IsVisible = false;
                if (this.CurrentActiveTab == "0")
                {
                    this.fixturesCalendarScrollView.IsVisible = true;
                    this.resultsCalendarScrollView.IsVisible = false;
                }
                else
                {
                    this.fixturesCalendarScrollView.IsVisible = false;
                    this.resultsCalendarScrollView.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// Copies the saved state of the tab named by CurrentActiveTab into the shared fields and
        /// pickers: category options, match status, view mode, team and dates. It then updates the
        /// radios and calls LoadFixtures with changeView true, which only sets visibility. It runs
        /// after a tab switch, from BtnClearFilter_Clicked and from OnAppearing on refresh. Errors
        /// are swallowed.
        /// </summary>
        private async void TabChange()
        {
            try
            {
                // Every call closes the filter panel, returns the calendar to the current month
                // and drops the date filter.
                this.slFixtureFilter.IsVisible = false;
                if (this.fixtureCalendarView.IsNotNull())
                {
                    this.fixtureCalendarView.SetMonth(DateTime.Now);
                }
                this.filterDate = string.Empty;
                if (this.CurrentActiveTab == "0")
                {
                    pickerTeamCategory.ItemSource(this.FixtureTabCategoryFilterData);
                    this.filterMatchStatus = this.fixtureTabFilterMatchStatus;
                    // The tab's own flag becomes isListView, so LoadFixtures and the radio
                    // handlers act on this tab's mode.
                    this.isListView = this.isFixtureTabListView;
                    // A null saved team clears both the team filter and the picker.
                    if (this.fixtureTabTeam.IsNotNull())
                    {
                        this.teamId = this.fixtureTabTeam.Value;
                        this.TeamName = this.fixtureTabTeam.Title;
                        this.pickerTeam.SetItemValue(this.fixtureTabTeam);
                    }
                    else
                    {
                        this.teamId = null;
                        this.TeamName = null;
                        this.pickerTeam.SetItemValue(null);
                    }
                    pickerFromDate.SetDate(this.FixtureTabFromSelectedDate);
                    pickerToDate.SetDate(this.FixtureTabToSelectedDate);
                    // In calendar mode the tab bar is disabled until
                    // FixtureCalendarView_MonthChanged re-enables it in its finally block, so tabs
                    // cannot be tapped during the month load. Passing a null sender makes that
                    // handler treat the call as coming from here.
                    if (this.isListView == false)
                    {
                        this.tabView.IsEnabled = false;
                        this.slFixtureTabFixturesList.IsVisible = false;
                        this.fixturesCalendarScrollView.IsVisible = true;
                        this.resultsCalendarScrollView.IsVisible = false;
                        this.slFixtureTabCalendarFixturesList.Children.Clear();
                        if (this.FixtureTabCalendarDate.IsNull())
                        {
                            this.FixtureTabCalendarDate = DateTime.Now;
                        }
                        FixtureCalendarView_MonthChanged(null, this.FixtureTabCalendarDate.Value);
                        this.fixtureCalendarView.SetMonth(this.FixtureTabCalendarDate.Value);
                    }
                    else
                    {
                        this.slFixtureTabFixturesList.IsVisible = true;
                    }
                }
                else
                {
                    pickerTeamCategory.ItemSource(this.ResultTabCategoryFilterData);
                    // The results tab always uses Completed, whatever the radios last held.
                    this.filterMatchStatus = MatchStatus.Completed;
                    this.isListView = this.isResultTabListView;
                    if (this.resultTabTeam.IsNotNull())
                    {
                        this.teamId = this.resultTabTeam.Value;
                        this.TeamName = this.resultTabTeam.Title;
                        this.pickerTeam.SetItemValue(this.resultTabTeam);
                    }
                    else
                    {
                        this.teamId = null;
                        this.TeamName = null;
                        this.pickerTeam.SetItemValue(null);
                    }
                    pickerFromDate.SetDate(this.ResultTabFromSelectedDate);
                    pickerToDate.SetDate(this.ResultTabToSelectedDate);
                    if (this.isListView == false)
                    {
                        this.tabView.IsEnabled = false;
                        this.slResultTabFixturesList.IsVisible = false;
                        this.fixturesCalendarScrollView.IsVisible = false;
                        this.resultsCalendarScrollView.IsVisible = true;
                        this.slResultTabCalendarFixturesList.Children.Clear();

                        if (this.ResultTabCalendarDate.IsNull())
                        {
                            this.ResultTabCalendarDate = DateTime.Now;
                        }
                        FixtureCalendarView_MonthChanged(null, this.ResultTabCalendarDate.Value);
                        this.fixtureCalendarView.SetMonth(this.ResultTabCalendarDate.Value);
                    }
                    else
                    {
                        this.slResultTabFixturesList.IsVisible = true;
                    }
                }
                // The radios are updated to mirror the restored status and view mode.
                this.SetSelectedMatchStatus(this.filterMatchStatus);
                this.SetSelectedView(this.isListView);
                // changeView true only updates which container is visible, and the rows already
                // loaded for this tab are kept.
                await LoadFixtures("", MatchStatus.All, false, false, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resets the active tab's filters to their defaults and reloads it. The defaults are
        /// Coming up on the upcoming tab and Completed on results, with no team, no category ticks,
        /// no dates, list view and page 1. On the first run, reached from OnAppearing, it also
        /// loads the filter options through LoadFilter before the fixtures.
        /// </summary>
        private async void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (this.fixtureCalendarView.IsNotNull())
                {
                    this.fixtureCalendarView.SetMonth(DateTime.Now);
                }
                this.filterDate = string.Empty;
                if (this.CurrentActiveTab == "0")
                {
                    this.filterMatchStatus = MatchStatus.ComingUp;
                }
                else
                {
                    this.filterMatchStatus = MatchStatus.Completed;
                }
                this.slFixtureFilter.IsVisible = false;
                this.fixturesCalendarScrollView.IsVisible = false;
                this.slFixtureCalendar.IsVisible = false;
                if (CurrentActiveTab == "0")
                {
                    this.fixturePageNo = 1;
                    this.fixtureTabFilterMatchStatus = this.filterMatchStatus = MatchStatus.ComingUp;
                    this.slFixtureTabFixturesList.IsVisible = true;
                    radioComingUp.Checked = true;
                    // Enumerable.All is used as a loop here: the lambda always returns true, so
                    // every item is visited and unticked. Only this tab's copy is cleared.
                    FixtureTabCategoryFilterData.All(arg => { arg.SelectedImageName = null; arg.IsSelected = false; return true; });
                    this.fixtureTabTeam = null;
                    this.isFixtureTabListView = true;
                    this.FixtureTabFromSelectedDate = default;
                    this.FixtureTabToSelectedDate = default;
                }
                else
                {
                    this.resultPageNo = 1;
                    this.filterMatchStatus = MatchStatus.Completed;
                    this.slResultTabFixturesList.IsVisible = true;
                    ResultTabCategoryFilterData.All(arg => { arg.SelectedImageName = null; arg.IsSelected = false; return true; });
                    this.resultTabTeam = null;
                    this.isResultTabListView = true;
                    this.ResultTabFromSelectedDate = default;
                    this.ResultTabToSelectedDate = default;
                }
                // The fixture-type filter is shared, so clearing it on either tab clears it for
                // both.
                this.FixtureTypeName = null;
                // TabChange pushes the cleared values into the pickers and radios before the
                // reload below.
                this.TabChange();
                // LoadFilter clears isInit, so this branch runs once per page instance.
                if (this.isInit)
                {
                    this.isFirstTime = false;
                    await LoadFilter();
                }
                await LoadFixtures(this.filterDate, this.filterMatchStatus, false, false, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared by both list-view Load More buttons. It advances the active tab's counter and
        /// loads the next page, which LoadFixtures appends. Results pages are always requested with
        /// Completed status.
        /// </summary>
        private async void FixtureTabLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (CurrentActiveTab == "0")
                {
                    this.fixturePageNo = this.fixturePageNo + 1;
                    await LoadFixtures(this.filterDate, this.filterMatchStatus, false, false, false);
                }
                else
                {
                    this.resultPageNo = this.resultPageNo + 1;
                    await LoadFixtures(this.filterDate, MatchStatus.Completed, false, false, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the next calendar page for the results tab. filterDate holds the day set by the
        /// calendar's day and month handlers, so paging stays on that day.
        /// </summary>
        private async void ResultTabCalendarLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.resultPageNo = this.resultPageNo + 1;
                await LoadFixtures(this.filterDate, this.filterMatchStatus, false, true, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the next calendar page for the upcoming tab on the day held in filterDate, using
        /// the current match status.
        /// </summary>
        private async void FixturetabTabCalendarLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.fixturePageNo = this.fixturePageNo + 1;
                await LoadFixtures(this.filterDate, this.filterMatchStatus, false, true, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opening the filter panel hides every list and calendar container. They come back when
        /// filters are applied or cleared, or when the tab changes.
        /// </summary>
        private void TgrFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.slFixtureTabFixturesList.IsVisible = false;
                this.slResultTabFixturesList.IsVisible = false;
                this.fixturesCalendarScrollView.IsVisible = false;
                this.resultsCalendarScrollView.IsVisible = false;
                this.slFixtureCalendar.IsVisible = false;
                this.slFixtureFilter.IsVisible = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// e is the tab's name as set in LoadTab, and selecting the tab that is already active does
        /// nothing. Otherwise every container is hidden, CurrentActiveTab is set, and TabChange
        /// restores that tab's state and visibility. Errors are swallowed.
        /// </summary>
        private async void TabView_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                if (e == UpcomingFixtureTabText && this.CurrentActiveTab == "0")
                {
                    return;
                }
                if (e == "Results" && this.CurrentActiveTab == "1")
                {
                    return;
                }
                this.slFixtureTabFixturesList.IsVisible = false;
                this.slResultTabFixturesList.IsVisible = false;
                this.fixturesCalendarScrollView.IsVisible = false;
                this.resultsCalendarScrollView.IsVisible = false;
                this.slFixtureCalendar.IsVisible = false;
                if (e == UpcomingFixtureTabText)
                {
                    this.imgFilter.IsVisible = true;
                    this.lblFilter.IsVisible = true;
                    // The match status section is shown only on the upcoming tab, because results
                    // always use Completed.
                    this.slFilterMatchStatus.IsVisible = true;
                    this.CurrentActiveTab = "0";
                    this.slFixtureTabFixturesList.IsVisible = true;
                    this.slResultTabFixturesList.IsVisible = false;
                }
                else if (e == "Results")
                {
                    this.slFixtureTabFixturesList.IsVisible = false;
                    this.slResultTabFixturesList.IsVisible = true;
                    this.slFilterMatchStatus.IsVisible = false;
                    this.CurrentActiveTab = "1";
                    // resultPageNo starts at 0. It is raised to 1 on the first visit, so the first
                    // results request asks for page 1 and LoadFixtures clears the list first.
                    if (this.resultPageNo == 0)
                    {
                        this.resultPageNo = this.resultPageNo + 1;
                    }
                }
                TabChange();
                // The upcoming tab is active at start and reselecting it returns early, so the
                // first switch that reaches here is always to Results. Results are therefore
                // loaded once here, with the Completed status TabChange just set. Later visits
                // only show the rows already loaded.
                if (this.isResultFirstTime)
                {
                    this.isResultFirstTime = false;
                    await LoadFixtures(this.filterDate, this.filterMatchStatus, false, false, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the two tabs. Their names are exactly the strings TabView_SelectedIndexChanged
        /// compares, so renaming one means changing both places.
        /// </summary>
        private void LoadTab()
        {
            this.tabBindings.Add(new TabBindings { TabName = UpcomingFixtureTabText });
            this.tabBindings.Add(new TabBindings { TabName = "Results" });
            tabView.Bindings = this.tabBindings;
            tabView.Bind("");
        }

        /// <summary>
        /// Saves the new From date on the active tab so TabChange can put it back after a switch.
        /// </summary>
        private void FromDateChanged(object sender, DateTime e)
        {
            try
            {
                if (this.CurrentActiveTab == "0")
                {
                    this.FixtureTabFromSelectedDate = e;
                }
                else
                {
                    this.ResultTabFromSelectedDate = e;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Saves the new To date on the active tab, the same way as FromDateChanged.
        /// </summary>
        private void ToDateChanged(object sender, DateTime e)
        {
            try
            {
                if (this.CurrentActiveTab == "0")
                {
                    this.FixtureTabToSelectedDate = e;
                }
                else
                {
                    this.ResultTabToSelectedDate = e;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// The sender's ClassId picks the action. The view buttons set isListView and the active
        /// tab's saved flag; the status buttons set filterMatchStatus. Each branch unchecks its
        /// siblings because the buttons are not grouped. Nothing is reloaded until SEE FIXTURES is
        /// pressed.
        /// </summary>
        private void RadioList_CheckChanged(object sender, bool e)
        {
            try
            {
                switch ((sender as RoundRadioButton).ClassId)
                {
                    case "0":
                        this.isListView = true;
                        this.radioCalendar.Checked = false;
                        if (this.CurrentActiveTab == "0")
                        {
                            this.isFixtureTabListView = true;
                        }
                        else
                        {
                            this.isResultTabListView = true;
                        }
                        break;

                    case "1":
                        this.isListView = false;
                        this.radioList.Checked = false;
                        if (this.CurrentActiveTab == "0")
                        {
                            this.isFixtureTabListView = false;
                        }
                        else
                        {
                            this.isResultTabListView = false;
                        }
                        break;

                    case "00":
                        this.filterMatchStatus = MatchStatus.All;
                        this.radioComingUp.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case "11":
                        this.filterMatchStatus = MatchStatus.ComingUp;
                        this.radioAll.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case "22":
                        this.filterMatchStatus = MatchStatus.NotPlayed;
                        this.radioAll.Checked = false;
                        this.radioComingUp.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case "33":
                        this.filterMatchStatus = MatchStatus.Completed;
                        this.radioAll.Checked = false;
                        this.radioComingUp.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        break;
                }
                // Only the upcoming tab remembers the chosen status; TabChange resets the results
                // tab to Completed.
                if (this.CurrentActiveTab == "0")
                {
                    this.fixtureTabFilterMatchStatus = this.filterMatchStatus;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks exactly one of the two view radios to match the given mode.
        /// </summary>
        private void SetSelectedView(bool isListView)
        {
            try
            {
                if (isListView)
                {
                    this.radioList.Checked = true;
                    this.radioCalendar.Checked = false;
                }
                else
                {
                    this.radioList.Checked = false;
                    this.radioCalendar.Checked = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks the radio for the given status and unchecks the other three.
        /// </summary>
        private void SetSelectedMatchStatus(MatchStatus matchStatus)
        {
            try
            {
                switch (matchStatus)
                {
                    case MatchStatus.All:
                        this.radioAll.Checked = true;
                        this.radioComingUp.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case MatchStatus.ComingUp:
                        this.radioComingUp.Checked = true;
                        this.radioAll.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case MatchStatus.NotPlayed:
                        this.radioNotPlayed.Checked = true;
                        this.radioAll.Checked = false;
                        this.radioComingUp.Checked = false;
                        this.radioCompleted.Checked = false;
                        break;

                    case MatchStatus.Completed:
                        this.radioCompleted.Checked = true;
                        this.radioAll.Checked = false;
                        this.radioComingUp.Checked = false;
                        this.radioNotPlayed.Checked = false;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The chosen team is stored in the shared teamId and TeamName and also as the active tab's
        /// saved team, so TabChange can restore it. Errors are swallowed.
        /// </summary>
        private void PickerTeam_ItemSelected(object sender, ListData e)
        {
            try
            {
                this.teamId = e.Value;
                this.TeamName = e.Title;
                if (this.CurrentActiveTab == "0")
                {
                    this.fixtureTabTeam = e;
                }
                else
                {
                    this.resultTabTeam = e;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the picker value back to a FixtureType int. "All" or any other value becomes null,
        /// meaning no fixture-type filter is sent.
        /// </summary>
        private void PickerCompetition_ItemSelected(object sender, ListData e)
        {
            try
            {
                if (e.Value == FixtureType.Competition.ToString())
                {
                    this.FixtureTypeName = (int)FixtureType.Competition;
                }
                else if (e.Value == FixtureType.Friendly.ToString())
                {
                    this.FixtureTypeName = (int)FixtureType.Friendly;
                }
                else
                {
                    this.FixtureTypeName = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A tap on a calendar day resets the active tab's page and remembers the day. It sets
        /// filterDate to that day so Load More pages the same day, then loads that day's first page
        /// into the calendar container.
        /// </summary>
        private async void FixtureCalendarView_DateChanged(object sender, EventArgs<DateTime> e)
        {
            try
            {
                if (this.CurrentActiveTab == "0")
                {
                    this.fixturePageNo = 1;
                    this.FixtureTabCalendarDate = e.Value;
                }
                else if (this.CurrentActiveTab == "1")
                {
                    this.resultPageNo = 1;
                    this.ResultTabCalendarDate = e.Value;
                }
                this.filterDate = e.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                this.fixtureCalendarView.UpdateCalendar(e.Value);
                await LoadFixtures(e.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), this.filterMatchStatus, false, true, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the calendar month changes, or from TabChange with a null sender. It resets
        /// the active tab's page, clears the date filter and fetches the days of that month that
        /// have fixtures, using the current team, status and categories. It then marks those days
        /// and selects e. That day's fixtures are loaded if it has any; otherwise the no-match
        /// label is shown.
        /// </summary>
        private async void FixtureCalendarView_MonthChanged(object sender, DateTime e)
        {
            try
            {
                if (this.CurrentActiveTab == "0")
                {
                    this.fixturePageNo = 1;
                    this.FixtureTabCalendarDate = e;
                }
                else if (this.CurrentActiveTab == "1")
                {
                    this.resultPageNo = 1;
                    this.ResultTabCalendarDate = e;
                }
                this.filterDate = string.Empty;
                TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput
                {
                    CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                    TeamId = this.teamId,
                    Month = e.Date.ToString("MM"),
                    Year = e.Date.ToString("yyyy"),
                    MatchStatus = this.filterMatchStatus
                };
                // An empty category selection is sent as null.
                teamFixturesDateInput.CategoryIdList = pickerTeamCategory.SelectedMemebers.IsNotNullAndEmpty() ? pickerTeamCategory.SelectedMemebers : null;
                ShowPopup(progressLoadingView);
                var dateList = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                this.ClosePopup();
                if (dateList.IsNotNullAndEmpty())
                {
                    this.fixtureCalendarView.myDateList = dateList.Select(x => x.Value.Replace('/', '-')).ToList();
                }
                else
                {
                    // With no days returned, the marks are replaced by an empty list so the
                    // previous month's marks do not remain.
                    this.fixtureCalendarView.myDateList = new List<string>();
                }
                this.fixtureCalendarView.Todaydate = e;
                // With a null sender, DateChanged is detached while UserSelectedDate is set. Any
                // DateChanged raised by that assignment therefore never reaches
                // FixtureCalendarView_DateChanged, and the handler is attached again straight
                // after.
                if (sender.IsNull())
                {
                    this.fixtureCalendarView.DateChanged -= FixtureCalendarView_DateChanged;
                    this.fixtureCalendarView.UserSelectedDate = e;
                    this.fixtureCalendarView.DateChanged += FixtureCalendarView_DateChanged;
                }
                else
                {
                    this.fixtureCalendarView.UserSelectedDate = e;
                }
                this.fixtureCalendarView.UpdateCalendar(e);
                // e is formatted as "dd-MM-yyyy" to match the marked list, so day 3 of month 4
                // becomes "03-04-yyyy". filterDate is set to that day after the load, so Load More
                // pages the same day.
                if (this.fixtureCalendarView.myDateList.Any(x => x == e.ToString("dd-MM-yyyy")))
                {
                    await LoadFixtures(e.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), this.filterMatchStatus, false, true, false);
                    this.filterDate = e.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                else
                {
                    if (this.CurrentActiveTab == "0")
                    {
                        this.slFixtureTabCalendarFixturesList.Children.Clear();
                        this.slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    else if (this.CurrentActiveTab == "1")
                    {
                        this.slResultTabCalendarFixturesList.Children.Clear();
                        this.slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                // The popup is always closed and the tab bar is re-enabled after TabChange
                // disabled it.
                ClosePopup();
                this.tabView.IsEnabled = true;
            }
        }

        /// <summary>
        /// When the category popup closes, the team list is reloaded for the ticked categories, and
        /// the first team returned is selected and becomes teamId. A null or empty result leaves
        /// the team picker unchanged. This request uses the full CurrentCommunityId, unlike the
        /// calls that use CurrentCommunityIdWithoutCollection.
        /// </summary>
        private async void pickerTeamCategory_PopupClosed(object sender, bool e)
        {
            try
            {
                ShowPopup(progressLoadingView);
                GetTeamFixtureInputModel model = await TeamServices.GetTeamByCategory(new GetTeamFixtureInputModel
                { CommunityId = Settings.CurrentCommunityId, TeamCategories = pickerTeamCategory.SelectedMemebers.IsNotNullAndEmpty() ? pickerTeamCategory.SelectedMemebers : null });
                if (model.IsNotNull() && model.TeamList.IsNotNullAndEmpty())
                {
                    var dataList = new List<ListData>();
                    dataList = model.TeamList.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                    pickerTeam.ItemSource(dataList);
                    ListData selectedQuery = new ListData
                    {
                        Title = model.TeamList[0].Text,
                        Value = model.TeamList[0].Value,
                    };
                    teamId = model.TeamList[0].Value;
                    pickerTeam.SetItemValue(selectedQuery);
                }
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// On each content size change, the labels of the three pickers are stretched to the
        /// content width minus 60. For example, a width of 400 gives 340. Errors are swallowed.
        /// </summary>
        private void flo(object sender, EventArgs e)
        {
            try
            {
                pickerTeam.PickerLabel.MinimumWidthRequest = this.Content.Width - 60;
                pickerTeam.PickerLabel.WidthRequest = this.Content.Width - 60;

                pickerTeamCategory.PickerLabel.MinimumWidthRequest = this.Content.Width - 60;
                pickerTeamCategory.PickerLabel.WidthRequest = this.Content.Width - 60;

                pickerCompetition.PickerLabel.MinimumWidthRequest = this.Content.Width - 60;
                pickerCompetition.PickerLabel.WidthRequest = this.Content.Width - 60;
            }
            catch (Exception)
            {
            }
        }

        #endregion Events
    }
}
