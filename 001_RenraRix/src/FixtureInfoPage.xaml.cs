/*
 * Shows one fixture on a page with up to three tabs: editable fixture details with a map, team
 * sheets for team fixtures, and the result or scorecard view. The constructor builds every section
 * up front, but the team sheet and scorecard content is fetched only when its tab is first shown.
 * ClFixtureInfo_OnSwipe handles that first fetch: it toggles the three scroll views and guards
 * each load with a flag. Date, time and venue edits go from hidden pickers into SaveDetail, which
 * sends all three values together. Team sheet approval, kit switching and change requests call
 * services and then refresh the affected section in place.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Fixtures;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Teams.SubView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using FFImageLoading.Forms;

namespace RenraRix
{
    public partial class FixtureInfoPage : CustomContentPage
    {
        #region Instance Variable
        /// <summary>
        /// One loading popup reused by the service calls on this page; callers close it with
        /// ClosePopup once their call returns, and several close it again in catch or finally
        /// blocks.
        /// </summary>
        LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        TabView tabView;
        List<TabBindings> tabBindings;
        FooterView MyFooter;
        ApprovingTeamSheetWarningView approvingTeamSheetWarningView;
        /// <summary>
        /// Tab captions. LoadTab registers the tabs under these names and
        /// TabView_SelectedIndexChanged switches on them, so both sides always use the same
        /// constants.
        /// </summary>
        const string FixtureInfoString = "Fixture info";
        const string TeamSheetString = "Team sheets";
        const string ScorecardString = "Scorecard";

        StackLayout slFixtureInfo;
        StackLayout slSlider;
        StackLayout slTeamSheets;
        StackLayout slScorecard;
        ScrollView FixtureInfoScrollView;
        ScrollView TeamSheetsScrollView;
        ScrollView ScorecardScrollView;
        StackLayout slLocationHeader;
        StackLayout slFixtureRequest;
        StackLayout slHomeMemberListView;
        StackLayout slAwayMemberListView;
        Grid gridTeamSheetApproval;
        Grid gridLicenceCard;
        Grid gridTeamMember;
        Grid gridFixtureLocationDetail;
        Grid gridFixtureRequest;
        CustomListView lsHomeTeamMembers;
        CustomListView lsAwayTeamMembers;
        MyLabel lblHome;
        MyLabel lblAway;
        MyLabel lblFixtureLocationHeader;
        MyLabel lblFixtureDate;
        MyLabel lblFixtureTime;
        MyLabel lblFixtureHomeTeamName;
        MyLabel lblVenueAddressName;
        MyLabel lblVenueName;
        MyLabel lblVenueNotes;
        MyLabel lblCompetitionNameHeader;
        MyLabel lblCompetitionName;
        MyLabel lblFixtureDateHeader;
        MyLabel lblFixtureTimeHeader;
        MyLabel lblFixtureHomeTeamHeader;
        MyLabel lblVenueHeader;
        MyLabel lblVenueAddressHeader;
        MyLabel lblVenueNotesHeader;
        MyLabel lblHomeScore;
        MyLabel lblAwayScore;
        MyLabel lblTeamSheetLockHeader;
        MyLabel lblTeamSheetApproveHeader;
        MyLabel lblLicenceCardHeader;
        MyLabel lblFixtureRequest;
        CustomFrameBorder frmFixtureDate;
        CustomFrameBorder frmFixtureTime;
        CustomFrameBorder frmFixtureHomeTeamName;
        CustomFrameBorder frmVenueName;
        MyImage imgEditDate;
        MyImage imgEditTime;
        MyImage imgEditVenue;
        MyImage fixtureRequestIcon;
        MyImage imgShadow;
        MyImage imgScorecardShadow;
        MyImage imgRightArrow;
        MyImage fullScreenIcon;
        GroupTeamPlayMapView MapView;
        AbsoluteLayout mapLayout;
        MyButton btnApprove;
        MyButton btnDispute;
        MyImage imgHomeKit;
        MyImage imgAwayKit;
        MyButton SwitchToHomeKit;
        MyButton SwitchToawayKit;
        AbsoluteLayout AbsHomeKitImage;
        AbsoluteLayout AbsAwayKitImage;
        StackLayout KitImageSL;
        AllFixtureSubView fixtureSubView;
        FixtureChangeRequestSubView fixtureChangeRequestSubView;
        FixtureAcceptDeclineSubView fixtureAcceptDeclineSubView;
        FixtureStatusSubView fixtureStatusSubView;
        /// <summary>
        /// Bound as ItemsSource of the two member list views; LoadMembersAsync clears and refills
        /// them, sorted by name.
        /// </summary>
        ObservableCollection<CaptainWrappedSelectItem> HomeMemberList;
        ObservableCollection<CaptainWrappedSelectItem> AwayMemberList;
        TapGestureRecognizer tgrFixtureChangerequest;
        TapGestureRecognizer tgrDate;
        TapGestureRecognizer tgrTime;
        TapGestureRecognizer tgrVenue;
        TapGestureRecognizer tgrLicenceCard;
        TapGestureRecognizer fullScreenMapTGR;
        /// <summary>
        /// Hold the current date, time and venue. SaveDetail reads all three, so each single edit
        /// also sends the current values of the other two.
        /// </summary>
        CustomDatePicker pickerDate;
        CustomTimePicker pickerTime;
        CustomListPicker pickerVenue;
        ColoredSeparatorView coloredSeparatorView;
        StackLayout clFixtureInfo;
        /// <summary>
        /// Spinner shared by both lazily loaded tabs. ClFixtureInfo_OnSwipe adds it to the section
        /// being loaded, and LoadMembersAsync or LoadScorecard removes it again on success or
        /// failure.
        /// </summary>
        ActivityIndicator aiMemberList;

        /// <summary>
        /// Set before the team sheet or scorecard load starts, so a second switch to that tab does
        /// not start another load; the loaders reset them to false in their catch blocks so a later
        /// visit retries.
        /// </summary>
        private bool isTeamsheetAlreadyLoaded;
        private bool isScorecardLoaded;

        /// <summary>
        /// True until the first OnAppearing, which uses it to refresh both maps and open a
        /// requested tab only once.
        /// </summary>
        bool IsFirstTime { get; set; }
        FixtureListItem item { get; set; }

        /// <summary>
        /// Last accepted fixture date. PickerDate_DateChanged puts the picker back to it when a
        /// chosen date is refused; it starts as PlayedOn, or the current time when the fixture has
        /// no date.
        /// </summary>
        public DateTime DefaultDate { get; set; }

        /// <summary>
        /// Requests from the constructor to open the scorecard or team sheet tab on first
        /// appearance; OnAppearing clears each one after use.
        /// </summary>
        private bool loadScorecardTab = false;
        private bool loadTeamSheetTab = false;

        /// <summary>
        /// Position of the tab currently shown, 0 being Fixture info. Being static, it is shared by
        /// every instance of this page, which is why the constructor resets it to 0.
        /// </summary>
        static int squadOldIndex = 0;
        /// <summary>
        /// Copied from the team sheet response; when true, Approve skips the warning popup and
        /// saves straight away.
        /// </summary>
        public bool IsTeamSheetApprovedDismissed { get; private set; } = false;

        /// <summary>
        /// State from the latest team sheet load. It supplies the opposition team and the home/away
        /// membership for the approval save, which falls back to an empty id and false while it is
        /// null.
        /// </summary>
        MatchStateDetail matchResultStateDetails;

        /// <summary>
        /// Holds both team ids from the start and each side's member ids once LoadMembersAsync has
        /// run; handed to the licence card page.
        /// </summary>
        TeamSheetLicenseCardDetail teamSheetLicenseCardDetail;

        /// <summary>
        /// At most one of these result views is shown at a time. None is ever set back to null, and
        /// LoadScorecard checks them in the order scorecard, team, player, so the first non-null
        /// one in that order is the one removed, re-added and subscribed.
        /// </summary>
        AddTeamLeagueMatchResult teamLeagueMatchResult;
        ScoreCard scorecardMatchResult;
        AddPlayerLeagueMatchResult playerLeagueMatchResult;

        /// <summary>
        /// Full-screen map shown as a popup. It has its own map view, given the same venue address
        /// as the inline map and resized by FixtureInfoPage_SizeChanged.
        /// </summary>
        MapSubView mapSubView;

        #endregion Instance Variable


        #region Constructor
        /// <summary>
        /// Only loads the XAML; the fixture constructor chains to it, and an exception here goes to
        /// ExceptionHelper instead of propagating.
        /// </summary>
        public FixtureInfoPage()
		{
			try
			{
                InitializeComponent();
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

        /// <summary>
        /// Opens one fixture: its details, the team sheets (team fixtures only) and the
        /// scorecard. loadScorecardTab or loadTeamSheetTab opens that tab on first appearance,
        /// as "Enter result" and the finder's result link ask for.
        /// </summary>
        public FixtureInfoPage(FixtureListItem item, bool loadScorecardTab = false, bool loadTeamSheetTab = false) : this()
        {
            // All construction below runs in one try; an exception at any step is passed to
            // ExceptionHelper and the steps after it are skipped.
            try
            {
                this.item = item;
                this.loadScorecardTab = loadScorecardTab;
                this.loadTeamSheetTab = loadTeamSheetTab;
                IsFirstTime = true;
                // Reset because the field is static and may still hold the tab position left by an
                // earlier instance of this page.
                squadOldIndex = 0;
                // The date label below is filled only when PlayedOn has a value, so an unscheduled
                // fixture shows an empty date while DefaultDate still holds the current time.
                DefaultDate = item.PlayedOn ?? DateTime.Now;

                ProgressLoadingView = new LoadingView("Loading");
                MyHeader = new HeaderView();
                MyFooter = new FooterView();
                approvingTeamSheetWarningView = new ApprovingTeamSheetWarningView();
                teamSheetLicenseCardDetail = new TeamSheetLicenseCardDetail
                {
                    HomeTeamId = item.HomeTeamID,
                    AwayTeamId = item.AwayTeamID
                };
                HomeMemberList = new ObservableCollection<CaptainWrappedSelectItem>();
                AwayMemberList = new ObservableCollection<CaptainWrappedSelectItem>();
                // Starts hidden and stopped; ClFixtureInfo_OnSwipe shows it and inserts it into
                // the section being loaded.
                aiMemberList = new ActivityIndicator { Color = CustomColors.PrimaryColor, IsVisible = false, IsRunning = false, HorizontalOptions = LayoutOptions.CenterAndExpand };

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
                // The tab strip reports the caption of the selected tab, not its index;
                // TabView_SelectedIndexChanged turns the caption into a position.
                tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;
                slSlider = new StackLayout { Padding = new Thickness(10, 10, 10, 0), Spacing = 0, Children = { tabView } };
                #endregion

                #region Fixture info
                fixtureSubView = new AllFixtureSubView(item, Settings.IsAdministrator, true, false, item.LockFixtureDates, item.TeamType, 0, item.DateErrorMsgForApp, item.DateErrorMsgForApp, false, false, false);

                lblFixtureLocationHeader = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Fixture details", FontSize = CustomFonts.H2 };
                slLocationHeader = new StackLayout { Padding = new Thickness(15, 10, 15, 0), Children = { lblFixtureLocationHeader } };

                lblCompetitionNameHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Competition", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblCompetitionName = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = item.ActivityName, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureDateHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Date", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureDate = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureTimeHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Time", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureTime = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureHomeTeamHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Home", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureHomeTeamName = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = item.ParticipantOne, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueName = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = item.VenueName, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueAddressHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Address", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueAddressName = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = item.VenueAddress, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueNotesHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Venue notes", VerticalOptions = LayoutOptions.CenterAndExpand };
                lblVenueNotes = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = item.VenueNotes, VerticalOptions = LayoutOptions.CenterAndExpand };

                // Weekday abbreviation followed by ConvertDateFormat's output; left blank for a
                // fixture without a PlayedOn date.
                if (item.PlayedOn.HasValue)
                {
                    lblFixtureDate.Text = string.Format("{0} {1}", DefaultDate.ToString("ddd"), DefaultDate.ConvertDateFormat());
                }
                // "00:00" counts as no time set. A value such as "19:30" gets seconds appended,
                // giving "19:30:00", before ConvertTimeFormat formats it; this is the same shape
                // TimeSpan.ToString produces in PickerTime_TimeChanged.
                if (item.Time.IsNotNullOrEmpty() && item.Time != "00:00")
                {
                    lblFixtureTime.Text = $"{item.Time}:00".ConvertTimeFormat();
                }

                // The pencil icons only signal that a value is editable; the matching tap
                // recognizers are attached further down under the same CanEditDate and
                // CanEditVenue checks.
                imgEditDate = new MyImage { Source = CustomImages.EditButtonImageSource, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.End, IsVisible = item.CanEditDate };
                imgEditTime = new MyImage { Source = CustomImages.EditButtonImageSource, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.End, IsVisible = item.CanEditDate };
                imgEditVenue = new MyImage { Source = CustomImages.EditButtonImageSource, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.End, IsVisible = item.CanEditVenue };

                frmFixtureDate = new CustomFrameBorder { Padding = 8, HasShadow = false, Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { lblFixtureDate, imgEditDate } } };
                frmFixtureTime = new CustomFrameBorder { Padding = 8, HasShadow = false, Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { lblFixtureTime, imgEditTime } } };
                frmFixtureHomeTeamName = new CustomFrameBorder { Padding = 8, HasShadow = false, Content = lblFixtureHomeTeamName };
                frmVenueName = new CustomFrameBorder { Padding = 8, HasShadow = false, Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { lblVenueName, imgEditVenue } } };

                // The pickers are not placed in the layout; tapping a value opens the picker's
                // popup, and its change handler saves the fixture.
                pickerDate = new CustomDatePicker("Date");
                pickerDate.SetDate(item.PlayedOn);
                pickerDate.DateChanged += PickerDate_DateChanged;
                pickerTime = new CustomTimePicker("Time");
                // The time is split on ':' into hours and minutes, so "19:30" becomes a TimeSpan
                // of 19 hours 30 minutes; only the first two parts are read, so any seconds are
                // ignored.
                if (item.Time.IsNotNullOrEmpty() && item.Time.Contains(":"))
                {
                    pickerTime.SetTime(new TimeSpan(Convert.ToInt16(item.Time.Split(':')[0]), Convert.ToInt16(item.Time.Split(':')[1]), 0));
                }
                pickerTime.TimeChanged += PickerTime_TimeChanged;
                pickerVenue = new CustomListPicker("Venue");
                // Each venue becomes a ListData of text and value. The current venue is
                // preselected by matching its Value against item.Venue, and when nothing matches
                // SetItemValue is not called.
                if (item.Venues.IsNotNullOrEmpty())
                {
                    pickerVenue.ItemSource(item.Venues.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList());
                    var venue = item.Venues.FirstOrDefault(x => x.Value == item.Venue);
                    if (venue.IsNotNull())
                    {
                        pickerVenue.SetItemValue(new ListData { Title = venue.Text, Value = venue.Value });
                    }
                }
                pickerVenue.ItemSelected += PickerVenue_ItemSelected;

                tgrDate = new TapGestureRecognizer();
                tgrDate.Tapped += TgrDate_Tapped;
                tgrTime = new TapGestureRecognizer();
                tgrTime.Tapped += TgrTime_Tapped;
                tgrVenue = new TapGestureRecognizer();
                tgrVenue.Tapped += TgrVenue_Tapped;
                // Without these recognizers the frames are plain text, so a fixture that cannot be
                // edited never opens the pickers and never reaches SaveDetail through them.
                if (item.CanEditDate)
                {
                    frmFixtureDate.GestureRecognizers.Add(tgrDate);
                    frmFixtureTime.GestureRecognizers.Add(tgrTime);
                }
                if (item.CanEditVenue)
                {
                    frmVenueName.GestureRecognizers.Add(tgrVenue);
                }

                // Two columns, captions sized to their content and values taking the remaining
                // width; rows 0 to 6 hold competition, date, time, home team, venue, address and
                // notes.
                gridFixtureLocationDetail = new Grid
                {
                    Padding = new Thickness(15, 5, 15, 5),
                    ColumnSpacing = 10,
                    RowSpacing = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                gridFixtureLocationDetail.Children.Add(lblCompetitionNameHeader, 0, 0);
                gridFixtureLocationDetail.Children.Add(lblCompetitionName, 1, 0);
                gridFixtureLocationDetail.Children.Add(lblFixtureDateHeader, 0, 1);
                gridFixtureLocationDetail.Children.Add(frmFixtureDate, 1, 1);
                gridFixtureLocationDetail.Children.Add(lblFixtureTimeHeader, 0, 2);
                gridFixtureLocationDetail.Children.Add(frmFixtureTime, 1, 2);
                gridFixtureLocationDetail.Children.Add(lblFixtureHomeTeamHeader, 0, 3);
                gridFixtureLocationDetail.Children.Add(frmFixtureHomeTeamName, 1, 3);
                gridFixtureLocationDetail.Children.Add(lblVenueHeader, 0, 4);
                gridFixtureLocationDetail.Children.Add(frmVenueName, 1, 4);
                gridFixtureLocationDetail.Children.Add(lblVenueAddressHeader, 0, 5);
                gridFixtureLocationDetail.Children.Add(lblVenueAddressName, 1, 5);
                gridFixtureLocationDetail.Children.Add(lblVenueNotesHeader, 0, 6);
                gridFixtureLocationDetail.Children.Add(lblVenueNotes, 1, 6);

                // The small map opens the full-screen map popup; both show the venue address.
                MapView = new GroupTeamPlayMapView { HeightRequest = 150, MinimumHeightRequest = 150, Address = item.VenueAddress, ActivityName = item.VenueName };
                // A pin tap offers the device's map apps. When the map view raises
                // NoLocationFound, the full-screen icon is hidden.
                MapView.PinClicked += MapView_PinClicked;
                MapView.NoLocationFound += MapView_NoLocationFound;
                // The popup map is a separate view fed the same address and name, which is why
                // OnAppearing refreshes both maps.
                mapSubView = new MapSubView();
                mapSubView.MapView.Address = item.VenueAddress;
                mapSubView.MapView.ActivityName = item.VenueName;
                fullScreenMapTGR = new TapGestureRecognizer();
                fullScreenMapTGR.Tapped += MapTGR_Tapped;
                fullScreenIcon = new MyImage { Source = CustomImages.ExpandImageSource, HeightRequest = 30, WidthRequest = 30 };
                fullScreenIcon.GestureRecognizers.Add(fullScreenMapTGR);
                // The map fills the layout through bounds 0,0,1,1 with all values proportional.
                // The icon is auto-sized and placed at 95% across and 5% down, near the top-right
                // corner over the map.
                mapLayout = new AbsoluteLayout { Padding = 0, HeightRequest = 160 };
                AbsoluteLayout.SetLayoutFlags(MapView, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(MapView, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(fullScreenIcon, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(fullScreenIcon, new Rectangle(0.95, 0.05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                mapLayout.Children.Add(MapView);
                mapLayout.Children.Add(fullScreenIcon);

                // Fixture change request row, shown where the fixture allows change requests.
                fixtureAcceptDeclineSubView = new FixtureAcceptDeclineSubView(item);
                // The accept/decline and status views are created once here and reused by each tap
                // on the change-request row; only the new-request form is rebuilt per tap.
                fixtureStatusSubView = new FixtureStatusSubView(item);
                // When the status view asks for a new change, FixtureStatusSubView_RaiseNewRequest
                // replaces it with a fresh request form.
                fixtureStatusSubView.RaiseNewRequest += FixtureStatusSubView_RaiseNewRequest;
                fixtureRequestIcon = new MyImage { Source = CustomImages.CalenderBlueIconImageSource, HeightRequest = 25, WidthRequest = 25, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblFixtureRequest = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Fixture change request", VerticalOptions = LayoutOptions.CenterAndExpand };
                imgRightArrow = new MyImage { Source = CustomImages.RightNextImageSource, HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.CenterAndExpand };
                gridFixtureRequest = new Grid
                {
                    Padding = new Thickness(15, 10, 15, 10),
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                gridFixtureRequest.Children.Add(fixtureRequestIcon, 0, 0);
                gridFixtureRequest.Children.Add(lblFixtureRequest, 1, 0);
                gridFixtureRequest.Children.Add(imgRightArrow, 2, 0);
                tgrFixtureChangerequest = new TapGestureRecognizer();
                tgrFixtureChangerequest.Tapped += TgrFixtureChangerequest_Tapped;
                gridFixtureRequest.GestureRecognizers.Add(tgrFixtureChangerequest);
                // The row is hidden unless the fixture allows change requests; tapping it runs
                // TgrFixtureChangerequest_Tapped.
                slFixtureRequest = new StackLayout { Padding = 0, IsVisible = item.CanUseChangeRequest, Children = { gridFixtureRequest } };

                // Order of sections on the first tab: summary sub-view, change-request row,
                // details header, details grid, then the map.
                slFixtureInfo = new StackLayout
                {
                    Spacing = 5,
                    Padding = new Thickness(0, 0, 0, 10),
                    Children = { fixtureSubView, slFixtureRequest, slLocationHeader, gridFixtureLocationDetail, mapLayout }
                };
                FixtureInfoScrollView = new ScrollView { Content = slFixtureInfo, VerticalOptions = LayoutOptions.FillAndExpand };
                #endregion

                #region Team sheets
                imgShadow = new MyImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7 };
                lblTeamSheetLockHeader = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
                // Hidden until LoadMembersAsync finds that the user may approve the team sheet.
                lblTeamSheetApproveHeader = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Team sheet approval", VerticalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                // The ClassId of each button ("Approved" or "Rejected") is sent as OpposingTS.
                btnApprove = new MyButton { Text = "Approve", Style = CustomStyles.SaveButtonStyleforTeam, BackgroundColor = CustomColors.IXVODEXGreenColorHex, BorderColor = CustomColors.IXVODEXGreenColorHex, TextColor = Color.White, CornerRadius = 10, ClassId = "Approved" };
                btnApprove.Clicked += ApproveButton_Clicked;
                btnDispute = new MyButton { Text = "Dispute", Style = CustomStyles.SaveButtonStyleforTeam, BackgroundColor = CustomColors.DarkRedColor, BorderColor = CustomColors.DarkRedColor, TextColor = Color.White, CornerRadius = 10, ClassId = "Rejected" };
                btnDispute.Clicked += DisputeButton_Clicked;
                // Four columns: a star column for labels, an auto column left empty, then Approve
                // and Dispute. Rows are added by LoadMembersAsync and rebuilt by
                // approvingTeamSheetWarningView_OkAction; the grid stays hidden until it has a
                // lock message or an approval row.
                gridTeamSheetApproval = new Grid
                {
                    Padding = 10,
                    ColumnSpacing = 5,
                    IsVisible = false,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };

                lblLicenceCardHeader = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalOptions = LayoutOptions.CenterAndExpand };
                // Licence card row, shown by LoadMembersAsync when either team sheet has players;
                // its caption text comes from the server.
                gridLicenceCard = new Grid
                {
                    Padding = 10,
                    IsVisible = false,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                gridLicenceCard.Children.Add(lblLicenceCardHeader, 0, 0);
                gridLicenceCard.Children.Add(new MyImage { Source = CustomImages.RightNextImageSource, HeightRequest = 20, WidthRequest = 20 }, 1, 0);
                tgrLicenceCard = new TapGestureRecognizer();
                tgrLicenceCard.Tapped += TgrLicenceCard_Tapped;
                gridLicenceCard.GestureRecognizers.Add(tgrLicenceCard);
                coloredSeparatorView = new ColoredSeparatorView(CustomColors.IXVODEXLightSkinColor);

                // Kits: each side's kit image with its switch button over it.
                imgHomeKit = new MyImage { Aspect = Aspect.AspectFit };
                imgAwayKit = new MyImage { Aspect = Aspect.AspectFit };
                // The switch buttons start hidden and are shown only when the team sheet response
                // allows kit editing. Their ClassId is then set to the participant id that
                // SwitchKit receives.
                SwitchToHomeKit = new MyButton { Text = "Switch kit", Style = CustomStyles.FixtureSubViewButtonStyle, IsVisible = false };
                SwitchToHomeKit.Clicked += SwitchToHomeKit_Clicked;
                SwitchToawayKit = new MyButton { Text = "Switch kit", Style = CustomStyles.FixtureSubViewButtonStyle, IsVisible = false };
                SwitchToawayKit.Clicked += SwitchToawayKit_Clicked;
                AbsHomeKitImage = new AbsoluteLayout { HeightRequest = 120, HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
                AbsAwayKitImage = new AbsoluteLayout { HeightRequest = 120, HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
                // Same layout for both kits: the image fills its layout, and the button sits
                // centred on the bottom edge at proportional position 0.5, 1.
                foreach (var kit in new[] { new { Layout = AbsHomeKitImage, Image = imgHomeKit, Button = SwitchToHomeKit }, new { Layout = AbsAwayKitImage, Image = imgAwayKit, Button = SwitchToawayKit } })
                {
                    AbsoluteLayout.SetLayoutFlags(kit.Image, AbsoluteLayoutFlags.All);
                    AbsoluteLayout.SetLayoutBounds(kit.Image, new Rectangle(0, 0, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(kit.Button, AbsoluteLayoutFlags.PositionProportional);
                    AbsoluteLayout.SetLayoutBounds(kit.Button, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    kit.Layout.Children.Add(kit.Image);
                    kit.Layout.Children.Add(kit.Button);
                }
                // Hidden until at least one kit is known; it spans both columns of the member
                // grid.
                KitImageSL = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 0, 10, 0), IsVisible = false, Children = { AbsHomeKitImage, AbsAwayKitImage } };

                lblHome = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Home", HorizontalOptions = LayoutOptions.CenterAndExpand };
                lblAway = new MyLabel { Style = CustomStyles.MyTabHeaderLabelStyle, Text = "Away", HorizontalOptions = LayoutOptions.CenterAndExpand };
                // List scrolling is off and the outer ScrollView scrolls instead, so
                // LoadMembersAsync sizes the containing StackLayout to the row count times
                // RowHeight 40.
                lsHomeTeamMembers = new CustomListView
                {
                    ItemTemplate = new DataTemplate(typeof(RoleCellView)),
                    ItemsSource = HomeMemberList,
                    SeparatorVisibility = SeparatorVisibility.None,
                    HasUnevenRows = false,
                    RowHeight = 40,
                    IsEnableScroll = false,
                    IsEnableVerticalScrollIndicator = false
                };
                lsAwayTeamMembers = new CustomListView
                {
                    ItemTemplate = new DataTemplate(typeof(RoleCellView)),
                    ItemsSource = AwayMemberList,
                    SeparatorVisibility = SeparatorVisibility.None,
                    HasUnevenRows = false,
                    RowHeight = 40,
                    IsEnableScroll = false,
                    IsEnableVerticalScrollIndicator = false
                };
                slHomeMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { lsHomeTeamMembers } };
                slAwayMemberListView = new StackLayout { Padding = 0, Spacing = 0, Children = { lsAwayTeamMembers } };
                gridTeamMember = new Grid
                {
                    Padding = new Thickness(10, 5, 10, 10),
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // Row 0 holds the kits across both columns, row 1 the Home and Away captions, and
                // row 2 the two member lists side by side.
                gridTeamMember.Children.Add(KitImageSL, 0, 0);
                Grid.SetColumnSpan(KitImageSL, 2);
                gridTeamMember.Children.Add(lblHome, 0, 1);
                gridTeamMember.Children.Add(lblAway, 1, 1);
                gridTeamMember.Children.Add(slHomeMemberListView, 0, 2);
                gridTeamMember.Children.Add(slAwayMemberListView, 1, 2);

                // LoadMembersAsync fills this section the first time the tab opens.
                slTeamSheets = new StackLayout { Spacing = 0, Padding = 0 };
                TeamSheetsScrollView = new ScrollView { Content = slTeamSheets, VerticalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
                #endregion

                #region Scorecard
                imgScorecardShadow = new MyImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7 };
                // LoadScorecard adds the result view here the first time the tab opens.
                slScorecard = new StackLayout { Spacing = 0, Padding = 0, Children = { imgScorecardShadow } };
                ScorecardScrollView = new ScrollView { Content = slScorecard, VerticalOptions = LayoutOptions.FillAndExpand, IsVisible = false };
                #endregion

                // Only one of the three scroll views is visible at a time, and
                // ClFixtureInfo_OnSwipe toggles them. Team sheets and scorecard start hidden, so
                // the page opens on Fixture info.
                clFixtureInfo = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { FixtureInfoScrollView, TeamSheetsScrollView, ScorecardScrollView }
                };

                PageContent = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    Children = { MyHeader, slSlider, clFixtureInfo, MyFooter }
                };

                // LoadTab reads item.TeamType to decide how many tabs there are. SizeChanged is
                // subscribed last, after mapSubView exists, because its handler resizes that map.
                LoadTab();
                UpdateContent();
                SizeChanged += FixtureInfoPage_SizeChanged;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Requests a garbage collection every time the page disappears, which also happens when
        /// another page is pushed on top of it.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// On first appearance, refreshes both map views and opens the tab requested by the
        /// constructor. On every appearance, reloads the scorecard if
        /// MethodExtensions.RefreshMatchResult was set elsewhere, clearing the flag first so that
        /// reload runs once.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsFirstTime)
            {
                MapView.UpdateMapView();
                mapSubView.MapView.UpdateMapView();
                // The scorecard's position depends on the tabs from LoadTab: 2 for team fixtures
                // (info, team sheets, scorecard) and 1 otherwise (info, scorecard). Failures are
                // ignored, and the request flag is cleared either way.
                if (loadScorecardTab)
                {
                    try
                    {
                        var e = 1;
                        if (this.item.TeamType == TeamType.Team)
                        {
                            e = 2;
                        }
                        slScorecard.IsVisible = true;
                        ClFixtureInfo_OnSwipe(null, e);
                    }
                    catch (Exception)
                    {
                    }
                    loadScorecardTab = false;
                }
                else if (loadTeamSheetTab)
                {
                    // Position 1 is the team sheets tab only for team fixtures; for other fixtures
                    // this same position opens the scorecard.
                    var e = 1;
                    ClFixtureInfo_OnSwipe(null, e);
                    loadTeamSheetTab = false;
                }

                IsFirstTime = false;
            }

            // The reload uses the default showPopup, so the loading popup covers it. It runs even
            // when the scorecard tab was never opened and places the view into the hidden
            // scorecard section.
            if (MethodExtensions.RefreshMatchResult)
            {
                MethodExtensions.RefreshMatchResult = false;
                await LoadScorecard();
            }
        }

        /// <summary>
        /// Switches to tab position e, where 0 is Fixture info and the other positions follow the
        /// layout from LoadTab. Selecting the position already shown does nothing. On the first
        /// visit to team sheets or scorecard, it inserts the spinner, waits 100 ms, then loads
        /// without the popup; later visits only toggle visibility.
        /// </summary>
        private async void ClFixtureInfo_OnSwipe(object sender, int e)
        {
            if (squadOldIndex != e)
            {
                squadOldIndex = e;

                // Keeps the tab strip in step when the switch comes from OnAppearing rather than a
                // tap; ActivateTab is given the position plus one.
                tabView.ActivateTab(e + 1);

                // The spinner appears only in a section it has been added to; the loaders turn it
                // off again when they finish.
                this.aiMemberList.IsVisible = this.aiMemberList.IsRunning = true;
                switch (e)    // Select Frag whose button you click
                {
                    case 0:
                        this.FixtureInfoScrollView.IsVisible = true;
                        this.TeamSheetsScrollView.IsVisible = this.ScorecardScrollView.IsVisible = false;
                        break;
                    // Fixtures that are not team fixtures have no team sheets tab, so position 1
                    // is their scorecard.
                    case 1:
                        if (this.item.TeamType == TeamType.Team)
                        {
                            this.TeamSheetsScrollView.IsVisible = true;
                            this.ScorecardScrollView.IsVisible = this.FixtureInfoScrollView.IsVisible = false;

                            if (this.isTeamsheetAlreadyLoaded)
                            {
                                break;
                            }

                            // Set before awaiting, so a quick second switch cannot start a
                            // duplicate load; LoadMembersAsync clears it again if the load throws.
                            this.isTeamsheetAlreadyLoaded = true;
                            this.slTeamSheets.Children.Add(this.aiMemberList);
                            await Task.Delay(100);
                            await LoadMembersAsync(false);
                        }
                        else
                        {
                            this.ScorecardScrollView.IsVisible = true;
                            this.TeamSheetsScrollView.IsVisible = this.FixtureInfoScrollView.IsVisible = false;

                            if (this.isScorecardLoaded)
                            {
                                break;
                            }

                            // Same guard as the team sheet branch; LoadScorecard clears the flag
                            // if it throws.
                            this.isScorecardLoaded = true;
                            this.slScorecard.Children.Add(this.aiMemberList);
                            await Task.Delay(100);
                            await LoadScorecard(false);
                        }
                        break;
                    case 2:
                        this.ScorecardScrollView.IsVisible = true;
                        this.TeamSheetsScrollView.IsVisible = this.FixtureInfoScrollView.IsVisible = false;

                        if (this.isScorecardLoaded)
                        {
                            break;
                        }

                        // Same guard for team fixtures, whose scorecard is at position 2.
                        this.isScorecardLoaded = true;
                        this.slScorecard.Children.Add(this.aiMemberList);
                        await Task.Delay(100);
                        await LoadScorecard(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Turns the tab caption into a position: Fixture info 0, Team sheets 1, Scorecard 2 for
        /// team fixtures and 1 otherwise. An unknown caption maps to 0, and errors are ignored.
        /// </summary>
        async void TabView_SelectedIndexChanged(object sender, string e)
        {
            try
            {
                int value = 0;
                switch (e)    // Select switch value according to Name
                {
                    case FixtureInfoString:
                        break;
                    case TeamSheetString:
                        value = 1;
                        break;
                    case ScorecardString:
                        if (item.TeamType == TeamType.Team)
                        {
                            value = 2;
                        }
                        else value = 1;
                        break;
                }
                ClFixtureInfo_OnSwipe(null, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Team sheets is added only for team fixtures, so other fixtures get two tabs with the
        /// scorecard at position 1. The constructor runs this before any tab switch.
        /// </summary>
        void LoadTab()
        {
            tabBindings.Add(new TabBindings { TabName = FixtureInfoString });
            if(item.TeamType == TeamType.Team)
            {
                tabBindings.Add(new TabBindings { TabName = TeamSheetString });
            }
            tabBindings.Add(new TabBindings { TabName = ScorecardString });

            tabView.Bindings = tabBindings;
            tabView.Bind("");
        }
        #endregion Constructor



        /// <summary>
        /// Fetches the team sheet players together with approval, licence and kit state, fills the
        /// lists, then appends the team sheet sections to slTeamSheets. It runs once per page under
        /// isTeamsheetAlreadyLoaded, because each run appends the sections and adds grid rows
        /// again.
        /// </summary>
        public async Task LoadMembersAsync(bool showPopup = true)
        {
            try
            {
                // The tab's first load passes false and relies on the inline spinner instead of
                // the popup.
                if (showPopup)
                {
                    ShowPopup(ProgressLoadingView);
                }

                // The activity id is stripped of its collection prefix, except for individual
                // tournaments, which send the literal string "null".
                // approvingTeamSheetWarningView_OkAction repeats this call with the same
                // arguments.
                var response = await TeamServices.GetTeamSheetSelectedPlayerList(Settings.CurrentCommunityIdWithoutCollection, item.MatchId.StripCollectionName(), Settings.UserName, item.ActivityType.ToString(), item.ActivityType == ActivityType.IndividualTournament ? "null" : this.item.ActivityId.StripCollectionName());
                // Closed as soon as the call returns; the finally block closes it again for the
                // error path.
                ClosePopup();

                if (response != null)
                {
                    lblLicenceCardHeader.Text = response.LicenceCardsString;

                    // Players are sorted by name, and a missing photo URL falls back to
                    // person.png. Each entry allows tapping through to member details and shows no
                    // checkbox.
                    HomeMemberList.Clear();
                    if (response.HomeTeamSheetPlayers.IsNotNullAndEmpty())
                    {
                        foreach (var member in response.HomeTeamSheetPlayers.OrderBy(x => x.Name))
                        {
                            HomeMemberList.Add(new CaptainWrappedSelectItem
                            {
                                Text = member.Name,
                                Value = member.MemberId,
                                GeneralTapGesture = true,
                                EmailId = member.EmailAddress,
                                ShowCheckBox = false,
                                MemberDetailTapGesture = true,
                                ProfilePhoto = member.ProfilePhotoUrl.IsNullOrEmpty() ? "person.png" : member.ProfilePhotoUrl,
                            });
                        }
                        // Member ids for the licence card page; they are set only when that side
                        // has players.
                        teamSheetLicenseCardDetail.HomeMemberIds = response.HomeTeamSheetPlayers.Select(x => x.MemberId).ToList();
                    }
                    // Each row is 40 high, so seven players give a height of 280, and an empty
                    // side gets 0.
                    slHomeMemberListView.HeightRequest = HomeMemberList.Count * 40;
                    slHomeMemberListView.MinimumHeightRequest = HomeMemberList.Count * 40;

                    AwayMemberList.Clear();
                    if (response.AwayTeamSheetPlayers.IsNotNullAndEmpty())
                    {
                        foreach (var member in response.AwayTeamSheetPlayers.OrderBy(x => x.Name))
                        {
                            AwayMemberList.Add(new CaptainWrappedSelectItem
                            {
                                Text = member.Name,
                                Value = member.MemberId,
                                GeneralTapGesture = true,
                                EmailId = member.EmailAddress,
                                ShowCheckBox = false,
                                MemberDetailTapGesture = true,
                                ProfilePhoto = member.ProfilePhotoUrl.IsNullOrEmpty() ? "person.png" : member.ProfilePhotoUrl,
                            });
                        }
                        teamSheetLicenseCardDetail.AwayMemberIds = response.AwayTeamSheetPlayers.Select(x => x.MemberId).ToList();
                    }

                    // The licence card row appears if either side has at least one player.
                    if (response.HomeTeamSheetPlayers.IsNotNullOrEmpty() || response.AwayTeamSheetPlayers.IsNotNullOrEmpty())
                    {
                        this.gridLicenceCard.IsVisible = true;
                    }

                    slAwayMemberListView.HeightRequest = AwayMemberList.Count * 40;
                    slAwayMemberListView.MinimumHeightRequest = AwayMemberList.Count * 40;

                    // Kept for the approval save in approvingTeamSheetWarningView_OkAction.
                    matchResultStateDetails = response.MatchResultStateDetails;
                    // The lock message takes row 0 and spans all four columns.
                    if (response.TeamSheetLockString.IsNotNullOrEmpty())
                    {
                        gridTeamSheetApproval.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                        gridTeamSheetApproval.Children.Add(lblTeamSheetLockHeader, 0, 0);

                        Grid.SetColumnSpan(lblTeamSheetLockHeader, 4);

                        lblTeamSheetLockHeader.Text = response.TeamSheetLockString;
                        gridTeamSheetApproval.IsVisible = true;
                    }

                    // Approval controls appear only for a home or away captain or team manager,
                    // and only when the state details enable team sheet approval. cr is their row:
                    // 1 with no lock message, or 2 when a separator in row 1 follows the lock
                    // message.
                    if ((response.IsAwayCaptainOrTm || response.IsHomeCaptainOrTm) && response.MatchResultStateDetails.IsNotNull() && response.MatchResultStateDetails.EnableApproveTeamSheet)
                    {
                        IsTeamSheetApprovedDismissed = response.IsTeamSheetApprovedDismissed;
                        var cr = 1;
                        if (gridTeamSheetApproval.Children.Contains(lblTeamSheetLockHeader))
                        {
                            gridTeamSheetApproval.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                            // Separator for approval
                            ColoredSeparatorView approvalseparator = new ColoredSeparatorView(CustomColors.IXVODEXLightGray) { Margin = new Thickness(30, 3, 30, 6) };
                            gridTeamSheetApproval.Children.Add(approvalseparator, 0, cr++);
                            Grid.SetColumnSpan(approvalseparator, 4);
                        }

                        gridTeamSheetApproval.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                        gridTeamSheetApproval.Children.Add(lblTeamSheetApproveHeader, 0, cr);
                        gridTeamSheetApproval.Children.Add(btnApprove, 2, cr);
                        gridTeamSheetApproval.Children.Add(btnDispute, 3, cr);

                        lblTeamSheetApproveHeader.IsVisible = gridTeamSheetApproval.IsVisible = true;
                    }

                    // With the licence card row shown, the approval grid loses its bottom padding
                    // and the licence grid's top padding drops to 5.
                    if (gridLicenceCard.IsVisible)
                    {
                        gridTeamSheetApproval.Padding = new Thickness(10, 10, 10, 0);
                        gridLicenceCard.Padding = new Thickness(10, 5, 10, 10);
                    }

                    // Show home kit
                    if (response.HomeUniform.IsNotNull())
                    {
                        // A kit entry shows its layout even without an image or colour.
                        // PrimaryColour is parsed with Color.FromHex, and when it is missing the
                        // background stays as it was.
                        AbsHomeKitImage.IsVisible = true;
                        if (response.HomeUniform.UniformImage.IsNotNullOrEmpty())
                        {
                            imgHomeKit.Source = response.HomeUniform.UniformImage;
                        }
                        if (response.HomeUniform.PrimaryColour.IsNotNullOrEmpty())
                        {
                            imgHomeKit.BackgroundColor = Color.FromHex(response.HomeUniform.PrimaryColour);
                        }
                    }
                    else
                    {
                        AbsHomeKitImage.IsVisible = false;
                    }

                    // Show away kit
                    if (response.AwayUniform.IsNotNull())
                    {
                        AbsAwayKitImage.IsVisible = true;
                        if (response.AwayUniform.UniformImage.IsNotNullOrEmpty())
                        {
                            imgAwayKit.Source = response.AwayUniform.UniformImage;
                        }
                        if (response.AwayUniform.PrimaryColour.IsNotNullOrEmpty())
                        {
                            imgAwayKit.BackgroundColor = Color.FromHex(response.AwayUniform.PrimaryColour);
                        }
                    }
                    else
                    {
                        AbsAwayKitImage.IsVisible = false;
                    }

                    // The kit row is hidden when neither side has a kit.
                    KitImageSL.IsVisible = AbsHomeKitImage.IsVisible || AbsAwayKitImage.IsVisible;

                    // Without CanEditKit the buttons stay hidden and no participant id is stored
                    // in their ClassId.
                    if (response.CanEditKit)
                    {
                        SwitchToHomeKit.IsVisible = SwitchToawayKit.IsVisible = true;

                        SwitchToHomeKit.ClassId = response.HomeParticipantId;
                        SwitchToawayKit.ClassId = response.AwayParticipantId;
                    }

                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }

                // The sections are appended even when the response was null, so after the error
                // message the tab shows its layout with empty lists.
                slTeamSheets.Children.Remove(aiMemberList);

                slTeamSheets.Children.Add(imgShadow);
                slTeamSheets.Children.Add(gridTeamSheetApproval);
                slTeamSheets.Children.Add(gridLicenceCard);
                slTeamSheets.Children.Add(coloredSeparatorView);
                slTeamSheets.Children.Add(gridTeamMember);

                // Hide loader icon
                this.aiMemberList.IsRunning = this.aiMemberList.IsVisible = false;

            }
            catch (Exception ex)
            {
                // The spinner is removed and the flag cleared, so the load runs again from the
                // start the next time the user switches away and back; re-selecting the tab
                // already shown is ignored.
                ExceptionHelper.CommanException(ex);
                slTeamSheets.Children.Remove(aiMemberList);
                this.aiMemberList.IsRunning = this.aiMemberList.IsVisible = false;
                this.isTeamsheetAlreadyLoaded = false;
                await MethodExtensions.ErrorMessage();
            }
            finally
            {
                ClosePopup();
            }
        }

        //Map Pin Clicked event (IOS)
        async void MapView_PinClicked(object sender, bool e)
        {
            try
            {
                // Offers the built-in maps app, plus Google Maps on iOS when the device reports it
                // installed. Cancel returns a string that matches neither branch below, so nothing
                // opens.
                string native_app = string.Empty;
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS && DependencyService.Get<IDevice>().GoogleMapInstalled())
                {
                    native_app = await DisplayActionSheet("Get Venue Location", "Cancel", null, "Open in Maps", "Open in Google Maps");
                }
                else
                {
                    native_app = await DisplayActionSheet("Get Venue Location", "Cancel", null, "Open in Maps"); ;
                }

                // Spaces in the address become '+' for the query, so "a b c" is sent as "a+b+c".
                // Android opens a Google Maps web link and iOS an Apple Maps link.
                if (native_app == "Open in Maps")
                {
                    string copyAddress = "";
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            copyAddress = string.Format("http://maps.google.com/maps?q={0}",
                                                                this.MapView.Address.Replace(' ', '+'));
                            break;
                        case Device.iOS:
                            copyAddress = string.Format("http://maps.apple.com/maps?q={0}",
                                                                this.MapView.Address.Replace(' ', '+'));
                            break;
                        default:
                            copyAddress = "";
                            break;
                    }
                    Device.OpenUri(new Uri(copyAddress));
                }

                // The comgooglemaps scheme opens the Google Maps app directly; this option is
                // offered only on iOS.
                if (native_app == "Open in Google Maps")
                {
                    Device.OpenUri(new Uri(string.Format("comgooglemaps://?q={0}", this.MapView.Address.Replace(' ', '+'))));
                }
            }
            catch (Exception) { }
        }

        #region AddListener

        /// <summary>
        /// Asks the server to switch the home side's kit for the participant id stored in the
        /// button's ClassId, then shows the returned kit image and colour; a result without a kit
        /// leaves the display unchanged.
        /// </summary>
        async void SwitchToHomeKit_Clicked(object sender, EventArgs e)
        {
            try
            {
                var kitButton = sender as MyButton;

                SwitchKitInput switchKitInput = new SwitchKitInput
                {
                    Username = Settings.UserName,
                    CommunityId = Settings.CurrentCommunityId,
                    MatchId = item.MatchId.StripCollectionName(),
                    ActivityType = item.ActivityType.ToString(),
                    ActivityId = item.ActivityId.StripCollectionName(),
                    ParticipantId = kitButton.ClassId,
                };

                // The popup is closed right after the call returns, and the catch closes it too in
                // case the call throws.
                ShowPopup(ProgressLoadingView);
                var output = await TeamServices.SwitchKit(switchKitInput);
                ClosePopup();

                if (output.Result.IsNotNull() && output.Result.Kit.IsNotNull())
                {
                    AbsHomeKitImage.IsVisible = true;
                    if (output.Result.Kit.UniformImage.IsNotNullOrEmpty())
                    {
                        imgHomeKit.Source = output.Result.Kit.UniformImage;
                    }
                    if (output.Result.Kit.PrimaryColour.IsNotNullOrEmpty())
                    {
                        imgHomeKit.BackgroundColor = Color.FromHex(output.Result.Kit.PrimaryColour);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// Away counterpart of SwitchToHomeKit_Clicked; only the away image and its layout are
        /// updated.
        /// </summary>
        async void SwitchToawayKit_Clicked(object sender, EventArgs e)
        {
            try
            {
                var kitButton = sender as MyButton;

                SwitchKitInput switchKitInput = new SwitchKitInput
                {
                    Username = Settings.UserName,
                    CommunityId = Settings.CurrentCommunityId,
                    MatchId = item.MatchId.StripCollectionName(),
                    ActivityType = item.ActivityType.ToString(),
                    ActivityId = item.ActivityId.StripCollectionName(),
                    ParticipantId = kitButton.ClassId,
                };

                ShowPopup(ProgressLoadingView);
                var output = await TeamServices.SwitchKit(switchKitInput);
                ClosePopup();

                if (output.Result.IsNotNull() && output.Result.Kit.IsNotNull())
                {
                    AbsAwayKitImage.IsVisible = true;
                    if (output.Result.Kit.UniformImage.IsNotNullOrEmpty())
                    {
                        imgAwayKit.Source = output.Result.Kit.UniformImage;
                    }
                    if (output.Result.Kit.PrimaryColour.IsNotNullOrEmpty())
                    {
                        imgAwayKit.BackgroundColor = Color.FromHex(output.Result.Kit.PrimaryColour);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// The list of who a change request can be sent to is fetched once and kept on the item, so
        /// later taps skip that call. The popup then depends on FixtureState: None opens a new
        /// request form; Accepted opens accept/decline if CanRespond, otherwise the status view;
        /// Rejected and Pending open the status view. Any other state opens nothing.
        /// </summary>
        async void TgrFixtureChangerequest_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (this.item.SendChangeRequestToList.IsNullOrEmpty())
                {
                    BaseCommunityInput baseCommunityInput = new BaseCommunityInput
                    {
                        Id = Settings.CurrentCommunityId.StripCollectionName(),
                        Username = Settings.UserName,
                    };

                    ShowPopup(ProgressLoadingView);
                    this.item.SendChangeRequestToList = await PlayerLeagueServices.GetFCRPermissionList(baseCommunityInput);
                    ClosePopup();
                }

                switch (item.FixtureState)
                {
                    default:
                        break;
                    case FixtureState.None:
                        // A new form is built per tap with false; the status view's new-request
                        // path builds it with true.
                        fixtureChangeRequestSubView = new FixtureChangeRequestSubView(item, false);
                        ShowPopup(fixtureChangeRequestSubView, 0, 0, true);
                        break;

                    case FixtureState.Accepted:
                        if (item.CanRespond)
                        {
                            ShowPopup(fixtureAcceptDeclineSubView, 0, 0, true);
                        } else
                        {
                            ShowPopup(fixtureStatusSubView, 0, 0, true);
                        }
                        break;

                    case FixtureState.Rejected:
                    case FixtureState.Pending:
                        ShowPopup(fixtureStatusSubView, 0, 0, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// Closes the status popup before opening a fresh request form built with true; errors are
        /// ignored.
        /// </summary>
        private void FixtureStatusSubView_RaiseNewRequest(object sender, bool e)
        {
            try
            {
                ClosePopup();

                fixtureChangeRequestSubView = new FixtureChangeRequestSubView(item, true);
                ShowPopup(fixtureChangeRequestSubView, 0, 0, true);
            }
            catch (Exception ex)
            {

            }
        }

        void TgrDate_Tapped(object sender, EventArgs e)
        {
            try
            {
                // ForceFoucas is what turns the tap into the picker opening; the same pattern
                // serves time and venue, and errors are ignored.
                pickerDate.ForceFoucas();
            }
            catch (Exception ex)
            {

            }
        }

        void TgrTime_Tapped(object sender, EventArgs e)
        {
            try
            {
                pickerTime.ForceFoucas();
            }
            catch (Exception ex)
            {

            }
        }

        void TgrVenue_Tapped(object sender, EventArgs e)
        {
            try
            {
                pickerVenue.ForceFoucas();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Refuses a date after EndDateForApp, comparing dates only, unless the fixture may change
        /// after the entry date has passed. With an end date of the 30th, the 30th is saved, while
        /// the 31st resets the picker to DefaultDate and shows DateErrorMsgForApp. An accepted date
        /// becomes DefaultDate, updates the label and is saved with the current time and venue.
        /// </summary>
        async void PickerDate_DateChanged(object sender, DateTime e)
        {
            try
            {
                var enteredDate = pickerDate.SelectedDate.ToString("dd-MM-yyyy");

                if (!this.item.CanChangeAfterEntryDatePassed)
                {
                    if (this.item.EndDateForApp.HasValue)
                    {
                        if (e.Date > this.item.EndDateForApp.Value.Date)
                        {
                            // Putting the picker back matters because SaveDetail reads the picker,
                            // and a later time or venue change would otherwise send the refused
                            // date.
                            pickerDate.SetDate(DefaultDate);
                            await DisplayAlert("Warning", item.DateErrorMsgForApp, "OK");
                            return;
                        }
                    }
                }

                this.DefaultDate = e.Date;

                lblFixtureDate.Text = string.Format("{0} {1}", this.DefaultDate.ToString("ddd"),
                    this.DefaultDate.ConvertDateFormat());
                await SaveDetail();

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The label shows TimeSpan.ToString output such as "19:30:00" passed through
        /// ConvertTimeFormat. It is updated after the save whatever the outcome, since SaveDetail
        /// handles its own errors.
        /// </summary>
        async void PickerTime_TimeChanged(object sender, TimeSpan e)
        {
            try
            {
                string timeDetail = pickerTime.SelectedTime.ToString();
                await SaveDetail();

                lblFixtureTime.Text = timeDetail.ConvertTimeFormat();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Any venue choice saves straight away with the current date and time.
        /// </summary>
        async void PickerVenue_ItemSelected(object sender, ListData e)
        {
            try
            {
                await SaveDetail();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion AddListener




        #region Helper Method

        /// <summary>
        /// Builds one LeagueMatchInput from the three pickers and the fixture, wraps it in
        /// SaveTeamFixtureObj and saves it. Only the reply "Success" counts as success: it sets
        /// MethodExtensions.RefreshFixtureList and shows a toast. Any other reply or an exception
        /// shows the generic error. The loading popup is closed in finally on every path.
        /// </summary>
        async Task SaveDetail()
        {
            try
            {
                try
                {

                    // The venue stays empty when the picker has no selection.
                    var venue = "";
                    if (pickerVenue != null && pickerVenue.SelectedItem != null)
                    {
                        if (pickerVenue.SelectedItem.Equals("No Location"))
                        {
                            venue = "";
                        }
                        else
                        {
                            venue = pickerVenue.SelectedItem.Value;
                        }
                    }

                    // Time is TimeSpan.ToString, such as "19:30:00", the date is sent as
                    // dd-MM-yyyy, and Result is sent as MatchResult.None. Id keeps the text after
                    // the first '/', so "abc/12" gives "12"; with no '/', IndexOf returns -1 and
                    // the whole id is kept.
                    LeagueMatchInput leagueInput = new LeagueMatchInput
                    {
                        MatchId = item.MatchId,
                        DivisionId = item.DivisionId,
                        ParticipantOne = item.ParticipantOneId,
                        ParticipantTwo = item.ParticipantTwoId,
                        HomeParticipantId = item.HomeParticipantId,
                        Time = pickerTime.SelectedTime.ToString(),
                        Venue = venue,
                        Result = MatchResult.None,
                        PlayedOnForMobile = pickerDate.SelectedDate.ToString("dd-MM-yyyy"),
                        Username = Settings.UserName,
                        Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1),
                        Season = item.SeasonId,
                    };

                    // League fixtures carry the activity id as LeagueId and both kinds of
                    // tournament as TournamentId; other activity types send neither.
                    if (item.ActivityType == ActivityType.LeagueFixture)
                    {
                        leagueInput.LeagueId = item.ActivityId;
                    }
                    else if (item.ActivityType == ActivityType.Tournament ||
                        item.ActivityType == ActivityType.IndividualTournament)
                    {
                        leagueInput.TournamentId = item.ActivityId;
                    }

                    SaveTeamFixtureObj teamFixture = new SaveTeamFixtureObj
                    {
                        LeagueMatchInput = leagueInput,
                    };

                    TeamServices teamServices = new TeamServices();

                    ShowPopup(ProgressLoadingView);

                    var resp = await teamServices.SaveTeamFixture(teamFixture);
                    // Compared with the exact string "Success"; any other text counts as failure.
                    if (resp == "Success")
                    {
                        MethodExtensions.RefreshFixtureList = true;
                        DependencyService.Get<IToastNotification>().ShowMessage("Fixture saved", false);
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage();
                    }
                }
                catch (Exception ex)
                {
                    await MethodExtensions.ErrorMessage();
                }
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// If the user earlier dismissed the warning, approval is saved at once with the Approve
        /// button as sender, so its ClassId goes into the save. Otherwise the warning popup opens
        /// on the page on top of the navigation stack, which requires MainPage to be a
        /// NavigationPage whose current page is a CustomContentPage. Handlers are removed before
        /// being added, so repeated taps leave one subscription each.
        /// </summary>
        void ApproveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (IsTeamSheetApprovedDismissed)
                {
                    approvingTeamSheetWarningView_OkAction(sender, e);
                }
                else
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(approvingTeamSheetWarningView, 0, 0, true);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).PopupIsActive = true;
                    approvingTeamSheetWarningView.OkClick -= approvingTeamSheetWarningView_OkAction;
                    approvingTeamSheetWarningView.OkClick += approvingTeamSheetWarningView_OkAction;
                    approvingTeamSheetWarningView.CheckBoxClick -= approvingTeamSheetWarningView_CheckBoxAction;
                    approvingTeamSheetWarningView.CheckBoxClick += approvingTeamSheetWarningView_CheckBoxAction;
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// When the box is ticked, the approval warning is disabled for the current member on the
        /// server; if that fails, an alert shows and approval stops. Unticked, or once the warning
        /// is disabled, approval goes ahead with the sender the warning view raised as the button.
        /// </summary>
        async void approvingTeamSheetWarningView_CheckBoxAction(object sender, bool e)
        {
            try
            {
                var approveButton = sender as MyButton;

                if (e)
                {
                    var result = await TeamServices.DisableWarning(new WarningDismissModel
                    {
                        DismissType = RenraRix.Common.Models.Fixtures.WarningDismissType.ApproveTeamWarning,
                        UserId = item.CurrentMember.Id,
                    });

                    if (!result.Success)
                    {
                        await DisplayAlert("Alert", ServiceHelper.ErrorMessageDescription, "OK");
                        return;
                    }
                }

                approvingTeamSheetWarningView_OkAction(approveButton, null);
            }
            catch (Exception ex)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Saves the approve or dispute decision, with OpposingTS taken from the sender button's
        /// ClassId, then shows the server's reply text and fetches the team sheet again. If a lock
        /// message now exists, the approval grid is cleared and rebuilt with only that message,
        /// which removes the approval row; otherwise the grid is left as it was.
        /// </summary>
        async void approvingTeamSheetWarningView_OkAction(object sender, EventArgs e)
        {
            try
            {
                MyButton btn = sender as MyButton;

                ShowPopup(ProgressLoadingView);

                string result = await PlayerLeagueServices.SaveMatchStateDetails(new SaveMatchStateDetailInput
                {
                    MatchId = this.item.MatchId,
                    OpposingTS = btn.ClassId,
                    ActivityId = this.item.ActivityId,
                    ActivityType = this.item.ActivityType,
                    OppositionTeamId = matchResultStateDetails.IsNotNull() ? matchResultStateDetails.OppositionTeamid : string.Empty,
                    IsHomeTeamMember = matchResultStateDetails.IsNotNull() && matchResultStateDetails.IsHomeTeamMember,
                    IsAwayTeamMember = matchResultStateDetails.IsNotNull() && matchResultStateDetails.IsAwayTeamMember,
                    Username = Settings.UserName,
                    Id = Settings.CurrentCommunityId.StripCollectionName()
                });

                ClosePopup();

                await DisplayAlert("Information", result, "OK");

                ShowPopup(ProgressLoadingView);

                FixtureTeamSheetsPlayerListView response = await TeamServices.GetTeamSheetSelectedPlayerList(Settings.CurrentCommunityIdWithoutCollection, item.MatchId.StripCollectionName(), Settings.UserName, item.ActivityType.ToString(), item.ActivityType == ActivityType.IndividualTournament ? "null" : this.item.ActivityId.StripCollectionName());

                ClosePopup();

                if (response.TeamSheetLockString.IsNotNullOrEmpty())
                {
                    gridTeamSheetApproval.Children.Clear();
                    gridTeamSheetApproval.RowDefinitions.Clear();

                    gridTeamSheetApproval.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                    gridTeamSheetApproval.Children.Add(lblTeamSheetLockHeader, 0, 0);

                    Grid.SetColumnSpan(lblTeamSheetLockHeader, 4);

                    lblTeamSheetLockHeader.Text = response.TeamSheetLockString;
                    gridTeamSheetApproval.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Asks for confirmation first. Only "Dispute" continues, and it passes the Dispute button
        /// so ClassId "Rejected" is saved; the warning popup used by Approve is not shown.
        /// </summary>
        async void DisputeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var alertResult = await DisplayAlert("Information", "By clicking dispute, you must now submit a protest in line with the regulations", "Dispute", "Cancel");

                if (alertResult)
                {
                    approvingTeamSheetWarningView_OkAction(sender, e);
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Opens the licence card page with the community id and the team and member ids gathered
        /// by LoadMembersAsync; the row that triggers this is visible only after that load.
        /// </summary>
        async void TgrLicenceCard_Tapped(object sender, EventArgs e)
        {
            try
            {
                var communityId = Settings.CurrentCommunityId.StripCollectionName();
                var licenseCardDetails = this.teamSheetLicenseCardDetail;
                await Application.Current.MainPage.Navigation.PushAsync(new LicenceCardDisplayPage(null,null,null,communityId, licenseCardDetails));
            }
            catch(Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                await MethodExtensions.ErrorMessage();
            }
        }

        /// <summary>
        /// Loads the fixture's result data, or uses result when a ReloadResult event supplies it,
        /// and replaces the scorecard section's view with one chosen by activity type and settings.
        /// Each call unsubscribes the old view's ReloadResult first and subscribes the shown view
        /// again at the end, so the handler stays attached once.
        /// </summary>
        private async Task LoadScorecard(bool showPopup = true, MatchResultView result = null)
        {
            try
            {
                // unsubscribe event if resubscription
                if (scorecardMatchResult.IsNotNull())
                {
                    scorecardMatchResult.ReloadResult -= ScorecardMatchResult_ReloadResult;
                }
                else if (teamLeagueMatchResult.IsNotNull())
                {
                    teamLeagueMatchResult.ReloadResult -= ScorecardMatchResult_ReloadResult;
                }
                else if(playerLeagueMatchResult.IsNotNull())
                {
                    playerLeagueMatchResult.ReloadResult -= ScorecardMatchResult_ReloadResult;
                }

                // Scorecard access needs a user or community subscription, or free team score
                // entry enabled; otherwise the upgrade view is shown and no fetch is made.
                if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled || SubscriptionHelper.IsEnableFreeTeamScoreEntry(true))
                {
                    MatchResultView input = new MatchResultView
                    {
                        Username = Settings.UserName,
                        ActivityId = item.ActivityId,
                        MatchId = item.MatchId,
                        ActivityType = item.ActivityType.ToString(),
                        Id = Settings.CurrentCommunityId.StripCollectionName(),
                    };

                    MatchResultView output = new MatchResultView();

                    PlayerLeagueServices playerLeagueServices = new PlayerLeagueServices();

                    // A result supplied through ReloadResult is used as it is, with no fetch and
                    // no popup.
                    if (result.IsNull())
                    {
                        if (showPopup)
                            ShowPopup(ProgressLoadingView);

                        output = await playerLeagueServices.GetFixtureDetails(input);
                        ClosePopup();
                    }
                    else
                    {
                        output = result;
                    }

                    // The spinner and the previous view are removed before building. If no new
                    // view is created below, the view still held in its field is added back at the
                    // end.
                    slScorecard.Children.Remove(aiMemberList);
                    this.aiMemberList.IsVisible = this.aiMemberList.IsRunning = false;

                    if (scorecardMatchResult.IsNotNull() && slScorecard.Children.Contains(scorecardMatchResult))
                    {
                        slScorecard.Children.Remove(scorecardMatchResult);
                    }
                    else if (teamLeagueMatchResult.IsNotNull() && slScorecard.Children.Contains(teamLeagueMatchResult))
                    {
                        slScorecard.Children.Remove(teamLeagueMatchResult);
                    }
                    else if (playerLeagueMatchResult.IsNotNull() && slScorecard.Children.Contains(playerLeagueMatchResult))
                    {
                        slScorecard.Children.Remove(playerLeagueMatchResult);
                    }

                    // League fixtures: singles leagues get the player result view, and team
                    // leagues get the full scorecard when IncludeScorecard is set, otherwise the
                    // team result view. An ErrorMessage in the response is shown as the error
                    // text.
                    if (item.ActivityType == ActivityType.LeagueFixture)
                    {
                        try
                        {
                            if (output != null)
                            {
                                if (string.IsNullOrEmpty(output.ErrorMessage))
                                {
                                    if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled || SubscriptionHelper.IsEnableFreeTeamScoreEntry(true))
                                    {
                                        if (output.League.LeagueType == LeagueType.Singles)
                                        {
                                            playerLeagueMatchResult = new AddPlayerLeagueMatchResult(output, item.ActivityId, item.MatchId, item.ActivityType.ToString(), true);
                                        }
                                        else if (output.League.LeagueType == LeagueType.Teams)
                                        {
                                            if (output.League.IncludeScorecard)
                                            {
                                                scorecardMatchResult = new ScoreCard(output, true);
                                            }
                                            else
                                            {
                                                teamLeagueMatchResult = new AddTeamLeagueMatchResult(output, true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ShowSubscriptionUpgradeView();
                                    }
                                }
                                else
                                {
                                    await MethodExtensions.ErrorMessage(null, output.ErrorMessage);
                                }
                            }
                            else
                            {
                                await MethodExtensions.ErrorMessage();
                            }
                        }
                        catch (Exception ex)
                        {
                            await MethodExtensions.ErrorMessage(null, ex.Message);
                        }
                    }
                    else if (item.ActivityType == ActivityType.Tournament)
                    {
                        // Tournaments need players on both sides or an existing result, otherwise
                        // "Players are not set" is shown. Individual and doubles-partner
                        // tournaments use the player view. Other tournaments use the scorecard
                        // when IncludeScoreCard is set, else the player view when IsSingleMRUSport
                        // is set, else the team view.
                        if (output != null && string.IsNullOrEmpty(output.ErrorMessage))
                        {
                            // Result exists or both teams have players
                            if ((output.Match.Home.Members != null && output.Match.Home.Members.Count > 0 && output.Match.Away.Members != null && output.Match.Away.Members.Count > 0) || output.Match.Result != MatchResult.None)
                            {
                                if (output.Tournament.TeamType == TeamType.Individual || output.Tournament.TeamType == TeamType.DoublesPartner)
                                {
                                    playerLeagueMatchResult = new AddPlayerLeagueMatchResult(output, output.ActivityId, output.Match.Id, output.ActivityType, true);
                                }
                                else if (output.Tournament.IncludeScoreCard)
                                {
                                    scorecardMatchResult = new ScoreCard(output, true);
                                }
                                else
                                {
                                    if (output.IsSingleMRUSport)
                                    {
                                        playerLeagueMatchResult = new AddPlayerLeagueMatchResult(output, output.ActivityId, output.Match.Id, output.ActivityType, true);
                                    }
                                    else
                                    {
                                        teamLeagueMatchResult = new AddTeamLeagueMatchResult(output, true);
                                    }
                                }
                            }
                            else
                            {
                                await DisplayAlert("Information", "Players are not set", "OK");
                            }
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage();
                        }
                    }
                    else if (item.ActivityType == ActivityType.IndividualTournament)
                    {
                        // Same player check as tournaments, but the scorecard setting comes from
                        // ActivitySettings and there is no team-type branch.
                        if (output != null && string.IsNullOrEmpty(output.ErrorMessage))
                        {
                            // Result exists or both teams have players
                            if ((output.Match.Home.Members != null && output.Match.Home.Members.Count > 0 && output.Match.Away.Members != null && output.Match.Away.Members.Count > 0) || output.Match.Result != MatchResult.None)
                            {
                                if (output.ActivitySettings.IncludeScorecard)
                                {
                                    scorecardMatchResult = new ScoreCard(output, true);
                                }
                                else
                                {
                                    if (output.IsSingleMRUSport)
                                    {
                                        playerLeagueMatchResult = new AddPlayerLeagueMatchResult(output, output.ActivityId, output.Match.Id, output.ActivityType, true);
                                    }
                                    else
                                    {
                                        teamLeagueMatchResult = new AddTeamLeagueMatchResult(output, true);
                                    }
                                }
                            }
                            else
                            {
                                await DisplayAlert("Information", "Players are not set", "OK");
                            }
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage();
                        }
                    }

                }
                else
                {
                    ShowSubscriptionUpgradeView();
                }

                // Shows and subscribes the first non-null view in the order scorecard, team,
                // player, the same order used for removal and unsubscribing above.
                if (scorecardMatchResult.IsNotNull())
                {
                    slScorecard.Children.Add(scorecardMatchResult);
                    scorecardMatchResult.ReloadResult += ScorecardMatchResult_ReloadResult;
                }
                else if (teamLeagueMatchResult.IsNotNull())
                {
                    slScorecard.Children.Add(teamLeagueMatchResult);
                    teamLeagueMatchResult.ReloadResult += ScorecardMatchResult_ReloadResult;
                }
                else if (playerLeagueMatchResult.IsNotNull())
                {
                    slScorecard.Children.Add(playerLeagueMatchResult);
                    playerLeagueMatchResult.ReloadResult += ScorecardMatchResult_ReloadResult;
                }
            }
            catch (Exception ex)
            {
                // Clears isScorecardLoaded so that switching away and back to the tab loads again.
                ExceptionHelper.CommanException(ex);
                ClosePopup();
                slScorecard.Children.Remove(aiMemberList);
                this.aiMemberList.IsVisible = this.aiMemberList.IsRunning = false;
                this.isScorecardLoaded = false;
                await MethodExtensions.ErrorMessage();
            }
        }

        /// <summary>
        /// Result views raise ReloadResult with fresh result data, which is passed straight to
        /// LoadScorecard so the view is rebuilt without another fetch or popup.
        /// </summary>
        async void ScorecardMatchResult_ReloadResult(object sender, MatchResultView e)
        {
            await LoadScorecard(false, e);
        }


        /// <summary>
        /// Closes whatever popup is open before showing the full-screen map.
        /// </summary>
        private void MapTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                this.ClosePopup();
                this.ShowPopup(this.mapSubView, 0, 0, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Hiding the icon removes the only control that opens the full-screen map.
        /// </summary>
        void MapView_NoLocationFound(object sender, bool e)
        {
            try
            {
                this.fullScreenIcon.IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Keeps the popup map 100 units shorter than the page content; errors are ignored.
        /// </summary>
        void FixtureInfoPage_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                this.mapSubView.MapView.UpdateMapHeight(this.Content.Height - 100);
            }
            catch (Exception ex)
            {

            }
        }


        #endregion Helper Method
    }
}
