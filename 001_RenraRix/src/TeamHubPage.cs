using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.ActivityFinder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Shapes;

namespace RenraRix
{
    /// <summary>
    /// A CustomContentPage built wholly in code; every control the handlers or load methods must
    /// reach again after construction is kept in a field.
    /// </summary>
    public class TeamHubPage : CustomContentPage
    {
        /// <summary>
        /// Team the page works on. The constructor takes it from model.Team and LoadTeamDetail
        /// overwrites it from the loaded team; it goes into every member, fixture, verify and logo
        /// request.
        /// </summary>
        private string teamId { get; set; }
        /// <summary>
        /// Set by LoadTeamDetail; used in the welcome heading, the contacts description and the
        /// "Sent from" text of squad messages.
        /// </summary>
        private string teamName { get; set; }
        /// <summary>
        /// LoadTeamDetail sets this to team.TeamId, so it equals teamId; squad edits send it as
        /// GroupId and GetMerchantId as InnerId.
        /// </summary>
        private string groupId { get; set; }
        /// <summary>
        /// Sent as CategoryIdForSports in member queries and copied onto each member row; set
        /// together with teamTypeId in LoadTeamDetail.
        /// </summary>
        private string categoryId { get; set; }
        private string teamTypeId { get; set; }


        /// <summary>
        /// One loading view reused for every wait on this page; several methods show it on the
        /// navigation's current page rather than on this one.
        /// </summary>
        private LoadingView progressLoadingView = null;

        /// <summary>
        /// Raw ClassId of the last tapped date cell on the home tab, in dd/MM/yyyy form;
        /// OnAppearing reloads that date's fixtures when the fixture list must be refreshed.
        /// </summary>
        private string fixtureSelectionDate { get; set; }

        private HeaderView myHeader = null;

        private FooterView myFooter = null;

        /// <summary>
        /// Date text built by BtnSeeFixture_Clicked: empty, one dd/MM/yyyy date, or "from - to".
        /// The load-more handlers send it again so later pages keep the filter;
        /// BtnClearFilter_Clicked empties it.
        /// </summary>
        private string filterDate { get; set; }

        /// <summary>
        /// Member ids of everyone drawn in the contacts grid, handed to MemberDetailSubView with
        /// the tapped id. Only replaced when CaptainSupporterUI gets a non-empty list, so it is
        /// null before that.
        /// </summary>
        private List<string> lstMemberIds = null;

        /// <summary>
        /// 1-based page of the Fixtures list. LoadFixtures clears the list only when this is 1;
        /// FixtureTabLoadMoreButton_Clicked raises it and both filter buttons put it back to 1.
        /// </summary>
        private int fixturePageNo = 1;

        /// <summary>
        /// Same role as fixturePageNo for the Results list, raised by
        /// ResultTabLoadMoreButton_Clicked.
        /// </summary>
        private int resultPageNo = 1;

        /// <summary>
        /// model.Team after a successful LoadTeamDetail. UpdateMembers replaces its Captains and
        /// TeamSupporters, and CaptainSelectionTGR_Tapped reads them to preselect roles.
        /// </summary>
        private TeamListItem team { get; set; }

        /// <summary>
        /// Hub data. Null only from the parameterless constructor, in which case OnAppearing asks
        /// LoadTeamDetail to fetch it; replaced after each successful fetch.
        /// </summary>
        private TeamHubView model = null;

        /// <summary>
        /// Squad list being shown. Its enum name is sent as the flag of the member query and
        /// decides which collection LoadMembersAsync fills and which list the add and reject
        /// buttons read; only Clsquad_OnSwipe changes it.
        /// </summary>
        private TeamMemberFlag currentSquadAcvtiveTab = TeamMemberFlag.Selected;

        /// <summary>
        /// Passed to each AllFixtureSubView built by LoadFixtures.
        /// </summary>
        private int seasonNumber { get; set; } = 0;

        /// <summary>
        /// Copy of model.CanEditSquad. Gates the edit-contacts cell, the logo upload tap, the squad
        /// action buttons, and edit rights and check boxes on rows other than the viewer's own.
        /// </summary>
        private bool canEditSquad { get; set; }

        /// <summary>
        /// Read once as the search entry's ReturnCommand; pressing return calls Searched, which
        /// runs the search path with no sender.
        /// </summary>
        private ICommand _searchCommand => new Command(Searched);
        TabView tabView;
        /// <summary>
        /// These four strings are both the tab captions given in LoadTab and the values matched in
        /// TabView_SelectedIndexChanged and against tabView.SelectedTabName, so changing a caption
        /// changes what all those comparisons match.
        /// </summary>
        private const string FixtureText = "Fixtures";
        private const string ResultsText = "Results";
        private const string SquadText = "Squad";
        private const string HomeText = "Home";
        /// <summary>
        /// Tab descriptors in display order; LoadTab fills it and hands it to tabView.
        /// </summary>
        private List<TabBindings> tabBindings;


        private bool isFilterApplied { get; set; }

        /// <summary>
        /// When true, OnAppearing leaves the navigation stack as it is instead of pruning the
        /// finder page beneath this one.
        /// </summary>
        private bool isFromMyPlay { get; set; }

        /// <summary>
        /// Match status picked in the filter. BtnClearFilter_Clicked resets it to NotPlayed on
        /// Fixtures and Completed otherwise; LoadFixtures sends Completed on the Results tab
        /// whatever this holds.
        /// </summary>
        private MatchStatus filterMatchStatus { get; set; }

        /// <summary>
        /// Chooses between the paged list and the calendar for Fixtures and Results.
        /// BtnClearFilter_Clicked sets it true; the view radios set it true ("0") or false ("1").
        /// </summary>
        private bool isListView { get; set; }

        /// <summary>
        /// Members from the last load of the "in the team" list, unsorted and as returned. The
        /// message and payment taps use it, so both find nothing until that list has loaded once.
        /// </summary>
        private List<MemberListItem> TeamMember { get; set; }

        /// <summary>
        /// Carousel index last acted on by Clsquad_OnSwipe.
        /// </summary>
        private int squadOldIndex;

        //View
        private MyImage shadowImageForTab = null;
        /// <summary>
        /// Shadow under the squad header; the Squad tab hides shadowImageForTab and shows this one
        /// inside its own header.
        /// </summary>
        private MyImage squadShadowImage = null;
        private MyImage squadMessageRightArrow = null;
        private MyImage squadPaymentRightArrow = null;
        private MyImage squadMessageIcon = null;
        private MyImage squadPaymentIcon = null;
        private MyImage imgFilter = null;
        private MyImage imgFilterClose = null;

        /// <summary>
        /// Team logo. LoadTeamDetail sets it from team.Image, AddImage shows a newly picked photo
        /// in it, and squad editors get tgrUploadTeamLogo on it.
        /// </summary>
        private CircleImage teamIcon = null;

        /// <summary>
        /// Shows either the search icon or a cross; SearchTGR_Tapped reads the current Source to
        /// decide between searching and clearing.
        /// </summary>
        private MyImage searchImage = null;

        private StackLayout teamNameHeaderSL = null;

        private MyLabel teamNameLabel = null;

        /// <summary>
        /// Holds the name label, the verify and verified badges and, when LoadTeamDetail adds it,
        /// the payment badge.
        /// </summary>
        private StackLayout teamNameSL = null;

        private MyLabel teamContactHeaderLabel = null;

        private MyLabel teamContactHeaderDescriptionLabel = null;

        private MyLabel lblNoMessageForResultTab = null;
        private MyLabel lblNoMessageForFixtureTab = null;
        /// <summary>
        /// The calendar lists of both tabs use this one label for their no-match message.
        /// </summary>
        private MyLabel lblNoMessageForFixtureCalendarTab = null;

        //Contacts
        private StackLayout teamContactsSL = null;
        private MyLabel KitColorHeaderLabel = null;
        private MyImage imgHomeKit = null;
        private MyImage imgAwayKit = null;
        private MyLabel lblHomeKit = null;
        private MyLabel lblAwayKit = null;
        /// <summary>
        /// Proportional layout: kit image over the top 80 percent, caption over the bottom 20
        /// percent. Hidden until LoadTeamDetail finds the matching uniform.
        /// </summary>
        private AbsoluteLayout AbsHomeKitImage = null;
        private AbsoluteLayout AbsAwayKitImage = null;

        /// <summary>
        /// Row holding both kits; LoadTeamDetail makes it visible when at least one kit is.
        /// </summary>
        private StackLayout KitImageSL = null;

        /// <summary>
        /// Filled by CaptainSupporterUI, two cells per column with columns added as needed, and
        /// scrolled sideways by teamContactsScrollView.
        /// </summary>
        private Grid teamContactsListSL = null;

        private MyScrollView teamContactsScrollView = null;

        private MyLabel fixtureHeaderLabel = null;

        private MyLabel fixturesHeaderDescriptionLabel = null;

        private MyLabel lblPlayerRankingHeader = null;

        private MyLabel lblPlayerRankingDescriptionHeader = null;

        private MyLabel fixturesListHeaderDescriptionLabel = null;

        private MyLabel lblFilter = null;

        /// <summary>
        /// Horizontal strip of date cells built by FixtureDateUI.
        /// </summary>
        private MyScrollView fixturesDateSLScrollView = null;
        private MyScrollView fixturesCalendarScrollView = null;
        private MyScrollView resultsCalendarScrollView = null;
        private MyScrollView homeFixturesSLScrollView = null;

        private InnerScrollView fixturesTabFixturesListSLScrollView = null;

        private Button joinTeamButton = null;

        private Button removeFromSquadButton = null;

        private Button addToSquadButton = null;

        private Button btnReject = null;

        private Button cancelButton = null;

        private Button btnSeeFixture = null;

        private Button btnClearFilter = null;

        /// <summary>
        /// Appended after the last row of the Fixtures list when a page comes back with exactly 10
        /// matches, and removed again before the next page's rows are added.
        /// </summary>
        private MyButton fixtureTabLoadMoreButton = null;

        /// <summary>
        /// Same role as fixtureTabLoadMoreButton for the Results list.
        /// </summary>
        private MyButton resultTabLoadMoreButton = null;

        /// <summary>
        /// Wraps the join button; shown only on the Home tab and only when model.ShowJoin.
        /// </summary>
        private CustomShadowFrame joinTeamButtonFrame = null;

        private MyLabel inTheTeamLabel = null;

        private MyLabel appliedTeamLabel = null;

        private MyLabel eligibleTeamLabel = null;

        private MyLabel notEligibleTeamLabel = null;

        private MyLabel notInTheTeamLabel = null;

        private MyLabel squadMessageLabel = null;

        private MyLabel squadPaymentLabel = null;

        /// <summary>
        /// Home tab body: contacts, kit, fixture dates and ranking, in that order.
        /// </summary>
        private StackLayout homeTabSL = null;

        /// <summary>
        /// Horizontal row of squad panels, one per sub-tab; LoadTeamDetail adds them once and
        /// clsquad scrolls over it.
        /// </summary>
        private StackLayout squadTabSL = null;

        /// <summary>
        /// Squad header: sub-tab labels, search row and shadow. Visible only on the Squad tab.
        /// </summary>
        private StackLayout squadTabOtherDetailSL = null;

        /// <summary>
        /// Fixtures tab body. Its first three children are empty slots that receive the shared
        /// filter header, filter panel and calendar.
        /// </summary>
        private StackLayout slFixtureTab = null;
        /// <summary>
        /// Filter panel (view, date range, match status, buttons). One instance serves both
        /// Fixtures and Results.
        /// </summary>
        private StackLayout slFixtureFilter = null;
        /// <summary>
        /// Holds fixtureCalendarView once BtnSeeFixture_Clicked first creates it.
        /// </summary>
        private StackLayout slFixtureCalendar = null;
        private StackLayout slFilterView = null;
        private StackLayout slFilterDateRange = null;
        private StackLayout slFilterMatchStatus = null;
        /// <summary>
        /// Results tab body with the same slot layout as slFixtureTab.
        /// </summary>
        private StackLayout slResultsTab = null;

        /// <summary>
        /// Home fixture section; FixtureDateUI shows it once there are fixture dates.
        /// </summary>
        private StackLayout teamfixturesSL = null;

        /// <summary>
        /// Home fixtures for the selected date. LoadFixtures only appends here, so
        /// TgrFixtureDate_Tapped and OnAppearing clear it before loading.
        /// </summary>
        private StackLayout homefixturesSL = null;

        /// <summary>
        /// Paged Fixtures list; page 1 replaces its rows, later pages append.
        /// </summary>
        private StackLayout slFixtureTabFixturesList = null;
        /// <summary>
        /// Fixtures of one day picked in the calendar; cleared on every calendar load.
        /// </summary>
        private StackLayout slFixtureTabCalendarFixturesList = null;

        private StackLayout slResultTabCalendarFixturesList = null;
        /// <summary>
        /// Paged Results list, filled the same way as slFixtureTabFixturesList.
        /// </summary>
        private StackLayout slResultTabFixturesList = null;

        private StackLayout fixturesDateSL = null;

        /// <summary>
        /// First carousel panel: message and payment links, separator, loading indicator and the
        /// team list.
        /// </summary>
        private StackLayout inTheTeamMemberSL = null;

        private StackLayout appliedTeamMembersSL = null;

        private StackLayout eligibleTeamMembersSL = null;

        private StackLayout notEligibleTeamMembersSL = null;

        private StackLayout notInTeamMembersSL = null;

        private StackLayout appliedTeamMembersSearchSL = null;

        private StackLayout eligibleTeamMembersSearchSL = null;

        private StackLayout notEligibleTeamMembersSearchSL = null;

        private StackLayout notInTeamMembersSearchSL = null;

        /// <summary>
        /// Row of squad sub-tab labels; LoadTeamDetail adds them once, choosing the set by
        /// model.ShowCMView.
        /// </summary>
        private StackLayout squadTabSection = null;

        /// <summary>
        /// Date cell last highlighted; TgrFixtureDate_Tapped greys it when another cell is tapped.
        /// </summary>
        private StackLayout slFixtureDatePrevious = null;


        /// <summary>
        /// Player ranking section; PlayerRankingUI rebuilds its children.
        /// </summary>
        private StackLayout slPlayerRanking = null;



        #region Grid

        /// <summary>
        /// Empty slots in the two tab bodies. TabView_SelectedIndexChanged adds the single filter
        /// header, filter panel and calendar to the slots of whichever tab is being opened.
        /// </summary>
        private StackLayout slFixtureFilterHeaderOuter = null;
        private StackLayout slResultFilterHeaderOuter = null;

        private StackLayout slFixtureFilterOuter = null;
        private StackLayout slFixtureCalendarOuter = null;
        private StackLayout slResultCalendarOuter = null;
        private StackLayout slResultFilterOuter = null;

        /// <summary>
        /// Bottom squad buttons. Clsquad_OnSwipe rebuilds its columns and buttons for each sub-tab;
        /// it shows only on the Squad tab and only for squad editors.
        /// </summary>
        private Grid teamButtonGrid = null;

        private Grid gridFilterButton = null;

        /// <summary>
        /// Message and payment links in two equal columns; each link shows only with its permission
        /// from the model.
        /// </summary>
        private Grid squadMemberPaymentGrid = null;

        /// <summary>
        /// Search entry in a star column, search icon in an auto column.
        /// </summary>
        private Grid SearchView = null;

        /// <summary>
        /// Header over the fixture and result lists: title, filter icon, "Filter" text, and a close
        /// icon that replaces both while the filter is open.
        /// </summary>
        private Grid gridFixtureFilterHeader = null;

        /// <summary>
        /// Wrappers whose HeightRequest is set to rows times 40. The list views inside have
        /// scrolling off and fixed 40-unit rows, so this height lets the page's outer scroll view
        /// show every row. Example: 12 members give a height of 480.
        /// </summary>
        private StackLayout slTeamMemberListView = null;

        private StackLayout slAppliedMemberListView = null;

        private StackLayout slEligibleMemberListView = null;

        private StackLayout slNotEligibleMemberListView = null;

        private StackLayout slNotInTeamMemberListView = null;

        /// <summary>
        /// List views built by SquadListView, each bound to its own collection.
        /// </summary>
        private CustomListView TeamMemberListView = null;

        private CustomListView AppliedMemberListView = null;

        private CustomListView EligibleMemberListView = null;

        private CustomListView NotEligibleMemberListView = null;

        private CustomListView NotInTeamMemberListView = null;

        private MyEntry teamSearchEntry = null;

        private CustomFrameBorder frmSearchLayout = null;

        /// <summary>
        /// Single recognizer shared by every edit cell EditCaptaionUI builds.
        /// </summary>
        private TapGestureRecognizer captainSelectionTGR = null;

        private TapGestureRecognizer squadMemberMessageTGR = null;

        private TapGestureRecognizer squadMemberPaymentTGR = null;

        private TapGestureRecognizer squadTabTGR = null;

        private TapGestureRecognizer searchTGR = null;

        /// <summary>
        /// Shared by every contact cell; the cell's ClassId carries the member id.
        /// </summary>
        private TapGestureRecognizer memberSelectionTGR = null;
        private TapGestureRecognizer tgrFilter = null;
        /// <summary>
        /// Shared by every date cell; the cell's ClassId carries its dd/MM/yyyy date.
        /// </summary>
        private TapGestureRecognizer tgrFixtureDate = null;
        private TapGestureRecognizer tgrFixtureFilterClose = null;
        private TapGestureRecognizer tgrUploadTeamLogo = null;
        private TapGestureRecognizer tgrVerifyCrew = null;

