/*
 * Displays one event and its competitions: a banner with a directions shortcut, the title, the
 * start date, the venue with a map, the organiser, a description, and two tabs listing
 * competitions and the user's own entries. The constructor builds the whole view tree and wires
 * every handler. Data arrives through LoadData, which OnAppearing calls on the first appearance,
 * and LoadMyEntries, which runs the first time the My Entries tab is chosen after each appearance.
 * Typing in the search box re-runs LoadData in search mode, which filters the already loaded model
 * by competition name without another service call. The model, FirstTime, IsMyEntriesFirstTime and
 * ShowMyEntries fields carry state between these calls, and the app-wide
 * MethodExtensions.RefreshMyEntries flag lets other screens ask for the entries to be reloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.Common.Models.Finder;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.Activities.Events.SubView;
using RenraRix.Views.Community.SubView;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class EventsDisplayPage : CustomContentPage
    {
        /// <summary>
        /// Loading overlay used by both LoadData and LoadMyEntries; each load shows it through
        /// ShowPopup and hides it through ClosePopup on success and on failure.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");

        /// <summary>
        /// Sent as InnerId in both service requests and as ActivityId in the favourite input, so it
        /// must identify the event within the current community.
        /// </summary>
        private string EventId { get; set; }

        private HeaderView MyHeader;
        private FooterView MyFooter;
        /// <summary>
        /// Stays true until a load returns a model with a non-null Event; it tells OnAppearing to
        /// load and makes LoadData fill the event details only once, so search reloads leave them
        /// untouched. If the first load returns no model, it stays true and the next appearance
        /// loads again.
        /// </summary>
        public bool FirstTime = true;
        /// <summary>
        /// True while the My Entries list has not been fetched since the page last appeared;
        /// OnDisappearing sets it back so a return visit fetches fresh entries.
        /// </summary>
        bool IsMyEntriesFirstTime = true;

        MyLabel eventsHeaderDesLabel;
        /// <summary>
        /// The Android and iOS header labels are both built, and each one's IsVisible is set from
        /// DeviceInfo.Platform, so only the one for the running platform shows.
        /// </summary>
        readonly MyLabel eventsHeaderLabelAndroid;
        private readonly MyHelveticaLabel eventsHeaderLabeliOS;
        StackLayout headerSL;
        Grid SearchView;
        MyEntry MemberSearchEntry;
        MyImage SearchButton;

        /// <summary>
        /// Banner image with a one-hour cache and three retries 500 ms apart; its Source and size
        /// are set in LoadData once the event image URL is known.
        /// </summary>
        CachedImage imgEventBanner = new CachedImage()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            DownsampleToViewSize = true,
            Aspect = Aspect.AspectFill,
            CacheDuration = TimeSpan.FromHours(1.0),
            RetryCount = 3,
            RetryDelay = 500,
            TransformPlaceholders = true
        };
        /// <summary>
        /// Wraps the banner image; its 45-unit bottom padding makes room for the directions overlay
        /// and is removed in UpdateBannerShortcut when that overlay is hidden.
        /// </summary>
        StackLayout bannerSL;
        StackLayout slEventBanner;
        /// <summary>
        /// The venue, description, organiser and date sections start hidden, and LoadData shows
        /// each one only when the model has text for it.
        /// </summary>
        readonly StackLayout slEventVenue;
        readonly StackLayout slDescription;
        readonly StackLayout slOrganiser;
        readonly StackLayout slStartDate;
        readonly StackLayout slEndDate;

        /// <summary>
        /// Holds the title and every detail section under the banner; it is hidden as a whole when
        /// the event detail request returns no model.
        /// </summary>
        StackLayout slEventDetails;
        StackLayout stkDirections;
        /// <summary>
        /// Horizontal strip that holds the directions shortcut and is placed over the bottom edge
        /// of the banner inside SignUpHeaderMain.
        /// </summary>
        StackLayout gridDCS;
        /// <summary>
        /// Stacks the banner and the directions strip in one absolute layout so the strip can
        /// overlap the image.
        /// </summary>
        AbsoluteLayout SignUpHeaderMain;
        /// <summary>
        /// Rounded frame around the search box; LoadData adds it to the competitions section only
        /// once there is at least one competition.
        /// </summary>
        Frame frmSearchOuterFrame;

        MyLabel lblEventTitle;
        MyLabel lblEventLocationHeader;
        MyLabel lblEventLocation;
        MyLabel lblEventLocationDist;
        MyLabel lblDescriptionTitle;
        MyLabel lblStartDateHeader;
        MyLabel lblOrganiserTitle;
        MyLabel lblDescriptionDetail;
        MyLabel lblOrganiserName;

        /// <summary>
        /// Map preview with input turned off; taps on it are handled by tgrDirection, which also
        /// sits on the surrounding frame.
        /// </summary>
        GroupTeamPlayMapView MapView;

        MyLabel lblJoinCommunity;
        MyButton JoinCommunityButton;
        StackLayout JoinCommunityButtonSL;

        StackLayout JoinCommunitySL;
        StackLayout slCompetionTabSection;
        StackLayout slMyEntriesTabSection;
        /// <summary>
        /// Placeholder cells that LoadData and LoadMyEntries swap into their tab sections when a
        /// list is empty.
        /// </summary>
        readonly MessageInnerCell NoCompetitionsFoundCell;
        readonly MessageInnerCell NoMyEntriesFoundCell;

        /// <summary>
        /// These tab names are the values TabSection_SelectedIndexChanged compares its string
        /// argument against, so the bindings and that comparison must use the same text.
        /// </summary>
        private const string CompetitionsText = "Competitions";
        private const string MyEntriesText = "My Entries";
        List<TabBindings> lsttabbinding = new List<TabBindings>();
        TabView TabSection = new TabView(true, itemTabSpacing: false) { };

        /// <summary>
        /// Bound as the ItemsSource of the two list views, so clearing or adding items updates the
        /// lists on screen.
        /// </summary>
        ObservableCollection<CompetitionSubViewModel> listCompetition = new ObservableCollection<CompetitionSubViewModel>();
        ObservableCollection<CompetitionSubViewModel> listMyEntries = new ObservableCollection<CompetitionSubViewModel>();
        /// <summary>
        /// Scrolling is turned off because the outer PageScrollView scrolls the whole page;
        /// LoadData sets this list's height from its item count instead.
        /// </summary>
        CustomListView lvCompetition = new CustomListView
        {
            ItemTemplate = new DataTemplate(typeof(CompetitionSubView)),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.White,
            SeparatorVisibility = SeparatorVisibility.None,
            HasUnevenRows = true,
            IsEnableScroll = false,
            IsEnableVerticalScrollIndicator = false,
            Margin = new Thickness(0, 5, 0, 5),
        };
        /// <summary>
        /// Same setup as lvCompetition for the My Entries tab; LoadMyEntries sets its height from
        /// its item count.
        /// </summary>
        CustomListView lvMyEntries = new CustomListView
        {
            ItemTemplate = new DataTemplate(typeof(CompetitionSubView)),
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.White,
            SeparatorVisibility = SeparatorVisibility.None,
            HasUnevenRows = true,
            IsEnableScroll = false,
            IsEnableVerticalScrollIndicator = false,
            Margin = new Thickness(0, 10, 0, 5),
        };

        /// <summary>
        /// Rounded frame that clips the map preview and is shown only when the venue has a location
        /// text.
        /// </summary>
        CustomFrame customFrameontentMap;
        /// <summary>
        /// One recognizer shared by the map frame, the map, the directions image and its label, so
        /// a tap on any of them opens the same maps action sheet.
        /// </summary>
        TapGestureRecognizer tgrDirection = new TapGestureRecognizer();
        TapGestureRecognizer tgrReadMore = new TapGestureRecognizer();

        /// <summary>
        /// Starts as an empty instance and is replaced by the service result on every non-search
        /// load; search mode filters whatever this holds.
        /// </summary>
        ListCompetitionsViewForMobile model = new ListCompetitionsViewForMobile();
        ScrollView PageScrollView;
        private const int spa = 10;
        bool? _isFav;
        /// <summary>
        /// Favourite toggle that floats near the bottom-right corner above the scrolling content.
        /// </summary>
        FavoriteSubView favoriteSubView;
        int NoOfScreenToBeRemoved { get; set; }
        bool DisplayMessage { get; set; }
        /// <summary>
        /// Builds the page. isFav hides the favourite toggle when null, and showMyEntries opens the
        /// My Entries tab once the first load finishes. No data is fetched here; that waits for
        /// OnAppearing.
        /// </summary>
        public EventsDisplayPage(string eventId, int noOfScreenToBeRemoved = 0, bool displayMessage = false, bool? isFav = null, bool showMyEntries = false)
        {
            favoriteSubView = new FavoriteSubView();

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            MyFooter = new FooterView();

            // Instruction text for the competitions area, styled in the smaller gray font used for
            // secondary text.
            eventsHeaderDesLabel = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "Please select the competition/discipline you would like to participate in. You can enter multiple competition/disciplines, but can only apply for one at a time.",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            eventsHeaderDesLabel.TextColor = CustomColors.GrayLabelColor;
            eventsHeaderDesLabel.FontSize = CustomFonts.H7;

            eventsHeaderLabelAndroid = new MyLabel()
            {
                Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                Text = "Competition/Disciplines"
            };

            eventsHeaderLabeliOS = new MyHelveticaLabel()
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                FontSize = CustomFonts.H1,
                Text = "Competition/Disciplines"
            };

            // Holds the platform header labels and the instruction text.
            headerSL = new StackLayout { Padding = new Thickness(0), Spacing = 0 };

            // Two-column search row: the entry takes the remaining width and the search image
            // takes its natural width.
            SearchView = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeight,
                HeightRequest = CustomStyles.SearchViewHeight
            };
            MemberSearchEntry = new MyEntry()
            {
                Placeholder = CustomStrings.SearchTextPlaceHolder,
                Style = CustomStyles.SearchEntryStyle,
                TextColor = CustomColors.GrayLabelColor, 
                bgColor = Color.White,
                Radius = 0,
                
            };

            // Sized 15 units smaller than the search row height, so the image fits inside the row
            // with space around it.
            SearchButton = new MyImage()
            {
                Style = CustomStyles.NewSearchButtonStyle,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0)
            };

            bannerSL = new StackLayout { Padding = new Thickness(0, 0, 0, 45), VerticalOptions = LayoutOptions.StartAndExpand, Spacing = 0 };
            // Top-level block for the banner and everything under it; it is hidden while the
            // search box has focus.
            slEventBanner = new StackLayout { Padding = new Thickness(0), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, Orientation = StackOrientation.Vertical };


            slEventVenue = new StackLayout { Spacing = 0, Padding = new Thickness(0, 10, 0, 10), IsVisible = false };

            slDescription = new StackLayout { Padding = new Thickness(0, 10, 0, 0), Spacing = 0, VerticalOptions = LayoutOptions.Start, IsVisible = false };

            slOrganiser = new StackLayout { Padding = new Thickness(0, 10, 0, 10), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, IsVisible = false };

            slStartDate = new StackLayout { Padding = new Thickness(0, 10, 0, 10), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, IsVisible = false };

            slEndDate = new StackLayout { Padding = new Thickness(0), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, IsVisible = false };

            // Holds the event title and every detail section; the 20-unit side padding sets the
            // text inset from the screen edges.
            slEventDetails = new StackLayout { Padding = new Thickness(20, 20, 20, 0), Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand };

            // Directions shortcut below the banner, hidden until LoadData finds a venue location;
            // UpdateBannerShortcut may widen it to the content width.
            stkDirections = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 70,
                WidthRequest = 100,
                IsVisible = false
            };

            gridDCS = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Opacity = 5,
                IsVisible = false
            };

            // White absolute layout that holds the banner and the directions overlay.
            SignUpHeaderMain = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            frmSearchOuterFrame = new Frame
            {
                CornerRadius = 12f,
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HasShadow = false,
                Margin = new Thickness(20, 10, 20, 10),
                Padding = new Thickness(0)
            };

            // Title label, hidden until the event has a name.
            lblEventTitle = new MyLabel { FontFamily = "Nunito-Bold", HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = 22, FontAttributes = FontAttributes.Bold, Padding = new Thickness(0, 15, 10, 0), IsVisible = false };
            // Venue name, address and distance labels each stay hidden until the model has a value
            // for them.
            lblEventLocationHeader = new MyLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H4, FontAttributes = FontAttributes.Bold, IsVisible = false, Padding = 0 };
            lblEventLocation = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H6, IsVisible = false };
            lblEventLocationDist = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = CustomFonts.H6, IsVisible = false };
            // Fixed section headings; the start-date heading text is replaced by the event date in
            // LoadData.
            lblDescriptionTitle = new MyLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = CustomFonts.H3, FontAttributes = FontAttributes.Bold, Text = "Description" };
            lblStartDateHeader = new MyLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = CustomFonts.H3, FontAttributes = FontAttributes.Bold, Text = "Start date" };
            lblOrganiserTitle = new MyLabel { Style = CustomStyles.CreateCommunityLabelStyle, VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = CustomFonts.H3, FontAttributes = FontAttributes.Bold };
            // Its text is set through LabelReadMore, and tapping it opens the full description.
            lblDescriptionDetail = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = CustomFonts.H6 };
            lblOrganiserName = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, VerticalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.StartAndExpand, FontSize = CustomFonts.H6 };

            // Fixed 150-unit map preview; its coordinates and address are filled in when the venue
            // loads.
            MapView = new GroupTeamPlayMapView
            {
                HeightRequest = 150,
                MinimumHeightRequest = 150,
                IsEnabled = false
            };

            // Message and button shown to users who are not members of the community in place of
            // the competition tabs.
            lblJoinCommunity = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                TextColor = Color.Black,
                FontSize = CustomFonts.H5,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                Text = "You need to join this community to see/enter this Event's competitions"
            };
            JoinCommunityButton = new MyButton { Text = "Join Community", Style = CustomStyles.AdminButtonStyle };
            JoinCommunityButtonSL = new StackLayout { Padding = new Thickness(30, 0, 30, 0), Spacing = 0 };

            // Hidden until LoadData finds the user is not a member.
            JoinCommunitySL = new StackLayout { Padding = new Thickness(30, 0, 30, 0), Margin = new Thickness(0, 10, 0, 10), Spacing = 10, IsVisible = false };

            // Competitions tab content; LoadData fills it with the search frame and the list, or
            // with the empty-state cell.
            slCompetionTabSection = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
            // My Entries tab content, hidden until that tab is chosen.
            slMyEntriesTabSection = new StackLayout { Padding = new Thickness(0), Spacing = 0, IsVisible = false };

            NoCompetitionsFoundCell = new MessageInnerCell("No competitions found");
            NoMyEntriesFoundCell = new MessageInnerCell("You are currently not entered into any competitions.");

            // Constructor arguments are kept in fields so later handlers and loads can read them.
            EventId = eventId;
            ShowMyEntries = showMyEntries;
            NoOfScreenToBeRemoved = noOfScreenToBeRemoved;
            DisplayMessage = displayMessage;
            _isFav = isFav;
            // Tapping the short description opens the full description page.
            tgrReadMore.Tapped += TgrReadMore_Tapped;
            JoinCommunityButton.Clicked += JoinCommunityButton_Clicked;
            lblDescriptionDetail.GestureRecognizers.Add(tgrReadMore);

            customFrameontentMap = new CustomFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 0,
                CornerRadius = 10,
                Radius = 10,
                Content = MapView,
                IsVisible = false,
                Margin = new Thickness(0, 10, 0, 0),
            };
            // The recognizer goes on both the frame and the map, so taps on the frame's padding
            // and on the disabled map both reach it.
            customFrameontentMap.GestureRecognizers.Add(tgrDirection);

            tgrDirection.Tapped += TgrDirection_Tapped;

            MapView.GestureRecognizers.Add(tgrDirection);

            // Circular directions icon; it shares the same tap handler as the map.
            var imgDirection = new CircleImage 
            { 
                Style = CustomStyles.SliderUserImageStyle,
                Source = CustomImages.directionsImgSource,
                HeightRequest = 80,
                WidthRequest = 80,
                BorderColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center
            };
            imgDirection.GestureRecognizers.Add(tgrDirection); 

            var labelDirection = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Directions",
                FontAttributes = FontAttributes.None
            };
            labelDirection.GestureRecognizers.Add(tgrDirection);

            stkDirections.Children.Add(imgDirection);
            stkDirections.Children.Add(labelDirection);

            // The strip holds only the directions shortcut, so UpdateBannerShortcut ties the
            // strip's visibility to that shortcut.
            gridDCS.Children.Add(stkDirections);

            // ADDING GRID TO ABSOLUTE LAYOUT
            AbsoluteLayout.SetLayoutFlags(gridDCS, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (0, 1) anchors the strip at the left and bottom of the banner
            // layout, sized to its content.
            AbsoluteLayout.SetLayoutBounds(gridDCS, new Rectangle(0, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            // The banner is added first so the directions strip drawn after it sits on top.
            SignUpHeaderMain.Children.Add(bannerSL);
            SignUpHeaderMain.Children.Add(gridDCS);

            headerSL.Children.Add(eventsHeaderLabelAndroid);
            headerSL.Children.Add(eventsHeaderLabeliOS);
            headerSL.Children.Add(eventsHeaderDesLabel);

            // The entry sits in column 0 (Star) and the search image in column 1 (Auto).
            SearchView.Children.Add(MemberSearchEntry, 0, 0);
            SearchView.Children.Add(SearchButton, 1, 0);
            // Links the sections: banner, then title, date, venue, organiser, description and map,
            // in that order on screen.
            bannerSL.Children.Add(imgEventBanner);
            slEventBanner.Children.Add(SignUpHeaderMain);
            slStartDate.Children.Add(lblStartDateHeader);
            slDescription.Children.Add(lblDescriptionTitle);
            slDescription.Children.Add(lblDescriptionDetail);
            slOrganiser.Children.Add(lblOrganiserTitle);
            slOrganiser.Children.Add(lblOrganiserName);

            slEventVenue.Children.Add(lblEventLocationHeader);
            slEventVenue.Children.Add(lblEventLocation);
            slEventVenue.Children.Add(lblEventLocationDist);

            slEventBanner.Children.Add(slEventDetails);
            slEventDetails.Children.Add(lblEventTitle);

            slEventDetails.Children.Add(slStartDate);
            slEventDetails.Children.Add(slEventVenue);
            slEventDetails.Children.Add(slOrganiser);

            slEventDetails.Children.Add(slDescription);

            slEventDetails.Children.Add(customFrameontentMap);

            // Bordered white box inside the rounded frame that holds the search row and clips it
            // to the rounded corners.
            frmSearchOuterFrame.Content = new CustomFrameBorder
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 10,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 12,
                BorderColor = Color.White,
                IsClippedToBounds = true,
            };
            // Each text change re-runs LoadData in search mode; focus and unfocus collapse and
            // restore the banner and tabs.
            MemberSearchEntry.TextChanged += MemberSearchEntry_TextChanged;
            MemberSearchEntry.Focused += MemberSearchEntry_Focused;
            MemberSearchEntry.Unfocused += MemberSearchEntry_UnFocused;

            JoinCommunityButtonSL.Children.Add(JoinCommunityButton);
            JoinCommunitySL.Children.Add(lblJoinCommunity);
            JoinCommunitySL.Children.Add(JoinCommunityButtonSL);

            // Text and selected-tab underline are black on a white tab strip.
            TabSection.TextColor = TabSection.SelectedTabBoxColor = Color.Black;
            TabSection.TabBackgroundColor = Color.White;
            TabSection.TabFontSize = CustomFonts.H3;
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
            // Exactly two tabs, Competitions then My Entries; their names come back as the string
            // argument of SelectedIndexChanged.
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings() { TabName = CompetitionsText });
            lsttabbinding.Add(new TabBindings() { TabName = MyEntriesText });
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");

            // When opened for My Entries, the tab strip is switched here; the list itself is
            // loaded at the end of LoadData through the ShowMyEntries flag.
            if (showMyEntries)
            {
                TabSection.ActivateTab(2);
            }
            

            // Only the data source is set here; LoadData adds this list to its section once there
            // are competitions.
            lvCompetition.ItemsSource = listCompetition;

            // The My Entries list starts in its section, and LoadMyEntries replaces it with the
            // empty-state cell when there are no entries.
            slMyEntriesTabSection.Children.Add(lvMyEntries);
            lvMyEntries.ItemsSource = listMyEntries;

            // The whole body scrolls as one: banner and details, join panel, tab strip, then the
            // two tab sections, only one of which is visible at a time.
            PageScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        slEventBanner,
                        JoinCommunitySL,
                        TabSection,
                        slCompetionTabSection,
                        slMyEntriesTabSection,
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White
                },
                Padding = new Thickness(0, 20, 0, 30),
            };

            // Wraps the scroll view so it can fill the absolute layout that also carries the
            // favourite toggle.
            var PageContentInner = new ContentView
            {
                Content = PageScrollView,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // With no isFav value the toggle starts hidden; LoadData shows it again once the event
            // model loads.
            if (isFav.IsNull())
                favoriteSubView.IsVisible = false;
            else
                favoriteSubView.IsFav = isFav.Value;
            favoriteSubView.UpdateImageWithFrame();

            var AbsolutePageContent = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0
            };
            // Bounds (0, 0, 1, 1) with all flags proportional make the content fill the layout.
            AbsoluteLayout.SetLayoutFlags(PageContentInner, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(PageContentInner, new Rectangle(0, 0, 1.0, 1.0));
            AbsolutePageContent.Children.Add(PageContentInner);

            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position 0.98, 0.98 keeps the favourite toggle just inside the
            // bottom-right corner, floating above the content.
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            AbsolutePageContent.Children.Add(favoriteSubView);

            // Fixed header and footer around the content area, which takes the space between them.
            var PageContent2 = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    AbsolutePageContent,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White
            };

            PageContent = PageContent2;
            UpdateContent();
        } 

        /// <summary>
        /// While searching, the banner and tab strip are hidden so the search box and results sit
        /// at the top, and the page scrolls back to its start.
        /// </summary>
        private void MemberSearchEntry_Focused(object sender, FocusEventArgs e)
        {
            TabSection.IsVisible = slEventBanner.IsVisible = false;
            frmSearchOuterFrame.Margin = new Thickness(20, 0, 20, 10);

            PageScrollView.Padding = new Thickness(0, 20, 0, 30);

            PageScrollView.ScrollToAsync(0, 0, true);
        }

        /// <summary>
        /// The collapsed layout is restored only when the search box is empty, so filtered results
        /// stay in view after the keyboard closes.
        /// </summary>
        private void MemberSearchEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (MemberSearchEntry.Text.IsNullOrEmpty())
            {
                TabSection.IsVisible = slEventBanner.IsVisible = true;
                frmSearchOuterFrame.Margin = new Thickness(20, 10, 20, 10);
                PageScrollView.Padding = new Thickness(0, 20, 0, 30);
            }
        }
        /// <summary>
        /// Opens the full event description in its own page; if the description is empty the tap
        /// does nothing, and any exception goes to ExceptionHelper.
        /// </summary>
        private void TgrReadMore_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (model.Event.Description.IsNotNullAndEmpty())
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AboutCommunityHTMLPage(model.Event.Description));
            }
            catch (Exception ex) { ExceptionHelper.CommanException(ex); }
        }

        /// <summary>
        /// A button whose ClassId is "requester" shows the awaiting-approval message instead of
        /// navigating; otherwise the community booking URL from the loaded model opens in the
        /// auto-login web view. Exceptions are swallowed.
        /// </summary>
        private async void JoinCommunityButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if ((sender as MyButton).ClassId == "requester")
                {
                    await DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                    return;
                }
                if (model.IsNotNull())
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                    new SynorexFinderAutoLoginWebViewPage(model.CommunityBookUrl, "", false, false, FinderWebViewEntryPoint.Event, false, false));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The first appearance does the full load. Later appearances reload only My Entries, and
        /// only when another screen set RefreshMyEntries and that tab, index 1, is selected. The
        /// flag is cleared either way, but the entries are still refetched on the next tab switch
        /// because OnDisappearing reset IsMyEntriesFirstTime.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (FirstTime)
                LoadData(false);
            else
            if (MethodExtensions.RefreshMyEntries)
            {
                if (TabSection.SelectedIndex == 1)
                    LoadMyEntries();
                MethodExtensions.RefreshMyEntries = false;
            }
        }
        /// <summary>
        /// Resetting this makes the next choice of the My Entries tab fetch fresh entries after the
        /// user comes back.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
            IsMyEntriesFirstTime = true;
        }
        /// <summary>
        /// Offers a Google Maps option only on iOS when the device service reports it installed.
        /// Spaces in the address become '+', so "1 High St" is sent as "1+High+St". On platforms
        /// other than Android and iOS the URL stays empty and the Uri constructor throws, which the
        /// catch passes to ExceptionHelper, as it does a null address. Cancel or dismissal matches
        /// neither option and does nothing.
        /// </summary>
        private async void TgrDirection_Tapped(object sender, EventArgs e)
        {
            try
            {
                string actionSheetResult = string.Empty;
                if (DeviceInfo.Platform == DevicePlatform.iOS && DependencyService.Get<IDevice>().GoogleMapInstalled())
                    //pass the options as string array
                    actionSheetResult = await DisplayActionSheet("Get Venue Location", "Cancel", null,
                                                       new string[] { "Open in Maps", "Open in Google Maps" });
                else
                    actionSheetResult = await DisplayActionSheet("Get Venue Location", "Cancel", null,
                                                       new string[] { "Open in Maps" });
                if (actionSheetResult == "Open in Maps")
                {
                    string url;

                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            url = string.Format("http://maps.google.com/maps?q={0}", MapView.Address.Replace(' ', '+'));
                            break;
                        case Device.iOS:
                            url = string.Format("http://maps.apple.com/maps?q={0}", MapView.Address.Replace(' ', '+'));
                            break;
                        default:
                            url = "";
                            break;
                    }

                    Device.OpenUri(new Uri(url));
                }
                else if (actionSheetResult == "Open in Google Maps")
                {
                    Device.OpenUri(
                        new Uri(string.Format("comgooglemaps://?q={0}", MapView.Address.Replace(' ', '+'))));
                }
            }
            catch (Exception exception) { ExceptionHelper.CommanException(exception); }
        }
        /// <summary>
        /// Switches the visible section by tab name; any name other than Competitions is treated as
        /// My Entries, which is fetched only on its first choice since the page last appeared.
        /// </summary>
        public async void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == CompetitionsText)
            {
                slCompetionTabSection.IsVisible = true;
                slMyEntriesTabSection.IsVisible = false;
            }
            else
            {
                if (IsMyEntriesFirstTime)
                {
                    IsMyEntriesFirstTime = false;
                    LoadMyEntries();
                }
                slCompetionTabSection.IsVisible = false;
                slMyEntriesTabSection.IsVisible = true;
            }

        }
        /// <summary>
        /// Set from the constructor and consumed once at the end of the first LoadData so the My
        /// Entries tab opens after the event model exists.
        /// </summary>
        bool ShowMyEntries = false;
        /// <summary>
        /// With isFromSearch false, fetches the event detail and rebuilds the page; with true,
        /// reuses the current model and only refilters the competitions by key. Errors close the
        /// loading overlay and are otherwise ignored.
        /// </summary>
        private async void LoadData(bool isFromSearch, string key = "")
        {

            ShowPopup(ProgressLoadingView, true);
            try
            {
                // The list is cleared first so each search shows only the new matches, not ones
                // from earlier keystrokes.
                listCompetition.Clear();

                // Only non-search loads call the service; search mode works from the model already
                // held.
                if (isFromSearch == false)
                {
                    var input = new BaseCommunityInput { Username = Settings.UserName, Id = Settings.CurrentCommunityIdWithoutCollection, InnerId = EventId, Lat = MethodExtensions.Lat, Lng = MethodExtensions.Lng };
                    var result = await EventsServices.GetEventDetail(input);
                    model = result;
                }

                // A null model means the event could not be loaded, so the else branch hides the
                // details and shows the no-competitions cell.
                if (model.IsNotNull())
                {
                    // Hands the favourite toggle the event's current favourite state so it can
                    // show it and send changes for this event.
                    ManuallyFavoriteInput input1 = new ManuallyFavoriteInput { CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                        ActivityId = EventId, UserName = Settings.UserName, ActivityType = ActivityType.Event, IsFav = model.Event.IsFavorite };
                    favoriteSubView.LoadData(input1);
                    favoriteSubView.IsVisible = true;
                    // Stores the admin flag from this event's response in app-wide settings.
                    Settings.IsAdministrator = model.IsUserAdministrator;

                    // Fills the banner and detail sections only on the first successful load;
                    // later search loads skip this block.
                    if (FirstTime && model.Event.IsNotNull())
                    {
                        FirstTime = false;
                        if (model.Event.Image.IsNotNull() && model.Event.Image.Url.IsNotNullAndEmpty())
                        {
                            imgEventBanner.Source = ImageSource.FromUri(new Uri(model.Event.Image.Url));
                        }
                        // ContentWidth is a stored string converted to a double; when it is set
                        // the banner becomes 200 high and full content width.
                        if (Settings.ContentWidth.IsNotNullOrEmpty())
                        {
                            imgEventBanner.HeightRequest = 200;
                            imgEventBanner.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
                        }
                        if (model.Event.Name.IsNotNullAndEmpty())
                        {
                            lblEventTitle.IsVisible = true;
                            lblEventTitle.Text = model.Event.Name;
                        }
                        // Shows the plain-text description with the read-more text appended in a
                        // different colour.
                        if (model.DescriptionPlainText.IsNotNullAndEmpty())
                        {
                            slDescription.IsVisible = true;
                            LabelReadMore(model.DescriptionPlainText, readMore: model.DescriptionReadMoreText);
                        }
                        if (model.Venue.IsNotNull())
                        {
                            slEventVenue.IsVisible = true;
                            if (model.Venue.Name.IsNotNullAndEmpty())
                            {
                                lblEventLocationHeader.Text = model.Venue.Name;
                                lblEventLocationHeader.IsVisible = true;
                            }
                            if (model.Venue.Location.IsNotNullAndEmpty())
                            {
                                lblEventLocation.Text = model.Venue.Location;
                                lblEventLocation.IsVisible = true;
                            }
                            if (model.Distance.IsNotNullAndEmpty())
                            {
                                lblEventLocationDist.Text = model.Distance;
                                lblEventLocationDist.IsVisible = true;
                            }

                            // The map address is set from the venue location even when it is
                            // empty; coordinates apply only when both latitude and longitude have
                            // values.
                            MapView.Address = model.Venue.Location;
                            if (model.Venue.IsNotNull() && model.Venue.Lat.IsNotNull() && model.Venue.Lng.IsNotNull())
                            {
                                MapView.Latitude = model.Venue.Lat.Value;
                                MapView.Longitude = model.Venue.Lng.Value;
                            }
                            // The map frame and the directions shortcut appear only when there is
                            // a location text to search for in a maps app.
                            customFrameontentMap.IsVisible = stkDirections.IsVisible = model.Venue.Location.IsNotNullAndEmpty();

                            MapView.UpdateMapView();
                        }
                        // Organiser heading and name are set separately, but the organiser section
                        // is shown only when a name exists.
                        if (model.OrganiserTitle.IsNotNullAndEmpty())
                        {
                            lblOrganiserTitle.Text = model.OrganiserTitle;
                            lblOrganiserTitle.IsVisible = true;
                        }
                        if (model.OrganiserName.IsNotNullAndEmpty())
                        {
                            lblOrganiserName.Text = model.OrganiserName;
                            lblOrganiserName.IsVisible = true;
                            slOrganiser.IsVisible = true;
                        }
                        // The event date text replaces the fixed "Start date" heading text.
                        if (model.EventDate.IsNotNullAndEmpty())
                        {
                            lblStartDateHeader.Text = model.EventDate;
                            lblStartDateHeader.IsVisible = true;
                            slStartDate.IsVisible = true;
                        }
                    }
                    // Runs on every load, search ones included, so the directions overlay follows
                    // the current shortcut visibility.
                    UpdateBannerShortcut();

                    string strDate1 = string.Empty;

                    if (model.Event.EventDate.HasValue)
                        strDate1 += " - " + DateTimeConverter.ConvertDateFormatFullMonth(model.Event.EventDate.Value);

                    // Members see the competition tabs; non-members get the join panel instead.
                    if (model.IsMember)
                    {
                        JoinCommunitySL.IsVisible = false;
                        TabSection.IsVisible = true;
                        // Hidden competitions are always skipped. In search mode a competition
                        // stays when its name contains the key ignoring case, or when it has no
                        // name; for example the key "relay" keeps "4x100 Relay", and an empty key
                        // keeps every competition.
                        if (model.Competitions.IsNotNullAndEmpty())
                        {
                            foreach (var item in model.Competitions)
                            {
                                if (item.IsHidden == false)
                                {
                                    if (isFromSearch == false || string.IsNullOrEmpty(item.Name) ||
                                        item.Name.ToLower().Contains(key.ToLower()))
                                    {
                                        listCompetition.Add(
                                            new CompetitionSubViewModel(item, model.Event.Name, false, null, false));
                                    }
                                }
                            }
                            // The list height is (CompHeight + 17) times the item count, because
                            // the list does not scroll itself; if CompHeight were 100, three
                            // competitions would give 351.
                            if (Settings.ContentWidth.IsNotNullOrEmpty())
                                lvCompetition.MinimumHeightRequest = lvCompetition.HeightRequest = ((int)CompetitionSubView.CompHeight + 17) * listCompetition.Count;
                        }

                        // The search frame and the list are each added once; later loads only
                        // toggle visibility and remove the empty-state cell.
                        if (listCompetition.Count() > 0)
                        {
                            if (!slCompetionTabSection.Children.Contains(frmSearchOuterFrame))
                                slCompetionTabSection.Children.Add(frmSearchOuterFrame);
                            if (!slCompetionTabSection.Children.Contains(lvCompetition))
                                slCompetionTabSection.Children.Add(lvCompetition);
                            frmSearchOuterFrame.IsVisible = true;
                            if (slCompetionTabSection.Children.Contains(NoCompetitionsFoundCell))
                                slCompetionTabSection.Children.Remove(NoCompetitionsFoundCell);
                        }
                        else
                        {
                            // With no competitions the empty-state cell is added. The search box
                            // is hidden only on a full load, so a search with no matches still
                            // lets the user change the text.
                            if (!slCompetionTabSection.Children.Contains(NoCompetitionsFoundCell))
                                slCompetionTabSection.Children.Add(NoCompetitionsFoundCell);
                            if (isFromSearch == false)
                                frmSearchOuterFrame.IsVisible = false;
                        }
                    }
                    else
                    {
                        JoinCommunitySL.IsVisible = true;
                        TabSection.IsVisible = false;
                    }
                }
                else
                {
                    // Without a model, the details and search box are hidden and the competitions
                    // section holds only the empty-state cell.
                    slEventDetails.IsVisible = frmSearchOuterFrame.IsVisible = false;
                    slCompetionTabSection.Children.Clear();
                    slCompetionTabSection.Children.Add(NoCompetitionsFoundCell);
                }

                // Once the overlay closes, the tab handler is called directly so My Entries loads
                // after the model exists, since LoadMyEntries reads the event name from it.
                ClosePopup();
                if (ShowMyEntries)
                {
                    ShowMyEntries = false;
                    TabSection_SelectedIndexChanged(null, MyEntriesText);

                }
            }
            catch (Exception)
            {
                ClosePopup();
            }
        }
        /// <summary>
        /// Fetches the user's entries for this event and lists every team the user applied to,
        /// plays in or captains, within categories where the user is in a squad. The event name
        /// comes from model, so LoadData must have loaded it first; otherwise the error is
        /// swallowed and the list stays empty.
        /// </summary>
        private async void LoadMyEntries()
        {

            // Clearing before the request keeps a reload from appending to the previous entries.
            listMyEntries.Clear();

            ShowPopup(ProgressLoadingView, true);
            try
            {
                var input = new BaseCommunityInput { Username = Settings.UserName, Id = Settings.CurrentCommunityIdWithoutCollection, InnerId = EventId, Lat = MethodExtensions.Lat, Lng = MethodExtensions.Lng };
                var result = await EventsServices.GetEventMyEntries(input);

                if (result.IsNotNull() && result.CommunityItem.IsNotNull() && result.CommunityItem.DashCategories.IsNotNullAndEmpty())
                {
                    foreach (TeamcategoryForDash item in result.CommunityItem.DashCategories)
                    {
                        if (item.InSquad)
                        {
                            foreach (DashTeamTypeItem dashTeamTypeItem in item.DashTeamTypes)
                            {
                                // Only teams the user applied to, is in the squad of, or captains
                                // become entries.
                                foreach (DashTeamItem item2 in dashTeamTypeItem.DashTeams.Where(x => x.Applied || x.InSquad || x.IsCaptain))
                                {
                                    // The last argument is true when the user is a team admin or
                                    // the competition is not a team entry; pay badges default to
                                    // false when the team type gives no value.
                                    listMyEntries.Add(
                                        new CompetitionSubViewModel(null, model.Event.Name, true, item2, dashTeamTypeItem?.ShowPayBadges ?? false, dashTeamTypeItem?.CompetitionImage?.Url, dashTeamTypeItem?.EntryType, result.IsTeamAdmin || dashTeamTypeItem.EntryType != CompetitionEntryType.Team));
                                    // The height is recomputed after each added entry using the
                                    // same (CompHeight + 17) per-row rule as the competitions
                                    // list.
                                    if (Settings.ContentWidth.IsNotNullOrEmpty())
                                        lvMyEntries.MinimumHeightRequest = lvMyEntries.HeightRequest = ((int)CompetitionSubView.CompHeight + 17) * listMyEntries.Count;
                                }
                            }
                        }
                    }
                }
                // An empty result replaces the section's content with the empty-state cell; a
                // non-empty result puts the list back as the only child if the cell had replaced
                // it.
                if (listMyEntries.IsNullOrEmpty())
                {
                    slMyEntriesTabSection.Children.Clear();
                    slMyEntriesTabSection.Children.Add(NoMyEntriesFoundCell);
                }
                else if (!slMyEntriesTabSection.Children.Contains(lvMyEntries))
                {
                    slMyEntriesTabSection.Children.Clear();
                    slMyEntriesTabSection.Children.Add(lvMyEntries);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The overlay closes whether the request succeeds, fails or returns nothing.
                ClosePopup();
            }
        }

        /// <summary>
        /// Every keystroke refilters the loaded model by showing the overlay and running a
        /// search-mode LoadData; no network request is made.
        /// </summary>
        private void MemberSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            LoadData(true, MemberSearchEntry.Text);
        }

        /// <summary>
        /// Builds the description as two spans, the text and the read-more text, each followed by a
        /// space; for "Annual meet" and "Read more" the label shows "Annual meet Read more " with
        /// the second part in sky blue. Empty text leaves the label unchanged.
        /// </summary>
        void LabelReadMore(string text = "", bool fullDetail = false, string readMore = "")
        {
            try
            {
                if (text.IsNullOrEmpty())
                    return;

                Span sp = new Span() { Text = text + " " };
                Span sp1 = new Span() { Text = readMore + " " };
                sp1.TextColor = Color.DeepSkyBlue;
                FormattedString htmlString = new FormattedString();
                htmlString.Spans.Add(sp);
                htmlString.Spans.Add(sp1);

                lblDescriptionDetail.FormattedText = htmlString;
            }
            catch (Exception ex) { ExceptionHelper.CommanException(ex); }
        }
        /// <summary>
        /// Does nothing until ContentWidth is known. When the directions shortcut is visible it is
        /// stretched to the full content width and its strip is shown; otherwise the strip is
        /// hidden and the banner's bottom padding is removed so no empty gap stays under the image.
        /// </summary>
        void UpdateBannerShortcut()
        {
            try
            {
                if (Settings.ContentWidth.IsNullOrEmpty())
                    return;
                int x = 0;

                if (stkDirections.IsVisible)
                    x = 1;

                if (x == 1 && stkDirections.IsVisible)
                    stkDirections.WidthRequest = Convert.ToDouble(Settings.ContentWidth);

                gridDCS.IsVisible = stkDirections.IsVisible;

                if (!gridDCS.IsVisible)
                    bannerSL.Padding = 0;
            }
            catch (Exception ex) { ExceptionHelper.CommanException(ex); }
        }
    }
    
}
