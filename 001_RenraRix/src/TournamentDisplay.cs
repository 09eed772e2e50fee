/*
 * Shows one tournament as a page with four tabs: a bracket board, a fixtures list or calendar with
 * filters, a details panel and player statistics, all built in code. The constructor builds every
 * view once and hides most of them, and OnAppearing then calls loadTournamentDetails. That method
 * fetches the tournament with its fixtures, draws the board through BindBirdView and
 * BindOpponents, fills the details and stats, and ends by calling LoadFixtures. Fields such as
 * data, Top, fixturePageNo, filterDate and filterMatchStatus carry state between these steps and
 * the event handlers. Handlers that read data only work after a load has stored it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Common.Services;
using RenraRix.Helpers;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;
using RenraRix.Common.Helpers;
using RenraRix.ViewModels;
using System.Linq;
using RenraRix.Utilities;
using RenraRix.ViewModels.Pickers;
using System.Globalization;
using System.Collections.ObjectModel;
using RenraRix.ViewModels.WebViewRenderer;
using RenraRix.ViewModels.PopupLayoutModel;
using System.Text.RegularExpressions;
using Plugin.Settings;
using RenraRix.Common.Models.Users;
using RenraRix.Common.Models.PlayerStats;
using RenraRix.Views.Community.SubView;

namespace RenraRix
{
    /// <summary>
    /// Page for one tournament id. When it is opened with a shared activity item, tournament
    /// details come from the item's host community, and the sign-up and sign-up sheet buttons stay
    /// hidden.
    /// </summary>
    public class TournamentDisplay : CustomContentPage
    {
        LoadingView progressLoadingView;
        SharedActivityListItem SharedItem { get; set; }
        double GridWidth { get; set; }
        HeaderView MyHeader;
        MyLabel NoDatasMessageLabel;
        StackLayout NoContentStackLayout;
        double currentRound = 0;
        StackLayout MainContentStackLayout;
        MyButton SignUpSheetButton;
        MyButton UsersignupButton;
        Grid OpponentViewGrid;
        StackLayout BirdViewStackLayout;
        StackLayout OpponentScrollViewChildren;
        ScrollView OpponentScrollView;
        ScrollView PageScrollView;
        StackLayout winnerlayout;
        Grid WinnerGrid;
        StackLayout WinnerNameStackLayout;
        MyLabel WinnerSeedLabel;
        StackLayout WinnerseedStackLayout;
        StackLayout TournamentContent;
        StackLayout TournamentFooter;
		StackLayout DetailsView;
		StackLayout StatsView;
        Grid StartDateGrid;
        Grid ThirdForthPayOffGrid;
        Grid NumberOfMatchGrid;
		Grid ChampionshipTieBreakGrid;
		Grid GroupdGrid;
        MyLabel Description;
        MyLabel StartDate;
        MyLabel ThirdForthPayOff;
        MyLabel NumberOfMatch;
        MyLabel ChampionShipTieBreak;
        MyLabel Groups;
        MyLabel NumberOfMatchLabel;
        StackLayout DescriptionGrid;
        StackLayout Descriptionstk;
        StackLayout AllFixtureView;
        StackLayout stkPlayerStateList;
        ContentView AllFixtureViewContentView;

        /// <summary>
        /// Set once in the constructor. It is sent with the tournament, fixture, fixture-date and
        /// round-date requests, and it is also the id given to the favourite toolbar item and the
        /// favourite view.
        /// </summary>
        string TournamentId;
        FooterView MyFooter;
        HeaderWithLableView HeaderView;

        CollectionView playerStateListView;

        List<ListData> TournamentList;

        /// <summary>
        /// Cards of the stats tab. UpdateStatsView clears the collection and refills it with one
        /// entry per statistics widget, then binds it to playerStateListView.
        /// </summary>
        ObservableCollection<PlayerStateViewModel> ListState;
        PlayerStatsServices playerStatsServices = new PlayerStatsServices();


		List<TabBindings> lsttabbinding = new List<TabBindings>();
		TabView TabSection;
        int Left = 0;
        /// <summary>
        /// Row cursor for OpponentViewGrid while BindOpponents places views. BindBirdView resets it
        /// to 0 before drawing, and each match column resets it to 0 after its last match, so the
        /// next column starts at the top.
        /// </summary>
        int Top = 0;

        double sizeForHorizontalLine = 0;
        bool isFirstTime = true;
        /// <summary>
        /// Interpolated into the team filter header and into the picker title for non-team
        /// tournaments. It starts empty, so those texts read "Select your " and "s" unless it is
        /// given a value.
        /// </summary>
        string PlayerText = "";
        private ExtendedWebView browser;
        private CustomHtmlWebViewSource htmlSource;
        /// <summary>
        /// Stays true until the first LoadFixtures call that gets a non-null response. Only that
        /// response fills pickerTeam from data, so later loads keep the user's picker list and
        /// selection.
        /// </summary>
        bool isInit = true;

        #region Fixture Values
        // Fixtures UI StackLayouts
        private StackLayout slFixtureTabFixturesList, slFixtureFilter, slFixtureCalendar, slFixtureTabCalendarFixturesList;

        //Fixture UI Labels
        private MyLabel lblNoMessageForFixture, lblNoMessageForFixtureCalendarTab;
        /// <summary>
        /// Holds the calendar above the list of fixtures for the chosen day.
        /// fixturesCalendarScrollView wraps it, and that scroll view is shown only in calendar
        /// mode.
        /// </summary>
        StackLayout FilterAndFixturesList;
        Controls.InnerScrollView AllFixtureListViewScrollView;
        private bool isFilterApplied { get; set; } = false;

        // Fixture Controls
        CustomListPicker pickerTeam;
        CustomDatePicker pickerFromDate, pickerToDate;
        FixtureCalendarView fixtureCalendarView;

        /// <summary>
        /// Fixture Filter Headers
        /// </summary>
        MyLabel lblFilterTeamHeader, lblFilterViewHeader, lblFilterDateRangeHeader, lblFilterMatchStatusHeader;

        RoundRadioButton radioList, radioCalendar, radioAll, radioComingUp, radioNotPlayed, radioCompleted;
        StackLayout slFilterView, slTeamFilterView, slFilterDateRange, slFilterMatchStatus;
        Grid gridFixtureFilterHeader, gridFilterButton;

        Button btnSeeFixture, btnClearFilter;

        Controls.MyScrollView fixturesCalendarScrollView;

        MyImage imgFilter; MyLabel lblFilter;

        /// <summary>
        /// Date text for list-mode fixture queries. It is empty, a single dd/MM/yyyy date, or "from
        /// - to". BtnSeeFixture_Clicked writes it and BtnClearFilter_Clicked empties it.
        /// </summary>
        private string filterDate { get; set; }
        /// <summary>
        /// Match status sent with every fixture and fixture-date query. RadioList_CheckChanged
        /// keeps it in step with the status radios, and clearing the filters resets it to
        /// NotPlayed.
        /// </summary>
        public MatchStatus filterMatchStatus { get; set; }
        /// <summary>
        /// Chooses between the paged list and the calendar when the filter button is pressed. It is
        /// true by default and again after the filters are cleared.
        /// </summary>
        private bool isListView { get; set; } = true;
        /// <summary>
        /// Page number for list-mode LoadFixtures. Page 1 clears the list before adding cards, and
        /// higher pages append to it. A full load, applying filters or clearing filters resets it
        /// to 1, and Load More adds 1.
        /// </summary>
        int fixturePageNo = 1;
        /// <summary>
        /// Both empty-state labels follow the community's fixture title. For example, a title of
        /// "Matches" gives "No Matches Found". loadTournamentDetails calls this after it copies the
        /// title from the server settings.
        /// </summary>
        private void UpdateNoFixtureText()
        {
            lblNoMessageForFixture.Text = lblNoMessageForFixtureCalendarTab.Text = "No " + MethodExtensions.FixtureTitleString + " Found";
        }
        #endregion


        MyLabel fixturesListHeaderDescriptionLabel;
        MyButton fixtureTabLoadMoreButton;

        MyButton btnLoadMoreForLeague;
        TapGestureRecognizer tgrFilter;
        MyLabel PlayerStatsLabel;

        Views.Community.SubView.FavoriteSubView favoriteSubView;

        int PageSize = 0;
        int CurrentIndex = 0;

        /// <summary>
        /// Tournament last returned by the service. It stays null until a load succeeds with no
        /// errors. The board, sign-up, round-date, permission and match-tap code all read it.
        /// </summary>
        DisplayTournamentView data;
        /// <summary>
        /// Index of the round whose play-by date was last saved successfully. It is taken from the
        /// picker's ClassId.
        /// </summary>
        int SelectedRoundId;
        public TournamentDisplay(string tournamentId, SharedActivityListItem sharedItem = null, bool? isFav = null)
        {
			try
			{
				// Only the favourite toolbar item loads anything here. Loading the tournament
				// waits for OnAppearing, so the page appears at once with its empty state. An
				// exception anywhere in this constructor is caught and ignored.
				TournamentId = tournamentId;
				SharedItem = sharedItem;
				NavigationPage.SetHasNavigationBar(this, false);

				progressLoadingView = new LoadingView("Loading");
				MyHeader = new HeaderView();


				// Empty-state message, visible from the start. loadTournamentDetails hides it
				// after a load with no errors and shows it again whenever the load fails, returns
				// nothing or reports errors.
				NoDatasMessageLabel = new MyLabel
				{
					Text = "No match found",
					Style = CustomStyles.MessageLabelStyle,
					HorizontalTextAlignment = TextAlignment.Center
				};
				NoContentStackLayout = new StackLayout
                {
                    IsVisible = true,
                    Children = { NoDatasMessageLabel }
                };


                btnLoadMoreForLeague = new MyButton() { Text = "Load More...", Style = CustomStyles.LightBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                MainContentStackLayout = new StackLayout
                {
                    Margin = 0,
					Children = { }
                };


                // Stays hidden until loadTournamentDetails confirms that the user is an
                // administrator, that a sign-up sheet exists, and that the page was not opened
                // from a shared item.
                SignUpSheetButton = new MyButton { Text = CustomStrings.Tournament_DisplaySignUpSheet, Style = CustomStyles.SignUpButtonStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                SignUpSheetButton.Clicked += SignUpSheetButton_Clicked;
                // One button both joins and leaves. loadTournamentDetails sets its ClassId to "s"
                // or "l", and UsersignupButton_Clicked reads that value to decide which sign-up
                // service call to make.
                UsersignupButton = new MyButton { Text = CustomStrings.SignUpSheet_SelfSignUp, Style = CustomStyles.SignUpButtonStyle, IsVisible = false };
                UsersignupButton.Clicked += UsersignupButton_Clicked;

                // Bracket grid. BindOpponents puts each round in the column that matches its index
                // and stacks that round's views down the rows, using Top as the row cursor.
                OpponentViewGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0, ColumnSpacing = 0 };

                // Column width is the style default, capped at the screen width minus 20. For
                // example, a screen 360 wide with a default of 400 gives 340.
                double width = Math.Min(CustomStyles.DefaultWidth, DisplayHelper.PrimaryScreenWidth - 20);

                // Only one column is defined here. BindOpponents later places later rounds and the
                // winner at higher column indexes.
                for (int i = 0; i < 1; i++)
                {
                    OpponentViewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
                }

                BirdViewStackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Margin = 0 };



                OpponentScrollViewChildren = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
				// Horizontal scroll, so a bracket with many rounds scrolls sideways inside the
				// page's vertical scroll.
				OpponentScrollView = new ScrollView { Content = OpponentScrollViewChildren, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 0, 0, 0), Orientation = ScrollOrientation.Horizontal };
				PageScrollView = new ScrollView { Content = BirdViewStackLayout, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };

                // Winner column parts are created once and reused. BindOpponents clears and
                // refills them each time the bracket is rebuilt.
                winnerlayout = new StackLayout();
                WinnerGrid = new Grid();
                WinnerNameStackLayout = new StackLayout();
                WinnerSeedLabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, FontSize = CustomFonts.H4, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                WinnerseedStackLayout = new StackLayout();


                TournamentContent = new StackLayout();
                TournamentFooter = new StackLayout();


                // Winner names take two thirds of the row and the seed takes the remaining third.
                WinnerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                WinnerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


                // The start date row starts hidden. loadTournamentDetails fills its label but does
                // not change its visibility.
                StartDateGrid = new Grid() { IsVisible = false };

                ThirdForthPayOffGrid = new Grid();

                NumberOfMatchGrid = new Grid();

				ChampionshipTieBreakGrid = new Grid();

				GroupdGrid = new Grid();
                Description = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 0 };
                StartDate = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                ThirdForthPayOff = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                NumberOfMatch = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                ChampionShipTieBreak = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                Groups = new MyLabel { Style = CustomStyles.LabelAndNextIconCellSubLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                DescriptionGrid = new StackLayout { BackgroundColor = Color.Transparent };
                Descriptionstk = new StackLayout();
                NumberOfMatchLabel = new MyLabel { Style = CustomStyles.DarkBlueLabelStyle, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Text = CustomStrings.Tournament_Number_Of_Match };

                // Holds the SEE FIXTURES button in a single full-width row whose height is the
                // standard button height.
                gridFilterButton = new Grid();
                gridFilterButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridFilterButton.RowDefinitions.Add(new RowDefinition { Height = new GridLength(CustomStyles.ButtonHeight, GridUnitType.Absolute) });
                gridFilterButton.Margin = new Thickness(5, 5, 5, 0);
                gridFilterButton.Padding = 5;
                AllFixtureView = new StackLayout();

                stkPlayerStateList = new StackLayout();
                // Stats tab list. Its items and template are set in UpdateStatsView once
                // statistics arrive.
                playerStateListView = new CollectionView() { Margin = new Thickness(5, 10, 5, 0), };

                // Fixtures tab body. It stays hidden until DisplayTab shows tab 2, and
                // TournamentDisplay_SizeChanged sizes it to the page height.
                AllFixtureViewContentView = new ContentView();
                AllFixtureViewContentView.IsVisible = false;

                // Web view for descriptions that contain web addresses, so the links render as
                // clickable HTML instead of plain label text.
                browser = new ExtendedWebView();
                htmlSource = new CustomHtmlWebViewSource();
                ListState = new ObservableCollection<PlayerStateViewModel>();

                // Tapping the filter icon opens the filter panel and hides the list and the
                // calendar.
                tgrFilter = new TapGestureRecognizer();
                tgrFilter.Tapped += TgrFilter_Tapped;




                #region Fixture Filter
                lblFilterTeamHeader = new MyLabel
                {
                    Style = CustomStyles.LeftAllignBlackNunitoSansLabel,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text =  $"Select your {PlayerText}",
                    Margin = new Thickness(5, 10, 5, 0)
                };
                lblFilterViewHeader = new MyLabel
                {
                    Style = CustomStyles.CenterBlackNunitoSansLabel,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "SELECT VIEW",
                    Margin = new Thickness(5, 10, 5, 0)
                };
                lblFilterDateRangeHeader = new MyLabel
                {
                    Style = CustomStyles.CenterBlackNunitoSansLabel,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "DATE RANGE",
                    Margin = new Thickness(5, 5, 5, 0)
                };
                lblFilterMatchStatusHeader = new MyLabel
                {
                    Style = CustomStyles.CenterBlackNunitoSansLabel,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Text = "MATCH STATUS",
                    Margin = new Thickness(5, 0, 5, 0)
                };

                // ClassId is the key RadioList_CheckChanged switches on. "0" and "1" choose the
                // view, and "00" to "33" choose the match status. Each group is kept exclusive in
                // that handler, not by the control itself.
                radioList = new RoundRadioButton("List View", false, false)
                {
                    ClassId = "0",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                radioList.CheckChanged += RadioList_CheckChanged;
                radioCalendar = new RoundRadioButton("Calendar View", false, false)
                {
                    ClassId = "1",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                radioCalendar.CheckChanged += RadioList_CheckChanged;

                radioAll = new RoundRadioButton("All", false, false)
                {
                    ClassId = "00",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                radioAll.CheckChanged += RadioList_CheckChanged;
                radioComingUp = new RoundRadioButton("Coming up", false, false)
                {
                    ClassId = "11",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                radioComingUp.CheckChanged += RadioList_CheckChanged;
                radioNotPlayed = new RoundRadioButton("Not Played", true, false)
                {
                    ClassId = "22",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                radioNotPlayed.CheckChanged += RadioList_CheckChanged;
                radioCompleted = new RoundRadioButton("Completed", false, false)
                {
                    ClassId = "33",
                    AnimationDuration = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                radioCompleted.CheckChanged += RadioList_CheckChanged;

                // List and Calendar view radios sit side by side under the SELECT VIEW header.
                slFilterView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(20, 0, 20, 0),
                    Children =
                    {
                        radioList, radioCalendar
                    }
                };

                // LoadFixtures adds this label to slFixtureTabFixturesList and removes it again.
                // UpdateNoFixtureText replaces its starting text.
                lblNoMessageForFixture = new MyLabel
                {
                    Style = CustomStyles.RedFontInNunitoSansLabel,
                    Text = "No Fixture found",
                    FontSize = CustomFonts.H0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = false
                };

                // Empty-state for the calendar's day list. LoadFixtures adds it to
                // slFixtureTabCalendarFixturesList when that list ends up empty.
                lblNoMessageForFixtureCalendarTab = new MyLabel
                {
                    Style = CustomStyles.RedFontInNunitoSansLabel,
                    Text = "No Match found",
                    FontSize = CustomFonts.H0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsVisible = false
                };

                // Shown at the end of the list only when a page comes back full. Clicking it
                // requests the next page, and LoadFixtures appends the new cards.
                fixtureTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                fixtureTabLoadMoreButton.Clicked += FixtureTabLoadMoreButton_Clicked;
                slTeamFilterView = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Children =
                    {
                        lblFilterTeamHeader
                    }
                };
                // Filled once from data on the first fixture load. Its selected value is sent as
                // TeamId in every fixture and fixture-date query, and it is null when nothing is
                // selected.
                pickerTeam = new CustomListPicker("")
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                slTeamFilterView.Children.Add(pickerTeam);

                pickerFromDate = new CustomDatePicker(CustomStrings.FixtureCalender_FromDate, false)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                pickerToDate = new CustomDatePicker(CustomStrings.FixtureCalender_ToDate, false)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                // On iOS the pickers are 10 units shorter than on other platforms (EntryHeight -
                // 18 against EntryHeight - 8). Label style and centring are the same on both.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    pickerFromDate.HeightRequest = CustomStyles.EntryHeight - 18;
                    pickerToDate.HeightRequest = CustomStyles.EntryHeight - 18;
                    pickerTeam.HeightRequest = CustomStyles.EntryHeight - 18;
                    pickerFromDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;
                    pickerToDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;

                    pickerFromDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;
                    pickerToDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;

                }
                else
                {
                    pickerFromDate.HeightRequest = CustomStyles.EntryHeight - 8;
                    pickerToDate.HeightRequest = CustomStyles.EntryHeight - 8;
                    pickerTeam.HeightRequest = CustomStyles.EntryHeight - 8;

                    pickerFromDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;
                    pickerToDate.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;

                    pickerFromDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;
                    pickerToDate.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;
                }

                // From and To date pickers sit side by side under the DATE RANGE header.
                // BtnSeeFixture_Clicked reads their SelectedDate values.
                slFilterDateRange = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Children =
                    {
                        lblFilterDateRangeHeader,
                        new StackLayout
                        {
                            Orientation=StackOrientation.Horizontal,
                            HorizontalOptions=LayoutOptions.FillAndExpand,
                            Margin=0,
                            Children=
                            {
                                pickerFromDate,
                                pickerToDate
                            }
                        }
                    }
                };

                // Four status radios in one row. Clearing the filters leaves only Not Played
                // checked.
                slFilterMatchStatus = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Children =
                    {
                        radioAll, radioComingUp, radioNotPlayed, radioCompleted
                    }
                };

                // Applies the current filter choices through BtnSeeFixture_Clicked.
                btnSeeFixture = new Button()
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.FromHex("#F0B429"),
                    Text = "SEE FIXTURES",
                    FontSize = CustomFonts.H4,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                btnSeeFixture.Clicked += BtnSeeFixture_Clicked;


                // Clicking resets every filter to its default and reloads page 1 of the list.
                btnClearFilter = new Button()
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    BackgroundColor = Color.FromHex("#1F70B4"),
                    Text = "CLEAR FILTERS",
                    FontSize = CustomFonts.H4,
                    TextColor = Color.White,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                btnClearFilter.Clicked += BtnClearFilter_Clicked;

                gridFilterButton.Children.Add(btnSeeFixture, 0, 0);

                // Filter panel sections from top to bottom: view choice, team, date range, match
                // status, then the button row. The panel is hidden until the filter icon is
                // tapped.
                slFixtureFilter = new StackLayout
                {
                    Padding = new Thickness(10, 0, 10, 0),
                    Children =
                    {
                        lblFilterViewHeader,
                        slFilterView,
                        slTeamFilterView,
                        slFilterDateRange,
                        lblFilterMatchStatusHeader,
                        slFilterMatchStatus,
                        gridFilterButton
                    }
                };
                slFixtureFilter.IsVisible = false;
                #endregion

                #region Fixture Tab List
                // Filter icon in the fixtures header. Its tap recogniser opens the filter panel.
                imgFilter = new MyImage
                {
                    Margin = 5,
                    Source = "fixtureFilterDark.png",
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                imgFilter.GestureRecognizers.Add(tgrFilter);

                // Hidden at first. BtnSeeFixture_Clicked shows it, so users can tell when the list
                // is filtered.
                lblFilter = new MyLabel
                {
                    Style = CustomStyles.TitleFontInMontserratBoldLabel,
                    Text = "Filters applied",
                    FontSize = CustomFonts.H3,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // Fixtures header text, taken from the fixture title at the time the page is
                // built.
                fixturesListHeaderDescriptionLabel = new MyLabel
                {
                    Style = CustomStyles.DarkBlueBlackGrayBoldLabel,
                    Text = MethodExtensions.FixtureTitleString,
                    FontSize = CustomFonts.H2,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // List-mode cards go into the first stack and calendar-mode cards into the second.
                // LoadFixtures picks one of them according to its forCalendar flag.
                slFixtureTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slFixtureTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };

                slFixtureCalendar = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 2,
                    Children =
                    {

                    }
                };
                slFixtureCalendar.IsVisible = false;

                FilterAndFixturesList = new StackLayout { Spacing = 2, Children = { slFixtureCalendar, slFixtureTabCalendarFixturesList } };

                // The fixtures list has its own scroll view, nested inside the page's outer
                // ScrollView.
                AllFixtureListViewScrollView = new Controls.InnerScrollView
                {
                    Content = slFixtureTabFixturesList,
                };
                // Calendar mode content. It stays hidden until the filter is applied with Calendar
                // View chosen.
                fixturesCalendarScrollView = new Controls.MyScrollView { Content = FilterAndFixturesList, IsVisible = false };

                // Header columns: the title sizes to its text, the "Filters applied" label fills
                // the middle, and the icon sizes to itself on the right.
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

                // Fixtures tab order: header, filter panel, paged list, calendar. The handlers
                // switch between the last three by toggling their visibility.
                AllFixtureView.Children.Add(gridFixtureFilterHeader);
                AllFixtureView.Children.Add(slFixtureFilter);
                AllFixtureView.Children.Add(AllFixtureListViewScrollView);
                AllFixtureView.Children.Add(fixturesCalendarScrollView);
                AllFixtureViewContentView.Content = AllFixtureView;
                #endregion

                PlayerStatsLabel = new MyLabel { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Player Stats", Style = CustomStyles.WhiteUIBoldLabel, BackgroundColor = Color.FromHex("#F0B429"), Padding = 5, HorizontalTextAlignment = TextAlignment.Center, IsVisible = false };

                TournamentList = new List<ListData>();
                TournamentList.Add(new ListData { Title = CustomStrings.Common_Details, Value = "0" });
                TournamentList.Add(new ListData { Title = CustomStrings.Tournament_Board, Value = "0" });
                TournamentList.Add(new ListData { Title = CustomStrings.Fixtures, Value = "0" });
                TournamentList.Add(new ListData { Title = CustomStrings.Tournament_Details, Value = "0" });
                TournamentList.Add(new ListData { Title = CustomStrings.Stats_Stats, Value = "0" });

                // The tab names are the ones TabSection_SelectedIndexChanged tells apart.
                TabSection = new TabView(true, false, true);
                // Tab order is board, fixtures, details, stats. DisplayTab numbers these 1 to 4 in
                // the same order.
                lsttabbinding.Add(new TabBindings { TabName = "Tournament board" });
                lsttabbinding.Add(new TabBindings { TabName = "Fixtures" });
                lsttabbinding.Add(new TabBindings { TabName = "Details" });
                lsttabbinding.Add(new TabBindings { TabName = "Stats" });
                TabSection.Bindings = lsttabbinding;
                TabSection.Bind("");
                TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
                WinnerseedStackLayout.Children.Add(WinnerSeedLabel);

                WinnerGrid.Children.Add(WinnerNameStackLayout, 0, 0);
                WinnerGrid.Children.Add(WinnerseedStackLayout, 1, 0);

                winnerlayout.Children.Add(WinnerGrid);

                TournamentContent.Children.Add(OpponentScrollView);
                TournamentFooter.Children.Add(UsersignupButton);
                TournamentFooter.Children.Add(SignUpSheetButton);

                // Gives each detail row the same five columns so titles and values line up across
                // rows. The columns are a 15 left margin, a fixed title width, a 5 gap, the value
                // filling the rest, and a 10 right margin. Each grid should go through this once,
                // because every call appends five more columns.
                void FillDetailGrid(Grid detailGrid, View title, View value)
                {
                    detailGrid.ColumnSpacing = 0;
                    detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) });
                    detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) });
                    detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) });
                    detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
                    detailGrid.Children.Add(title, 1, 0);
                    detailGrid.Children.Add(value, 3, 0);
                }
                FillDetailGrid(StartDateGrid, new MyLabel { Text = "Start date", Style = CustomStyles.DarkBlueLabelStyle }, StartDate);
                FillDetailGrid(ThirdForthPayOffGrid, new MyLabel { Text = "3rd/4th place play-off", Style = CustomStyles.DarkBlueLabelStyle }, ThirdForthPayOff);
                FillDetailGrid(NumberOfMatchGrid, NumberOfMatchLabel, NumberOfMatch);
                FillDetailGrid(GroupdGrid, new MyLabel { Text = "Groups", Style = CustomStyles.DarkBlueLabelStyle }, Groups);
                // Details tab, hidden at first. The description block comes last and is shown only
                // when the tournament has a description.
                DetailsView = new StackLayout { Padding = new Thickness(0, 5), IsVisible = false, Children = { StartDateGrid, ThirdForthPayOffGrid, NumberOfMatchGrid, GroupdGrid, DescriptionGrid } };

                stkPlayerStateList.Children.Add(playerStateListView);
                StatsView = new StackLayout { IsVisible = false, Children = { stkPlayerStateList } };

                // All four tab bodies live in one stack. DisplayTab shows one of them by toggling
                // visibility instead of swapping content.
                MainContentStackLayout.Children.Add(TournamentContent);
                MainContentStackLayout.Children.Add(TournamentFooter);
                MainContentStackLayout.Children.Add(AllFixtureViewContentView);
                MainContentStackLayout.Children.Add(DetailsView);
                MainContentStackLayout.Children.Add(StatsView);

				// Favourite toolbar item for this tournament. Its state is loaded at the end of
				// the constructor.
				FavoriteToolBarItem favoriteToolBarItem= new FavoriteToolBarItem(MethodExtensions.FixtureTitleString,FavoriteType.Tournament,TournamentId);
				ToolbarItems.Add(favoriteToolBarItem);

				// When isFav is null the favourite view stays hidden until loadTournamentDetails
				// shows it with the server's value. When isFav is given, the view shows that value
				// at once.
				favoriteSubView = new Views.Community.SubView.FavoriteSubView();
				if (isFav.IsNull())
				{
					favoriteSubView.IsVisible = false;
				}
				else
				{
					favoriteSubView.IsFav = isFav.Value;
				}
				favoriteSubView.UpdateImageWithFrame();

				// Tabs, empty state, tab bodies, the favourite view and the stats label share one
				// vertical ScrollView.
				StackLayout ChildStackLayout = new StackLayout
                {
                    Children = { TabSection, NoContentStackLayout, MainContentStackLayout, favoriteSubView, PlayerStatsLabel }
                };

                // The footer is created, but its content stack is hidden.
                MyFooter = new FooterView(this, FooterNavigation.Common, DisplayHelper.PrimaryScreenWidth);

                ((StackLayout)MyFooter.Content).IsVisible = false;

                ContentView ChildContentView = new ContentView
                {
                    Content = new ScrollView { Content = ChildStackLayout }
                };

                // The header starts with the fixture title. loadTournamentDetails replaces it with
                // "<name> - <tournament name>", and the header's league button closes this page.
                HeaderView = new HeaderWithLableView();
                HeaderView.HeaderlblText.Text = MethodExtensions.FixtureTitleString;
                HeaderView.LeagueButtonClicked += BannerView_LeagueButtonClicked;
                // Scrollable content takes the remaining height in a star row above an auto-sized
                // footer row.
                Grid grid = new Grid { RowSpacing = 0, VerticalOptions = LayoutOptions.FillAndExpand };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                grid.Children.Add(ChildContentView, 0, 0);
                grid.Children.Add(MyFooter, 0, 1);

                PageContent = new StackLayout { Spacing = 0, Children = { MyHeader, HeaderView, grid } };
                UpdateContent();

                favoriteToolBarItem.LoadData((int)ActivityType.Tournament, TournamentId);

                // Sizes depend on the page's final dimensions, so they are set on every size
                // change instead of in the constructor.
                SizeChanged += new EventHandler(TournamentDisplay_SizeChanged);
            }
            catch (Exception ex)
			{
				_ = ex;
			}

        }
        /// <summary>
        /// Joins or leaves the sign-up sheet for the current user, choosing by ClassId. On
        /// "Success" the whole page reloads so the button changes. Any other status is passed to
        /// ErrorMessage, including the empty string returned when ClassId is neither "s" nor "l".
        /// data must already be loaded.
        /// </summary>
        private async void UsersignupButton_Clicked(object sender, EventArgs e)
        {
            try
            {
				var signupSheetInput = new SignupSheetInputModel();
				signupSheetInput.UserName = Settings.UserName;
				signupSheetInput.RavenId = Settings.CurrentCommunityId;
				signupSheetInput.SignupSheetId = data.SignupSheet.Id;
				signupSheetInput.SelfSignup = true;
				SignupSheetServices signupSheetServices = new SignupSheetServices();

				var adminAddResultStatus = string.Empty;
				// "s" is set for users who may join and "l" for users who are already signed up.
				// Each call is wrapped in the progress popup.
				if (UsersignupButton.ClassId == "s")
				{
					ShowPopup(progressLoadingView, true);
					adminAddResultStatus = await signupSheetServices.AddPlayerSignup(signupSheetInput);
					ClosePopup();
				}
				else if (UsersignupButton.ClassId == "l")
				{
					ShowPopup(progressLoadingView, true);
					adminAddResultStatus = await signupSheetServices.RemovePlayer(signupSheetInput);
					ClosePopup();
				}

				// Only the exact string "Success" counts as success. Anything else is treated as
				// an error message to show.
				if (adminAddResultStatus == "Success")
				{
					loadTournamentDetails();
				}
				else
				{
					_ = MethodExtensions.ErrorMessage(null, adminAddResultStatus);
				}
			}
            catch (Exception ex)
            {
                _ = ex;
                _ = MethodExtensions.ErrorMessage(null, null);
            }
        }





        /// <summary>
        /// Opens the sign-up sheet page for this tournament, passing the tournament id, its name,
        /// the sheet, and a "tournamentDisplay" tag. It reads data, so it needs a completed load.
        /// </summary>
        private void SignUpSheetButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                App.Current.MainPage.Navigation.PushAsync(new DisplaySignupSheet(data.TournamentId, data.TournamentName, data.SignupSheet, "tournamentDisplay"));
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }
        /// <summary>
        /// Maps the tab name raised by TabView to a DisplayTab id. The names must match the entries
        /// in lsttabbinding exactly, and any other name leaves the current tab shown.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {

            if (e == "Tournament board")
                DisplayTab(1);
			else if (e == "Fixtures")
				DisplayTab(2);
			else if (e == "Details")
				DisplayTab(3);
			else if (e == "Stats")
				DisplayTab(4);
		}

        /// <summary>
        /// Shows one tab body and hides the other three. The board (1) also shows its footer, which
        /// holds the sign-up buttons. The tab strip highlight is set first, so it changes even for
        /// an id that no case handles.
        /// </summary>
        private void DisplayTab(int id)
        {
			TabSection.ActivateTab(id);
            switch (id)
            {
				case 1:
                    TournamentContent.IsVisible = true;
                    TournamentFooter.IsVisible = true;
                    AllFixtureViewContentView.IsVisible = false;

                    DetailsView.IsVisible = false;
                    StatsView.IsVisible = false;
                    break;
				case 2:
                    TournamentContent.IsVisible = false;
                    TournamentFooter.IsVisible = false;
                    DetailsView.IsVisible = false;
                    StatsView.IsVisible = false;
                    AllFixtureViewContentView.IsVisible = true;
                    break;
				case 3:
                    TournamentContent.IsVisible = false;
                    TournamentFooter.IsVisible = false;
                    AllFixtureViewContentView.IsVisible = false;
                    StatsView.IsVisible = false;
					DetailsView.IsVisible = true;
					break;
				case 4:
                    TournamentContent.IsVisible = false;
                    TournamentFooter.IsVisible = false;
                    AllFixtureViewContentView.IsVisible = false;
                    DetailsView.IsVisible = false;
					StatsView.IsVisible = true;
					break;
			}
        }
        /// <summary>
        /// Reloads only on the first appearance or when RefreshFixtureList or RefreshMatchResult is
        /// set. Both flags are cleared before loading, so a later appearance with nothing changed
        /// does not load again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstTime || MethodExtensions.RefreshFixtureList || MethodExtensions.RefreshMatchResult)
            {
                isFirstTime = false;
                MethodExtensions.RefreshMatchResult = MethodExtensions.RefreshFixtureList = false;
				loadTournamentDetails();                
			}
            // GridWidth is recomputed on every appearance, as the content width minus 25.
            GridWidth = Content.Width - 25;
        }
        /// <summary>
        /// Forces a full garbage collection each time the page is hidden.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Main refresh. It fetches the tournament with its fixtures and copies the community
        /// wording from its Settings into MethodExtensions. When Errors is empty it rebuilds the
        /// board, details, sign-up buttons and stats; otherwise it shows the empty state. It always
        /// ends by reloading fixture page 1. The finally block closes the progress popup even after
        /// an exception. The method returns void, so callers cannot wait for it to finish.
        /// </summary>
        public async void loadTournamentDetails()
        {
            try
            {
				HeaderView.UtilityImageStack.IsVisible = false;
				DisplayTournamentWithFixtures TournamentData = new DisplayTournamentWithFixtures();
				DisplayTournamentView res = new DisplayTournamentView();
				TournamentData = await loadDataWithFixtures();
				if (TournamentData!=null)
				{
					res= TournamentData.DisplayTournamentData;
				}
				// If the service returns nothing, or a result with no tournament, the content is
				// hidden and the empty state shown. Fixtures are still requested afterwards.
				if (res!=null && TournamentData!=null)
                {
                  
                    // The title is copied first so that UpdateNoFixtureText, which runs next,
                    // already uses the new wording.
                    if (res.Settings.IsNotNull())
                        MethodExtensions.FixtureTitleString = res.Settings.FixtureTitleString;
                    UpdateNoFixtureText();

					favoriteSubView.LoadData(new ManuallyFavoriteInput() { CommunityId = Settings.CurrentCommunityId.StripCollectionName(), ActivityId = TournamentId, UserName = Settings.UserName, ActivityType = ActivityType.Tournament, IsFav = res.IsFavourite });
					favoriteSubView.IsVisible = true;

					// The global administrator flag is overwritten with this tournament's value,
					// so other pages see the role for the tournament viewed last.
					Settings.IsAdministrator = res.IsUserAdministrator;
                    if (res.Settings.IsNotNull())
                    {
                        MethodExtensions.HelpguideTitleString = res.Settings.HelpguidTitleString;

                        MethodExtensions.TeamSupportString = res.Settings.TeamSupportTitleString;
                        MethodExtensions.TeamCategorySingleString = res.Settings.TeamCategorySingleString;
                        MethodExtensions.TeamCategoryPluralString = res.Settings.TeamCategoryPluralString;
                        MethodExtensions.LicenseCardsString = res.Settings.LicenseCardsString;
                        MethodExtensions.TeamCaptainSingleString = res.Settings.TeamCaptainSingleString;
                        MethodExtensions.TeamCaptainPluralString = res.Settings.TeamCaptainPluralString;
                        MethodExtensions.FixtureTitleString = res.Settings.FixtureTitleString;

                        // Titles longer than 14 characters become their first 12 characters plus
                        // "..". For example, "Championship Matches" (20 characters) becomes
                        // "Championship..". Titles of 14 characters or fewer are kept as they are.
                        if (res.Settings.FixtureTitleString.Length > 14)
                        {
                            MethodExtensions.FixtureTitleModifyString = res.Settings.FixtureTitleString.Substring(0, 12) + "..";
                        }
                        else
                        {
                            MethodExtensions.FixtureTitleModifyString = res.Settings.FixtureTitleString;
                        }
                    }

                    if (res.Errors.Count == 0)
                    {
                        // Non-team tournaments get participant wording in the team picker title
                        // and its header.
                        if (res.TeamType != TeamType.Team)
                        {
                            pickerTeam.SetTitle($"{PlayerText}s");
                            lblFilterTeamHeader.Text = $"Select your {PlayerText}";
                        }

                        // Checks Not Played again on every reload, so the status radios show the
                        // default after a refresh.
                        radioNotPlayed.Checked = true;

                        NoContentStackLayout.IsVisible = false;

						// Clears the board containers and puts OpponentViewGrid back as the only
						// child of the horizontal scroll.
						BirdViewStackLayout.Children.Clear();
                        OpponentScrollViewChildren.Children.Clear();
                        OpponentScrollViewChildren.Children.Add(OpponentViewGrid);
                        // data must be set before BindBirdView, because building the bracket reads
                        // rounds, winners and permissions from it.
                        data = res;
						HeaderView.HeaderlblText.Text = res.Name + " - " + res.Tournament.Name;
                        // The popup stays open while the board is built. It is closed in the
                        // finally block.
                        ShowPopup(progressLoadingView, true);
                        BindBirdView();

                        if (!string.IsNullOrEmpty(res.TournamentDescription))
                        {
                            DescriptionGrid.Children.Clear();
                            Descriptionstk.Children.Clear();
                            // A description containing "http" is shown as HTML. Line breaks (CRLF)
                            // become <br>. If the text has no anchor tags yet, each web address is
                            // wrapped in an anchor that opens in a new target, with the address as
                            // both its text and its href.
                            if (res.TournamentDescription.Contains("http") || res.TournamentDescription.Contains("https"))
                            {
                                string description = string.Empty;
                                description = res.TournamentDescription.Replace("\r\n", "<br>");
                                browser.WidthRequest = 100;
                                browser.HeightRequest = 100;
                                if (!description.Contains("<a href=\""))
                                {
                                    description = Regex.Replace(description, @"((http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?)", "<a target='_blank' href='$1'>$1</a>");
                                }
                                // The HTML is wrapped in a font element with size 12 and then
                                // handed to the web view through htmlSource.
                                htmlSource.Html = @"<font style=""font-size: 12;"">" + description + "<font>";

                                browser.Source = htmlSource;
                                Descriptionstk.Children.Add(browser);


                                DescriptionGrid.Children.Add(Descriptionstk);
                                DescriptionGrid.IsVisible = true;
                            }
                            else
                            {
                                // Descriptions without web addresses go into a plain label instead
                                // of the web view.
                                Description.Text = res.TournamentDescription;
                                Descriptionstk.Children.Add(Description);
                                DescriptionGrid.Children.Add(Descriptionstk);
                                DescriptionGrid.IsVisible = true;
                            }
                        }
                        else
                        {
                            DescriptionGrid.IsVisible = false;
                        }

                        // Start date shows as two-digit day and month followed by a four-digit
                        // year, separated by slashes. StartDate must have a value, or the catch
                        // below shows the empty state.
                        StartDate.Text = res.StartDate.Value.ToString("dd/MM/yyyy");
                        ThirdForthPayOff.Text = res.Tournament.SupportThirdFourthPlacePlayoff ? "Yes" : "No";
                        // The number-in-a-match row appears only for the Game and Racket match
                        // elements, and its label uses the tournament's MRUPlural text.
                        if (res.MatchElement == MatchElement.Game || res.MatchElement == MatchElement.Racket)
                        {
                            NumberOfMatchLabel.Text = string.Format("Number of {0} in a match", res.MRUPlural);
                            NumberOfMatch.Text = Convert.ToString(res.NumberOfMRU);
                            NumberOfMatchGrid.IsVisible = true;
                        }
                        else
                        {
                            NumberOfMatchGrid.IsVisible = false;
                        }

                        // Non-team tournaments list their groups, joined with commas and no
                        // spaces.
                        if (res.TeamType != TeamType.Team)
                        {
                            Groups.Text = string.Join(",", res.Tournament.Groups);
                            GroupdGrid.IsVisible = true;
                        }
                        else
                        {
                            GroupdGrid.IsVisible = false;
                        }

                        // The sign-up buttons are considered only when the page was not opened
                        // from a shared item. Sign-up needs an unpaused sheet and a group member
                        // who is not an administrator and not signed up. Leave needs an unpaused
                        // sheet and a signed-up user who is not an administrator. AlreadySignedUp
                        // makes the two conditions exclusive.
                        if (SharedItem == null)
                        {
                            if (res.SignupSheet != null && !res.SignupSheet.Paused && res.IsGroupMember && !res.IsUserAdministrator && !res.AlreadySignedUp)
                            {
                                UsersignupButton.IsVisible = true;
                                UsersignupButton.Text = "Sign-up";
                                UsersignupButton.ClassId = "s";
                                UsersignupButton.Style = CustomStyles.SignUpButtonStyle;
                            }
                            if (res.SignupSheet != null && !res.SignupSheet.Paused && res.AlreadySignedUp && !res.IsUserAdministrator)
                            {
                                UsersignupButton.IsVisible = true;
                                UsersignupButton.Text = "Leave";
                                UsersignupButton.ClassId = "l";
                                UsersignupButton.Style = CustomStyles.LeaveButtonStyle;
                            }
                        }


                        // Administrators get the sign-up sheet button whenever a sheet exists,
                        // including a paused one, unless the page came from a shared item.
                        if (res.IsUserAdministrator && (res.SignupSheet != null) && (SharedItem == null))
                        {
                            SignUpSheetButton.IsVisible = true;
                        }
                        // Statistics load without being awaited, so they may appear after the
                        // fixtures have loaded.
                        UpdateStatsView(res);
                    }
                    else {
                        MainContentStackLayout.IsVisible = false;
                        NoContentStackLayout.IsVisible = true;
                    }
                }
                else
                {
                    MainContentStackLayout.IsVisible = false;
                    NoContentStackLayout.IsVisible = true;
                }

				// A full reload always starts the fixture list again from page 1.
				fixturePageNo = 1;
				await LoadFixtures();
            }
            catch (Exception ex)
            {
                _ = ex;
                MainContentStackLayout.IsVisible = false;
                NoContentStackLayout.IsVisible = true;
            }
            finally
            {
                ClosePopup();
            }

        }

        /// <summary>
        /// Turns each statistics widget into one card. A widget with entries shows its first entry
        /// as the headline, with a photo or coloured initials, rank, score and team, and the
        /// remaining entries become the card's list. An empty widget becomes a no-data card. A null
        /// response leaves the existing cards untouched.
        /// </summary>
        private async void UpdateStatsView(DisplayTournamentView res)
        {
            try
            {
                PlayerStatsInput status = new PlayerStatsInput();
                status.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                status.CompetitionId = res.TournamentId;
                status.Slug = res.Slug;
                status.UserId = Settings.CurrentCommunityCurrentMemberId;
                PlayerStatsModel playerStatsModel = await playerStatsServices.getCompetitionStats(status);

                if (playerStatsModel.IsNotNull())
                {
                    // Cards are cleared only after a non-null response, so a failed request keeps
                    // the previous statistics on screen.
                    ListState?.Clear();
                    foreach (var item in playerStatsModel.StatsWidgets)
                    {
                        if (item.StatsList.Count > 0)
                        {

                            // Each entry gets its picture-or-initials flags, its initials, and a
                            // colour derived from those initials, for use by the list template.
                            foreach (var user in item.StatsList)
                            {
                                user.ParticipantImageUrlVisible = (user.ParticipantImageUrl != null);
                                user.InitialsVisible = ! user.ParticipantImageUrlVisible;
                                user.Initials = MethodExtensions.PlayerShortName(user.ParticipantName);
                                user.InitialsBackgroundColor = MethodExtensions.GetHSLForInitials(user.Initials);
                            }
                            // The headline avatar is a 100 by 100 view with corner radius 50 (half
                            // its size) that clips its content to a circle. It shows the photo
                            // when there is a URL and coloured initials otherwise.
                            CircleImage circleImage = new CircleImage
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HeightRequest = 100,
                                WidthRequest = 100,
                                BackgroundColor = Color.Transparent,
                                Aspect = Aspect.AspectFill,
                                Source = item.StatsList.FirstOrDefault().ParticipantImageUrl
                            };

                            MyLabel lblInitial = new MyLabel
                            {
                                Style = CustomStyles.FeatureBoldLabelStyle,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                FontSize = CustomFonts.H0,
                                TextColor = Color.White,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center,
                                Text = item.StatsList.FirstOrDefault().Initials,
                                BackgroundColor = (Color)item.StatsList.FirstOrDefault().InitialsBackgroundColor
                            };

                            Xamarin.Forms.PancakeView.PancakeView pan = new Xamarin.Forms.PancakeView.PancakeView
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Margin = 0,
                                Padding = 0,
                                HeightRequest = 100,
                                WidthRequest = 100,
                                CornerRadius = 50,
                                IsClippedToBounds = true
                            };

                            if (item.StatsList.FirstOrDefault().ParticipantImageUrl != null)
                            {
                                pan.Content = circleImage;
                            }
                            else
                            {
                                pan.Content = lblInitial;
                            }

                            // Copies the entries and drops the first one from the copy, so
                            // item.StatsList stays intact. For example, entries ranked 1, 2 and 3
                            // give a headline for 1 and a list holding 2 and 3.
                            List<StatsList> statsListCopy = new List<StatsList>(item.StatsList);
                            if (statsListCopy.Count > 0)
                            {
                                statsListCopy.RemoveAt(0);
                            }


                            // The rank gets a trailing dot, so rank 1 shows as "1.". The card
                            // links to the web statistics table, with the statistic name and
                            // tournament id passed as query parameters.
                            ListState.Add(new PlayerStateViewModel()
                            {
                                StateTitle = item.StatisticName,
                                PlayerImage = pan,
                                PlayerRank = item.StatsList.FirstOrDefault().Rank.ToString()+".",
                                PlayerName = item.StatsList.FirstOrDefault().ParticipantName,
                                PlayerScore = item.StatsList.FirstOrDefault().TotalValue.ToString(),
                                TeamName = item.StatsList.FirstOrDefault().SubParticipantName,
                                StatsList = statsListCopy,
                                PlayerListDataTemplate = new DataTemplate(typeof(PlayerListDataTemplate)),
                                PlayerStackViewVisible = true,
                                StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + item.StatisticName + "&competitionId=" + res.TournamentId
                            });
                        }
                        else
                        {
                            // A widget with no entries still gets a card, with a no-data view and
                            // the same statistics link.
                            ListState.Add(new PlayerStateViewModel()
                            {
                                StateTitle = item.StatisticName,
                                PlayerImage = null,
                                NoDataViewVisible = true,
                                StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + item.StatisticName + "&competitionId=" + res.TournamentId
                            });
                        }

                    }

                    // Items and template are set after the loop, once all cards exist.
                    playerStateListView.ItemsSource = ListState;
                    playerStateListView.ItemTemplate = new DataTemplate(typeof(PlayerStateView));
                }


            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// Chooses how to invite, based on the number of groups. With none, it opens the member
        /// list. With one group named "All members", it also opens the member list. With one other
        /// group, it opens that group's invite page using its join-up URL (the base URL plus the
        /// group id). With several, it shows a popup for picking a group.
        /// </summary>
        private void InviteUser(IList<CommunityGroup> GroupList, string JoinupUrl)
        {
            List<ListDataWithURL> AlertGroupList = new List<ListDataWithURL>();

            foreach (CommunityGroup item in GroupList)
            {
                AlertGroupList.Add(new ListDataWithURL { Title = item.Name, Value = item.Id, JoinupUrl = JoinupUrl + item.Id });
            }

            if (AlertGroupList.Count == 0)
            {
                App.Current.MainPage.Navigation.PushAsync(new MemberListPage());
            }
            else if (AlertGroupList.Count == 1)
            {
                if (AlertGroupList[0].Title == "All members")
                {
                    App.Current.MainPage.Navigation.PushAsync(new MemberListPage());
                }
                else
                {
                    App.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(AlertGroupList[0].Value, true, false, AlertGroupList[0].JoinupUrl, data?.TournamentName, AddMemberType.Normal, null, GpType.Public));
                }
            }
            else
            {
                var AlertGroup = new AlertListGroups(AlertGroupList, data?.TournamentName);
                ShowPopup(AlertGroup);
            }
        }

        /// <summary>
        /// Rebuilds the bracket from data. It clears the grid, resets Top, and calls BindOpponents
        /// for every round index from 0 to Count - 1, then once more with Count for the winner
        /// column. For example, 3 rounds give columns 0 to 2 for matches and column 3 for the
        /// winner. With no rounds nothing is drawn, not even the winner.
        /// </summary>
        private void BindBirdView()
        {
            OpponentViewGrid.Children.Clear();
            OpponentViewGrid.RowDefinitions.Clear();
            Top = 0;
            if (data.Tournament.Rounds.Count > 0)
            {
                // The loop runs to Count inclusive on purpose: the extra index marks the winner
                // column in BindOpponents.
                for (int i = 0; i <= data.Tournament.Rounds.Count; i++)
                {
                    BindOpponents(i);
                }
            }

        }

        /// <summary>
        /// Adds one bracket column at index roundId. The round header (name, play-by label and date
        /// picker) goes at row Top, followed by either the winner or the round's match pairs.
        /// </summary>
        private async void BindOpponents(int roundId)
        {
            Grid grid = new Grid { Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            MyLabel roundLabel = new MyLabel { Text = CustomStrings.Tournament_Playby, Style = CustomStyles.LabelAndNextIconCellLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(0, 8, 0, 0) };
            MyLabel namelabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle, FontSize = CustomFonts.H5, HorizontalOptions = LayoutOptions.CenterAndExpand };
            // The picker's ClassId holds the round index, so PlayByPicker_DateSelected knows which
            // round's date to save.
            CustomDatePicker PlayByPicker = new CustomDatePicker("Select Date", false, "dd/MM/yyyy", "-")
            {
                ClassId = roundId.ToString()
            };

            PlayByPicker.PickerLabel.Style = CustomStyles.TournamentOpponentLabelStyle;
            PlayByPicker.DateFrame.HeightRequest = PlayByPicker.DateFrame.MinimumHeightRequest = CustomStyles.EntryHeight - 18;

            PlayByPicker.PickerLabel.HorizontalTextAlignment = TextAlignment.Center;
            PlayByPicker.PickerLabel.Margin = 0;

            PlayByPicker.DateChanged += PlayByPicker_DateSelected;

            // Only administrators can change a round's play-by date. For other users the picker is
            // display only.
            PlayByPicker.IsEnabled = data.IsUserAdministrator;

            var stackLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 10, 0, 10), Spacing = 0, Children = { namelabel, roundLabel, PlayByPicker } };
            // Each column starts with an auto-height row for its header. Top then moves below it.
            OpponentViewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            OpponentViewGrid.Children.Add(stackLayout, roundId, Top);
            Top++;

            // Adds another auto row for the first body row below the header.
            OpponentViewGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            // An index equal to the round count is the extra winner column, not a real round.
            if (roundId == data.Tournament.Rounds.Count)
            {
                namelabel.Text = "Winner";
                roundLabel.IsVisible = false;
                PlayByPicker.IsVisible = false;
                // The winner containers are shared fields reused on every rebuild, so they are
                // cleared before being refilled.
                WinnerGrid.Children.Clear();
                WinnerNameStackLayout.Children.Clear();
                WinnerseedStackLayout.Children.Clear();

                // Each winning member gets its own line. With no winner yet, a single "--" is
                // shown.
                if (data.Tournament.Winner.Count > 0)
                {
                    foreach (PlayerInput item in data.Tournament.Winner)
                    {
                        MyLabel memberlabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, Text = item.Name, VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };
                        WinnerNameStackLayout.Children.Add(memberlabel);
                    }
                }
                else
                {
                    MyLabel memberlabel = new MyLabel { Style = CustomStyles.TournamentOpponentLabelStyle, Text = "--", VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };
                    WinnerNameStackLayout.Children.Add(memberlabel);
                }

                WinnerGrid.Children.Add(WinnerNameStackLayout, 0, 0);

                // A seed shows in parentheses beside the names, so seed 2 shows as "(2)".
                if (data.Tournament.Seed != null)
                {
                    WinnerSeedLabel.Text = "(" + data.Tournament.Seed?.ToString() + ")";
                    WinnerseedStackLayout.Children.Add(WinnerSeedLabel);

                    WinnerGrid.Children.Add(WinnerseedStackLayout, 1, 0);
                }

                var topView = new BoxView { Style = CustomStyles.TournamentU1HorizontalIconView };

                // The winner block goes in the winner column at row Top, which is 1, just under
                // the header.
                OpponentViewGrid.Children.Add(winnerlayout, roundId, Top);
            }
            else
            {
                var round = data.Tournament.Rounds[roundId];
                namelabel.Text = round.Name;
                // The picker is given a date only when the round has a play-by date; otherwise it
                // keeps its "-" placeholder.
                if(round.PlayBy != null) { 
                    PlayByPicker.SetDate(Convert.ToDateTime(round.PlayBy));
                }

                for (int i = 0; i < round.Matches.Count; i++)
                {
                    try
                    {
                        var topView = new BoxView { Style = CustomStyles.TournamentU1HorizontalIconView };
                        var middleView = new BoxView { Style = CustomStyles.TournamentU1HorizontalIconView };
                        var bottomView = new BoxView { Style = CustomStyles.TournamentU1HorizontalIconView };
                        var topView1 = new BoxView { Style = CustomStyles.TournamentU1HorizontalIconView };
                        var lastView = new BoxView { Style = CustomStyles.TournamentU2HorizontalIconView, VerticalOptions = LayoutOptions.EndAndExpand };
                        var lastView1 = new BoxView { Style = CustomStyles.TournamentU2HorizontalIconView, VerticalOptions = LayoutOptions.StartAndExpand };
                        var catView = new BoxView { Style = CustomStyles.TournamentVerticalIconView, VerticalOptions = LayoutOptions.EndAndExpand };
                        var dayView = new BoxView { Style = CustomStyles.TournamentVerticalIconView, VerticalOptions = LayoutOptions.StartAndExpand };
                        // Both sides receive the same match data (result, home participant id,
                        // round and match indexes, match id and sport). They differ only in which
                        // side is passed and the isHome flag. Taps on either side go to
                        // Opponent1_Tapped.
                        OpponentView opponent1 = new OpponentView(round.Matches[i].Home, data.NumberOfMRU, roundId, i, round.Matches[i].Result, true, round.Matches[i].HomeParticipantId, data.TeamType, round.Matches[i].Id, data.Sport) { VerticalOptions = LayoutOptions.CenterAndExpand };
                        OpponentView opponent2 = new OpponentView(round.Matches[i].Away, data.NumberOfMRU, roundId, i, round.Matches[i].Result, false, round.Matches[i].HomeParticipantId, data.TeamType, round.Matches[i].Id, data.Sport) { VerticalOptions = LayoutOptions.CenterAndExpand };
                        opponent1.Tapped += Opponent1_Tapped;
                        opponent2.Tapped += Opponent1_Tapped;

                        // Each match takes two rows, home then away, with a 20 bottom margin after
                        // the away side to separate pairs. For example, a round with 2 matches
                        // uses rows 1 to 4 under its header in row 0.
                        OpponentViewGrid.Children.Add(opponent1, roundId, Top);
                        opponent1.Margin = new Thickness(0, 0, 0, 0);
                        Top++;

                        OpponentViewGrid.Children.Add(opponent2, roundId, Top);
                        opponent2.Margin = new Thickness(0, 0, 0, 20);
                        Top++;
                    }
                    catch (Exception ex)
                    {
                        _ = ex;
                    }
                }
                // Resets the row cursor so the next round's column starts at row 0.
                Top = 0;
            }

          

           
        }


        #region Helper Functions
        /// <summary>
        /// Builds the display name for one side. No members gives "--". A single member gets "
        /// (home) " when homeParticipant equals its name or its id. Several members are joined with
        /// " / " and get no home marker. A seed, if present, is added in parentheses. For example,
        /// members Red and Blue with seed 3 give "Red / Blue (3)".
        /// </summary>
        public static string FormatName(List<PlayerInput> memberArray, string homeParticipant, int? seed)
        {
            string result = "";

            if (memberArray == null || memberArray.Count == 0)
            {
                result = "--";
            }
            else if (memberArray != null && memberArray.Count == 1)
            {
                if (homeParticipant == memberArray[0].Name || homeParticipant == memberArray[0].Id)
                {
                    result = memberArray[0].Name + " (home) ";
                }
                else
                {
                    result = memberArray[0].Name;
                }
            }
            else
            {
                foreach (var item in memberArray)
                {
                    result = result + item.Name + " / ";
                }

                // Removes the trailing " / " (three characters) left by the loop.
                result = result.Substring(0, result.Length - 3); ;
            }

            if (seed != null)
            {
                result = result + " (" + seed.ToString() + ")";
            }

            return result;
        }

        /// <summary>
        /// Returns the score text for one side, with each value followed by a space. Cricket sides
        /// (matched case-insensitively) with MRU, MRUValue and SubMatch show "MRU/MRUValue
        /// (SubMatch)". For example, 150, 7 and 20 give " 150/7 (20) ". Other sides run each entry
        /// in Scores through the result rules below. numberofmru, roundindex and matchindex do not
        /// change the output.
        /// </summary>
        public static string FormatScores(int numberofmru, int roundindex, int matchindex, MatchResult result, bool isHome, string sport, TournamentSideView tournamentSideView)
        {
            string scoreValues = "";
            var lstScores = tournamentSideView.Scores;

            if (sport.IsNotNullOrEmpty() && sport.ToLower().Equals("cricket") && tournamentSideView.MRU.IsNotNull() && tournamentSideView.MRUValue.IsNotNull() && tournamentSideView.SubMatch.IsNotNull())
            {
                scoreValues = $" {tournamentSideView.MRU.Value.ToString("0.#####")}/{tournamentSideView.MRUValue.Value.ToString("0.#####")} ({tournamentSideView.SubMatch.Value.ToString("0.#####")}) ";
            }
            else if (lstScores.IsNotNullAndEmpty())
            {
                for (int i = 0; i < lstScores.Count; i++)
                {
                    // Values print with up to five decimals and no trailing zeros, so 6 gives "6"
                    // and 6.5 gives "6.5". A null entry starts as empty.
                    string score = lstScores[i] != null ? lstScores[i].Value.ToString("0.#####") : ""; ;

                    // The side that lost by default or forfeit shows no scores at all.
                    if ((isHome && (result == MatchResult.AwayWonByDefault || result == MatchResult.AwayWonByForfeit)) || (!isHome && (result == MatchResult.HomeWonByDefault || result == MatchResult.HomeWonByForfeit)))
                    {
                        score = "";
                    }
                    else if ((isHome && result == MatchResult.HomeWonByDefault) || (!isHome && result == MatchResult.AwayWonByDefault))
                    {
                        if (i == 0)
                        {
                            score = "BYE";
                        }
                        else
                        {
                            score = "";
                        }
                    }
                    else if ((isHome && result == MatchResult.HomeWonByForfeit) || (!isHome && result == MatchResult.AwayWonByForfeit))
                    {
                        if (i == 0)
                        {
                            score = "W/O";
                        }
                        else
                        {
                            score = "";
                        }
                    }
                    else
                    if (string.IsNullOrEmpty(score))
                    {
                        switch (result)
                        {
                            case MatchResult.None:
                            case MatchResult.HomeWonByForfeit:
                            case MatchResult.AwayWonByForfeit:
                                {
                                    score = "-";
                                    break;
                                }
                        }
                    }

                    if (string.IsNullOrEmpty(score))
                    {
                        if (result == MatchResult.AwardWin || result == MatchResult.AwardLoss)
                        {
                            score = "";
                        }
                    }

                    // Empty entries are skipped. For example, a BYE winner with scores [6, 4] gets
                    // just "BYE ".
                    if (!string.IsNullOrEmpty(score))
                    {
                        scoreValues = scoreValues + score + " ";
                    }
                }
            }

            return scoreValues;
        }
        #endregion

        /// <summary>
        /// True for the side credited with a default or forfeit win, for home on AwardWin, and for
        /// away on AwardLoss. Every other result returns false, including ordinary played matches.
        /// </summary>
        public static bool IsWinner(MatchResult result, bool isHome)
        {
            if ((isHome && (result == MatchResult.HomeWonByDefault || result == MatchResult.HomeWonByForfeit || result == MatchResult.AwardWin)) || (!isHome && (result == MatchResult.AwayWonByDefault || result == MatchResult.AwayWonByForfeit || result == MatchResult.AwardLoss)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// After the user confirms, saves the picked date for the round whose index is in the
        /// picker's ClassId. On "Success" the round in data is updated, so the in-memory bracket
        /// matches without a reload. On refusal or failure the picker goes back to OldDate.
        /// </summary>
        private async void PlayByPicker_DateSelected(object sender, DateTime e)
        {
            try
            {
                var PlayByPicker = sender as CustomDatePicker;
                if (await Application.Current.MainPage.DisplayAlert("Are you sure you want to update round date?", "Confirmation", "Yes", "No"))
                {
                    var obj = new SetRoundDetailObj();
                    obj.SetRoundDetail = new SetRoundDateInputModel
                    {
                        CommunityId = Settings.CurrentCommunityId,
                        CurrentUser = Settings.UserName,
                        Id = TournamentId,
                        PlayBy = PlayByPicker.SelectedDate.ToString("dd/MM/yyyy"),
                        RoundIndex = PlayByPicker.ClassId
                    };


                    var model = new TournamentServices();

                    ShowPopup(progressLoadingView, true);
                    var res = await model.SetRoundDate(obj);
                    ClosePopup();

                    // Only the exact "Success" reply updates data. Any other reply restores the
                    // old date and shows the server's text as the error.
                    if (res == "Success")
                    {
                        SelectedRoundId = Convert.ToInt32(PlayByPicker.ClassId);
                        data.Tournament.Rounds[SelectedRoundId].PlayBy = PlayByPicker.SelectedDate;
                    }
                    else
                    {
                        PlayByPicker.SetDate(PlayByPicker.OldDate);
                        await MethodExtensions.ErrorMessage(null, res);
                    }
                }
                else
                {
                    PlayByPicker.SetDate(PlayByPicker.OldDate);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Decides whether the user may open match editing. A null or false
        /// DisableCaptainResultEntry means captains are allowed to enter results. With score cards,
        /// administrators, allowed captains and users with CurrentUserCanEditMatch pass. Without
        /// score cards, canEditScore also passes.
        /// </summary>
        private bool canViewModalScreen(TournamentMatchView match)
        {
            var isCaptainEntryDisabled = false;
            if (data.DisableCaptainResultEntry == null || data.DisableCaptainResultEntry == false)
            {
                isCaptainEntryDisabled = false;
            }
            else
            {
                isCaptainEntryDisabled = true;
            }
            if (data.IncludeScoreCard)
            {
                if (data.IsUserAdministrator || (match.IsMatchCaptain && !isCaptainEntryDisabled) || data.CurrentUserCanEditMatch)
                {
                    return true;
                }
            }
            else if (data.IsUserAdministrator || data.CurrentUserCanEditMatch || (match.IsMatchCaptain && !isCaptainEntryDisabled) || data.canEditScore)
            {
                return true;
            }

            return false;
        }

        public async Task<DisplayTournamentView> loadData()
        {
            var obj = new TournamentDetails();
            // The community id is the part after the first "/" of the current id, or the shared
            // item's host community when there is one. For example, "abc/123" gives "123". With no
            // "/", IndexOf returns -1 and the whole id is kept.
            obj.DisplayTournamentDetail = new TournamentDisplayInputModel
            {
                CommunityId = SharedItem == null ? Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf('/') + 1) : SharedItem.HostCommunityId,
                CurrentUser = Settings.UserName,
                Id = TournamentId
            };

            var data = new DisplayTournamentView();

            var model = new TournamentServices();
            ShowPopup(progressLoadingView, true);
            var result = await model.GetTournamentDetails(obj);
            ClosePopup();
            return result;

        }

        /// <summary>
        /// Same request as loadData, but the response also carries fixture data.
        /// loadTournamentDetails uses it. Exceptions are not caught here; they reach the caller's
        /// catch, which shows the empty state.
        /// </summary>
        public async Task<DisplayTournamentWithFixtures> loadDataWithFixtures()
        {
            var obj = new TournamentDetails();
            obj.DisplayTournamentDetail = new TournamentDisplayInputModel
            {
                CommunityId = SharedItem == null ? Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf('/') + 1) : SharedItem.HostCommunityId,
                CurrentUser = Settings.UserName,
                Id = TournamentId
            };

            var data = new DisplayTournamentWithFixtures();

            var model = new TournamentServices();
            ShowPopup(progressLoadingView, true);
            var result = await model.GetTournamentDetailsWithFixtures(obj);
            ClosePopup();
            return result;

        }

        /// <summary>
        /// The header's league button simply closes this page and returns to the previous one.
        /// </summary>
        private void BannerView_LeagueButtonClicked(object sender, bool e)
        {
            try
            {
                App.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }


        /// <summary>
        /// Opens result entry for a tapped match. The event string is split on commas: parts 0 and
        /// 2 must parse as integers, and part 1 is used as the match id for the fetch. For example,
        /// "1,xyz,0" gives round 1, Id "xyz" and MatchId 0. Without a subscription, or free team
        /// score entry for team tournaments, the upgrade view is shown instead.
        /// </summary>
        private async void Opponent1_Tapped(object sender, string e)
        {
            try
            {
                ShowPopup(progressLoadingView, true);
                var indexes = e.Split(',');
                var roundId = Convert.ToInt32(indexes[0]);
                var Id = indexes[1];
                var MatchId = Convert.ToInt32(indexes[2]);

                if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled || SubscriptionHelper.IsEnableFreeTeamScoreEntry(data.TeamType == TeamType.Team))
                {
                    MatchResultView fixtureDetails = new MatchResultView { Username = Settings.UserName, ActivityId = TournamentId, MatchId = Id, ActivityType = ActivityType.Tournament.ToString(), Id = Settings.CurrentCommunityIdWithoutCollection };
                    PlayerLeagueServices playerLeagueServices = new PlayerLeagueServices();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(progressLoadingView, true);
                    // The fixture fetch shows its popup on whichever page is current in the
                    // navigation stack. This page's own popup is closed after the routing below.
                    fixtureDetails = await playerLeagueServices.GetFixtureDetails(fixtureDetails);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    if (fixtureDetails != null && string.IsNullOrEmpty(fixtureDetails.ErrorMessage))
                    {
                        // A result page opens only when both sides have members or a result
                        // already exists. Otherwise the user is told that the players are not set.
                        if (((fixtureDetails.Match.Home.Members != null && fixtureDetails.Match.Home.Members.Count > 0) && (fixtureDetails.Match.Away.Members != null && fixtureDetails.Match.Away.Members.Count > 0)) || fixtureDetails.Match.Result != MatchResult.None)
                        {
                            // Routing order: Singles and Dee always use the player result page,
                            // score-card tournaments use ScoreCardPage, single-MRU sports use the
                            // player page, and all others use the team result page.
                            if (fixtureDetails.Tournament.TeamType == TeamType.Singles || fixtureDetails.Tournament.TeamType == TeamType.Dee)
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new AddPlayerLeagueMatchResultPage(fixtureDetails, fixtureDetails.ActivityId, fixtureDetails.Match.Id, fixtureDetails.ActivityType));
                            }
                            else if (data.IncludeScoreCard)
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new ScoreCardPage(fixtureDetails));
                            }
                            else if (data.IsSingleMRUSport)
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new AddPlayerLeagueMatchResultPage(fixtureDetails, fixtureDetails.ActivityId, fixtureDetails.Match.Id, fixtureDetails.ActivityType));
                            }
                            else
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new AddTeamLeagueMatchResultPage(fixtureDetails));
                            }
                        }
                        else
                        {
                            await DisplayAlert("Information", "Players are not set", "OK");
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, null);
                    }
                    ClosePopup();
                }
                else
                {
                    ClosePopup();
					ShowSubscriptionUpgradeView();
                }

            }
            catch (Exception ex)
            {
                _ = ex;
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }

        }


        #region

        /// <summary>
        /// Function to Get All fixtures Api
        /// </summary>
        /// <returns></returns>
        public async Task<bool> LoadFixtures(FixtureListView Model = null, string date = "", MatchStatus MatchStates = 0, bool forResultTab = false, bool forCalendar = false)
        {
            // Loads one batch of fixtures in one of two modes. List mode applies filterDate,
            // filterMatchStatus and page fixturePageNo, 10 per page, and appends to
            // slFixtureTabFixturesList. Calendar mode (forCalendar) asks for a single date and
            // fills slFixtureTabCalendarFixturesList. A supplied Model skips the request. It
            // returns true whether or not the request succeeds. Page 1 starts a fresh list.
            if(fixturePageNo == 1)
            {
				slFixtureTabFixturesList.Children.Clear();
			}
			// The calendar list shows one day at a time, so it is always cleared before a calendar
			// load.
			if (forCalendar)
            {
                slFixtureTabCalendarFixturesList.Children.Clear();
            }

            try
            {
                FixtureFilterInputClass Input;
                // PageSize 10 has to match the full-page check that decides whether Load More
                // appears. The community id is again the part after the first "/", and TeamId is
                // the picker's selected value, or null when nothing is selected.
                Input = new FixtureFilterInputClass
                {
                    FixtureFilterInput = new FixtureFilterInput
                    {
                        Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf('/') + 1),
                        ActivityType = ActivityType.Tournament,
                        Username = Settings.UserName,
                        TeamId = pickerTeam.SelectedItem?.Value,
                        InnerId = TournamentId,
                        SeasonNumber = 0,
                        PageSize = 10
                    }
                };

                if (forCalendar)
                {
                    Input.FixtureFilterInput.IsSingleDate = true;
                    Input.FixtureFilterInput.MatchStatus = MatchStates;
                    Input.FixtureFilterInput.Date = date;
                }
                else
                {
                    // List mode sends the saved filter date and status, not the method's date and
                    // MatchStates arguments.
                    Input.FixtureFilterInput.Date = filterDate;
					Input.FixtureFilterInput.PageNumber = fixturePageNo;
					Input.FixtureFilterInput.MatchStatus = filterMatchStatus;
                }

                TeamServices teamServices = new TeamServices();
                FixtureListView res = new FixtureListView();
                ShowPopup(progressLoadingView, true);
                if (Model == null)
                    res = await teamServices.GetAllFixtures(Input);
                else
                {
                    res = Model;
                }
                // A null response leaves the empty-state labels in place of cards.
                if (res == null)
                {
                    if(forCalendar)
                    {
                        slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    else
                    {
                        slFixtureTabFixturesList.Children.Add(lblNoMessageForFixture);
                    }
                    slFixtureTabFixturesList.Children.Add(lblNoMessageForFixture);
                }
                else
                {
                    // Fills the team picker once, from the participant list that came with the
                    // tournament, on the first successful response.
                    if (isInit)
                    {
                        isInit = false;
                        if (data != null && data.FixtureFilterInput != null && data.FixtureFilterInput.ParticipantQueryList != null && data.FixtureFilterInput.ParticipantQueryList.Count > 0)
                        {
                            List<ListData> lstMember = new List<ListData>();
                            lstMember = data.FixtureFilterInput.ParticipantQueryList.Select(x => new ListData
                            {
                                Title = x.Text,
                                Value = x.Value
                            }).ToList();
                            pickerTeam.ItemSource(lstMember);
                        }
                    }

                    // Each fixture becomes a card with a toast when it is saved. A card that fails
                    // to build is skipped, so the others still show.
                    if (res.Matches != null && res.Matches.Count > 0)
                    {
                        foreach (FixtureListItem item in res.Matches)
                        {
                            try
                            {
                                AllFixtureSubView allFixtureSubView = new AllFixtureSubView(
                                    item,
                                    res.IsUserAdministrator,
                                    true,
                                    false,
                                    item.LockFixtureDates,
                                    item.TeamType,
                                    0,
                                    res.LeagueMessage,
                                    res.TournamentMessage,
                                    false,
                                    true,
                                    true,
                                    false);
                                allFixtureSubView.IsUpdated += (sender, e) =>
                                {
                                    DependencyService.Get<IToastNotification>(DependencyFetchTarget.GlobalInstance).ShowMessage("Fixture saved", false);
                                };
                                if (forCalendar)
                                {
                                    slFixtureTabCalendarFixturesList.Children.Add(allFixtureSubView);
                                }
                                else
                                {
									slFixtureTabFixturesList.Children.Add(allFixtureSubView);
								}
							}
                            catch (Exception ex)
                            {
                                _ = ex;
                            }
                        }

                        // When cards arrive, the list's empty label is removed in case an earlier
                        // call left it there.
                        if (slFixtureTabFixturesList.Children.Contains(lblNoMessageForFixture))
                        {
                            slFixtureTabFixturesList.Children.Remove(lblNoMessageForFixture);
                        }
                    }

					// Each list that ends up with no children gets its own empty label.
					if (slFixtureTabFixturesList.Children.Count == 0)
					{
						slFixtureTabFixturesList.Children.Add(lblNoMessageForFixture);

					}

					if (slFixtureTabCalendarFixturesList.Children.Count == 0)
					{
						slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);

					}

					// Load More is removed and, only if this page has exactly 10 matches (the
					// requested PageSize), added back at the end, so it always follows the newest
					// cards. For example, 23 fixtures load as 10, 10 and 3, and the button is gone
					// after the third page.
					slFixtureTabFixturesList.Children.Remove(fixtureTabLoadMoreButton);
					if (res.Matches.Count == 10)
					{
						slFixtureTabFixturesList.Children.Add(fixtureTabLoadMoreButton);
					}
				}

                ClosePopup();

            }
            catch (Exception ex)
            {
                _ = ex;
                await MethodExtensions.ErrorMessage(null, null);
            }
            finally
            {
                ClosePopup();
            }
            return true;
        }

        /// <summary>
        /// Opens the filter panel over the fixtures area by hiding the list, the calendar and its
        /// scroll view.
        /// </summary>
        private void TgrFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                slFixtureTabFixturesList.IsVisible = false;
                slFixtureFilter.IsVisible = true;
                fixturesCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// Keeps each radio group exclusive in code. The radio that raised the event sets
        /// isListView or filterMatchStatus, and the other radios in its group are unchecked.
        /// </summary>
        private void RadioList_CheckChanged(object sender, bool e)
        {
            try
            {
                switch ((sender as RoundRadioButton).ClassId)
                {
                    case "0":
                        {
                            isListView = true;
                            radioCalendar.Checked = false;
                            break;
                        }
                    case "1":
                        {
                            isListView = false;
                            radioList.Checked = false;
                            break;
                        }
                    case "00":
                        {
                            filterMatchStatus = MatchStatus.All;
                            radioComingUp.Checked = false;
                            radioNotPlayed.Checked = false;
                            radioCompleted.Checked = false;
                            break;
                        }
                    case "11":
                        {
                            filterMatchStatus = MatchStatus.ComingUp;
                            radioAll.Checked = false;
                            radioNotPlayed.Checked = false;
                            radioCompleted.Checked = false;
                            break;
                        }
                    case "22":
                        {
                            filterMatchStatus = MatchStatus.NotPlayed;
                            radioAll.Checked = false;
                            radioComingUp.Checked = false;
                            radioCompleted.Checked = false;
                            break;
                        }
                    case "33":
                        {
                            filterMatchStatus = MatchStatus.Completed;
                            radioAll.Checked = false;
                            radioComingUp.Checked = false;
                            radioNotPlayed.Checked = false;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// Applies the filters. Dates equal to default(DateTime) count as unset. Both dates set
        /// give "from - to"; one date set gives just that date; none gives an empty string. List
        /// mode reloads page 1. Calendar mode creates the calendar if needed, marks the dates that
        /// have fixtures, and shows it.
        /// </summary>
        private async void BtnSeeFixture_Clicked(object sender, EventArgs e)
        {
            try
            {
                string date = string.Empty;
                if (pickerFromDate.SelectedDate == default(DateTime) && pickerToDate.SelectedDate == default(DateTime))
                {
                    date = string.Empty;
                }
                else if (pickerFromDate.SelectedDate != default(DateTime) && pickerToDate.SelectedDate != default(DateTime))
                {
                    date = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy") + " - " + pickerToDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                else if (pickerFromDate.SelectedDate != default(DateTime))
                {
                    date = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                else if (pickerToDate.SelectedDate != default(DateTime))
                {
                    date = pickerToDate.SelectedDate.ToString("dd/MM/yyyy");
                }

                filterDate = date;
				fixturePageNo = 1;
				isFilterApplied = true;
                // Shows the filter icon and the "Filters applied" label so users can tell the list
                // is filtered.
                imgFilter.IsVisible = lblFilter.IsVisible = true;

                // List mode hides the filter panel and calendar, shows the list, and reloads page
                // 1 with the new filters.
                if (isListView)
                {
                    slFixtureFilter.IsVisible = false;
                    slFixtureCalendar.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = false;
                    fixturesCalendarScrollView.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = true;
                    await LoadFixtures();
                    return;
                }

                // The calendar is created on first use only, so its DateChanged and
                // MonthYearChanged handlers are attached exactly once.
                if (fixtureCalendarView.IsNull())
                {
                    fixtureCalendarView = new FixtureCalendarView(false, false);
                    slFixtureCalendar.Children.Add(fixtureCalendarView);
                    fixtureCalendarView.DateChanged += FixtureCalendarView_DateChanged;
                    fixtureCalendarView.MonthYearChanged += FixtureCalendarView_MonthChanged;
                }

                // With no date chosen, the calendar opens on the current month. Server dates use
                // "/" and are changed to "-" so they match the calendar's dd-MM-yyyy format.
                // Today's fixtures load only if today is marked.
                if (date.IsNullOrEmpty())
                {
                    TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput();
                    teamFixturesDateInput.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                    teamFixturesDateInput.TeamId = pickerTeam.SelectedItem?.Value;
                    teamFixturesDateInput.Month = DateTime.Now.ToString("MM");
                    teamFixturesDateInput.Year = DateTime.Now.ToString("yyyy");
                    teamFixturesDateInput.MatchStatus = filterMatchStatus;
                    teamFixturesDateInput.ActivityId = TournamentId;
                    teamFixturesDateInput.ActivityType = ActivityType.Tournament;

                    ShowPopup(progressLoadingView, true);
                    var allDates = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                    ClosePopup();
                    if (allDates.IsNotNullAndEmpty())
                    {
                        fixtureCalendarView.myDateList = allDates.Select(x => x.Value.Replace('/', '-')).ToList();
                    }
                    fixtureCalendarView.Todaydate = DateTime.Now;
                    fixtureCalendarView.UserSelectedDate = DateTime.Now;
                    fixtureCalendarView.UpdateCalendar(DateTime.Now);

                    if (fixtureCalendarView.myDateList.Any(x => x == DateTime.Now.ToString("dd-MM-yyyy")))
                    {
                        await LoadFixtures(date: DateTime.Now.ToString("dd/MM/yyyy"), MatchStates: filterMatchStatus, forCalendar: true);
                    }
                    else
					{
						slFixtureTabCalendarFixturesList.Children.Clear();
					}
                } 
                else
                {
                    // For a range, only the text before the first space (the from date) positions
                    // the calendar. Its day, month and year parts build selecteDate, and the month
                    // and year text go into the query.
                    string[] dates = date.Split(' ')[0].Split('/');
                    DateTime selecteDate = new DateTime(Convert.ToInt16(dates[2]), Convert.ToInt16(dates[1]), Convert.ToInt16(dates[0]));

                    TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput();
                    teamFixturesDateInput.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                    teamFixturesDateInput.TeamId = pickerTeam.SelectedItem?.Value;
                    teamFixturesDateInput.Month = dates[1];
                    teamFixturesDateInput.Year = dates[2];
                    teamFixturesDateInput.MatchStatus = filterMatchStatus;
                    teamFixturesDateInput.ActivityId = TournamentId;
                    teamFixturesDateInput.ActivityType = ActivityType.Tournament;

                    ShowPopup(progressLoadingView, true);
                    var allDates = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                    ClosePopup();
                    // Here the day list is cleared and no day's fixtures are requested. Fixtures
                    // load when a date is tapped.
                    slFixtureTabCalendarFixturesList.Children.Clear();
                    if (allDates.IsNotNullAndEmpty())
                    {
                        fixtureCalendarView.myDateList = allDates.Select(x => x.Value.Replace('/', '-')).ToList();
                    }
                    fixtureCalendarView.Todaydate = selecteDate;
                    fixtureCalendarView.UserSelectedDate = selecteDate;
                    fixtureCalendarView.SetMonth(selecteDate);
                    fixtureCalendarView.UpdateCalendar(selecteDate);
                }
                // Calendar mode hides the filter panel and the list, and shows the calendar with
                // its scroll view.
                slFixtureCalendar.IsVisible = true;
                slFixtureFilter.IsVisible = false;
                slFixtureTabFixturesList.IsVisible = false;
                fixturesCalendarScrollView.IsVisible = true;
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// Resets every filter to its default: no date, NotPlayed, list view, page 1 and no team.
        /// The date pickers and radios are reset to match, then page 1 of the list reloads. Both
        /// view radios end up unchecked while isListView is true.
        /// </summary>
        private async void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            try
            {
                filterDate = string.Empty;
                filterMatchStatus = MatchStatus.NotPlayed;
                fixturePageNo = 1;

                pickerFromDate.SetDate(null);
                pickerToDate.SetDate(null);

                isListView = true;
                radioList.Checked = false;
                radioCalendar.Checked = false;
                radioAll.Checked = false;
                radioComingUp.Checked = false;
                radioNotPlayed.Checked = true;
                radioCompleted.Checked = false;

                slFixtureFilter.IsVisible = false;
                pickerTeam.SetItemValue(null);
                slFixtureTabFixturesList.IsVisible = true;
                fixturesCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;
                await LoadFixtures();
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// A tapped day is highlighted, then that day's fixtures load into the calendar list using
        /// the current status filter.
        /// </summary>
        private async void FixtureCalendarView_DateChanged(object sender, EventArgs<DateTime> e)
        {
            try
            {
                fixtureCalendarView.UpdateCalendar(e.Value);
                await LoadFixtures(date: e.Value.ToString("dd/MM/yyyy"), MatchStates: filterMatchStatus, forCalendar: true);
            }
            catch (Exception ex)
            {
                _ = ex;
            }
        }

        /// <summary>
        /// Re-fetches the fixture dates when the calendar changes month. An empty or null reply
        /// sets an empty list, so the previous month's marks do not linger. Fixtures load only if
        /// the new date itself has fixtures; otherwise the day list is cleared.
        /// </summary>
        private async void FixtureCalendarView_MonthChanged(object sender, DateTime e)
        {
            try
            {
                TeamFixturesDateInput teamFixturesDateInput = new TeamFixturesDateInput();
                teamFixturesDateInput.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                teamFixturesDateInput.TeamId = pickerTeam.SelectedItem?.Value;
                teamFixturesDateInput.Month = e.Date.ToString("MM");
                teamFixturesDateInput.Year = e.Date.ToString("yyyy");
                teamFixturesDateInput.MatchStatus = filterMatchStatus;
                teamFixturesDateInput.ActivityId = TournamentId;
                teamFixturesDateInput.ActivityType = ActivityType.Tournament;

                ShowPopup(progressLoadingView, true);
                var allDates = await TeamServices.GetTeamFixturesDate(teamFixturesDateInput);
                ClosePopup();

                if (allDates.IsNotNullAndEmpty())
                {
                    fixtureCalendarView.myDateList = allDates.Select(x => x.Value.Replace('/', '-')).ToList();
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
                    await LoadFixtures(date: e.ToString("dd/MM/yyyy"), MatchStates: filterMatchStatus, forCalendar: true);
                }
                else
				{
					slFixtureTabCalendarFixturesList.Children.Clear();
				}
			}
            catch (Exception ex)
            {
                _ = ex;
            }
        }

		/// <summary>
		/// Moves to the next page. LoadFixtures then appends to the list, because only page 1
		/// clears it.
		/// </summary>
		private async void FixtureTabLoadMoreButton_Clicked(object sender, EventArgs e)
		{
			fixturePageNo++;
			await LoadFixtures();
		}
		#endregion


		/// <summary>
		/// Sizes the fixtures tab to the space left after the header, a fixed 100 and the footer.
		/// For example, a content height of 700 with a header of 60 and a footer of 50 gives 490.
		/// The team picker label is set to the content width minus 60.
		/// </summary>
		private void TournamentDisplay_SizeChanged(object sender, EventArgs e)
        {
			try
			{
                AllFixtureViewContentView.HeightRequest = Content.Height - CustomStyles.HeaderGridHight - 100 - CustomStyles.FooterGridHeight;
                AllFixtureViewContentView.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - 100 - CustomStyles.FooterGridHeight;
                pickerTeam.PickerLabel.MinimumWidthRequest = Content.Width - 60;
                pickerTeam.PickerLabel.WidthRequest = Content.Width - 60;
            }
            catch (Exception ex)
			{
				_ = ex;
			}
           
		}
    }
}