        private MyLabel lblFilterViewHeader = null;
        private MyLabel lblFilterDateRangeHeader = null;
        private MyLabel lblFilterMatchStatusHeader = null;

        /// <summary>
        /// Popup for choosing captains and supporters; its SaveClicked is hooked once in the
        /// constructor.
        /// </summary>
        private TeamRoleSelectionView teamRoleSelectionView;

        /// <summary>
        /// Created by BtnSeeFixture_Clicked on the first switch to calendar view and kept
        /// afterwards; null until then, so the other handlers check it before use.
        /// </summary>
        private FixtureCalendarView fixtureCalendarView;

        /// <summary>
        /// One indicator that Clsquad_OnSwipe moves into whichever panel is loading;
        /// LoadMembersAsync hides it after a good response.
        /// </summary>
        private ActivityIndicator aiMemberList = null;

        /// <summary>
        /// Horizontal carousel over squadTabSL. Its SelectedIndex and the OnSwipe index are panel
        /// positions, which Clsquad_OnSwipe maps to squad flags.
        /// </summary>
        private CarouselLayout clsquad = null;

        private CustomFrameBorder frmVerifyCrewButton = null;
        private CustomFrameBorder frmVerifiedButton = null;
        private MyLabel lblVerifyCrewButton = null;
        private MyLabel lblVerifiedButton = null;
        private MyImage imgVerified = null;

        /// <summary>
        /// ClassIds: "0" list and "1" calendar for the view group; "00", "11", "22" and "33" for
        /// All, Coming up, Not Played and Completed. RadioList_CheckChanged switches on these
        /// strings.
        /// </summary>
        private RoundRadioButton radioList = null;
        private RoundRadioButton radioCalendar = null;
        private RoundRadioButton radioAll = null;
        private RoundRadioButton radioComingUp = null;
        private RoundRadioButton radioNotPlayed = null;
        private RoundRadioButton radioCompleted = null;

        /// <summary>
        /// Filter range; BtnSeeFixture_Clicked treats a picker whose SelectedDate is
        /// default(DateTime) as having no date.
        /// </summary>
        private CustomDatePicker pickerFromDate = null;
        private CustomDatePicker pickerToDate = null;

        /// <summary>
        /// ItemsSource of the squad list views; as observable collections, their adds and clears
        /// show in the lists directly.
        /// </summary>
        private ObservableCollection<CaptainWrappedSelectItem> TeamMemberList;
        private ObservableCollection<CaptainWrappedSelectItem> AppliedMembersList;
        private ObservableCollection<CaptainWrappedSelectItem> EligibleMemberList;
        private ObservableCollection<CaptainWrappedSelectItem> NotEligibleMemberList;
        private ObservableCollection<CaptainWrappedSelectItem> NotInTeamMemberList;

        private List<string> SelectedMembersForAddingToTeam = null;


        #endregion



        /// <summary>
        /// Sets model to null and builds none of the views; the constructor that takes a
        /// TeamHubView is the one that creates them.
        /// </summary>
        public TeamHubPage()
        {
            model = null;
        }

        /// <summary>
        /// Opens the hub of the team the caller has already loaded: home (contacts, kit, fixture
        /// dates, player ranking), squad, fixtures and results tabs. isFromMyPlay keeps the pages
        /// underneath when the hub comes back from the finder.
        /// </summary>
        public TeamHubPage(TeamHubView model, bool isFromMyPlay = false)
        {
            // Any exception while building goes to CommanException, so a failure partway leaves
            // the remaining fields unset.
            try
            {
                this.model = model;
                this.isFromMyPlay = isFromMyPlay;
                // Null-safe here; the builders below also check model with IsNotNull before
                // reading its flags.
                this.teamId = model?.Team?.TeamId;
                // 0 is the team panel, so Clsquad_OnSwipe ignores a move to panel 0 until another
                // panel has been chosen.
                squadOldIndex = 0;

                progressLoadingView = new LoadingView("Loading");
                myHeader = new HeaderView();
                myFooter = new FooterView();
                teamRoleSelectionView = new TeamRoleSelectionView();
                // The role popup raises SaveClicked with true for captains and false for
                // supporters; TeamRoleSelectionView_SaveClicked turns that into the matching
                // request.
                teamRoleSelectionView.SaveClicked += TeamRoleSelectionView_SaveClicked;

                // Collections exist before SquadListView binds them further down.
                TeamMemberList = new ObservableCollection<CaptainWrappedSelectItem>();
                AppliedMembersList = new ObservableCollection<CaptainWrappedSelectItem>();
                EligibleMemberList = new ObservableCollection<CaptainWrappedSelectItem>();
                NotEligibleMemberList = new ObservableCollection<CaptainWrappedSelectItem>();
                NotInTeamMemberList = new ObservableCollection<CaptainWrappedSelectItem>();

                // Tap recognizers; their handlers are attached in OnAppearing.
                captainSelectionTGR = new TapGestureRecognizer();
                squadMemberMessageTGR = new TapGestureRecognizer();
                squadMemberPaymentTGR = new TapGestureRecognizer();
                squadTabTGR = new TapGestureRecognizer();
                searchTGR = new TapGestureRecognizer();
                memberSelectionTGR = new TapGestureRecognizer();
                tgrFilter = new TapGestureRecognizer();
                tgrFixtureDate = new TapGestureRecognizer();
                tgrFixtureFilterClose = new TapGestureRecognizer();
                tgrUploadTeamLogo = new TapGestureRecognizer();
                tgrVerifyCrew = new TapGestureRecognizer();

                #region Team header
                teamIcon = new CircleImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.CenterAndExpand };
                teamNameLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand };
                teamNameSL = new StackLayout { Spacing = 5, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { teamNameLabel } };
                lblVerifyCrewButton = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Verify team", TextColor = Color.White };
                frmVerifyCrewButton = new CustomFrameBorder { Padding = new Thickness(10, 5, 10, 5), HasShadow = false, BackgroundColor = CustomColors.IXVODEXGreenColorHex, HorizontalOptions = LayoutOptions.Start, Content = lblVerifyCrewButton };
                frmVerifyCrewButton.GestureRecognizers.Add(tgrVerifyCrew);
                imgVerified = new MyImage { Source = CustomImages.GreenCheckImageSource, HeightRequest = 15, WidthRequest = 15 };
                lblVerifiedButton = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Verified" };
                frmVerifiedButton = new CustomFrameBorder { Padding = new Thickness(10, 5, 10, 5), HasShadow = false, HorizontalOptions = LayoutOptions.Start, Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Children = { imgVerified, lblVerifiedButton } } };
                // At most one badge shows: Verified when the team is verified, the verify button
                // only when the model offers it and the team is not yet verified. With a null
                // model both stay hidden.
                bool isTeamVerified = model.IsNotNull() && model.Team.IsNotNull() && model.Team.IsTeamVerified;
                frmVerifiedButton.IsVisible = isTeamVerified;
                frmVerifyCrewButton.IsVisible = model.IsNotNull() && model.ShowVerifyTeamButton && !isTeamVerified;
                teamNameSL.Children.Add(frmVerifyCrewButton);
                teamNameSL.Children.Add(frmVerifiedButton);
                teamNameHeaderSL = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 10, 15, 10), Spacing = 10, Children = { teamIcon, teamNameSL } };
                #endregion

                #region Tabs
                tabBindings = new List<TabBindings>();
                tabView = new TabView(true, false, true)
                {
                    TabBackgroundColor = Color.White,
                    TextColor = CustomColors.IXVODEXDarkGray,
                    SelectedTabBoxColor = CustomColors.PrimaryColorHex,
                    TabFontSize = CustomFonts.H4,
                    IsBold = true
                };
                // The handler receives the chosen tab's caption and switches on it.
                tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;
                // Shadow under the tab strip, hidden while the Squad tab shows its own.
                shadowImageForTab = new MyImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7 };
                #endregion

                #region Home tab
                teamContactHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Team contacts" };
                teamContactHeaderDescriptionLabel = new MyLabel { Style = CustomStyles.MyLabelStyle };
                // A Grid rather than a stack, so CaptainSupporterUI can place contacts two rows to
                // a column.
                teamContactsListSL = new Grid { Padding = 0, ColumnSpacing = 10, RowSpacing = 0 };
                teamContactsScrollView = new MyScrollView { Orientation = ScrollOrientation.Horizontal, Content = teamContactsListSL };
                teamContactsSL = new StackLayout { Padding = new Thickness(15, 10, 15, 0), Spacing = 5, Children = { teamContactHeaderLabel, teamContactHeaderDescriptionLabel, teamContactsScrollView } };

                // Hidden until LoadTeamDetail finds a home or away uniform.
                KitColorHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Kit colours", Margin = new Thickness(15, 10, 15, 0), IsVisible = false };
                imgHomeKit = new MyImage { Aspect = Aspect.AspectFit };
                imgAwayKit = new MyImage { Aspect = Aspect.AspectFit };
                lblHomeKit = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Home", HorizontalTextAlignment = TextAlignment.Center };
                lblAwayKit = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Away", HorizontalTextAlignment = TextAlignment.Center };
                AbsHomeKitImage = new AbsoluteLayout { HeightRequest = 120, WidthRequest = 100, IsVisible = false };
                AbsAwayKitImage = new AbsoluteLayout { HeightRequest = 120, WidthRequest = 100, IsVisible = false };
                // Both kit layouts get the same arrangement. With AbsoluteLayoutFlags.All the
                // bounds are proportions: the image starts at the top and spans 80 percent of the
                // height, the label sits at y = 1, which puts it on the bottom edge, 20 percent
                // high. In the 120-unit layout that is 96 units of image and 24 of label.
                foreach (var kit in new[] { new { Layout = AbsHomeKitImage, Image = imgHomeKit, Label = lblHomeKit }, new { Layout = AbsAwayKitImage, Image = imgAwayKit, Label = lblAwayKit } })
                {
                    AbsoluteLayout.SetLayoutFlags(kit.Image, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(kit.Image, new Xamarin.Forms.Rectangle(0, 0, 1, 0.8));
                    AbsoluteLayout.SetLayoutFlags(kit.Label, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(kit.Label, new Xamarin.Forms.Rectangle(0, 1, 1, 0.2));
                    kit.Layout.Children.Add(kit.Image);
                    kit.Layout.Children.Add(kit.Label);
                }
                KitImageSL = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 0, 15, 0), Spacing = 20, IsVisible = false, Children = { AbsHomeKitImage, AbsAwayKitImage } };

                fixtureHeaderLabel = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = MethodExtensions.FixtureTitleString };
                fixturesHeaderDescriptionLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Tap a date to see its fixtures." };
                fixturesDateSL = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 0, Spacing = 5 };
                fixturesDateSLScrollView = new MyScrollView { Orientation = ScrollOrientation.Horizontal, Content = fixturesDateSL };
                // The date strip greys the previously tapped day; it starts as an empty day.
                slFixtureDatePrevious = new StackLayout();
                homefixturesSL = new StackLayout { Padding = 0, Spacing = 5 };
                homeFixturesSLScrollView = new MyScrollView { Content = homefixturesSL };
                // Hidden until FixtureDateUI receives at least one date.
                teamfixturesSL = new StackLayout { Padding = new Thickness(15, 10, 15, 0), Spacing = 5, IsVisible = false, Children = { fixtureHeaderLabel, fixturesHeaderDescriptionLabel, fixturesDateSLScrollView, homeFixturesSLScrollView } };

                lblPlayerRankingHeader = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Player ranking" };
                lblPlayerRankingDescriptionHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "The team's players in ranking order." };
                // Hidden until PlayerRankingUI receives ranked or unranked players.
                slPlayerRanking = new StackLayout { Padding = new Thickness(15, 10, 15, 10), Spacing = 5, IsVisible = false };

                homeTabSL = new StackLayout { Padding = 0, Spacing = 10, Children = { teamContactsSL, KitColorHeaderLabel, KitImageSL, teamfixturesSL, slPlayerRanking } };
                #endregion

                #region Squad tab
                // ClassIds are carousel positions except "4": not-in-the-team takes the second
                // panel when model.ShowCMView is false, so SquadTabTGR_Tapped maps "4" to 1.
                inTheTeamLabel = new MyLabel { Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle, Text = "In the team", ClassId = "0" };
                appliedTeamLabel = new MyLabel { Style = CustomStyles.TeamHubSquadTabMyLabelStyle, Text = "Applied", ClassId = "1" };
                eligibleTeamLabel = new MyLabel { Style = CustomStyles.TeamHubSquadTabMyLabelStyle, Text = "Eligible", ClassId = "2" };
                notEligibleTeamLabel = new MyLabel { Style = CustomStyles.TeamHubSquadTabMyLabelStyle, Text = "Not eligible", ClassId = "3" };
                notInTheTeamLabel = new MyLabel { Style = CustomStyles.TeamHubSquadTabMyLabelStyle, Text = "Not in the team", ClassId = "4" };
                // All five labels share one recognizer; the handler tells them apart by ClassId.
                foreach (var label in new[] { inTheTeamLabel, appliedTeamLabel, eligibleTeamLabel, notEligibleTeamLabel, notInTheTeamLabel })
                {
                    label.GestureRecognizers.Add(squadTabTGR);
                }
                // LoadTeamDetail fills the squad tab labels, CM view or not.
                squadTabSection = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(15, 10, 15, 5), Spacing = 15 };

                // Return key searches through _searchCommand; TextChanged is hooked in
                // OnAppearing.
                teamSearchEntry = new MyEntry { Placeholder = "Search", HorizontalOptions = LayoutOptions.FillAndExpand, ReturnCommand = _searchCommand };
                frmSearchLayout = new CustomFrameBorder { Padding = new Thickness(10, 0, 10, 0), HasShadow = false, Content = teamSearchEntry };
                searchImage = new MyImage { Source = CustomImages.NewSearchIconImageSource, HeightRequest = 25, WidthRequest = 25, VerticalOptions = LayoutOptions.CenterAndExpand };
                searchImage.GestureRecognizers.Add(searchTGR);
                SearchView = new Grid
                {
                    Padding = new Thickness(15, 0, 15, 5),
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                SearchView.Children.Add(frmSearchLayout, 0, 0);
                SearchView.Children.Add(searchImage, 1, 0);
                squadShadowImage = new MyImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7 };
                // Hidden until the Squad tab opens.
                squadTabOtherDetailSL = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, Children = { squadTabSection, SearchView, squadShadowImage } };

                squadMessageIcon = new MyImage { Source = CustomImages.SquarEmailImageSource, HeightRequest = 30, WidthRequest = 30 };
                squadMessageLabel = new MyLabel { Style = CustomStyles.TeamHubSquadMessagePaymentTabMyLabelStyle, Text = "Message squad", VerticalOptions = LayoutOptions.CenterAndExpand };
                squadMessageRightArrow = new MyImage { Source = CustomImages.RightNextImageSource, HeightRequest = 20, WidthRequest = 20 };
                squadPaymentIcon = new MyImage { Source = CustomImages.PaymentCardImageSource, HeightRequest = 30, WidthRequest = 30 };
                squadPaymentLabel = new MyLabel { Style = CustomStyles.TeamHubSquadMessagePaymentTabMyLabelStyle, Text = "Request payment", VerticalOptions = LayoutOptions.CenterAndExpand };
                squadPaymentRightArrow = new MyImage { Source = CustomImages.RightNextImageSource, HeightRequest = 20, WidthRequest = 20 };
                // Message link only for members allowed to send messages; with a null model it
                // stays hidden.
                var squadMessageSL = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, IsVisible = model.IsNotNull() && model.CanSendMessage, Children = { squadMessageIcon, squadMessageLabel, squadMessageRightArrow } };
                squadMessageSL.GestureRecognizers.Add(squadMemberMessageTGR);
                // Payment link only for squad editors, with the same null-model rule.
                var squadPaymentSL = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, IsVisible = model.IsNotNull() && model.CanEditSquad, Children = { squadPaymentIcon, squadPaymentLabel, squadPaymentRightArrow } };
                squadPaymentSL.GestureRecognizers.Add(squadMemberPaymentTGR);
                squadMemberPaymentGrid = new Grid
                {
                    Padding = new Thickness(15, 5, 15, 5),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                squadMemberPaymentGrid.Children.Add(squadMessageSL, 0, 0);
                squadMemberPaymentGrid.Children.Add(squadPaymentSL, 1, 0);

                // Starts hidden; Clsquad_OnSwipe turns it on before a list load and
                // LoadMembersAsync turns it off.
                aiMemberList = new ActivityIndicator { Color = CustomColors.PrimaryColor, IsVisible = false, IsRunning = false, HorizontalOptions = LayoutOptions.CenterAndExpand };

                // Each list view is bound to its own collection; the wrappers below get the height
                // that makes all its rows visible.
                TeamMemberListView = SquadListView(TeamMemberList);
                AppliedMemberListView = SquadListView(AppliedMembersList);
                EligibleMemberListView = SquadListView(EligibleMemberList);
                NotEligibleMemberListView = SquadListView(NotEligibleMemberList);
                NotInTeamMemberListView = SquadListView(NotInTeamMemberList);
                slTeamMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { TeamMemberListView } };
                slAppliedMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { AppliedMemberListView } };
                slEligibleMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { EligibleMemberListView } };
                slNotEligibleMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { NotEligibleMemberListView } };
                slNotInTeamMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { NotInTeamMemberListView } };

                // One panel per squad list, side by side in the carousel; the first panel, the
                // team itself, is the one shown when the squad tab opens.
                inTheTeamMemberSL = new StackLayout { Padding = 0, Spacing = 0, Children = { squadMemberPaymentGrid, new ColoredSeparatorView(CustomColors.IXVODEXLightSkinColor), aiMemberList, slTeamMemberListView } };
                appliedTeamMembersSL = new StackLayout { Padding = 0, Spacing = 0, Children = { slAppliedMemberListView } };
                eligibleTeamMembersSL = new StackLayout { Padding = 0, Spacing = 0, Children = { slEligibleMemberListView } };
                notEligibleTeamMembersSL = new StackLayout { Padding = 0, Spacing = 0, Children = { slNotEligibleMemberListView } };
                notInTeamMembersSL = new StackLayout { Padding = 0, Spacing = 0, Children = { slNotInTeamMemberListView } };
                // Empty until LoadTeamDetail adds the panels that match the model.
                squadTabSL = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 0, Spacing = 0, IsVisible = false };
                clsquad = new CarouselLayout { Orientation = ScrollOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Content = squadTabSL, IsVisible = false };
                // OnSwipe gives the new panel index; Clsquad_OnSwipe switches the sub-tab and
                // reloads.
                clsquad.OnSwipe += Clsquad_OnSwipe;

                removeFromSquadButton = new Button { Text = "Remove from squad", Style = CustomStyles.SaveButtonStyle };
                removeFromSquadButton.Clicked += RemoveFromSquadButton_Clicked;
                addToSquadButton = new Button { Text = "Add to squad", Style = CustomStyles.SaveButtonStyle };
                addToSquadButton.Clicked += AddToSquadButton_Clicked;
                btnReject = new Button { Text = "Reject", Style = CustomStyles.SaveButtonStyle, BackgroundColor = CustomColors.DarkRedColor };
                btnReject.Clicked += BtnReject_Clicked;
                // Starts with one column holding the remove button, the button of the first panel;
                // Clsquad_OnSwipe swaps buttons when the panel changes.
                teamButtonGrid = new Grid { Padding = new Thickness(15, 5, 15, 5), IsVisible = false };
                teamButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                teamButtonGrid.Children.Add(removeFromSquadButton, 0, 0);
                #endregion

                #region Fixtures and results tabs
                fixturesListHeaderDescriptionLabel = new MyLabel { Style = CustomStyles.DarkBlueBlackGrayBoldLabel, Text = CustomStrings.FixtureHeaderText, FontSize = CustomFonts.H2, VerticalOptions = LayoutOptions.CenterAndExpand };
                imgFilter = new MyImage { Source = CustomImages.FilterImageSource, HeightRequest = 25, WidthRequest = 25, TintColor = Color.Black };
                imgFilter.GestureRecognizers.Add(tgrFilter);
                lblFilter = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Filter", TextColor = Color.Black, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFilter.GestureRecognizers.Add(tgrFilter);
                // Close icon shows only while the filter panel is open; TgrFilter_Tapped and
                // TgrFixtureFilterClose_Tapped swap it with the filter icon and text.
                imgFilterClose = new MyImage { Source = CustomImages.RedCrossImageSource, HeightRequest = 25, WidthRequest = 25, IsVisible = false };
                imgFilterClose.GestureRecognizers.Add(tgrFixtureFilterClose);
                // Star column for the title, auto columns for filter icon, filter text and close
                // icon.
                gridFixtureFilterHeader = new Grid
                {
                    Padding = new Thickness(15, 10, 15, 5),
                    ColumnSpacing = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                gridFixtureFilterHeader.Children.Add(fixturesListHeaderDescriptionLabel, 0, 0);
                gridFixtureFilterHeader.Children.Add(imgFilter, 1, 0);
                gridFixtureFilterHeader.Children.Add(lblFilter, 2, 0);
                gridFixtureFilterHeader.Children.Add(imgFilterClose, 3, 0);

                lblFilterViewHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "SELECT VIEW", Margin = new Thickness(5, 10, 5, 0) };
                lblFilterDateRangeHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "DATE RANGE", Margin = new Thickness(5, 5, 5, 0) };
                lblFilterMatchStatusHeader = new MyLabel { Style = CustomStyles.CenterBlackNunitoSansLabel, HorizontalOptions = LayoutOptions.FillAndExpand, Text = "MATCH STATUS", Margin = new Thickness(5, 0, 5, 0) };
                // Radios start unchecked; the view and status groups are kept exclusive by
                // RadioList_CheckChanged rather than by the control.
                radioList = new RoundRadioButton("List View", false, false) { ClassId = "0", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioCalendar = new RoundRadioButton("Calendar View", false, false) { ClassId = "1", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioAll = new RoundRadioButton("All", false, false) { ClassId = "00", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioComingUp = new RoundRadioButton("Coming up", false, false) { ClassId = "11", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioNotPlayed = new RoundRadioButton("Not Played", false, false) { ClassId = "22", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                radioCompleted = new RoundRadioButton("Completed", false, false) { ClassId = "33", AnimationDuration = 50, HeightRequest = 30, HorizontalOptions = LayoutOptions.FillAndExpand };
                pickerFromDate = new CustomDatePicker(CustomStrings.FixtureCalender_FromDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand };
                pickerToDate = new CustomDatePicker(CustomStrings.FixtureCalender_ToDate, false) { HorizontalOptions = LayoutOptions.FillAndExpand };
                slFilterView = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(20, 0, 20, 0), Children = { radioList, radioCalendar } };
                slFilterDateRange = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        lblFilterDateRangeHeader,
                        new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { pickerFromDate, pickerToDate } }
                    }
                };
                // Match status choices; hidden on the Results tab, where every query asks for
                // Completed matches.
                slFilterMatchStatus = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        lblFilterMatchStatusHeader,
                        new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { radioAll, radioComingUp, radioNotPlayed, radioCompleted } }
                    }
                };
                // Applies the filter; the clear button next to it resets it and reloads page 1.
                btnSeeFixture = new Button { Margin = new Thickness(0, 10, 0, 0), BackgroundColor = Color.FromHex("#F0B429"), Text = "SEE FIXTURES", FontSize = CustomFonts.H4, TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand };
                btnSeeFixture.Clicked += BtnSeeFixture_Clicked;
                btnClearFilter = new Button { Margin = new Thickness(0, 10, 0, 0), BackgroundColor = Color.FromHex("#1F70B4"), Text = "CLEAR FILTERS", FontSize = CustomFonts.H4, TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand };
                btnClearFilter.Clicked += BtnClearFilter_Clicked;
                gridFilterButton = new Grid
                {
                    Padding = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                gridFilterButton.Children.Add(btnSeeFixture, 0, 0);
                gridFilterButton.Children.Add(btnClearFilter, 1, 0);
                // The filter, its header and the calendar are moved into whichever of the two
                // tabs opens (TabView_SelectedIndexChanged).
                slFixtureFilter = new StackLayout { Padding = new Thickness(10, 0, 10, 10), IsVisible = false, Children = { lblFilterViewHeader, slFilterView, slFilterDateRange, slFilterMatchStatus, gridFilterButton } };
                // Empty until fixtureCalendarView is created.
                slFixtureCalendar = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Margin = 2, IsVisible = false };

                // No-result labels that LoadFixtures adds when a list ends up empty.
                lblNoMessageForFixtureTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Fixture found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                lblNoMessageForResultTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Result found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                lblNoMessageForFixtureCalendarTab = new MyLabel { Style = CustomStyles.RedFontInNunitoSansLabel, Text = "No Match found", FontSize = CustomFonts.H0, HorizontalOptions = LayoutOptions.CenterAndExpand };
                fixtureTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                resultTabLoadMoreButton = new MyButton { Text = "Load More...", Style = CustomStyles.DarkBlueLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand };

                slFixtureTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slResultTabFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slFixtureTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                slResultTabCalendarFixturesList = new StackLayout { Margin = new Thickness(5, 10, 5, 0), Spacing = 0 };
                // Calendar lists scroll on their own and start hidden; LoadFixtures and the filter
                // handlers show the open tab's one when calendar view is active.
                fixturesCalendarScrollView = new MyScrollView { Content = slFixtureTabCalendarFixturesList, IsVisible = false };
                resultsCalendarScrollView = new MyScrollView { Content = slResultTabCalendarFixturesList, IsVisible = false };

                slFixtureFilterHeaderOuter = new StackLayout { Padding = 0, Spacing = 0 };
                slFixtureFilterOuter = new StackLayout { Padding = 0, Spacing = 0 };
                slFixtureCalendarOuter = new StackLayout { Padding = 0, Spacing = 0 };
                slResultFilterHeaderOuter = new StackLayout { Padding = 0, Spacing = 0 };
                slResultFilterOuter = new StackLayout { Padding = 0, Spacing = 0 };
                slResultCalendarOuter = new StackLayout { Padding = 0, Spacing = 0 };
                // Slot order inside each tab: filter header, filter panel, calendar, calendar
                // list, paged list.
                slFixtureTab = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, Children = { slFixtureFilterHeaderOuter, slFixtureFilterOuter, slFixtureCalendarOuter, fixturesCalendarScrollView, slFixtureTabFixturesList } };
                slResultsTab = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false, Children = { slResultFilterHeaderOuter, slResultFilterOuter, slResultCalendarOuter, resultsCalendarScrollView, slResultTabFixturesList } };
                #endregion

                joinTeamButton = new Button { Text = "Join team", Style = CustomStyles.SaveButtonStyle };
                // Hidden until the Home tab shows and model.ShowJoin is true.
                joinTeamButtonFrame = new CustomShadowFrame { Padding = 0, Margin = new Thickness(15, 5, 15, 5), HasShadow = false, Content = joinTeamButton, IsVisible = false };

                // Header, one vertically scrolling column holding every tab body, then the squad
                // buttons, join button and footer, which sit below the scroll area and stay in
                // view.
                PageContent = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        myHeader,
                        new ContentView
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Content = new ScrollView
                            {
                                Padding = 0,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = new StackLayout
                                {
                                    Spacing = 0,
                                    Children = { teamNameHeaderSL, tabView, shadowImageForTab, homeTabSL, squadTabOtherDetailSL, clsquad, slFixtureTab, slResultsTab }
                                }
                            }
                        },
                        teamButtonGrid,
                        joinTeamButtonFrame,
                        myFooter
                    }
                };

                // Registers the four tabs before any content is filled.
                LoadTab();
                UpdateContent();
                // Each squad panel is one page wide, so the carousel scrolls a page per list.
                Content.SizeChanged += (sender, e) =>
                {
                    // Skipped while the page has no width yet; later size changes resize the
                    // panels again.
                    if (Content.Width > 0)
                    {
                        foreach (var panel in new[] { inTheTeamMemberSL, appliedTeamMembersSL, eligibleTeamMembersSL, notEligibleTeamMembersSL, notInTeamMembersSL })
                        {
                            panel.WidthRequest = Content.Width;
                        }
                    }
                };

                // The caller has already loaded the team, so the hub is filled from it here;
                // OnAppearing loads only when no team was given.
                if (model.IsNotNull())
                {
                    LoadTeamDetail();
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Builds one squad list view over the given collection: RoleCellView rows at a fixed 40
        /// units, no separators and scrolling turned off, so the list grows with its wrapper's
        /// height instead of scrolling inside the page. Every list shares the same ItemSelected
        /// handler, which only clears the selection.
        /// </summary>
        CustomListView SquadListView(ObservableCollection<CaptainWrappedSelectItem> members)
        {
            var listView = new CustomListView
            {
                ItemTemplate = new DataTemplate(typeof(RoleCellView)),
                ItemsSource = members,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = 40,
                Margin = new Thickness(15, 0, 15, 0),
                IsEnableScroll = false,
                IsEnableVerticalScrollIndicator = false
            };
            listView.ItemSelected += TeamMemberListView_ItemSelected;
            return listView;
        }


        /// <summary>
        /// Attaches every tap, click and change handler on each appearance, paired one to one with
        /// the detaches in OnDisappearing so repeated appearances do not stack handlers.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            radioList.CheckChanged += RadioList_CheckChanged;
            radioCalendar.CheckChanged += RadioList_CheckChanged;
            radioAll.CheckChanged += RadioList_CheckChanged;
            radioComingUp.CheckChanged += RadioList_CheckChanged;
            radioNotPlayed.CheckChanged += RadioList_CheckChanged;
            radioCompleted.CheckChanged += RadioList_CheckChanged;
            joinTeamButton.Clicked += JoinTeamButton_Clicked;
            fixtureTabLoadMoreButton.Clicked += FixtureTabLoadMoreButton_Clicked;
            resultTabLoadMoreButton.Clicked += ResultTabLoadMoreButton_Clicked;
            captainSelectionTGR.Tapped += CaptainSelectionTGR_Tapped;
            squadMemberMessageTGR.Tapped += SquadMemberMessageTGR_Tapped;
            squadMemberPaymentTGR.Tapped += SquadMemberPaymentTGR_Tapped;
            squadTabTGR.Tapped += SquadTabTGR_Tapped;
            searchTGR.Tapped += SearchTGR_Tapped;
            teamSearchEntry.TextChanged += TeamSearchEntry_TextChanged;
            memberSelectionTGR.Tapped += MemberSelectionTGR_Tapped;
            tgrFilter.Tapped += TgrFilter_Tapped;
            tgrFixtureDate.Tapped += TgrFixtureDate_Tapped;
            tgrFixtureFilterClose.Tapped += TgrFixtureFilterClose_Tapped;
            tgrUploadTeamLogo.Tapped += Uploadteamlogogesture_Tapped;
            tgrVerifyCrew.Tapped += TgrVerifyCrew_Tapped;
            // Only the first matching case runs: a missing model loads everything; otherwise each
            // MethodExtensions refresh flag is checked in turn, cleared and acted on. Flags after
            // the first match stay set for a later appearance.
            if (model.IsNull())
            {
                LoadTeamDetail();
            }
            else if (MethodExtensions.RefreshTeamHub)
            {
                MethodExtensions.RefreshTeamHub = false;
                // refreshData makes LoadTeamDetail fetch again even though model is set.
                LoadTeamDetail(true);
            }
            else if (MethodExtensions.RefreshTeamHubMember)
            {
                MethodExtensions.RefreshTeamHubMember = false;
                // Reloads the current squad list, clearing it first.
                LoadMembersAsync("", true, true);
            }
            else if (MethodExtensions.RefreshFixtureList)
            {
                MethodExtensions.RefreshFixtureList = false;
                // On the home tab only the selected date's fixtures reload; on any other tab
                // clearing the filter reloads page 1 of the list.
                if (homeTabSL.IsVisible)
                {
                    homefixturesSL.Children.Clear();
                    LoadFixtures(false, fixtureSelectionDate);
                }
                else
                {
                    BtnClearFilter_Clicked(null, null);
                }
            }

            try
            {
                // Back-stack pruning after the finder page. Example: stack [A, TeamHubPage,
                // SynorexFinderAutoLoginWebViewPage, this] has 4 pages; index 2 is the finder
                // page, so it is removed; the stack becomes [A, TeamHubPage, this], index 1 is an
                // older hub, which is removed too, and back navigation then goes straight to A.
                if (!isFromMyPlay && !SynorexFinderAutoLoginWebViewPage.IsFromFinder)
                {
                    // With only this page on the stack the index numberOfPage - 2 is -1, and the
                    // exception goes to the catch below.
                    int numberOfPage = Application.Current.MainPage.As<NavigationPage>()
                                        .Navigation.NavigationStack.Count;
                    var prevPage = Application.Current.MainPage.As<NavigationPage>()
                                 .Navigation.NavigationStack[numberOfPage - 2];
                    // Pages are compared by type name, not by instance.
                    if (prevPage.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                    {
                        Application.Current.MainPage.As<NavigationPage>()
                              .Navigation.RemovePage(prevPage);
                        numberOfPage = Application.Current.MainPage.As<NavigationPage>()
                                   .Navigation.NavigationStack.Count;
                        prevPage = Application.Current.MainPage.As<NavigationPage>()
                                 .Navigation.NavigationStack[numberOfPage - 2];
                        // Only reached once the finder page is gone; a hub under this one with no
                        // finder page between them is left alone.
                        if (prevPage.GetType().Name == typeof(TeamHubPage).Name)
                        {
                            Application.Current.MainPage.As<NavigationPage>()
                                   .Navigation.RemovePage(prevPage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }

        }

        /// <summary>
        /// Asks TeamServices.VerifyTeam to verify teamId. A null result shows
        /// MethodExtensions.ErrorMessage; success swaps the verify button for the Verified badge
        /// and toasts the server message; any other result shows that message in an alert. The
        /// popup closes before any of these, so no message appears over the loading view.
        /// </summary>
        async void TgrVerifyCrew_Tapped(object sender, EventArgs e)
        {
            try
            {
                ShowPopup(progressLoadingView);
                AjaxResult result = await TeamServices.VerifyTeam(teamId);
                ClosePopup();

                if (result.IsNull())
                {
                    await MethodExtensions.ErrorMessage();
                }
                else if (result.Success)
                {
                    frmVerifyCrewButton.IsVisible = false;
                    frmVerifiedButton.IsVisible = true;
                    DependencyService.Get<IToastNotification>().ShowMessage(result?.Message);
                }
                else
                {
                    await Application.Current?.MainPage.DisplayAlert(null, result?.Message, "Cancel");
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Detaches exactly the handlers OnAppearing attached, so the next appearance attaches each
        /// once again; the recognizers themselves stay on their views. GC.Collect then requests a
        /// full garbage collection.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            radioList.CheckChanged -= RadioList_CheckChanged;
            radioCalendar.CheckChanged -= RadioList_CheckChanged;
            radioAll.CheckChanged -= RadioList_CheckChanged;
            radioComingUp.CheckChanged -= RadioList_CheckChanged;
            radioNotPlayed.CheckChanged -= RadioList_CheckChanged;
            radioCompleted.CheckChanged -= RadioList_CheckChanged;
            joinTeamButton.Clicked -= JoinTeamButton_Clicked;
            fixtureTabLoadMoreButton.Clicked -= FixtureTabLoadMoreButton_Clicked;
            resultTabLoadMoreButton.Clicked -= ResultTabLoadMoreButton_Clicked;
            captainSelectionTGR.Tapped -= CaptainSelectionTGR_Tapped;
            squadMemberMessageTGR.Tapped -= SquadMemberMessageTGR_Tapped;
            squadMemberPaymentTGR.Tapped -= SquadMemberPaymentTGR_Tapped;
            squadTabTGR.Tapped -= SquadTabTGR_Tapped;
            searchTGR.Tapped -= SearchTGR_Tapped;
            teamSearchEntry.TextChanged -= TeamSearchEntry_TextChanged;
            memberSelectionTGR.Tapped -= MemberSelectionTGR_Tapped;
            tgrFilter.Tapped -= TgrFilter_Tapped;
            tgrFixtureDate.Tapped -= TgrFixtureDate_Tapped;
            tgrFixtureFilterClose.Tapped -= TgrFixtureFilterClose_Tapped;
            tgrUploadTeamLogo.Tapped -= Uploadteamlogogesture_Tapped;
            tgrVerifyCrew.Tapped -= TgrVerifyCrew_Tapped;
            GC.Collect();
        }

        /// <summary>
        /// Tab order is the order of tabBindings: Home, Squad, Fixtures, Results.
        /// </summary>
        void LoadTab()
        {
            tabBindings.Add(new TabBindings { TabName = HomeText });
            tabBindings.Add(new TabBindings { TabName = SquadText });
            tabBindings.Add(new TabBindings { TabName = FixtureText });
            tabBindings.Add(new TabBindings { TabName = ResultsText });
            tabView.Bindings = tabBindings;
            tabView.Bind("");
        }

        /// <summary>
        /// Builds the contact-grid cell that opens the captain and supporter editor: an add icon
        /// and a two-line label from the MethodExtensions role strings. Each call makes a new cell,
        /// but all share captainSelectionTGR. CaptainSupporterUI adds it only for squad editors.
        /// </summary>
        StackLayout EditCaptaionUI()
        {
            MyImage captaionIcon = new MyImage
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(5, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                TintColor = CustomColors.IXVODEXLightGreenColorHex,
                Source = CustomImages.AddButtonImageSource
            };
            MyLabel lblName = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = $"Edit {MethodExtensions.TeamCaptainSingleString} or \n{ MethodExtensions.TeamSupportString}",
                FontSize = CustomFonts.H7,
                TextColor = CustomColors.IXVODEXDarkGray,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };

            StackLayout slName = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    lblName
                }
            };

            StackLayout slCaptaion = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 5),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                   captaionIcon, slName
                },
                GestureRecognizers =
                {
                    captainSelectionTGR
                }
            };

            return slCaptaion;

        }

        /// <summary>
        /// Prepares teamRoleSelectionView before showing it: the current captain and supporter ids
        /// become its preselected sets and their member records its choice list, then LoadDataAsync
        /// runs with an empty search and the popup opens at 0, 0. With no team, or no captains or
        /// supporters, the matching preselected set keeps whatever it held. Exceptions are dropped.
        /// </summary>
        private async void CaptainSelectionTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                List<MemberListItem> captainsAndSupporters = new List<MemberListItem>();
                if (team.IsNotNull() && team.Captains.IsNotNullAndEmpty())
                {
                    teamRoleSelectionView.SelectedCaptains = team.Captains.Select(x => x.MemberId).ToList();
                    captainsAndSupporters.AddRange(team.Captains);
                }

                if (team.IsNotNull() && team.TeamSupporters.IsNotNullAndEmpty())
                {
                    teamRoleSelectionView.SelectedSupporters = team.TeamSupporters.Select(x => x.MemberId).ToList();
                    captainsAndSupporters.AddRange(team.TeamSupporters);
                }

                captainsAndSupporters.OrderBy(x => x.Name);
                teamRoleSelectionView.captainsAndSupporters = captainsAndSupporters;
                await teamRoleSelectionView.LoadDataAsync("");
                ShowPopup(teamRoleSelectionView, 0, 0);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens SynorexFinderAutoLoginWebViewPage with the model's booking URL and teamId; with no
        /// URL the tap does nothing. OnAppearing prunes such a finder page when a hub appears on
        /// top of it.
        /// </summary>
        private async void JoinTeamButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (model.BookingUrl.IsNotNullAndEmpty())
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(model.BookingUrl, teamId, false));
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds the home date strip, one tappable cell per entry. Each Value must be
        /// dd/MM/yyyy, parsed with the invariant culture; a value in any other form throws and the
        /// catch keeps the cells made so far. A cell shows the two-digit day over the short month
        /// name in the current culture and keeps the raw Value as ClassId. With a null or empty
        /// list the strip is just cleared and teamfixturesSL keeps its visibility.
        /// </summary>
        void FixtureDateUI(List<KeyValuePair<string, string>> dates)
        {
            try
            {
                fixturesDateSL.Children.Clear();
                if (dates.IsNotNullAndEmpty())
                {
                    teamfixturesSL.IsVisible = true;
                    foreach (var item in dates)
                    {
                        var date = DateTime.ParseExact(item.Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        // First entry is drawn dark as the selected day, the rest grey.
                        MyLabel lblDay = new MyLabel
                        {
                            Style = CustomStyles.MyHeaderLabelStyle,
                            TextColor = dates.IndexOf(item) == 0 ? CustomColors.IXVODEXLightBlack : CustomColors.IXVODEXLightGrayV2,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = date.ToString("dd")
                        };
                        MyLabel lblMonth = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            TextColor = dates.IndexOf(item) == 0 ? CustomColors.IXVODEXLightBlack : CustomColors.IXVODEXLightGrayV2,
                            Text = date.ToString("MMM"),
                            FontSize = CustomFonts.H10,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center
                        };

                        StackLayout daySL = new StackLayout
                        {
                            Padding = new Thickness(10, 5, 10, 5),
                            Spacing = 0,
                            Children =
                               {
                                   lblDay,
                                   lblMonth
                               },
                            ClassId = item.Value
                        };

                        daySL.GestureRecognizers.Add(tgrFixtureDate);
                        fixturesDateSL.Children.Add(daySL);
                        // The first cell is selected by running the tap handler directly, which
                        // highlights it, records the date and starts loading its fixtures.
                        if (dates.IndexOf(item) == 0)
                        {
                            TgrFixtureDate_Tapped(daySL, null);
                            slFixtureDatePrevious = daySL;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Lays out contacts in a grid that grows sideways: two cells per column, and a new
        /// auto-width column whenever a column fills. Example with canEditSquad and three contacts:
        /// edit cell (0,0), A (0,1), then column 1 with B (1,0) and C (1,1). Without edit rights
        /// the same three go A (0,0), B (0,1), C (1,0).
        /// </summary>
        void CaptainSupporterUI(List<MemberListItem> captainsAndSupporters)
        {
            try
            {
                // Columns and children are dropped first so a redraw after UpdateMembers starts
                // from an empty grid.
                teamContactsListSL.ColumnDefinitions.Clear();
                teamContactsListSL.Children.Clear();
                teamContactsListSL.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Auto)
                });

                int column = 0;
                int row = 0;

                if (canEditSquad)
                {
                    // Edit cell takes the first slot; row is then 1.
                    teamContactsListSL.Children.Add(EditCaptaionUI(), column, row++);
                }

                if (captainsAndSupporters.IsNotNullAndEmpty())
                {
                    lstMemberIds = captainsAndSupporters.Select(x => x.MemberId).ToList();

                    // With the edit cell and a single contact, the contact goes to column 1, row
                    // 0, beside the edit cell instead of under it.
                    if (captainsAndSupporters.Count() == 1 && canEditSquad)
                    {
                        row--;
                        column++;
                    }

                    foreach (var item in captainsAndSupporters)
                    {
                        // Round photo from ProfilePhotoUrl, or the person icon when it is empty.
                        // new Uri throws on a string it cannot parse, which ends the drawing loop
                        // in the catch.
                        CachedImage userIcon = new CachedImage
                        {
                            Style = CustomStyles.SliderUserImageStyle,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HeightRequest = 40,
                            WidthRequest = 40,
                            Margin = 0,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFit,
                            Transformations = new List<FFImageLoading.Work.ITransformation> { new FFImageLoading.Transformations.CircleTransformation() },
                            LoadingPlaceholder = CustomImages.PersonIconSource,
                            ErrorPlaceholder = CustomImages.PersonIconSource,
                            Source = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? ImageSource.FromUri(new Uri(item.ProfilePhotoUrl)) : CustomImages.PersonIconSource
                        };
                        StackLayout userIconSL = new StackLayout
                        {
                            HeightRequest = 40,
                            MinimumHeightRequest = 40,
                            WidthRequest = 40,
                            MinimumWidthRequest = 40,
                            Children =
                            {
                                userIcon
                            }
                        };
                        MyLabel lblName = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            TextColor = CustomColors.IXVODEXLightBlack,
                            Text = item.Name,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start
                        };
                        MyLabel lblRole = new MyLabel
                        {
                            Style = CustomStyles.MyTabHeaderLabelStyle,
                            FontSize = CustomFonts.H7,
                            TextColor = CustomColors.IXVODEXDarkGray,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start
                        };

                        // Role text: the captain flag wins, then the admin flag, which shows
                        // model.CatContactString; everyone else is labelled as support.
                        // LoadTeamDetail and UpdateMembers set these flags.
                        if (item.IsCaptainForApp)
                        {
                            lblRole.Text = $"{MethodExtensions.TeamCaptainSingleString}";
                        }
                        else if (item.IsTeamAdminForApp)
                        {
                            lblRole.Text = $"{model.CatContactString}";
                        }
                        else
                        {
                            lblRole.Text = $"{MethodExtensions.TeamSupportString}";
                        }

                        StackLayout slName = new StackLayout
                        {
                            Padding = 0,
                            Spacing = 0,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                lblName,
                                lblRole
                            }
                        };

                        // ClassId carries MemberId for MemberSelectionTGR_Tapped.
                        StackLayout captaionSL = new StackLayout
                        {
                            Padding = new Thickness(10, 10, 10, 5),
                            Spacing = 10,
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Children =
                            {
                                userIconSL, slName
                            },
                            GestureRecognizers =
                            {
                                memberSelectionTGR
                            },
                            ClassId = item.MemberId
                        };

                        teamContactsListSL.Children.Add(captaionSL, column, row++);
                        // Two rows per column: after the second row a new column is added and
                        // filling restarts at row 0.
                        if (row == 2)
                        {
                            teamContactsListSL.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Auto)
                            });
                            column++;
                            row = 0;
                        }
                    }
                }


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Receives the caption of the chosen tab. Everything is hidden first and then only that
        /// tab's parts are shown, so each case lists exactly what it needs.
        /// </summary>
        private async void TabView_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                homeTabSL.IsVisible = false;
                squadTabSL.IsVisible = false;
                squadTabOtherDetailSL.IsVisible = clsquad.IsVisible = false;
                slFixtureTab.IsVisible = false;
                slResultsTab.IsVisible = false;
                teamButtonGrid.IsVisible = false;
                shadowImageForTab.IsVisible = true;
                joinTeamButtonFrame.IsVisible = false;
                switch (e)
                {
                    case HomeText:
                        homeTabSL.IsVisible = true;
                        // Join button is offered only on Home.
                        joinTeamButtonFrame.IsVisible = model.ShowJoin;
                        break;
                    case SquadText:
                        shadowImageForTab.IsVisible = false;
                        // Squad buttons only for editors; the message and payment links were gated
                        // when they were built.
                        teamButtonGrid.IsVisible = canEditSquad;
                        squadTabOtherDetailSL.IsVisible = clsquad.IsVisible = squadTabSL.IsVisible = true;
                        ShowPopup(progressLoadingView);
                        // The member load that follows is started without await; it closes the
                        // popup itself.
                        await Task.Delay(100);
                        LoadMembersAsync("", true, true);
                        break;
                    case FixtureText:
                        fixturesListHeaderDescriptionLabel.Text = CustomStrings.FixtureHeaderText;
                        slFilterMatchStatus.IsVisible = true;
                        // The shared filter header, panel and calendar are added to this tab's
                        // slots; the Results case adds the same instances to its own slots.
                        slFixtureFilterOuter.Children.Add(slFixtureFilter);
                        slFixtureFilterHeaderOuter.Children.Add(gridFixtureFilterHeader);
                        slFixtureCalendarOuter.Children.Add(slFixtureCalendar);
                        slFixtureTab.IsVisible = true;
                        // Clearing the filter also resets paging and loads page 1 for this tab.
                        BtnClearFilter_Clicked(null, new EventArgs());
                        break;
                    case ResultsText:
                        fixturesListHeaderDescriptionLabel.Text = CustomStrings.ResultFilterHeaderText;
                        // Results always query Completed matches, so the status choice is hidden.
                        slFilterMatchStatus.IsVisible = false;
                        slResultFilterOuter.Children.Add(slFixtureFilter);
                        slResultFilterHeaderOuter.Children.Add(gridFixtureFilterHeader);
                        slResultCalendarOuter.Children.Add(slFixtureCalendar);
                        slResultsTab.IsVisible = true;
                        BtnClearFilter_Clicked(null, new EventArgs());
                        break;
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Messages the active members of the team list, ordered by name, through TeamMessageView,
        /// tagging the message "Sent from" the team name. When no member is active, or the team
        /// list has not loaded yet, it warns and stops.
        /// </summary>
        private async void SquadMemberMessageTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                List<MemberListItem> message = new List<MemberListItem>();
                if (TeamMember.IsNotNullOrEmpty())
                {
                    message = TeamMember.Where(x => x.State == MemberState.Active).OrderBy(y => y.Name).ToList();
                    message.Distinct();
                }

                if (message.IsNullOrEmpty())
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "You can only message active members and there are no active members in your selection", "Cancel");
                    return;
                }
                SendMessageInput input = new SendMessageInput();
                input.nameList = new List<string>();
                input.CommunityRavenId = Settings.CurrentCommunityId;
                input.communityName = Settings.CurrentCommunityName;
                input.activity = $"Sent from {teamName}";
                input.UserName = Settings.UserName;
                await Application.Current.MainPage.Navigation.PushAsync(new TeamMessageView(input, message));


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the payment request flow for the team list. It needs members in TeamMember, then a
        /// GetMerchantId response with no errors, then the caller's transactions from
        /// MyPaymentsTransactions; TeamMember is attached to that response before
        /// PaymentRequestPage opens. A null transactions response only closes the popup.
        /// </summary>
        private async void SquadMemberPaymentTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (TeamMember.IsNullOrEmpty())
                {
                    await Application.Current.MainPage.DisplayAlert("Warning", "There are no members in your selection", "Cancel");
                    return;
                }
                ShowPopup(progressLoadingView);
                NewEditGroupMembersView merchantResp = await GetMerchantId();
                ClosePopup();
                if (merchantResp.IsNotNull() && merchantResp.Errors.Count < 1)
                {
                    try
                    {
                        Common.Models.Payments.PaymentTransactionInput input = new Common.Models.Payments.PaymentTransactionInput
                        {
                            UserName = Settings.UserName,
                            CommunityId = Settings.CurrentCommunityId.StripCollectionName()
                        };
                        ShowPopup(progressLoadingView);
                        Common.Models.Payments.MyTransactions response = await TransactionMerchantService.MyPaymentsTransactions(input);
                        if (response.IsNull())
                        {
                            ClosePopup();
                            return;
                        }
                        response.TeamMember = TeamMember;
                        ClosePopup();
                        await Application.Current.MainPage.Navigation.PushAsync(new Views.PaymentFlow.PaymentRequestPage(response, false));
                    }
                    catch (Exception)
                    {

                    }
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Clears the selection on every list so no row stays highlighted; clearing raises this
        /// handler again with no item, which sets null once more.
        /// </summary>
        private void TeamMemberListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches one squad list, chosen by currentSquadAcvtiveTab whose enum name is sent as
        /// flag, with paging on and the search term, and adds the members to the matching
        /// collection in name order. The collection is emptied first only for a search or when
        /// clear is true; otherwise rows are appended. The wrapper height becomes rows times 40, so
        /// 7 applied members give 280. A null response or member list calls
        /// MethodExtensions.ErrorMessage.
        /// </summary>
        public async Task LoadMembersAsync(string searchKey = "", bool clear = false, bool showPopup = true)
        {
            try
            {
                FilterTeamListInput filterInput = new FilterTeamListInput
                {
                    TeamId = teamId,
                    flag = currentSquadAcvtiveTab.ToString(),
                    CategoryIdForSports = categoryId,
                    TeamTypeIdForSports = teamTypeId,
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    IsApplyPagination = true,
                    IsFromApp = true,
                    SearchTerm = searchKey
                };
                TeamServices teamService = new TeamServices();
                TeamMemberList resp = new TeamMemberList();

                // Clsquad_OnSwipe passes false here and shows aiMemberList instead.
                if (showPopup)
                {
                    ShowPopup(progressLoadingView);
                }

                resp = await teamService.GetEligibleOrNonEligibleMembers(filterInput);

                ClosePopup();
                if (resp.IsNotNull() && resp.Members.IsNotNull())
                {
                    switch (currentSquadAcvtiveTab)
                    {
                        case TeamMemberFlag.Selected:
                            // Raw list kept for the message and payment links.
                            TeamMember = resp.Members;
                            if (searchKey.IsNotNullOrEmpty() || clear)
                            {
                                TeamMemberList.Clear();
                            }
                            foreach (var item in resp.Members.OrderBy(x => x.Name))
                            {
                                // Editors get edit rights and a check box on every row; others
                                // only on their own row, matched by
                                // CurrentCommunityCurrentMemberId. Team rows also get both tap
                                // flags.
                                TeamMemberList.Add(new CaptainWrappedSelectItem
                                {
                                    Text = item.Name,
                                    Value = item.MemberId,
                                    MemberDetailTapGesture = true,
                                    GeneralTapGesture = true,
                                    EmailId = item.EmailAddress,
                                    TeamId = teamId,
                                    CategoryId = categoryId,
                                    CanEdit = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ShowCheckBox = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ProfilePhoto = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? item.ProfilePhotoUrl : "person.png"
                                }
                         );
                            }
                            slTeamMemberListView.HeightRequest = TeamMemberList.Count * 40;
                            slTeamMemberListView.MinimumHeightRequest = TeamMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.Applied:
                            if (searchKey.IsNotNullOrEmpty() || clear)
                            {
                                AppliedMembersList.Clear();
                            }
                            foreach (var item in resp.Members.OrderBy(x => x.Name))
                            {
                                AppliedMembersList.Add(new CaptainWrappedSelectItem
                                {
                                    Text = item.Name,
                                    Value = item.MemberId,
                                    EmailId = item.EmailAddress,
                                    TeamId = teamId,
                                    CategoryId = categoryId,
                                    CanEdit = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ShowCheckBox = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ProfilePhoto = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? item.ProfilePhotoUrl : "person.png"
                                }
                           );
                            }
                            slAppliedMemberListView.HeightRequest = AppliedMembersList.Count * 40;
                            slAppliedMemberListView.MinimumHeightRequest = AppliedMembersList.Count * 40;
                            break;
                        case TeamMemberFlag.Eligible:
                            if (searchKey.IsNotNullOrEmpty() || clear)
                            {
                                EligibleMemberList.Clear();
                            }
                            foreach (var item in resp.Members.OrderBy(x => x.Name))
                            {
                                EligibleMemberList.Add(new CaptainWrappedSelectItem
                                {
                                    Text = item.Name,
                                    Value = item.MemberId,
                                    EmailId = item.EmailAddress,
                                    TeamId = teamId,
                                    CategoryId = categoryId,
                                    CanEdit = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ShowCheckBox = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ProfilePhoto = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? item.ProfilePhotoUrl : "person.png"
                                }
                           );
                            }
                            slEligibleMemberListView.HeightRequest = EligibleMemberList.Count * 40;
                            slEligibleMemberListView.MinimumHeightRequest = EligibleMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.NotEligible:
                            if (searchKey.IsNotNullOrEmpty() || clear)
                            {
                                NotEligibleMemberList.Clear();
                            }
                            foreach (var item in resp.Members.OrderBy(x => x.Name))
                            {
                                // Not-eligible rows never get a check box, and no button acts on
                                // this list.
                                NotEligibleMemberList.Add(new CaptainWrappedSelectItem
                                {
                                    Text = item.Name,
                                    Value = item.MemberId,
                                    ShowCheckBox = false,
                                    EmailId = item.EmailAddress,
                                    TeamId = teamId,
                                    CategoryId = categoryId,
                                    CanEdit = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ProfilePhoto = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? item.ProfilePhotoUrl : "person.png"
                                }
                           );
                            }
                            slNotEligibleMemberListView.HeightRequest = NotEligibleMemberList.Count * 40;
                            slNotEligibleMemberListView.MinimumHeightRequest = NotEligibleMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.NotInTeam:
                            if (searchKey.IsNotNullOrEmpty() || clear)
                            {
                                NotInTeamMemberList.Clear();
                            }
                            foreach (var item in resp.Members.OrderBy(x => x.Name))
                            {
                                NotInTeamMemberList.Add(new CaptainWrappedSelectItem
                                {
                                    Text = item.Name,
                                    Value = item.MemberId,
                                    EmailId = item.EmailAddress,
                                    TeamId = teamId,
                                    CategoryId = categoryId,
                                    CanEdit = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ShowCheckBox = canEditSquad || item.MemberId == Settings.CurrentCommunityCurrentMemberId,
                                    ProfilePhoto = item.ProfilePhotoUrl.IsNotNullOrEmpty() ? item.ProfilePhotoUrl : "person.png",
                                    GeneralTapGesture = true,
                                    MemberDetailTapGesture = true
                                }
                           );
                            }
                            slNotInTeamMemberListView.HeightRequest = NotInTeamMemberList.Count * 40;
                            slNotInTeamMemberListView.MinimumHeightRequest = NotInTeamMemberList.Count * 40;
                            break;
                    }
                    // Indicator stops only after a good response.
                    aiMemberList.IsVisible = aiMemberList.IsRunning = false;
                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }
                return;
            }
            catch (Exception)
            {


            }
            finally
            {
                // The popup closes on every path, including when it was never shown.
                ClosePopup();
            }
        }

        /// <summary>
        /// Fetches group member details for the team's group (InnerId is groupId). Id is the
        /// community id after its first slash: "x/y" gives "y", and an id without a slash is used
        /// whole because IndexOf returns -1 and Substring(0) keeps everything. The loading view is
        /// shown on the navigation's current page.
        /// </summary>
        public async Task<NewEditGroupMembersView> GetMerchantId()
        {
            GetGroupMemberDetailModel input = new GetGroupMemberDetailModel
            {
                GetGroupMemberDetail = new GetGroupMemberInputModel
                {
                    Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                    UserName = Settings.UserName,
                    InnerId = groupId
                }
            };
            GroupServices service = new GroupServices();
            NewEditGroupMembersView response = new NewEditGroupMembersView();
            (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
            response = await service.GetEditGroupMemberDetails(input);
            (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
            return response;
        }

        /// <summary>
        /// Moves the carousel to the tapped sub-tab: ClassId is the panel index, except "4", which
        /// is panel 1. The scroll offset is index times the page width, the width each panel gets
        /// in the constructor; on a 360-wide page index 2 scrolls to 720. Only on Android does this
        /// call Clsquad_OnSwipe directly.
        /// </summary>
        void SquadTabTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var me = sender as MyLabel;
                int index = 0;
                if (me.ClassId == "4")
                {
                    index = 1;
                }
                else
                {
                    index = Convert.ToInt16(me.ClassId);
                }
                clsquad.SelectedIndex = index;
                // Not awaited; the code after it does not wait for the scroll to finish.
                clsquad.ScrollToAsync(clsquad.SelectedIndex * Content.Width, clsquad.ScrollY, true);
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    Clsquad_OnSwipe(null, index);
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// The icon doubles as search and clear. With the search icon showing, or no sender (return
        /// key): search for the entry text and show the cross, or with empty text reset to the full
        /// list. With the cross showing: empty the entry and reload the full list. Every path
        /// reloads the list from scratch.
        /// </summary>
        private async void SearchTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (searchImage.Source == CustomImages.NewSearchIconImageSource
                    || sender.IsNull())
                {
                    if (teamSearchEntry.Text.IsNotNullAndEmpty())
                    {
                        await LoadMembersAsync(teamSearchEntry.Text, false, true);
                        searchImage.Source = CustomImages.CrossImageSource;
                    }
                    else
                    {
                        searchImage.Source = CustomImages.NewSearchIconImageSource;
                        // Setting Text raises TeamSearchEntry_TextChanged, which only touches the
                        // icon.
                        teamSearchEntry.Text = string.Empty;
                        await LoadMembersAsync(string.Empty, true, true);
                    }
                }
                else
                {
                    searchImage.Source = CustomImages.NewSearchIconImageSource;
                    teamSearchEntry.Text = string.Empty;
                    await LoadMembersAsync(string.Empty, true, true);
                }



            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Return-key path: the null sender makes SearchTGR_Tapped search whatever icon is showing.
        /// </summary>
        public void Searched()
        {
            SearchTGR_Tapped(null, null);
        }

        /// <summary>
        /// Editing the text after a search turns the cross back into a search icon, so the next tap
        /// searches the new text instead of clearing it. Nothing is reloaded here.
        /// </summary>
        private async void TeamSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (searchImage.Source == CustomImages.CrossImageSource)
                {
                    searchImage.Source = CustomImages.NewSearchIconImageSource;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Removes the checked rows of the team list. Their ids go out with flag RemoveMember for
        /// groupId; only the exact reply "Success" counts, after which the current list reloads
        /// from scratch. Any other reply is shown as an error; no checked rows gives a "Please
        /// select players" alert.
        /// </summary>
        private async void RemoveFromSquadButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> selectedItems = new List<string>();
                if (TeamMemberList.IsNotNullAndEmpty())
                {
                    selectedItems = TeamMemberList.Where(x => x.Selected).Select(y => y.Value).ToList();
                }
                if (selectedItems.IsNotNullAndEmpty())
                {
                    EditGroupMemberDetailModel input = new EditGroupMemberDetailModel
                    {
                        EditGroupMemberDetail = new EditGroupMembersInput
                        {
                            CommunityId = Settings.CurrentCommunityId,
                            CurrentUser = Settings.UserName,
                            Members = selectedItems,
                            Flag = "RemoveMember",
                            GroupId = groupId,
                            IsCaptain = true
                        }
                    };
                    GroupServices service = new GroupServices();
                    string response = "";
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
                    response = await service.EditGroupMember(input);
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
                    if (response == "Success")
                    {
                        DependencyService.Get<IToastNotification>().ShowMessage("Success");
                        await LoadMembersAsync("", true, true);
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, response);
                    }
                }
                else
                {
                    await (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage)
                   .DisplayAlert("Failed", "Please select players", "Cancel");
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Adds the checked rows of the current list to the team with flag AddMember. Only the
        /// Applied, Eligible and NotInTeam lists are read; on other sub-tabs the selection stays
        /// empty and the alert shows. Replies are handled as in RemoveFromSquadButton_Clicked.
        /// </summary>
        private async void AddToSquadButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> selectedItems = new List<string>();
                switch (currentSquadAcvtiveTab)
                {
                    case TeamMemberFlag.Applied:
                        if (AppliedMembersList.IsNotNullAndEmpty())
                        {
                            selectedItems = AppliedMembersList.Where(x => x.Selected).Select(y => y.Value).ToList();
                        }

                        break;
                    case TeamMemberFlag.Eligible:
                        if (EligibleMemberList.IsNotNullAndEmpty())
                        {
                            selectedItems = EligibleMemberList.Where(x => x.Selected).Select(y => y.Value).ToList();
                        }
                        break;
                    case TeamMemberFlag.NotInTeam:
                        if (NotInTeamMemberList.IsNotNullAndEmpty())
                        {
                            selectedItems = NotInTeamMemberList.Where(x => x.Selected).Select(y => y.Value).ToList();
                        }
                        break;
                }

                if (selectedItems.IsNotNullAndEmpty())
                {
                    EditGroupMemberDetailModel input = new EditGroupMemberDetailModel
                    {
                        EditGroupMemberDetail = new EditGroupMembersInput
                        {
                            CommunityId = Settings.CurrentCommunityId,
                            CurrentUser = Settings.UserName,
                            Members = selectedItems,
                            GroupId = groupId,
                            IsCaptain = true,
                            Flag = "AddMember"
                        }
                    };
                    GroupServices service = new GroupServices();
                    string response = "";
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
                    response = await service.EditGroupMember(input);
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
                    if (response == "Success")
                    {
                        DependencyService.Get<IToastNotification>().ShowMessage("Success");
                        await LoadMembersAsync("", true, true);
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, response);
                    }
                }
                else
                {
                    await (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage)
                   .DisplayAlert("Failed", "Please select players", "Cancel");
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rejects the checked applicants with flag rejectmember; only the Applied list is read, so
        /// on any other sub-tab it alerts that no players are selected.
        /// </summary>
        private async void BtnReject_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> selectedItems = new List<string>();
                if (currentSquadAcvtiveTab == TeamMemberFlag.Applied)
                {
                    if (AppliedMembersList.IsNotNullAndEmpty())
                    {
                        selectedItems = AppliedMembersList.Where(x => x.Selected).Select(y => y.Value).ToList();
                    }
                }

                if (selectedItems.IsNotNullAndEmpty())
                {
                    EditGroupMemberDetailModel input = new EditGroupMemberDetailModel
                    {
                        EditGroupMemberDetail = new EditGroupMembersInput
                        {
                            CommunityId = Settings.CurrentCommunityId,
                            CurrentUser = Settings.UserName,
                            Members = selectedItems,
                            GroupId = groupId,
                            IsCaptain = true,
                            Flag = "rejectmember"
                        }
                    };
                    GroupServices service = new GroupServices();
                    string response = "";
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
                    response = await service.EditGroupMember(input);
                    (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
                    if (response == "Success")
                    {
                        DependencyService.Get<IToastNotification>().ShowMessage("Success");
                        await LoadMembersAsync("", true, true);
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, response);
                    }
                }
                else
                {
                    await (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage)
                   .DisplayAlert("Failed", "Please select players", "Cancel");
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads one page of matches and adds an AllFixtureSubView per match to one target: the
        /// open tab's calendar list when forCalendar, else the paged list of the Fixtures or
        /// Results tab, else, when neither tab is open, the home date list. date is empty, one
        /// dd/MM/yyyy date or a "from - to" range. Paged lists send their page number with size 10;
        /// home and calendar loads send IsSingleDate instead.
        /// </summary>
        public async Task LoadFixtures(bool forFixtureTab = false, string date = "", MatchStatus matchStatus = MatchStatus.None, bool forResultTab = false, bool forCalendar = false)
        {
            // Opening any list closes the filter panel.
            slFixtureFilter.IsVisible = false;

            if (forCalendar)
            {
                if (tabView.SelectedTabName == FixtureText)
                {
                    slFixtureTabCalendarFixturesList.Children.Clear();
                }
                else
                {
                    slResultTabCalendarFixturesList.Children.Clear();
                }
            }
            else
            {
                // Outside calendar mode the caller's two flags are replaced by the open tab, so
                // only forCalendar really comes from the caller.
                forFixtureTab = tabView.SelectedTabName == FixtureText;
                forResultTab = tabView.SelectedTabName == ResultsText;

            }


            // Page 1 replaces the list; later pages add below it.
            if (fixturePageNo == 1 & forFixtureTab)
            {
                slFixtureTabFixturesList.Children.Clear();
            }
            if (resultPageNo == 1 & forResultTab)
            {
                slResultTabFixturesList.Children.Clear();
            }
            try
            {
                FixtureFilterInputClass filterInput = new FixtureFilterInputClass()
                {
                    FixtureFilterInput = new FixtureFilterInput
                    {
                        Id = Settings.CurrentCommunityId.StripCollectionName(),
                        Username = Settings.UserName,
                        TeamId = teamId,
                        Date = date,
                        MatchStatus = tabView.SelectedTabName == ResultsText ? MatchStatus.Completed : matchStatus,
                        PageSize = 10
                    }
                };

                if (forFixtureTab)
                {
                    filterInput.FixtureFilterInput.PageNumber = fixturePageNo;
                }
                else if (forResultTab)
                {
                    filterInput.FixtureFilterInput.PageNumber = resultPageNo;
                }
                else
                {
                    filterInput.FixtureFilterInput.IsSingleDate = true;
                }


                TeamServices teamServices = new TeamServices();
                FixtureListView fixtureList = new FixtureListView();
                ShowPopup(progressLoadingView);
                fixtureList = await teamServices.GetAllFixtures(filterInput);
                // The load-more button is taken out first so it is re-added after the new rows, at
                // the end.
                if (slFixtureTabFixturesList.Children.Contains(fixtureTabLoadMoreButton) & forFixtureTab)
                {
                    slFixtureTabFixturesList.Children.Remove(fixtureTabLoadMoreButton);
                }
                if (slResultTabFixturesList.Children.Contains(resultTabLoadMoreButton) & forResultTab)
                {
                    slResultTabFixturesList.Children.Remove(resultTabLoadMoreButton);
                }

                // Shows either the paged list or the calendar list of the open tab, per
                // isListView.
                if (isListView)
                {

                    fixturesCalendarScrollView.IsVisible = resultsCalendarScrollView.IsVisible = false;
                    if (tabView.SelectedTabName == FixtureText)
                    {
                        slFixtureTabFixturesList.IsVisible = true;
                    }
                    else
                    {
                        slResultTabFixturesList.IsVisible = true;
                    }
                }
                else
                {
                    if (tabView.SelectedTabName == FixtureText)
                    {
                        fixturesCalendarScrollView.IsVisible = true;
                        slFixtureTabFixturesList.IsVisible = false;
                    }
                    else
                    {
                        resultsCalendarScrollView.IsVisible = true;
                        slResultTabFixturesList.IsVisible = false;
                    }

                }
                if (fixtureList.IsNotNull() && fixtureList.Matches.IsNotNullAndEmpty())
                {
                    foreach (var item in fixtureList.Matches)
                    {

                        try
                        {
                            // Each match gets its own view; a failure building one match is
                            // dropped and the rest continue.
                            var fixtureDetail = new AllFixtureSubView(item, fixtureList.IsUserAdministrator, true, false, item.LockFixtureDates, item.TeamType, seasonNumber, fixtureList.LeagueMessage, fixtureList.TournamentMessage, true, true, true);
                            fixtureDetail.IsUpdated += (sender, e) =>
                            {
                                DependencyService.Get<IToastNotification>().ShowMessage("Fixture saved");
                            };
                            if (forFixtureTab)
                            {
                                slFixtureTabFixturesList.Children.Add(fixtureDetail);
                            }
                            else if (forResultTab)
                            {
                                slResultTabFixturesList.Children.Add(fixtureDetail);
                            }
                            else if (forCalendar)
                            {
                                if (tabView.SelectedTabName == FixtureText)
                                {
                                    slFixtureTabCalendarFixturesList.Children.Add(fixtureDetail);
                                }
                                else
                                {
                                    slResultTabCalendarFixturesList.Children.Add(fixtureDetail);
                                }
                            }
                            else
                            {
                                // Home rows get a grey frame and go into the home date list, which
                                // this method does not clear.
                                fixtureDetail.MainFrame.BackgroundColor = CustomColors.IXVODEXLightGrayV3;
                                homefixturesSL.Children.Add(fixtureDetail);
                            }
                        }
                        catch (Exception)
                        {

                        }

                    }

                    // A full page of 10 adds the load-more button. Example: 25 matches come as 10,
                    // 10 and 5, and the button is gone after the third page. With exactly 20, page
                    // 3 returns none, the button is removed and the earlier rows stay.
                    if (fixtureList.Matches.Count == 10)
                    {
                        if (forFixtureTab)
                        {
                            slFixtureTabFixturesList.Children.Add(fixtureTabLoadMoreButton);
                        }
                        else if (forResultTab)
                        {
                            slResultTabFixturesList.Children.Add(resultTabLoadMoreButton);
                        }
                    }
                }
                else if (fixtureList.IsNull())
                {
                    if (forFixtureTab)
                    {
                        slFixtureTabFixturesList.Children.Add(lblNoMessageForFixtureTab);
                    }
                    else if (forResultTab)
                    {
                        slResultTabFixturesList.Children.Add(lblNoMessageForResultTab);
                    }
                }

                // Any list still empty gets its no-result label; the null case above has already
                // filled its paged list, so the label is not added twice.
                if (slFixtureTabFixturesList.Children.Count == 0 & forFixtureTab)
                {
                    slFixtureTabFixturesList.Children.Add(lblNoMessageForFixtureTab);
                }
                else if (slResultTabFixturesList.Children.Count == 0 & forResultTab)
                {
                    slResultTabFixturesList.Children.Add(lblNoMessageForResultTab);
                }
                else if (slFixtureTabCalendarFixturesList.Children.Count == 0 & forCalendar
                        && tabView.SelectedTabName == FixtureText)
                {
                    slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                }
                else if (slResultTabCalendarFixturesList.Children.Count == 0 & forCalendar
                        && tabView.SelectedTabName == ResultsText)
                {
                    slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                }
                ClosePopup();
            }
            catch (Exception)
            {
                // A failure calls MethodExtensions.ErrorMessage; the popup closes in finally.
                await MethodExtensions.ErrorMessage();
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Calls MemberDetailSubView.LoadDetail for the tapped contact cell, whose ClassId is the
        /// member id, with all contact ids and the team id.
        /// </summary>
        private async void MemberSelectionTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout mySender = sender as StackLayout;
                new MemberDetailSubView().LoadDetail(mySender.ClassId, lstMemberIds, model.Team?.TeamId);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the filter: hides both paged lists, the calendar and the calendar lists, shows the
        /// shared panel, sets the tab's filter title and swaps the filter icon and text for the
        /// close icon.
        /// </summary>
        private void TgrFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                slFixtureTabFixturesList.IsVisible = false;
                slResultTabFixturesList.IsVisible = false;
                slFixtureFilter.IsVisible = true;
                slFixtureCalendar.IsVisible = false;
                fixturesCalendarScrollView.IsVisible = false;
                resultsCalendarScrollView.IsVisible = false;
                if (tabView.SelectedTabName == FixtureText)
                {
                    fixturesListHeaderDescriptionLabel.Text = CustomStrings.FixtureFilterHeaderText;
                }
                else
                {
                    fixturesListHeaderDescriptionLabel.Text = CustomStrings.ResultFilterHeaderText;
                }
                imgFilter.IsVisible = false;
                lblFilter.IsVisible = false;
                imgFilterClose.IsVisible = true;

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes the filter without reloading: restores the icons and title and shows the open
        /// tab's paged list.
        /// </summary>
        private void TgrFixtureFilterClose_Tapped(object sender, EventArgs e)
        {
            try
            {
                imgFilter.IsVisible = true;
                lblFilter.IsVisible = true;
                imgFilterClose.IsVisible = false;
                if (tabView.SelectedTabName == FixtureText)
                {
                    fixturesListHeaderDescriptionLabel.Text = CustomStrings.FixtureHeaderText;
                }
                else
                {
                    fixturesListHeaderDescriptionLabel.Text = CustomStrings.ResultFilterHeaderText;
                }
                slFixtureFilter.IsVisible = false;
                if (tabView.SelectedTabName == FixtureText)
                {
                    slFixtureTabFixturesList.IsVisible = true;
                }
                else
                {
                    slResultTabFixturesList.IsVisible = true;
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Highlights the tapped date cell, greys the previous one, clears the home list and loads
        /// that date's fixtures. The sender must be a cell from FixtureDateUI: a StackLayout whose
        /// first two children are the day and month labels and whose ClassId is the date.
        /// </summary>
        private async void TgrFixtureDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The initial placeholder has no children, so the first tap skips the greying.
                if (slFixtureDatePrevious.Children.Count > 0)
                {
                    (slFixtureDatePrevious.Children[0] as MyLabel).TextColor = CustomColors.IXVODEXLightGrayV2;
                    (slFixtureDatePrevious.Children[1] as MyLabel).TextColor = CustomColors.IXVODEXLightGrayV2;
                }
                var mySender = sender as StackLayout;
                (mySender.Children[0] as MyLabel).TextColor = CustomColors.IXVODEXLightBlack;
                (mySender.Children[1] as MyLabel).TextColor = CustomColors.IXVODEXLightBlack;
                slFixtureDatePrevious = mySender;
                homefixturesSL.Children.Clear();
                // Stored so OnAppearing can reload the same date later.
                fixtureSelectionDate = mySender.ClassId;
                await LoadFixtures(false, mySender.ClassId);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps each radio group exclusive by hand: the case, picked by the sender's ClassId,
        /// stores the choice and unchecks the other buttons of its group. The choice takes effect
        /// only when BtnSeeFixture_Clicked runs.
        /// </summary>
        void RadioList_CheckChanged(object sender, bool e)
        {
            try
            {
                var me = sender as RoundRadioButton;
                switch (me.ClassId)
                {
                    case "0":
                        isListView = true;
                        radioCalendar.Checked = false;
                        break;
                    case "1":
                        isListView = false;
                        radioList.Checked = false;
                        break;

                    // Status cases map All to None, Coming up to Upcoming, Not Played to NotPlayed
                    // and Completed to Completed.
                    case "00":
                        filterMatchStatus = MatchStatus.None;
                        radioComingUp.Checked = false;
                        radioNotPlayed.Checked = false;
                        radioCompleted.Checked = false;
                        break;
                    case "11":
                        filterMatchStatus = MatchStatus.Upcoming;
                        radioAll.Checked = false;
                        radioNotPlayed.Checked = false;
                        radioCompleted.Checked = false;
                        break;

                    case "22":
                        filterMatchStatus = MatchStatus.NotPlayed;
                        radioAll.Checked = false;
                        radioComingUp.Checked = false;
                        radioCompleted.Checked = false;
                        break;
                    case "33":
                        filterMatchStatus = MatchStatus.Completed;
                        radioAll.Checked = false;
                        radioComingUp.Checked = false;
                        radioNotPlayed.Checked = false;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Applies the filter. filterDate comes from the pickers: both unset gives empty, both set
        /// gives "from - to", one set gives that date alone, all as dd/MM/yyyy. Paging restarts at
        /// 1. List view then loads the paged list; calendar view shows the calendar and fetches the
        /// month's match dates.
        /// </summary>
        private async void BtnSeeFixture_Clicked(object sender, EventArgs e)
        {
            try
            {
                filterDate = string.Empty;
                if (pickerFromDate.SelectedDate == default && pickerToDate.SelectedDate == default)
                {
                    filterDate = string.Empty;
                }
                else if (pickerFromDate.SelectedDate != default && pickerToDate.SelectedDate != default)
                {
                    filterDate = $"{pickerFromDate.SelectedDate.ToString("dd/MM/yyyy")} - {pickerToDate.SelectedDate.ToString("dd/MM/yyyy")}";
                }
                else if (pickerFromDate.SelectedDate != default)
                {
                    filterDate = pickerFromDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                else if (pickerToDate.SelectedDate != default)
                {
                    filterDate = pickerToDate.SelectedDate.ToString("dd/MM/yyyy");
                }
                fixturePageNo = 1;
                resultPageNo = 1;
                isFilterApplied = true;
                imgFilter.IsVisible = true;
                lblFilter.IsVisible = true;
                imgFilterClose.IsVisible = false;
                fixturesListHeaderDescriptionLabel.Text = CustomStrings.FixtureHeaderText;


                if (isListView)
                {
                    slFixtureFilter.IsVisible = false;
                    slFixtureCalendar.IsVisible = false;
                    if (tabView.SelectedTabName == FixtureText)
                    {
                        slFixtureTabFixturesList.IsVisible = true;
                    }
                    else
                    {
                        slResultTabFixturesList.IsVisible = true;
                    }
                    fixturesCalendarScrollView.IsVisible = false;
                    resultsCalendarScrollView.IsVisible = false;
                    // The first argument is replaced by the open tab inside LoadFixtures.
                    await LoadFixtures(true, filterDate, filterMatchStatus);
                }
                else
                {
                    if (tabView.SelectedTabName == FixtureText)
                    {
                        fixturesCalendarScrollView.IsVisible = true;
                    }
                    else
                    {

                        resultsCalendarScrollView.IsVisible = true;
                    }

                    slFixtureCalendar.IsVisible = true;
                    slFixtureFilter.IsVisible = false;
                    slFixtureTabFixturesList.IsVisible = false;
                    slResultTabFixturesList.IsVisible = false;

                    // A kept calendar drops the previous marked dates before new ones arrive.
                    if (fixtureCalendarView.IsNotNull())
                    {
                        fixtureCalendarView.myDateList = new List<string>();
                    }

                    // Created once and wired to day and month changes; later filter runs reuse it.
                    if (fixtureCalendarView.IsNull())
                    {

                        fixtureCalendarView = new FixtureCalendarView(false);
                        slFixtureCalendar.Children.Add(fixtureCalendarView);
                        fixtureCalendarView.DateChanged += FixtureCalendarView_DateChanged;
                        fixtureCalendarView.MonthYearChanged += FixtureCalendarView_MonthChanged;


                    }

                    // No date: mark this month's match dates and show today's matches if today is
                    // one of them.
                    if (filterDate.IsNullOrEmpty())
                    {
                        TeamFixturesDateInput input = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = teamId,
                            Month = DateTime.Now.ToString("MM"),
                            Year = DateTime.Now.ToString("yyyy"),
                            MatchStatus = tabView.SelectedTabName == ResultsText ? MatchStatus.Completed : filterMatchStatus
                        };
                        ShowPopup(progressLoadingView);
                        List<KeyValuePair<string, string>> resp = await TeamServices.GetTeamFixturesDate(input);
                        if (resp.IsNotNullAndEmpty())
                        {
                            // Dates arrive as dd/MM/yyyy and are stored with dashes, the form
                            // compared with today below.
                            fixtureCalendarView.myDateList = resp.Select(x => x.Value.Replace('/', '-')).ToList();


                        }
                        // A list holding today's date in dd-MM-yyyy loads today's fixtures into
                        // the calendar list; otherwise the list is cleared and shows the no-match
                        // label.
                        if (fixtureCalendarView.myDateList.Any(x => x == DateTime.Now.ToString("dd-MM-yyyy")))
                        {
                            await LoadFixtures(false, DateTime.Now.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);
                        }
                        else
                        {
                            if (tabView.SelectedTabName == FixtureText)
                            {
                                slFixtureTabCalendarFixturesList.Children.Clear();
                            }
                            else
                            {
                                slResultTabCalendarFixturesList.Children.Clear();
                            }

                            if (slFixtureTabCalendarFixturesList.Children.Count == 0 && tabView.SelectedTabName == FixtureText)
                            {
                                slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                            }
                            else if (slResultTabCalendarFixturesList.Children.Count == 0 && tabView.SelectedTabName == ResultsText)
                            {
                                slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                            }
                        }
                        fixtureCalendarView.Todaydate = DateTime.Now;
                        fixtureCalendarView.UserSelectedDate = DateTime.Now;
                        fixtureCalendarView.UpdateCalendar(DateTime.Now);
                        ClosePopup();
                    }
                    else
                    {
                        // A date filter opens the calendar on its first date: Split(' ')[0] takes
                        // the from-date of a range, which is split on '/' into day, month and
                        // year. The month and year strings go straight into the date request.
                        var date = filterDate.Split(' ')[0].Split('/');
                        DateTime selecteDate = new DateTime(Convert.ToInt16(date[2]), Convert.ToInt16(date[1]), Convert.ToInt16(date[0]));
                        TeamFixturesDateInput input = new TeamFixturesDateInput
                        {
                            CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                            TeamId = teamId,
                            Month = date[1],
                            Year = date[2],
                            MatchStatus = tabView.SelectedTabName == ResultsText ? MatchStatus.Completed : filterMatchStatus
                        };

                        ShowPopup(progressLoadingView);
                        List<KeyValuePair<string, string>> resp = await TeamServices.GetTeamFixturesDate(input);
                        // The calendar list is cleared and left empty here;
                        // FixtureCalendarView_DateChanged fills it when a day is picked.
                        ClosePopup();
                        if (tabView.SelectedTabName == FixtureText)
                        {
                            slFixtureTabCalendarFixturesList.Children.Clear();
                        }
                        else
                        {
                            slResultTabCalendarFixturesList.Children.Clear();
                        }
                        if (resp.IsNotNullAndEmpty())
                        {
                            fixtureCalendarView.myDateList = resp.Select(x => x.Value.Replace('/', '-')).ToList();
                        }
                        fixtureCalendarView.Todaydate = selecteDate;
                        fixtureCalendarView.UserSelectedDate = selecteDate;
                        fixtureCalendarView.SetMonth(selecteDate);
                        fixtureCalendarView.UpdateCalendar(selecteDate);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Resets every filter field, clears all four fixture lists and hides the calendar, then
        /// loads page 1 with no date. On Fixtures the Not Played radio is checked and that status
        /// loaded; on any other tab Completed is loaded. TabView_SelectedIndexChanged calls it
        /// whenever Fixtures or Results opens.
        /// </summary>
        private async void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The calendar, if built, returns to the current month.
                if (fixtureCalendarView.IsNotNull())
                {
                    fixtureCalendarView.SetMonth(DateTime.Now);
                }

                string fixtureDate = string.Empty;
                filterMatchStatus = MatchStatus.None;
                filterDate = string.Empty;
                fixturePageNo = 1;
                resultPageNo = 1;
                pickerFromDate.SetDate(null);
                pickerToDate.SetDate(null);
                isListView = true;
                radioList.Checked = false;
                radioCalendar.Checked = false;
                radioAll.Checked = false;
                radioComingUp.Checked = false;
                radioNotPlayed.Checked = false;
                radioCompleted.Checked = false;
                isFilterApplied = false;

                slFixtureFilter.IsVisible = false;
                imgFilter.IsVisible = true;
                lblFilter.IsVisible = true;
                imgFilterClose.IsVisible = false;
                fixturesListHeaderDescriptionLabel.Text = CustomStrings.FixtureHeaderText;
                fixturesCalendarScrollView.IsVisible = false;
                resultsCalendarScrollView.IsVisible = false;
                slFixtureCalendar.IsVisible = false;
                slFixtureTabCalendarFixturesList.Children.Clear();
                slResultTabCalendarFixturesList.Children.Clear();
                slFixtureTabFixturesList.Children.Clear();

                slResultTabFixturesList.Children.Clear();
                if (tabView.SelectedTabName == FixtureText)
                {
                    slFixtureTabFixturesList.IsVisible = true;
                    radioNotPlayed.Checked = true;
                    // Set after checking the radio, so the status is NotPlayed whether or not the
                    // radio handlers are attached at that moment.
                    filterMatchStatus = MatchStatus.NotPlayed;
                }
                else
                {
                    filterMatchStatus = MatchStatus.Completed;
                    slResultTabFixturesList.IsVisible = true;
                }
                await LoadFixtures(true, fixtureDate, filterMatchStatus);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fills the whole hub from a TeamHubView: the stored model unless refreshData asks for a
        /// fetch by teamId. A model with no Errors fills team fields, header, contacts, fixture
        /// dates, ranking, squad sub-tabs and kit; otherwise the errors are shown and the page is
        /// popped. A null team in an otherwise good model shows an error and stops. The popup
        /// closes in finally on every path.
        /// </summary>
        private async void LoadTeamDetail(bool refreshData = false)
        {
            try
            {
                // Local name shadows the field; this.model is replaced only on success.
                TeamHubView model;
                if (this.model.IsNotNull() && !refreshData)
                {
                    model = this.model;
                }
                else
                {
                    FilterTeamListInputForSingleTeam inputData = new FilterTeamListInputForSingleTeam
                    {
                        TeamId = teamId,
                        Id = Settings.CurrentCommunityId.StripCollectionName(),
                        Username = Settings.UserName
                    };
                    ShowPopup(progressLoadingView);
                    model = await TeamServices.GetTeamDetailWithFixtureDates(inputData);
                }
                if (model.IsNotNull() && model.Errors.IsNullOrEmpty())
                {
                    this.model = model;
                    team = model.Team;
                    if (team.IsNull())
                    {
                        await this.ErrorMessage();
                        return;
                    }
                    teamName = team.TeamName;
                    teamId = team.TeamId;
                    categoryId = team.CategoryId;
                    teamTypeId = team.TeamTypeId;
                    // groupId is the team id; squad edits and GetMerchantId send it as the group.
                    groupId = team.TeamId;
                    canEditSquad = model.CanEditSquad;
                    teamIcon.Source = team.Image.GetImageUrl();
                    // Cleared before adding, so repeated loads leave at most one upload
                    // recognizer.
                    teamIcon.GestureRecognizers.Clear();
                    if (canEditSquad)
                    {
                        teamIcon.GestureRecognizers.Add(tgrUploadTeamLogo);
                    }
                    // Labels are added once; Contains on inTheTeamLabel guards later loads.
                    // ShowCMView gives in-team, applied, eligible and not-eligible; otherwise
                    // in-team and not-in-team, matching the panels added below.
                    if (!squadTabSection.Children.Contains(inTheTeamLabel) && model.ShowCMView)
                    {
                        squadTabSection.Children.Add(inTheTeamLabel);
                        squadTabSection.Children.Add(appliedTeamLabel);
                        squadTabSection.Children.Add(eligibleTeamLabel);
                        squadTabSection.Children.Add(notEligibleTeamLabel);
                    }
                    else if (!squadTabSection.Children.Contains(inTheTeamLabel))
                    {
                        squadTabSection.Children.Add(inTheTeamLabel);
                        squadTabSection.Children.Add(notInTheTeamLabel);
                    }

                    // Heading reads "Welcome To <team> Team Hub" with the team name in black.
                    FormattedString horizontalOptionsFormattedString = new FormattedString();
                    horizontalOptionsFormattedString.Spans.Add(new Span
                    {
                        Text = $"Welcome To ",
                        ForegroundColor = CustomColors.IXVODEXDarkGray,
                        FontSize = CustomFonts.H2,
                        FontFamily = "Nunito-SemiBold"
                    });
                    horizontalOptionsFormattedString.Spans.Add(new Span
                    {
                        Text = $"{teamName}",
                        ForegroundColor = Color.Black,
                        FontSize = CustomFonts.H2,
                        FontFamily = "Nunito-SemiBold"
                    });
                    horizontalOptionsFormattedString.Spans.Add(new Span
                    {
                        Text = $" Team Hub",
                        ForegroundColor = CustomColors.IXVODEXDarkGray,
                        FontSize = CustomFonts.H2,
                        FontFamily = "Nunito-SemiBold"
                    });
                    // Payment badge: status and price, the price formatted as currency in the
                    // en-GB culture, so 12.5 shows as £12.50.
                    if (team.CompetitionPaymentDocument != null && model.ShowPayBadges)
                    {
                        MyLabel lblMyPayment = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            FontSize = CustomFonts.H4,
                            TextColor = Color.White,
                            HorizontalOptions = LayoutOptions.Start,
                            Text = $" {team.CompetitionPaymentDocument.PaymentStatus}-{team.CompetitionPaymentDocument.Price.ToString("C", CultureInfo.CreateSpecificCulture("en-gb"))}",
                            FontFamily = "Nunito-SemiBold"
                        };

                        PancakeView myPancake = new PancakeView
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            CornerRadius = 5,
                            Margin = 0,
                            Padding = 3,
                            BackgroundColor = CustomColors.AppliedBlueColor,
                            Content = lblMyPayment,
                            IsClippedToBounds = true
                        };
                        teamNameSL.Children.Add(myPancake);
                    }

                    teamNameLabel.FormattedText = horizontalOptionsFormattedString;
                    teamContactHeaderDescriptionLabel.Text = "Below are the contacts for " + teamName + ".";
                    joinTeamButtonFrame.IsVisible = model.ShowJoin;
                    List<MemberListItem> captainsAndSupporters = new List<MemberListItem>();
                    if (team.Captains.IsNotNullAndEmpty())
                    {
                        captainsAndSupporters.AddRange(team.Captains);
                        //Mark all captain as captain.
                        captainsAndSupporters.All(arg =>
                        {
                            // All stops at the first false, so returning true makes it visit every
                            // item; the flag marks captains for CaptainSupporterUI.
                            arg.IsCaptainForApp = true;
                            return true;
                        });
                    }
                    if (team.TeamSupporters.IsNotNullAndEmpty())
                    {
                        captainsAndSupporters.AddRange(team.TeamSupporters);
                    }
                    // Admins are flagged in team.TeamAdmins itself and then added; the contact
                    // order is captains, supporters, admins.
                    if (team.TeamAdmins.IsNotNullAndEmpty())
                    {
                        team.TeamAdmins.All(arg =>
                        {
                            arg.IsTeamAdminForApp = true;
                            return true;
                        });
                        captainsAndSupporters.AddRange(team.TeamAdmins);
                    }
                    captainsAndSupporters.OrderBy(x => x.Name);
                    CaptainSupporterUI(captainsAndSupporters);

                    // On the first load both builders leave their sections hidden when there is
                    // nothing to show.
                    FixtureDateUI(model.TeamFixturesDates);
                    PlayerRankingUI(model.TeamPlayerRank);

                    // Panels are added once, in the order the sub-tab labels use, so panel index
                    // and label ClassId agree.
                    if (squadTabSL.Children.Count == 0)
                    {
                        squadTabSL.Children.Add(inTheTeamMemberSL);
                        if (this.model.ShowCMView)
                        {
                            squadTabSL.Children.Add(appliedTeamMembersSL);
                            squadTabSL.Children.Add(eligibleTeamMembersSL);
                            squadTabSL.Children.Add(notEligibleTeamMembersSL);
                        }
                        else
                        {
                            squadTabSL.Children.Add(notInTeamMembersSL);
                        }
                    }
                    // Each uniform present reveals the kit header and its own layout; the image
                    // and the primary-colour background are set only when given, the colour read
                    // with Color.FromHex.
                    if (team.HomeUniform.IsNotNull())
                    {
                        KitColorHeaderLabel.IsVisible = AbsHomeKitImage.IsVisible = true;
                        if (team.HomeUniform.UniformImage.IsNotNullOrEmpty())
                        {
                            imgHomeKit.Source = team.HomeUniform.UniformImage;
                        }

                        if (team.HomeUniform.PrimaryColour.IsNotNullOrEmpty())
                        {
                            imgHomeKit.BackgroundColor = Color.FromHex(team.HomeUniform.PrimaryColour);
                        }
                    }
                    else
                    {
                        AbsHomeKitImage.IsVisible = false;
                    }
                    if (team.AwayUniform.IsNotNull())
                    {
                        KitColorHeaderLabel.IsVisible = AbsAwayKitImage.IsVisible = true;
                        if (team.AwayUniform.UniformImage.IsNotNullOrEmpty())
                        {
                            imgAwayKit.Source = team.AwayUniform.UniformImage;
                        }

                        if (team.AwayUniform.PrimaryColour.IsNotNullOrEmpty())
                        {
                            imgAwayKit.BackgroundColor = Color.FromHex(team.AwayUniform.PrimaryColour);
                        }
                    }
                    else
                    {
                        AbsAwayKitImage.IsVisible = false;
                    }
                    // Kit row shows if either kit does.
                    KitImageSL.IsVisible = AbsHomeKitImage.IsVisible || AbsAwayKitImage.IsVisible;

                }
                else
                {
                    // Shows model?.Errors through ErrorMessage and pops the page.
                    await this.ErrorMessage(model?.Errors);
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }

            catch (Exception)
            {

            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Saves the role popup: true sends the captain ids with flag CaptainsForAPP, false the
        /// supporter ids with SupportersForAPP, for team.TeamId. The role popup closes and the
        /// loading view shows on the current page; a true reply toasts and has UpdateMembers redraw
        /// the contacts, false calls MethodExtensions.ErrorMessage.
        /// </summary>
        private async void TeamRoleSelectionView_SaveClicked(object sender, bool e)
        {
            try
            {
                MultipleCaptainInput input = new MultipleCaptainInput();
                input.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
                input.Username = Settings.UserName;
                input.TeamId = team.TeamId;

                if (e)//==Captains
                {
                    input.Flag = "CaptainsForAPP";
                    input.CaptainsId = teamRoleSelectionView.SelectedCaptains;
                }
                else//==Supporters
                {
                    input.Flag = "SupportersForAPP";
                    input.SupportersId = teamRoleSelectionView.SelectedSupporters;
                }
                TeamServices teamServices = new TeamServices();
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();

                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);

                bool resp = false;
                if (e)
                {
                    resp = await teamServices.AddCaptains(input);
                }
                else
                {
                    resp = await teamServices.AddSupporters(input);
                }
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();

                if (resp)
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Changes saved");
                    UpdateMembers(true, true);
                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Next page of Fixtures with the same date and status.
        /// </summary>
        private async void FixtureTabLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                fixturePageNo += 1;
                await LoadFixtures(true, filterDate, filterMatchStatus);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Next page of Results; the status is Completed whatever the filter.
        /// </summary>
        private async void ResultTabLoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                resultPageNo += 1;
                await LoadFixtures(false, filterDate, MatchStatus.Completed,true);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds the ranking section: header, description, one row per ranked player numbered
        /// from 1, then the unranked players continuing the numbering with "(unranked)" after the
        /// name. Example: 3 ranked and 2 unranked give rows 1 to 3, then 4 and 5 marked unranked. A
        /// null rank or two empty lists returns at once and leaves the section as it was.
        /// </summary>
        void PlayerRankingUI(TeamPlayerRank teamPlayerRank)
        {
            try
            {
                if (teamPlayerRank.IsNull() || (teamPlayerRank.RankedPlayer.IsNullOrEmpty() && teamPlayerRank.UnRankedPlayer.IsNullOrEmpty()))
                {
                    return;
                }
                slPlayerRanking.IsVisible = true;

                slPlayerRanking.Children.Clear();
                slPlayerRanking.Children.Add(lblPlayerRankingHeader);
                slPlayerRanking.Children.Add(lblPlayerRankingDescriptionHeader);

                int rank = 1;
                foreach (var playerDetail in teamPlayerRank.RankedPlayer)
                {
                    // Ranked entries carry only an Id; the name is looked up in Members. An Id
                    // missing there makes FirstOrDefault return null, and the catch ends the
                    // build.
                    MyLabel name = new MyLabel
                    {
                        Text = teamPlayerRank.Members.FirstOrDefault(x => x.Id.Equals(playerDetail.Id)).Name,
                        Style = CustomStyles.MyLabelStyle
                    };

                    MyLabel rankNumber = new MyLabel
                    {
                        Text = rank.ToString(),
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    // The name sits in a horizontal scroll view inside a frame, so a long name can
                    // scroll instead of widening the row.
                    MyScrollView scrollView = new MyScrollView
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Orientation = ScrollOrientation.Horizontal,
                        Padding = 0,
                        Margin = 0,
                        Content = name,
                    };

                    ContentView contentView = new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 0,
                        Content = new Frame
                        {
                            Content = scrollView,
                            OutlineColor = CustomColors.IXVODEXLightGrayV3,
                            BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HasShadow = false,
                            Padding = 10
                        }
                    };

                    // Fixed first column, RoundButtonHeight wide, for the number; the name takes
                    // the rest.
                    Grid nameGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection() {
                        new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight, GridUnitType.Absolute) }, // 1st column 
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } // 2nd column 
                    },
                        RowDefinitions = new RowDefinitionCollection() {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                        Padding = 0,
                        ColumnSpacing = 5
                    };

                    nameGrid.Children.Add(rankNumber, 0, 0); // 1st column 
                    nameGrid.Children.Add(contentView, 1, 0);

                    slPlayerRanking.Children.Add(nameGrid);
                    rank++;
                }

                foreach (var player in teamPlayerRank.UnRankedPlayer)
                {
                    MyLabel name = new MyLabel
                    {
                        Text = $"{player.Name} (unranked)",
                        Style = CustomStyles.MyLabelStyle
                    };

                    MyLabel rankNumber = new MyLabel
                    {
                        Text = rank.ToString(),
                        Style = CustomStyles.MyLabelStyle,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    MyScrollView scrollView = new MyScrollView
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Orientation = ScrollOrientation.Horizontal,
                        Padding = 0,
                        Margin = 0,
                        Content = name,
                    };

                    ContentView contentView = new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = 0,
                        Content = new Frame
                        {
                            BackgroundColor = CustomColors.IXVODEXLightGrayV3,
                            OutlineColor = CustomColors.IXVODEXLightGrayV3,
                            Content = scrollView,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HasShadow = false,
                            Padding = 10
                        }
                    };

                    Grid nameGrid = new Grid
                    {
                        ColumnDefinitions = new ColumnDefinitionCollection() {
                        new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight, GridUnitType.Absolute) }, // 1st column 
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } // 2nd column 
                    },
                        RowDefinitions = new RowDefinitionCollection() {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                        Padding = 0,
                        ColumnSpacing = 5
                    };
                    nameGrid.Children.Add(rankNumber, 0, 0); // 1st column 
                    nameGrid.Children.Add(contentView, 1, 0);

                    slPlayerRanking.Children.Add(nameGrid);
                    rank++;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Redraws the calendar for the picked day and loads that day's matches into the open tab's
        /// calendar list with the current status.
        /// </summary>
        private async void FixtureCalendarView_DateChanged(object sender, EventArgs<DateTime> e)
        {
            try
            {
                fixtureCalendarView.UpdateCalendar(e.Value);
                await LoadFixtures(false, e.Value.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// On a month change, fetches that month's match dates (Completed on Results), replaces the
        /// calendar's marked dates, moves the calendar to e, and loads e's matches if e is marked;
        /// otherwise the open tab's calendar list is cleared and shows the no-match label.
        /// </summary>
        private async void FixtureCalendarView_MonthChanged(object sender, DateTime e)
        {
            try
            {
                TeamFixturesDateInput input = new TeamFixturesDateInput
                {
                    CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                    TeamId = teamId,
                    Month = e.Date.ToString("MM"),
                    Year = e.Date.ToString("yyyy"),
                    MatchStatus = tabView.SelectedTabName == ResultsText ? MatchStatus.Completed : filterMatchStatus
                };
                ShowPopup(progressLoadingView);
                List<KeyValuePair<string, string>> resp = await TeamServices.GetTeamFixturesDate(input);
                ClosePopup();
                if (resp.IsNotNullAndEmpty())
                {
                    // Stored with dashes to match the dd-MM-yyyy comparison below.
                    fixtureCalendarView.myDateList = resp.Select(x => x.Value.Replace('/', '-')).ToList();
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
                    await LoadFixtures(false, e.ToString("dd/MM/yyyy"), filterMatchStatus, false, true);
                }
                else
                {
                    if (tabView.SelectedTabName == FixtureText)
                    {
                        slFixtureTabCalendarFixturesList.Children.Clear();
                    }
                    else
                    {
                        slResultTabCalendarFixturesList.Children.Clear();
                    }
                    if (slFixtureTabCalendarFixturesList.Children.Count == 0 && tabView.SelectedTabName == FixtureText)
                    {
                        slFixtureTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                    else if (slResultTabCalendarFixturesList.Children.Count == 0 && tabView.SelectedTabName == ResultsText)
                    {
                        slResultTabCalendarFixturesList.Children.Add(lblNoMessageForFixtureCalendarTab);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches captains and supporters again with flag Captains-Supporters, stores them on team
        /// so CaptainSelectionTGR_Tapped preselects the saved choice, and redraws the contact grid
        /// the same way LoadTeamDetail does, with admins taken from team as before.
        /// </summary>
        private async void UpdateMembers(bool RefreshCaptains = false, bool RefereshSuppoter = false)
        {
            try
            {
                FilterTeamListInput filterInput = new FilterTeamListInput
                {
                    CategoryId = categoryId,
                    TeamId = teamId,
                    flag = "Captains-Supporters",
                    CategoryIdForSports = categoryId,
                    TeamTypeIdForSports = teamTypeId,
                    Id = Settings.CurrentCommunityIdWithoutCollection,
                    RavenId = Settings.CurrentCommunityId,
                    Slug = Settings.CurrentCommunitySlug,
                    ActivityType = ActivityType.Community,
                    Username = Settings.UserName,
                    IsApplyPagination = true,
                    IsFromApp = true
                };
                TeamServices teamService = new TeamServices();
                TeamMemberList resp = new TeamMemberList();
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
                resp = await teamService.GetEligibleOrNonEligibleMembers(filterInput);
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
                if (resp.IsNotNull())
                {
                    // team is set here; the callers are reached only through controls that
                    // LoadTeamDetail wires after loading it.
                    team.Captains = resp.Captains;
                    team.TeamSupporters = resp.TeamSupporters;


                    List<MemberListItem> captainsAndSupporters = new List<MemberListItem>();
                    if (resp.Captains.IsNotNull())
                    {
                        captainsAndSupporters.AddRange(resp.Captains);
                        //Mark all captain as captain.
                        captainsAndSupporters.All(arg =>
                        {
                            arg.IsCaptainForApp = true;
                            return true;
                        });
                    }
                    if (resp.TeamSupporters.IsNotNull())
                    {
                        captainsAndSupporters.AddRange(resp.TeamSupporters);
                    }
                    if (team.TeamAdmins.IsNotNullAndEmpty())
                    {
                        team.TeamAdmins.All(arg =>
                        {
                            arg.IsTeamAdminForApp = true;
                            return true;
                        });
                        captainsAndSupporters.AddRange(team.TeamAdmins);
                    }
                    captainsAndSupporters.OrderBy(x => x.Name);




                    if (captainsAndSupporters.IsNotNull())
                    {
                        CaptainSupporterUI(captainsAndSupporters);
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Wrapper so the async upload's exceptions are caught in a void tap handler.
        /// </summary>
        private async void Uploadteamlogogesture_Tapped(object sender, EventArgs e)
        {
            try
            {
                await UploadTeamLogoClicked();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Lets an editor replace the team logo. After asking for camera and storage it continues
        /// if either is granted, offers camera or gallery, checks the permission and device support
        /// for that choice, then shows the picture in teamIcon and uploads it as base64. If neither
        /// is granted it warns, unless the camera status is Unknown.
        /// </summary>
        private async Task UploadTeamLogoClicked()
        {
            try
            {

                await MethodExtensions.AskStorageAndCamera();
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

                if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                {
                    string action = "";
                    try
                    {
                        action = await Application.Current.MainPage.
                                          DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                    }
                    catch (Exception)
                    {

                    }

                    if (action == "From Camera")
                    {
                        if (status == PermissionStatus.Granted)
                        {

                            try
                            {
                                // Capture runs on the main thread; the photo is taken at quality
                                // 70 without saving to the album or keeping metadata.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!CrossMedia.Current.IsCameraAvailable
                                        || !CrossMedia.Current.IsTakePhotoSupported)
                                    {
                                        await Application.Current.MainPage.
                                           DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                    var file = await CrossMedia.Current.TakePhotoAsync(
                                        new StoreCameraMediaOptions
                                        {
                                            Directory = "Sample",
                                            Name = "test.jpg",
                                            CompressionQuality = 70,
                                            SaveToAlbum = false,
                                            SaveMetaData = false
                                        });
                                    // A null file ends the flow with no change.
                                    if (file.IsNull())
                                    {
                                        return;
                                    }
                                    // AddImage previews the photo in teamIcon; only if that throws
                                    // does the too-large message show, and nothing is uploaded.
                                    if (!AddImage(file))
                                    {
                                        await Application.Current.MainPage.
                                                DisplayAlert("Information", "Sorry that file is too large",
                                                "Cancel");

                                    }
                                    else
                                    {
                                        // The file becomes the base64 text that UpdateTeamLogo
                                        // sends.
                                        var resizedImage = MediaUtility.ConvertMediaToBase64String(file);
                                        UpdateTeamLogo(resizedImage);
                                    }
                                });

                            }
                            catch (Exception)
                            {
                            }

                        }
                        else
                        {
                            await Application.Current.MainPage.
                                           DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                        }
                    }
                    else if (action == "From Gallery")
                    {
                        if (statusStorage == PermissionStatus.Granted)
                        {
                            try
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (!CrossMedia.Current.IsPickPhotoSupported)
                                    {
                                        await Application.Current.MainPage.
                                           DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                    var file = await CrossMedia.Current.PickPhotoAsync(
                                   new PickMediaOptions { SaveMetaData = false, RotateImage = false });
                                    if (file.IsNull())
                                    {
                                        return;
                                    }
                                    if (!AddImage(file))
                                    {
                                        await Application.Current.MainPage.
                                                DisplayAlert("Information", "Sorry that file is too large",
                                                "Cancel");
                                    }
                                    else
                                    {
                                        var resizedImage = MediaUtility.ConvertMediaToBase64String(file);
                                        UpdateTeamLogo(resizedImage);
                                    }
                                });
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.
                                           DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                        }
                    }
                }
                else if (status != PermissionStatus.Unknown)
                {
                    await Application.Current.MainPage.
                                           DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the picked file in teamIcon through a stream factory, so the preview appears
        /// before the upload result. Returns false only when building the source throws.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            try
            {
                ImageSource imageSource = ImageSource.FromStream(() => { return result.GetStream(); });
                teamIcon.Source = imageSource;
                return true;
            }
            catch (Exception)
            {
                return false;

            }
        }

        /// <summary>
        /// Uploads the base64 logo as AttachFile for teamId. The reply is compared with "success"
        /// ignoring case; success toasts and refreshes contacts through UpdateMembers, anything
        /// else is shown as an error. teamIcon keeps the local preview either way. An exception
        /// closes the loading popup.
        /// </summary>
        private async void UpdateTeamLogo(string image)
        {
            try
            {
                EditTeamInputModel teamInputModel = new EditTeamInputModel();
                teamInputModel.CommunityId = Settings.CurrentCommunityId;
                teamInputModel.CurrentUser = Settings.UserName;
                teamInputModel.Id = teamId;
                teamInputModel.AttachFile = image;
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ShowPopup(progressLoadingView);
                string resp = await TeamServices.UpdateTeamLogo(teamInputModel);
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();
                if (resp.ToLower().Equals("success"))
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Changes saved");
                    UpdateMembers();
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, resp);
                }
            }
            catch (Exception)
            {
                (Application.Current.MainPage.As<NavigationPage>().CurrentPage as CustomContentPage).ClosePopup();

            }
        }

        /// <summary>
        /// Handles a move to carousel panel e. The search is reset every time; the rest runs only
        /// when e differs from squadOldIndex. It restyles the sub-tab labels, rebuilds the button
        /// grid, sets currentSquadAcvtiveTab, moves the loading indicator into the new panel,
        /// empties every other list, then after 500 ms loads the new list without the popup.
        /// </summary>
        private async void Clsquad_OnSwipe(object sender, int e)
        {
            try
            {
                searchImage.Source = CustomImages.NewSearchIconImageSource;
                teamSearchEntry.Text = string.Empty;
                // squadOldIndex holds the last squad tab of this page. Tapping the tab that is
                // already active does nothing.
                if (squadOldIndex != e)
                {
                    inTheTeamLabel.Style = CustomStyles.TeamHubSquadTabMyLabelStyle;
                    appliedTeamLabel.Style = CustomStyles.TeamHubSquadTabMyLabelStyle;
                    eligibleTeamLabel.Style = CustomStyles.TeamHubSquadTabMyLabelStyle;
                    notEligibleTeamLabel.Style = CustomStyles.TeamHubSquadTabMyLabelStyle;
                    notInTheTeamLabel.Style = CustomStyles.TeamHubSquadTabMyLabelStyle;
                    // The grid is reset to one star column before the chosen buttons go back in.
                    teamButtonGrid.IsVisible = false;
                    teamButtonGrid.ColumnDefinitions.Clear();
                    teamButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    teamButtonGrid.Children.Remove(removeFromSquadButton);
                    // Panels 1 and 2 keep the add button in place; other panels drop it and the
                    // reject button.
                    if (e != 1 && e != 2)
                    {
                        teamButtonGrid.Children.Remove(addToSquadButton);
                        if (teamButtonGrid.Children.Contains(btnReject))
                        {
                            teamButtonGrid.Children.Remove(btnReject);
                        }
                    }
                    switch (e)
                    {
                        case 0:
                            currentSquadAcvtiveTab = TeamMemberFlag.Selected;
                            inTheTeamLabel.Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle;
                            teamButtonGrid.IsVisible = canEditSquad;
                            teamButtonGrid.Children.Add(removeFromSquadButton, 0, 0);
                            break;
                        // Panel 1 is Applied with the CM view and Not in the team without it,
                        // matching the panel order LoadTeamDetail used.
                        case 1:
                            if (model.ShowCMView)
                            {
                                currentSquadAcvtiveTab = TeamMemberFlag.Applied;
                                appliedTeamLabel.Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle;
                            }
                            else
                            {
                                currentSquadAcvtiveTab = TeamMemberFlag.NotInTeam;
                                notInTheTeamLabel.Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle;
                            }
                            teamButtonGrid.IsVisible = canEditSquad;
                            teamButtonGrid.Children.Add(addToSquadButton, 0, 0);
                            // Applied gets Reject in a second star column beside Add, 10 apart.
                            if (currentSquadAcvtiveTab == TeamMemberFlag.Applied)
                            {
                                teamButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                teamButtonGrid.Children.Add(btnReject, 1, 0);
                                teamButtonGrid.ColumnSpacing = 10;
                            }
                            break;
                        case 2:
                            currentSquadAcvtiveTab = TeamMemberFlag.Eligible;
                            eligibleTeamLabel.Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle;
                            teamButtonGrid.IsVisible = canEditSquad;
                            teamButtonGrid.Children.Add(addToSquadButton, 0, 0);
                            if (teamButtonGrid.Children.Contains(btnReject))
                            {
                                teamButtonGrid.Children.Remove(btnReject);
                            }
                            break;
                        // Not eligible gets no buttons, so the grid stays hidden.
                        case 3:
                            currentSquadAcvtiveTab = TeamMemberFlag.NotEligible;
                            notEligibleTeamLabel.Style = CustomStyles.TeamHubSquadActiveTabMyLabelStyle;
                            break;

                    }
                    squadOldIndex = e;
                    aiMemberList.IsVisible = aiMemberList.IsRunning = true;
                    // The new panel is rebuilt to hold the single indicator and its list wrapper;
                    // the other four collections are emptied and their wrappers set to 0 height,
                    // since Count is 0 after Clear.
                    switch (currentSquadAcvtiveTab)
                    {
                        case TeamMemberFlag.Selected:
                            inTheTeamMemberSL.Children.Clear();
                            // The team panel is rebuilt with a fresh separator under the message
                            // and payment links.
                            inTheTeamMemberSL.Children.Add(squadMemberPaymentGrid);
                            inTheTeamMemberSL.Children.Add(new ColoredSeparatorView(CustomColors.IXVODEXLightSkinColor));
                            inTheTeamMemberSL.Children.Add(aiMemberList);
                            inTheTeamMemberSL.Children.Add(slTeamMemberListView);

                            AppliedMembersList.Clear();
                            slAppliedMemberListView.HeightRequest = AppliedMembersList.Count * 40;
                            slAppliedMemberListView.MinimumHeightRequest = AppliedMembersList.Count * 40;

                            EligibleMemberList.Clear();
                            slEligibleMemberListView.HeightRequest = EligibleMemberList.Count * 40;
                            slEligibleMemberListView.MinimumHeightRequest = EligibleMemberList.Count * 40;

                            NotEligibleMemberList.Clear();
                            slNotEligibleMemberListView.HeightRequest = NotEligibleMemberList.Count * 40;
                            slNotEligibleMemberListView.MinimumHeightRequest = NotEligibleMemberList.Count * 40;

                            NotInTeamMemberList.Clear();
                            slNotInTeamMemberListView.HeightRequest = NotInTeamMemberList.Count * 40;
                            slNotInTeamMemberListView.MinimumHeightRequest = NotInTeamMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.Applied:
                            appliedTeamMembersSL.Children.Clear();
                            appliedTeamMembersSL.Children.Add(aiMemberList);
                            appliedTeamMembersSL.Children.Add(slAppliedMemberListView);

                            TeamMemberList.Clear();
                            slTeamMemberListView.HeightRequest = TeamMemberList.Count * 40;
                            slTeamMemberListView.MinimumHeightRequest = TeamMemberList.Count * 40;

                            EligibleMemberList.Clear();
                            slEligibleMemberListView.HeightRequest = EligibleMemberList.Count * 40;
                            slEligibleMemberListView.MinimumHeightRequest = EligibleMemberList.Count * 40;

                            NotEligibleMemberList.Clear();
                            slNotEligibleMemberListView.HeightRequest = NotEligibleMemberList.Count * 40;
                            slNotEligibleMemberListView.MinimumHeightRequest = NotEligibleMemberList.Count * 40;

                            NotInTeamMemberList.Clear();
                            slNotInTeamMemberListView.HeightRequest = NotInTeamMemberList.Count * 40;
                            slNotInTeamMemberListView.MinimumHeightRequest = NotInTeamMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.Eligible:
                            eligibleTeamMembersSL.Children.Clear();
                            eligibleTeamMembersSL.Children.Add(aiMemberList);
                            eligibleTeamMembersSL.Children.Add(slEligibleMemberListView);


                            TeamMemberList.Clear();
                            slTeamMemberListView.HeightRequest = TeamMemberList.Count * 40;
                            slTeamMemberListView.MinimumHeightRequest = TeamMemberList.Count * 40;

                            AppliedMembersList.Clear();
                            slAppliedMemberListView.HeightRequest = AppliedMembersList.Count * 40;
                            slAppliedMemberListView.MinimumHeightRequest = AppliedMembersList.Count * 40;

                            NotEligibleMemberList.Clear();
                            slNotEligibleMemberListView.HeightRequest = NotEligibleMemberList.Count * 40;
                            slNotEligibleMemberListView.MinimumHeightRequest = NotEligibleMemberList.Count * 40;

                            NotInTeamMemberList.Clear();
                            slNotInTeamMemberListView.HeightRequest = NotInTeamMemberList.Count * 40;
                            slNotInTeamMemberListView.MinimumHeightRequest = NotInTeamMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.NotEligible:
                            notEligibleTeamMembersSL.Children.Clear();
                            notEligibleTeamMembersSL.Children.Add(aiMemberList);
                            notEligibleTeamMembersSL.Children.Add(slNotEligibleMemberListView);

                            TeamMemberList.Clear();
                            slTeamMemberListView.HeightRequest = TeamMemberList.Count * 40;
                            slTeamMemberListView.MinimumHeightRequest = TeamMemberList.Count * 40;

                            AppliedMembersList.Clear();
                            slAppliedMemberListView.HeightRequest = AppliedMembersList.Count * 40;
                            slAppliedMemberListView.MinimumHeightRequest = AppliedMembersList.Count * 40;

                            EligibleMemberList.Clear();
                            slEligibleMemberListView.HeightRequest = EligibleMemberList.Count * 40;
                            slEligibleMemberListView.MinimumHeightRequest = EligibleMemberList.Count * 40;

                            NotInTeamMemberList.Clear();
                            slNotInTeamMemberListView.HeightRequest = NotInTeamMemberList.Count * 40;
                            slNotInTeamMemberListView.MinimumHeightRequest = NotInTeamMemberList.Count * 40;
                            break;
                        case TeamMemberFlag.NotInTeam:
                            notInTeamMembersSL.Children.Clear();
                            notInTeamMembersSL.Children.Add(aiMemberList);
                            notInTeamMembersSL.Children.Add(slNotInTeamMemberListView);

                            TeamMemberList.Clear();
                            slTeamMemberListView.HeightRequest = TeamMemberList.Count * 40;
                            slTeamMemberListView.MinimumHeightRequest = TeamMemberList.Count * 40;

                            AppliedMembersList.Clear();
                            slAppliedMemberListView.HeightRequest = AppliedMembersList.Count * 40;
                            slAppliedMemberListView.MinimumHeightRequest = AppliedMembersList.Count * 40;

                            EligibleMemberList.Clear();
                            slEligibleMemberListView.HeightRequest = EligibleMemberList.Count * 40;
                            slEligibleMemberListView.MinimumHeightRequest = EligibleMemberList.Count * 40;

                            NotEligibleMemberList.Clear();
                            slNotEligibleMemberListView.HeightRequest = NotEligibleMemberList.Count * 40;
                            slNotEligibleMemberListView.MinimumHeightRequest = NotEligibleMemberList.Count * 40;
                            break;
                    }

                    // Loads with clear false; the new list is already empty because the previous
                    // switch emptied every list but its own.
                    await Task.Delay(500);
                    await LoadMembersAsync("", false, false);

                }
            }
            catch (Exception)
            {

            }
        }
    }
}
