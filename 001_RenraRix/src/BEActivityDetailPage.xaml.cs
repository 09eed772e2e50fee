/*
 * Builds a scrolling detail page for one activity-finder result from a TorraDexTypeItem and the
 * finder's display settings, with a banner, header, contact rows, requirement tiles, session
 * cards, a map and outbound links. Nearly all work happens in the constructor. It first finds the
 * type config whose DisplayName equals the filter title, and that config's ExpandedFields list
 * then decides, section by section, what is filled and what is hidden. Session cards are read
 * straight from the item's children, except for the Facility finder type, where LoadFacility
 * fetches the facility and fills the same horizontal strip when the service replies. Taps on
 * booking buttons, social icons, phone, e-mail and the map go to handlers that read their target
 * from the tapped view's ClassId, StyleId or Text. The map starts as a 150-unit strip, and
 * MapTGR_Tapped moves it into and out of full screen; pin taps open the details popup only in
 * full-screen mode.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.CustomMap;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix
{
    /// <summary>
    /// Detail page for a single finder result. Every view is a field built in the constructor, so
    /// that later handlers (map toggle, facility load, cleanup on disappearing) can reach those
    /// views and rearrange them after the page is shown.
    /// </summary>
    public class BEActivityDetailPage : CustomContentPage
    {
        #region Variables

        /// <summary>
        /// Header with a back button; it sits above the scroll content in the outer stack assembled
        /// at the end of the constructor.
        /// </summary>
        private HeaderView MyHeader;

        /// <summary>
        /// Popup shown only while BookButton_Clicked waits for the invitation lookup, and closed as
        /// soon as that call returns.
        /// </summary>
        private RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView;

        /// <summary>
        /// detailGrid holds the contact rows (icon in column 0, text in column 1).
        /// sessionsExtraDetailGrid holds the beginner, disabled and tag labels. socialButtonGrid
        /// gains one star column for each social link the item has.
        /// </summary>
        Grid detailGrid, sessionsExtraDetailGrid, socialButtonGrid, dateGrid;
        StackLayout premierSL,
            headerSL, requirementsSL, bookSessionsSL, mapSL;
        /// <summary>
        /// PageScrollView, InnerSL and ScrollContentView are kept as fields because MapTGR_Tapped
        /// swaps ScrollContentView's content between the scroll view and the map layout, and moves
        /// mapLayout out of InnerSL and back.
        /// </summary>
        ScrollView requirementsScrollView, bookSessionsScrollView, PageScrollView;
        StackLayout mainSL, InnerSL;
        ContentView ScrollContentView;
        /// <summary>
        /// One popup instance is reused for every pin tap; LodaData refills it with the tapped
        /// pin's details before it is shown.
        /// </summary>
        MapDetailsView mapPopupView;

        MyImage fullScreenIcon;

        /// <summary>
        /// mapLayout overlays the expand/collapse icon on mapSL, and mapSL in turn hosts the
        /// CustomMap that LoadMap creates.
        /// </summary>
        AbsoluteLayout clubsSessionsDetailLayout, mapLayout;

        MyLabel clubsSessionsNameLabel,
                descriptionHeaderLabel, requirementsHeaderLabel, qualificationsHeaderLabel,
                credentialsHeaderLabel, bookSessionsHeaderLabel, locationHeaderLabel, organiserHeaderLabel,  
                locationLabel, mailLabel, contactNoLabel, distanceLabel,
                descriptionLabel, organiserLabel, qualificationsLabel, credentialsLabel, organiserDescriptionLabel, mapLocationLabel;
        MyImage locationImage, mailImage, badmintonLevelImage, contactImage, distanceImage, timeImage;
        Image premierClubLogo;
        StackLayout dateTimeSL;
        CachedImage BannerImage;

        MyImage FacebookIconImg, TwitterIconImg, InstagramIconImg;

        /// <summary>
        /// Both buttons keep their target link in ClassId, which the click handlers read back
        /// instead of capturing a URL in a closure.
        /// </summary>
        MyButton webSiteButton, btnOnDemandSiteURL;
        /// <summary>
        /// Finder type name, compared against FinderType enum names through ToString to choose the
        /// Facility, OnDemandVideo and CoachDirectory paths through the constructor.
        /// </summary>
        private string FinderTypes { get; set; }
        /// <summary>
        /// Spinner placed in the sessions strip while LoadFacility waits for the service; it is
        /// removed on success and on failure.
        /// </summary>
        ActivityIndicator activityIndicator;
        /// <summary>
        /// Caption for the sessions section, taken from the type config's ChildActivityName or
        /// defaulting to "Sessions"; it is also used in the Facility empty message.
        /// </summary>
        private string SessionNameStr { get; set; }
        /// <summary>
        /// Suffix for the remaining-places line on each dated session card, from ChildCapacityName
        /// or defaulting to "Places left".
        /// </summary>
        private string PlacesLeftStr { get; set; }

        TapGestureRecognizer mapTGR, SocialTGR, WebsiteTGR, PhoneTapGestureRecognizer, EmailTapGestureRecognizer;
        /// <summary>
        /// Type config matched by DisplayName against the filter title. It supplies result display
        /// settings, booking button texts, the checkout URL and the default image.
        /// </summary>
        private FinderTypeConfig FinderTypeConfig { get; set; }
        private FinderBase FinderSettings { get; set; }
        /// <summary>
        /// Location id of the result. LoadFacility uses it as the key for GetFacilityById when the
        /// finder type is Facility.
        /// </summary>
        private string LocationFacilityId { get; set; }
        #endregion Variables

        #region Constructor  
       
        /// <summary>
        /// Builds the page synchronously from resultItem. Only the Facility sessions, fetched by
        /// LoadFacility, arrive after the constructor returns. FinderSettings supplies the type
        /// configs and the global default image. finderTypes selects the per-type branches.
        /// FilterTitle must equal a type config's DisplayName for that config's display settings to
        /// apply.
        /// </summary>
        public BEActivityDetailPage(TorraDexTypeItem resultItem, FinderBase FinderSettings,string finderTypes, string FilterTitle)
        {
            #region Set Page Header & Icons
            // Header shown before login, with a back button and no title text.
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithBack, "");
       
            #endregion Set Page Header & Icons

            ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
            #region Map Layout
            // Banner image with a 30-day cache and no retries. Its Source is chosen further down
            // by the Image rule, and the banner is hidden when Image is not in ExpandedFields.
            BannerImage = new CachedImage
            {
                HeightRequest = 250,
                MinimumWidthRequest = 200, 
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                CacheDuration = TimeSpan.FromDays(30),
                DownsampleToViewSize = true,
                RetryCount = 0,
                RetryDelay = 250
            };

            // Five columns: a 20-unit icon column, a star text column that takes the remaining
            // width, two auto columns and a 5-unit right gutter. Contact rows are placed into
            // columns 0 and 1 by row number.
            detailGrid = new Grid()
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0, 0, 0, 0),
                ColumnDefinitions = {
                                    new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute) },
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)}
                                },
                RowSpacing = 5,
                ColumnSpacing = 0,
            };

            // Same column plan as detailGrid, indented 10 units by its left margin. An Auto row is
            // added explicitly for every label put into it.
            sessionsExtraDetailGrid = new Grid()
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(10, 0, 0, 0),
                ColumnDefinitions = {
                                    new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute) },
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)}
                                },
                RowSpacing = 5,
                ColumnSpacing = 0,
            };
            // Starts with no columns; the Social section adds one equal star column for each link
            // present, so the icons share the width evenly.
            socialButtonGrid = new Grid() 
            { 
                Padding = 0, 
                ColumnSpacing = 0, 
                VerticalOptions = LayoutOptions.CenterAndExpand, 
                HorizontalOptions = LayoutOptions.FillAndExpand 
            };

            // Right-hand part of the header row, holding the premium logo above the social icons;
            // EndAndExpand pushes it to the right edge.
            premierSL = new StackLayout() { Padding = new Thickness(5, 10, 5, 10), HorizontalOptions = LayoutOptions.EndAndExpand, Spacing = 10 };

            dateGrid = new Grid()
            {
                Padding = 0,
                Margin = 0,
                ColumnDefinitions = {
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                    },
                RowDefinitions = {
                                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto) },
                                    }, 
                RowSpacing = 0,
                ColumnSpacing = 5,
                HorizontalOptions = LayoutOptions.Start
            };

            clubsSessionsDetailLayout = new AbsoluteLayout()
            {
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            headerSL = new StackLayout() { Padding = 0, Spacing = 0, Margin = new Thickness(0, 5, 0, 0) };

            // Horizontal stack of requirement tiles, wrapped in a horizontal scroll view so that
            // several tiles can scroll sideways instead of being squeezed.
            requirementsSL = new StackLayout()
            {
                Padding = new Thickness(0, 5, 0, 0),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal
            };

            requirementsScrollView = new ScrollView()
            {
                Padding = new Thickness(0, 0, 0, 5),
                Orientation = ScrollOrientation.Horizontal,
            };

            // Horizontal strip of session cards (schedule and dated), also wrapped in a horizontal
            // scroll view; LoadFacility fills it later for the Facility type.
            bookSessionsSL = new StackLayout()
            {
                Padding = new Thickness(0, 5, 0, 0),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal
            };

            bookSessionsScrollView = new ScrollView()
            {
                Padding = new Thickness(0, 0, 0, 5),
                Orientation = ScrollOrientation.Horizontal,
            };


            // The 150 height is also the value MapTGR_Tapped compares against to tell whether the
            // map is collapsed, so both places must change together.
            mapSL = new StackLayout { BackgroundColor = CustomColors.SecondaryColorHex, Spacing = 0, HeightRequest = 150, MinimumHeightRequest = 150 };
            // Expand icon in the map corner; MapTGR_Tapped switches it to the collapse image in
            // full screen and back again.
            fullScreenIcon = new MyImage() { Source = CustomImages.ExpandImageSource };

            // Container for the map and its icon. It is visible only when the Location section
            // finds non-zero coordinates, and its bottom margin is removed in full screen.
            mapLayout = new AbsoluteLayout()
            {
                Padding = 0,
                HeightRequest = 150,
                MinimumHeightRequest = 150,
                Margin = new Thickness(0, 0, 0, 10),
            };

            // Result name shown as the page title in the header row.
            clubsSessionsNameLabel = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-Bold",
                FontSize = (double)CustomFonts.H1,
                Margin = new Thickness(0, 5, 0, 0),
            };

            descriptionHeaderLabel = new MyLabel
            {
                Text = "Description",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                Margin = new Thickness(0, 5, 0, 0),
            };

            requirementsHeaderLabel = new MyLabel
            {
                Text = "Requirements",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                Margin = new Thickness(0, 5, 0, 0),
            };

            // The qualifications and credentials headers start hidden and are turned on only when
            // their data is present. The other section headers start visible and are hidden when
            // their data is absent.
            qualificationsHeaderLabel = new MyLabel
            {
                Text = "Qualifications",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                IsVisible = false,
                Margin = new Thickness(0, 5, 0, 0),
            };

            credentialsHeaderLabel = new MyLabel
            {
                Text = "Credentials",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                IsVisible = false,
                Margin = new Thickness(0, 5, 0, 0),
            };

            bookSessionsHeaderLabel = new MyLabel
            {
                Text = "Sessions",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                Margin = new Thickness(0, 5, 0, 0),
            };

            // Hidden until the Location section finds usable coordinates, together with
            // mapLocationLabel and mapLayout.
            locationHeaderLabel = new MyLabel
            {
                Text = "Location",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };

            organiserHeaderLabel = new MyLabel
            {
                Text = "Organiser",
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-SemiBold",
                FontSize = (double)CustomFonts.H4,
                Margin = new Thickness(0, 5, 0, 0),
            };

            locationLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle, 
            };
            // Mail and phone labels are coloured like links because taps on them open the mail
            // client and the dialer through their gesture recognizers.
            mailLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle,
                TextColor = CustomColors.CustomFacebookBlueHex
            };
            contactNoLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle,
                TextColor = CustomColors.CustomFacebookBlueHex
            };
            distanceLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle 
            };

            descriptionLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
            };

            organiserLabel = new MyLabel
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-Regular",
                FontSize = (double)CustomFonts.H6, 
            };
            
            qualificationsLabel = new MyLabel
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-Regular",
                FontSize = (double)CustomFonts.H6, 
                IsVisible = false
            };

            credentialsLabel = new MyLabel
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 5),
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "OpenSans-Regular",
                FontSize = (double)CustomFonts.H6, 
                IsVisible = false
            };

            // Always created, but only ever hidden by the Organiser section; it is not placed in
            // either content stack.
            organiserDescriptionLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 10),
            };

            // Shows the location text above the map; hidden with the map whenever coordinates are
            // missing or Location is not in ExpandedFields.
            mapLocationLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle,
                HorizontalTextAlignment = TextAlignment.Start, 
                FontSize = (double)CustomFonts.H6, 
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0, 0, 0, 5),
                IsVisible = false
            };

            locationImage = new MyImage
            {
                Source = CustomImages.BELocationImageSource,
                Style = CustomStyles.ClubsDetailImageStyle
            };
            mailImage = new MyImage
            {
                Source = CustomImages.EmailImageSource,
                Style = CustomStyles.ClubsDetailImageStyle
            };
            badmintonLevelImage = new MyImage
            {
                Source = CustomImages.ShuttleImageSource,
                Style = CustomStyles.ClubsDetailImageStyle
            };
            contactImage = new MyImage
            {
                Source = CustomImages.OrangeCallImgImageource,
                Style = CustomStyles.ClubsDetailImageStyle
            };
            distanceImage = new MyImage
            {
                Source = CustomImages.BELocationImageSource,
                Style = CustomStyles.ClubsDetailImageStyle
            };
            timeImage = new MyImage
            {
                Source = CustomImages.TimeImageSource,
                Style = CustomStyles.ClubsDetailImageStyle,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = CustomStyles.SearchViewHeight - 20,
                WidthRequest = CustomStyles.SearchViewHeight - 20,
            };

            // Premium club logo; its visibility is decided once, near the end of the constructor,
            // from the PremiumClub key and IsPremiumClub.
            premierClubLogo = new Image() { Source = CustomImages.PremierClubImageSource, Aspect = Aspect.AspectFit };

            dateTimeSL = new StackLayout() { Padding = 0, Spacing = 10, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };


            // Each social icon is 30x30 and added to socialButtonGrid only when its link exists;
            // the link is stored in the icon's ClassId.
            FacebookIconImg = new MyImage() { Source = CustomImages.FacebookIconImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30, HeightRequest = 30 };
            TwitterIconImg = new MyImage() { Source = CustomImages.TwitterIconImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30, HeightRequest = 30 };
            InstagramIconImg = new MyImage() { Source = CustomImages.InstagramIconImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 30, HeightRequest = 30 };

            // Colours come from the static BEActivityFinderHomePage.FinderSettings rather than the
            // FinderSettings parameter, so that home page's settings must already be loaded when
            // this page is built. The button stays hidden unless the item has a website URL under
            // ContactInfo.
            webSiteButton = new MyButton
            {
                Text = "VIEW WEBSITE",
                Style = CustomStyles.SaveButtonStyle,
                CornerRadius = 5,
                BorderRadius = 5,
                WidthRequest = 110, MinimumWidthRequest = 110,
                HeightRequest = CustomStyles.SaveButtonHeight - 5, MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,

                IsVisible = false,
            };
            // Shown only on the OnDemandVideo path, where its width is derived from its text
            // length and its ClassId holds the first child's booking URL.
            btnOnDemandSiteURL = new MyButton
            {
                Style = CustomStyles.SaveButtonStyle,
                CornerRadius = 5,
                BorderRadius = 5,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Margin = new Thickness(0, 5, 0, 5),
                FontSize = (double)CustomFonts.H4,
            };

            // Black spinner, already running when created, so it animates as soon as LoadFacility
            // adds it to the sessions strip.
            activityIndicator = new ActivityIndicator
            {
                Color = Color.Black,
                HeightRequest = 50,
                WidthRequest = 50,
                MinimumHeightRequest = 50,
                MinimumWidthRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsRunning = true
            };
            #endregion Map Layout

            #region Gesture Recognizers
            // Single recognizer instances are shared: SocialTGR is attached to every social icon,
            // so its handler tells them apart by the sender's ClassId.
            mapTGR = new TapGestureRecognizer();
            SocialTGR = new TapGestureRecognizer();
            WebsiteTGR = new TapGestureRecognizer();
            PhoneTapGestureRecognizer = new TapGestureRecognizer();
            EmailTapGestureRecognizer = new TapGestureRecognizer();
            #endregion Gesture Recognizers


            // Popup that LoadMap's pin handler fills and shows; created once here so every pin tap
            // reuses it.
            mapPopupView = new MapDetailsView(false);

            this.FinderSettings = FinderSettings;
            FinderTypes = finderTypes;

            // SingleOrDefault returns null when no config has this DisplayName and throws
            // InvalidOperationException when more than one does.
            FinderTypeConfig = FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName == FilterTitle);


            // Without a matching config the page uses a fresh FinderResultsConfig, so which
            // sections appear then depends on that type's default ExpandedFields.
            FinderResultsConfig resultSetting = FinderTypeConfig.IsNotNull() ? FinderTypeConfig.ResultDisplaySettings : new FinderResultsConfig();


            #region Gesture Recognizers Click Event
            WebsiteTGR.Tapped += WebsiteTGR_Tapped;
            SocialTGR.Tapped += SocialTGR_Tapped;
            PhoneTapGestureRecognizer.Tapped += PhoneTapGestureRecognizer_Tapped;
            EmailTapGestureRecognizer.Tapped += EmailTapGestureRecognizer_Tapped;
            // The on-demand button shares BookButton_Clicked with the session cards. It never sets
            // StyleId, so a portal link opened from it falls back to today's date.
            btnOnDemandSiteURL.Clicked += BookButton_Clicked;

            #endregion Gesture Recognizers Click Event


            #region Map
            // Proportional bounds (0, 0, 1, 1) make mapSL fill the whole mapLayout at any height,
            // which lets MapTGR_Tapped resize only the outer layout and mapSL.
            AbsoluteLayout.SetLayoutFlags(mapSL, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mapSL, new Rectangle(0, 0, 1, 1));
            mapLayout.Children.Add(mapSL);

            AbsoluteLayout.SetLayoutFlags(fullScreenIcon, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position 0.97/0.97 with auto size places the icon near the bottom-right
            // corner whatever the map height.
            AbsoluteLayout.SetLayoutBounds(fullScreenIcon, new Rectangle(.97, .97, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            mapLayout.Children.Add(fullScreenIcon);
            // Clearing first guarantees that mapTGR is the only recognizer on the icon, so one tap
            // runs MapTGR_Tapped exactly once.
            fullScreenIcon.GestureRecognizers.Clear();
            fullScreenIcon.GestureRecognizers.Add(mapTGR);
            mapTGR.Tapped += MapTGR_Tapped;
            #endregion Map

            #region get string from config
            // Both strings fall back to fixed English defaults when the type config leaves them
            // empty; later labels and the Facility empty message read these properties.
            SessionNameStr = (FinderTypeConfig.ChildActivityName.IsNotNullOrEmpty() ? FinderTypeConfig.ChildActivityName : "Sessions");
            PlacesLeftStr = (FinderTypeConfig.ChildCapacityName.IsNotNullOrEmpty() ? FinderTypeConfig.ChildCapacityName : "Places left");

            #endregion
            // The sessions header shows the config's child name (for example its own word for
            // classes) rather than the fixed "Sessions" text.
            bookSessionsHeaderLabel.Text = SessionNameStr;

            clubsSessionsNameLabel.Text = resultItem.Name;
            // The null-conditional chain leaves the id null when the item has no Location;
            // LoadFacility then sends a request built from that null value.
            LocationFacilityId =  resultItem?.Location?.LocationId;
            // Starting booking link for the session cards: the item's BookingUrl, else its
            // details' WebsiteUrl. The sessions loop below can overwrite it with a child's link,
            // and every TimeDetails card gets it as its fallback target.
            var bookingURL = resultItem.BookingUrl;
            if (bookingURL == null && resultItem.Details != null)
            {
                bookingURL = resultItem.Details.WebsiteUrl;
            }
            #region if banneradded 
            // Each section below is gated the same way: it is filled only when its key is found in
            // ExpandedFields (IndexOf > -1) and hidden otherwise. The banner source is picked in
            // priority order: app display picture, item picture, type default image, global
            // default image.
            if (resultSetting.ExpandedFields.IndexOf("Image") > -1)
            {
                if (resultItem.DisplayPictureUrlForAPP.IsNotNullOrEmpty())
                {
                    BannerImage.Source = ImageSource.FromUri(new Uri(resultItem.DisplayPictureUrlForAPP));
                }
                else if (resultItem.PictureUrl.IsNotNullOrEmpty())
                {
                    // An item picture URL is handed to BEActivitySubView.CheckURL together with
                    // the banner and both configs, which sets the banner from there.
                    BEActivitySubView.CheckURL(resultItem.PictureUrl, BannerImage, FinderTypeConfig, FinderSettings, resultItem);
                }
                else if (FinderTypeConfig.DefaultImageUrl.IsNotNullOrEmpty())
                {
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderTypeConfig.DefaultImageUrl));
                }
                else
                {
                    // Last resort when neither the item nor the type config has an image: the
                    // global results default image from FinderSettings.
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl));
                }
            }
            else
            {
                BannerImage.IsVisible = false;
            }
            #endregion if banneradded 

            #region if ExpandedFields  
            // Description needs both the key and non-empty text; otherwise its header and label
            // are hidden together, so no empty header is left behind.
            if (resultSetting.ExpandedFields.IndexOf("Description") > -1 && resultItem.Description.IsNotNullOrEmpty())
            {
                descriptionLabel.Text = resultItem.Description;
            }
            else
            {
                descriptionHeaderLabel.IsVisible = false;
                descriptionLabel.IsVisible = false;
            }


            #endregion if ExpandedFields
            #region Requirements
            // Requirement tiles are added in a fixed order: age, then gender, then skill level.
            // Each tile comes from one of the small card builders below.
            if (resultSetting.ExpandedFields.IndexOf("Requirements") > -1)
            {
                // Equal bounds collapse into one "Age" tile. For example, MinAge 18 and MaxAge 18
                // give a single tile showing 18 over "Age" instead of two identical tiles.
                if (resultItem.Details.IsNotNull() && resultItem.Details.AgeRange.IsNotNull() && resultItem.Details.AgeRange.MinAge.IsNotNull() && resultItem.Details.AgeRange.MaxAge.IsNotNull() && resultItem.Details.AgeRange.MinAge == resultItem.Details.AgeRange.MaxAge)
                {
                    requirementsSL.Children.Add(GeneralReqUI(resultItem.Details.AgeRange.MinAge.ToString(), "Age"));
                }
                else
                {

                    // Unequal bounds give separate tiles, and only for values above zero. For
                    // example, MinAge 16 with MaxAge 0 gives just a "Min. Age" tile of 16; 0 means
                    // no limit here.
                    if (resultItem.Details.IsNotNull() && resultItem.Details.AgeRange.IsNotNull() && resultItem.Details.AgeRange.MinAge.IsNotNull() && resultItem.Details.AgeRange.MinAge > 0)
                    {
                        requirementsSL.Children.Add(GeneralReqUI(resultItem.Details.AgeRange.MinAge.ToString(), "Min. Age"));
                    }

                    if (resultItem.Details.IsNotNull() && resultItem.Details.AgeRange.IsNotNull() && resultItem.Details.AgeRange.MaxAge.IsNotNull() && resultItem.Details.AgeRange.MaxAge > 0)
                    {
                        requirementsSL.Children.Add(GeneralReqUI(resultItem.Details.AgeRange.MaxAge.ToString(), "Max. Age"));
                    }
                }

                if (resultItem.Details.IsNotNull() && resultItem.Details.RestrictGenderTo.IsNotNull())
                {
                    // Only the lowercase characters 'm' and 'f' produce a gender tile; any other
                    // value adds nothing, so it does not count towards hiding the section.
                    switch (resultItem.Details.RestrictGenderTo)
                    {
                        case 'm':
                            requirementsSL.Children.Add(GenderUI(CustomImages.MaleImageSource, "Male"));
                            break;
                        case 'f':
                            requirementsSL.Children.Add(GenderUI(CustomImages.FemaleImageSource, "Female"));
                            break;
                    }
                }

                if (resultItem.Details.IsNotNull() && resultItem.Details.Level.IsNotNull())
                {
                    // The skill level text is shown as-is in a tile whose width follows the text,
                    // unlike the fixed 80-wide age tiles.
                    requirementsSL.Children.Add(SkillReqUI(resultItem.Details.Level, "Skill"));
                }
                // When none of the checks above added a tile, the header and scroller are hidden
                // so that no empty strip is left on the page.
                if (requirementsSL.Children.Count == 0)
                {
                    requirementsHeaderLabel.IsVisible = false;
                    requirementsScrollView.IsVisible = false;
                }
            }
            else
            {
                requirementsHeaderLabel.IsVisible = false;
                requirementsScrollView.IsVisible = false;
            }

            #endregion Requirements
            // On-demand video items get a single watch button that points at the first child's
            // booking URL; later children are not shown as buttons.
            if (FinderTypes == FinderType.OnDemandVideo.ToString() && resultItem.Children.IsNotNullAndEmpty())
            {
                btnOnDemandSiteURL.ClassId = resultItem.Children[0].BookingUrl;
                btnOnDemandSiteURL.Text = string.Format("Watch now on {0}", resultItem.Children[0].BookingUrlText);
                btnOnDemandSiteURL.IsVisible = true;
                // Width is 10 units per character. For example, "Watch now on " is 13 characters,
                // so a 7-character site name gives 20 characters and a width of 200.
                btnOnDemandSiteURL.WidthRequest = btnOnDemandSiteURL.Text.Length * 10;

                // ContentWidth is a stored setting string. When the estimated width exceeds it,
                // the width becomes ContentWidth minus 50; for example 200 against 180 becomes
                // 130.
                if (RenraRix.Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
                {
                    double widthRequest =System.Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth);
                    if (btnOnDemandSiteURL.WidthRequest > widthRequest)
                    {
                        btnOnDemandSiteURL.WidthRequest = widthRequest - 50;
                    }
                }
            }

            #region Qualifications
            // Qualifications and credentials are each joined with a bare comma and no space, so
            // ["A","B"] is shown as "A,B".
            if (
                resultSetting.ExpandedFields.IndexOf("Qualifications") > -1 &&
                resultItem.Details.IsNotNull() &&
                resultItem.Details.BECoachingQualifications.IsNotNull()
                )
            {
                qualificationsLabel.IsVisible = true;
                qualificationsHeaderLabel.IsVisible = true;
                qualificationsLabel.Text = string.Join(",", resultItem.Details.BECoachingQualifications);
            }

            if (
               resultSetting.ExpandedFields.IndexOf("Credentials") > -1 &&
               resultItem.Details.IsNotNull() &&
               resultItem.Details.GoCredentials.IsNotNullAndEmpty()
               )
            {
                credentialsLabel.IsVisible = true;
                credentialsHeaderLabel.IsVisible = true;
                credentialsLabel.Text = string.Join(",", resultItem.Details.GoCredentials);
            }
            #endregion Qualifications



            #region book and pay
            // Facility items do not use resultItem's children for sessions. The spinner goes into
            // the strip and LoadFacility fetches the facility in the background.
            if (FinderTypes == FinderType.Facility.ToString())
            {
                bookSessionsSL.Children.Add(activityIndicator);
                // Not awaited: the constructor carries on building the page, and LoadFacility
                // later replaces the spinner with cards or an empty message.
                LoadFacility();

            }
            else
            {

                // Sessions are listed only when Sessions is in ExpandedFields, and never for
                // on-demand video, which uses the single watch button instead.
                if (resultSetting.ExpandedFields.IndexOf("Sessions") > -1)
                {
                    if (FinderTypes != FinderType.OnDemandVideo.ToString())
                    {

                        // Collects dated entries (those with a start date and no repeat period) so
                        // they can be sorted by start before their cards are added.
                        List<TorraDexTypeItem> sortedList = new List<TorraDexTypeItem>();
                        if (resultItem.Children.IsNotNullOrEmpty())
                        {
                            for (int i = 0; i < resultItem.Children.Count(); i++)
                            {
                                // Children can be nested two levels deep. A child that has its own
                                // children is treated as a group, and those grandchildren are the
                                // actual sessions.
                                if (resultItem.Children[i].Children.IsNotNullOrEmpty())
                                {

                                    for (int j = 0; j < resultItem.Children[i].Children.Count(); j++)
                                    {
                                        // A grandchild with a repeat period becomes a schedule
                                        // card straight away; it is not sorted and so appears
                                        // before every dated card.
                                        if (resultItem.Children[i].Children[j].ScheduleDetails != null && resultItem.Children[i].Children[j].ScheduleDetails.RepeatPeriod != null)
                                        {
                                            bookSessionsSL.Children.Add(ScheduleDetails(resultItem.Children[i].Children[j], resultItem.Offers));
                                        }
                                        else
                                        {
                                            if (resultItem.Children[i].Children[j].TimeDetails != null && resultItem.Children[i].Children[j].TimeDetails.StartDate != null)
                                            {
                                                // The group's booking link replaces the running
                                                // bookingURL, so with several groups the last dated
                                                // group's link is the fallback for every card.
                                                if (resultItem.Children[i].BookingUrl != null)
                                                {
                                                    bookingURL = resultItem.Children[i].BookingUrl;
                                                }

                                                // The date-only format is used unless a start time
                                                // exists, in which case date and time are parsed
                                                // together, for example "HH:mm:ss" after the date.
                                                string dateFormatStr = "dd/MM/yyyy";
                                                string dateStr = resultItem.Children[i].Children[j].TimeDetails.StartDate;
                                                DateTime convertedDateTime = new DateTime();
                                                try
                                                {
                                                    if (resultItem.Children[i].Children[j].TimeDetails.StartTime.IsNotNullOrEmpty())
                                                    {
                                                        dateStr = resultItem.Children[i].Children[j].TimeDetails.StartDate + " " + resultItem.Children[i].Children[j].TimeDetails.StartTime;
                                                        dateFormatStr = "dd/MM/yyyy HH:mm:ss";
                                                    }
                                                    // On a parse failure the catch keeps the default
                                                    // DateTime, which is DateTime.MinValue, so
                                                    // unparseable entries sort before all others.
                                                    convertedDateTime = DateTime.ParseExact(dateStr, dateFormatStr, CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception)
                                                {


                                                }

                                                TorraDexTypeItem sortItem = resultItem.Children[i].Children[j];
                                                // The parsed value is written onto the item itself;
                                                // the OrderBy below sorts on this field.
                                                sortItem.DateForAppInternalUseOnly = convertedDateTime;
                                                sortedList.Add(sortItem);
                                            }

                                        }
                                    }
                                }
                                else if (resultItem.Children != null && resultItem.Children[i].TimeDetails != null && resultItem.Children[i].TimeDetails.StartDate != null)
                                {
                                    // Children without grandchildren are single dated sessions; in
                                    // that case the top item's own BookingUrl, when present,
                                    // becomes the fallback link.
                                    if (resultItem.BookingUrl != null)
                                    {
                                        bookingURL = resultItem.BookingUrl;
                                    }
                                    if (resultItem.Children[i].TimeDetails.IsNotNull())
                                    {
                                        if (resultItem.Children[i].TimeDetails.StartDate.IsNotNullOrEmpty())
                                        {
                                            string dateFormatStr = "dd/MM/yyyy";
                                            string dateStr = resultItem.Children[i].TimeDetails.StartDate;
                                            DateTime convertedDateTime = new DateTime();
                                            try
                                            {
                                                if (resultItem.Children[i].TimeDetails.StartTime.IsNotNullOrEmpty())
                                                {
                                                    // A five-character start time such as "18:30" gets
                                                    // ":00" appended so it matches the "HH:mm:ss"
                                                    // format. The change is written back into the item's
                                                    // TimeDetails, which TimeDetails later reads.
                                                    if (resultItem.Children[i].TimeDetails.StartTime.Length == 5)
                                                    {
                                                        resultItem.Children[i].TimeDetails.StartTime += ":00";
                                                    }
                                                    dateStr = resultItem.Children[i].TimeDetails.StartDate + " " + resultItem.Children[i].TimeDetails.StartTime;
                                                    dateFormatStr = "dd/MM/yyyy HH:mm:ss";
                                                }
                                                convertedDateTime = DateTime.ParseExact(dateStr, dateFormatStr, CultureInfo.InvariantCulture);
                                            }
                                            catch (Exception)
                                            {


                                            }
                                            TorraDexTypeItem sortItem = resultItem.Children[i];
                                            sortItem.DateForAppInternalUseOnly = convertedDateTime;
                                            sortedList.Add(sortItem);
                                        }
                                    }

                                }
                                // Checked for every child whatever happened above, so a child with
                                // a repeat period also gets a schedule card in addition to any
                                // dated handling.
                                if (resultItem.Children[i].ScheduleDetails != null && resultItem.Children[i].ScheduleDetails.RepeatPeriod != null)
                                {
                                    bookSessionsSL.Children.Add(ScheduleDetails(resultItem.Children[i], resultItem.Offers));
                                }
                            }


                            if (sortedList.IsNotNullAndEmpty())
                            {
                                // OrderBy is stable, so sessions with equal start times keep the
                                // order in which they were collected.
                                sortedList = sortedList.OrderBy(z => z.DateForAppInternalUseOnly).ToList();
                                foreach (var item in sortedList)
                                {
                                    try
                                    {
                                        // Each card is built inside its own try, so one card that
                                        // fails to build is skipped without stopping the rest of
                                        // the strip.
                                        bookSessionsSL.Children.Add(TimeDetails(item, resultItem.Offers, bookingURL, FinderTypeConfig?.CheckoutUrl));
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (FinderTypes == FinderType.Facility.ToString())
                            {
                                MyLabel noResultsFoundLbl = new MyLabel
                                {
                                    Style = CustomStyles.ClubsDetailsLabelStyle,
                                    Text = "Search for a date to show sessions on that day."
                                };
                                bookSessionsSL.Padding = 0;
                                bookSessionsSL.Children.Add(noResultsFoundLbl);
                            }
                            else
                            {
                                // No children at all (outside the Facility type) hides the
                                // sessions header and strip rather than leaving an empty row.
                                bookSessionsHeaderLabel.IsVisible = false;
                                bookSessionsScrollView.IsVisible = false;

                            }
                        }
                    }
                    else
                    {
                        bookSessionsHeaderLabel.IsVisible = false;
                        bookSessionsScrollView.IsVisible = false;
                    }
                }
                else
                {
                    bookSessionsHeaderLabel.IsVisible = false;
                    bookSessionsScrollView.IsVisible = false;
                }
            }

            #endregion book and pay



            #region Location

            // The map section needs both the Location key and a Location object; the coordinate
            // check inside decides whether a map can actually be drawn.
            if (resultSetting.ExpandedFields.IndexOf("Location") > -1 && resultItem.Location.IsNotNull())
            {
                // A zero latitude or longitude is treated as "no coordinates", which hides the
                // label, header and map just like a missing location.
                if (resultItem.Location.Longitude != 0 && resultItem.Location.Latitude != 0)
                {
                    BEMapItemDetail item = new BEMapItemDetail();
                    if (resultItem.Location.IsNotNull())
                    {
                        mapLocationLabel.IsVisible = true;
                        locationHeaderLabel.IsVisible = true;
                        mapLayout.IsVisible = true;
                        // The label prefers the location's address text and falls back to its
                        // name; the same text becomes the pin's address below.
                        if (resultItem.Location.Location.IsNotNullOrEmpty())
                        {
                            mapLocationLabel.Text = resultItem.Location.Location;
                        }
                        else
                        {
                            mapLocationLabel.Text = resultItem.Location.Name;
                        }

                        string address = mapLocationLabel.Text;

                        // For the coach directory, the pin's address line shows the joined
                        // coaching qualifications instead of a place, or stays empty when there
                        // are none.
                        if (FinderTypes == FinderType.CoachDirectory.ToString())
                        {
                            address = string.Empty;
                            if (resultItem.Details != null && resultItem.Details.BECoachingQualifications.IsNotNullAndEmpty())
                            {
                                address = string.Join(",", resultItem.Details.BECoachingQualifications);
                            }
                        }


                        // Everything the pin popup shows is copied here: coordinates, name,
                        // address, app picture and description.
                        MapMarkerDetail mapMarkerDetail = new MapMarkerDetail
                        {
                            Latitude = resultItem.Location.Latitude,
                            Longitude = resultItem.Location.Longitude,
                            Name = resultItem.Name,
                            Address = address,
                            PictureUrl = resultItem.DisplayPictureUrlForAPP,
                            Description = resultItem.Description
                        };
                        item.MapMarkerDetail = mapMarkerDetail;
                        // Not awaited; LoadMap builds the map and adds it to mapSL while the
                        // constructor continues.
                        LoadMap(item);
                    }
                }
                else
                {
                    mapLocationLabel.IsVisible = false;
                    locationHeaderLabel.IsVisible = false;
                    mapLayout.IsVisible = false;
                }
            }
            else
            {
                mapLocationLabel.IsVisible = false;
                locationHeaderLabel.IsVisible = false;
                mapLayout.IsVisible = false;
            }

            #endregion Location    
            #region Organiser
            // The organiser's name, header and description label are shown or hidden as one group;
            // the description label is never given text.
            if (resultSetting.ExpandedFields.IndexOf("OrganizerInfo") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.OrganizerName.IsNotNullOrEmpty())
            {
                organiserLabel.Text = resultItem.Details.OrganizerName;
            }
            else
            {
                organiserLabel.IsVisible = false;
                organiserHeaderLabel.IsVisible = false;
                organiserDescriptionLabel.IsVisible = false;
            }
            #endregion Organiser

            // Contact rows are numbered from 0 in the order mail, then phone. The label's
            // post-increment moves to the next row only after icon and label share the current
            // one. With both present, mail is row 0 and phone row 1; with only a phone, phone is
            // row 0.
            int rowCounter = 0;
            #region ContactInfo
            if (resultSetting.ExpandedFields.IndexOf("ContactInfo") > -1)
            {

                if (resultItem.EmailAddress.IsNotNullOrEmpty())
                {
                    mailLabel.Text = resultItem.EmailAddress;
                    detailGrid.Children.Add(mailImage, 0, rowCounter);
                    detailGrid.Children.Add(mailLabel, 1, rowCounter++);
                    // The tap recognizer goes on the label, not the icon, because the e-mail
                    // handler reads the address from the sender's Text.
                    mailLabel.GestureRecognizers.Add(EmailTapGestureRecognizer);
                }

                if (resultItem.PhoneNumber.IsNotNullOrEmpty())
                {
                    contactNoLabel.Text = resultItem.PhoneNumber;
                    detailGrid.Children.Add(contactImage, 0, rowCounter);
                    detailGrid.Children.Add(contactNoLabel, 1, rowCounter++);
                    contactNoLabel.GestureRecognizers.Add(PhoneTapGestureRecognizer);
                }

                // The website button is only made visible here; its ClassId holds the URL that its
                // click handler opens.
                if (resultItem.Details.IsNotNull() && resultItem.Details.WebsiteUrl.IsNotNullOrEmpty())
                {
                    webSiteButton.IsVisible = true;
                    webSiteButton.ClassId = resultItem.Details.WebsiteUrl;
                }

            }
            #endregion ContactInfo


            #region Social
            // Social links need the Social key and details. For example, with only Twitter and
            // Instagram present, two star columns are created, Twitter goes in column 0 and
            // Instagram in column 1, each half the width.
            if (resultSetting.ExpandedFields.IndexOf("Social") > -1 && resultItem.Details.IsNotNull())
            {

                int col = 0;
                if (resultItem.Details.Facebook.IsNotNullOrEmpty())
                {
                    socialButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    socialButtonGrid.Children.Add(FacebookIconImg, col++, 0);
                    FacebookIconImg.GestureRecognizers.Add(SocialTGR);
                    FacebookIconImg.ClassId = resultItem.Details.Facebook;
                }

                if (resultItem.Details.Twitter.IsNotNullOrEmpty())
                {
                    socialButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    socialButtonGrid.Children.Add(TwitterIconImg, col++, 0);
                    TwitterIconImg.GestureRecognizers.Add(SocialTGR);
                    TwitterIconImg.ClassId = resultItem.Details.Twitter;
                }

                if (resultItem.Details.Instagram.IsNotNullOrEmpty())
                {
                    socialButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    socialButtonGrid.Children.Add(InstagramIconImg, col++, 0);
                    InstagramIconImg.GestureRecognizers.Add(SocialTGR);
                    InstagramIconImg.ClassId = resultItem.Details.Instagram;
                }
            }

            #endregion Social

            #region ExpandedFields
            // Row index for the extra labels, shared by the beginner, disabled and tag blocks so
            // that each label takes the next row.
            int sessionsExtraRowCounter = 0;
            if (resultSetting.ExpandedFields.IndexOf("BeginnerFriendly") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.BeginnerFriendly == true)
            {
                MyLabel beginnerFriendlyLabel = new MyLabel()
                {
                    Text = "Beginner Friendly",
                    Style = CustomStyles.MyHeaderLabelStyle,
                    FontFamily = "Agenda-medium",
                    FontSize = (double)CustomFonts.H6,
                    Margin = new Thickness(0, 5, 0, 0),
                };
                // An Auto row is added before placing the label, and a column span of 3 lets the
                // text run across the icon, text and first auto column instead of the 20-unit
                // first column alone.
                sessionsExtraDetailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                sessionsExtraDetailGrid.Children.Add(beginnerFriendlyLabel, 0, sessionsExtraRowCounter++);
                Grid.SetColumnSpan(beginnerFriendlyLabel, 3);
            }

            if (resultSetting.ExpandedFields.IndexOf("DisabledFriendly") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.DisabledFriendly == true)
            {
                MyLabel disabledFriendlyLabel = new MyLabel()
                {
                    Text = "Disabled Friendly",
                    Style = CustomStyles.MyHeaderLabelStyle,
                    FontFamily = "Agenda-medium",
                    FontSize = (double)CustomFonts.H6,
                    Margin = new Thickness(0, 5, 0, 0),
                };
                sessionsExtraDetailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                sessionsExtraDetailGrid.Children.Add(disabledFriendlyLabel, 0, sessionsExtraRowCounter++);
                Grid.SetColumnSpan(disabledFriendlyLabel, 3);
            }

            // One label per tag, each on its own row, with the text from the tag's ToString.
            if (resultSetting.ExpandedFields.IndexOf("Tags") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.Tags.IsNotNullOrEmpty())
            {
                foreach (var item in resultItem.Details.Tags)
                {
                    MyLabel tagLabel = new MyLabel()
                    {
                        Text = item.ToString(),
                        Style = CustomStyles.MyHeaderLabelStyle,
                        FontFamily = "Agenda-medium",
                        FontSize = (double)CustomFonts.H6,
                        Margin = new Thickness(0, 5, 0, 0),
                    };
                    sessionsExtraDetailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    sessionsExtraDetailGrid.Children.Add(tagLabel, 0, sessionsExtraRowCounter++);
                    Grid.SetColumnSpan(tagLabel, 3);
                }

            }

            #endregion ExpandedFields


            // The logo shows only when PremiumClub is listed and the details mark the item as a
            // premium club; otherwise it is hidden.
            premierClubLogo.IsVisible = resultSetting.ExpandedFields.IndexOf("PremiumClub") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.IsPremiumClub.IsNotNull() && resultItem.Details.IsPremiumClub;
            // The click handler reads the URL from ClassId at click time, so it opens whatever the
            // ContactInfo section stored, and does nothing when nothing was stored.
            webSiteButton.Clicked += (object sender, EventArgs e) =>
            {
                try
                {
                    if (webSiteButton.ClassId.IsNullOrEmpty())
                    {
                        return;
                    }
                    if (webSiteButton.ClassId.Substring(0, 4).ToLower() != "http")
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView("http://" + webSiteButton.ClassId));
                    }
                    else
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(webSiteButton.ClassId));
                    }
                }
                catch (Exception)
                {

                }
            };
            // The horizontal stacks become the content of their scroll views only now, after every
            // tile and card has been added.
            requirementsScrollView.Content = requirementsSL;
            bookSessionsScrollView.Content = bookSessionsSL;

            headerSL.Children.Add(clubsSessionsNameLabel);
            premierSL.Children.Add(premierClubLogo);
            premierSL.Children.Add(socialButtonGrid);

            StackLayout headerMainSL = new StackLayout() { Children = { headerSL }, Padding = 0 };

            // Header row: the title stack on the left and the premier stack pushed to the right
            // edge.
            StackLayout topHeaderSL = new StackLayout() { Padding = 0, Spacing = 0, Orientation = StackOrientation.Horizontal, Children = { headerMainSL, premierSL } };

            // The children's order here is the order shown on screen. mainSL is hidden as a whole
            // in full-screen map mode, and pin taps are ignored while it is visible.
            mainSL = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                Children = {
                            BannerImage,
                            topHeaderSL,
                            detailGrid,
                            descriptionLabel,
                            bookSessionsHeaderLabel,
                            bookSessionsScrollView,
                            requirementsHeaderLabel,
                            requirementsScrollView,
                            qualificationsHeaderLabel,
                            qualificationsLabel,
                            credentialsHeaderLabel,
                            credentialsLabel,
                            organiserHeaderLabel,
                            organiserLabel,
                            btnOnDemandSiteURL,
                            sessionsExtraDetailGrid
                }
            };


            // Location header, location text, map and website button sit outside mainSL, so that
            // mapLayout can be lifted out on its own by MapTGR_Tapped.
            var mainInnerSL = new StackLayout
            {
                Spacing = 5,
                Padding = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                            mainSL,
                            locationHeaderLabel,
                            mapLocationLabel,
                            mapLayout,
                            webSiteButton,
                }
            };

            InnerSL = mainInnerSL;
            // The scroll view becomes ScrollContentView's content; MapTGR_Tapped swaps it for
            // mapLayout in full screen and restores it afterwards.
            PageScrollView = new ScrollView()
            {
                Content = InnerSL,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            ScrollContentView = new ContentView
            {
                Content = PageScrollView,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            // Outermost stack: the header above the swappable content, on the app background
            // colour.
            StackLayout pageInnerMasterSL = new StackLayout
            {
                Children = { MyHeader,ScrollContentView },
                Spacing = 0,
                BackgroundColor = CustomColors.RenneDorBackgroundColor
            };
            // The assembled tree is handed to the base page through PageContent, and UpdateContent
            // is called after it.
            PageContent = pageInnerMasterSL;
            UpdateContent();

            webSiteButton.WidthRequest = BannerImage.Width;
            Content.SizeChanged += (object sender, EventArgs e) =>
            {
              
            };
        }

        #endregion Constructor

        #region Events
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Releases the banner and the map only when the navigation stack has exactly three pages
        /// at the moment this page disappears. The cast assumes MainPage is a NavigationPage; if it
        /// is not, the catch skips the cleanup.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            try
            {
                if (((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.Count == 3)
                {
                    BannerImage.Source = null;
                    mapSL.Children.Clear();
                }
            }
            catch (Exception)
            {

            }
            // Forces a full garbage collection on every disappearance, including when another page
            // is pushed on top of this one.
            GC.Collect();
        }

        #endregion Events  
        #region Mehtods

        #region LoadMap
        /// <summary>
        /// Method to load the map and refresh the data
        /// </summary>
        public async Task LoadMap(BEMapItemDetail item)
        {
            // Clearing first means repeated calls leave exactly one map in mapSL.
            mapSL.Children.Clear();
            try
            {
                // Zero coordinates are rejected here as well, so a direct call with an empty
                // marker draws nothing and leaves the map layout as it was.
                if (item.IsNotNull() && item.MapMarkerDetail.IsNotNull() && item.MapMarkerDetail.Latitude != 0 && item.MapMarkerDetail.Longitude != 0)
                {
                    if (item.MapMarkerDetail.IsNotNull())
                    {
                        // A single custom pin with Id "0" carries the marker details; the
                        // pin-click handler finds it again by SelectedPinId.
                        ObservableCollection<CustomPin> CustomPins = new ObservableCollection<CustomPin>();
                        CustomPins.Add(new CustomPin()
                        {
                            Pin = new Pin
                            {
                                Type = PinType.Place,
                                Position = new Position(item.MapMarkerDetail.Latitude, item.MapMarkerDetail.Longitude),
                                Label = item.MapMarkerDetail.Name,
                                Address = item.MapMarkerDetail.Address
                            },
                            PinImage = CustomImages.RedLocationPinBrownIconImageSource,
                            Id = "0",
                            ActivityDetails = item.MapMarkerDetail
                        });

                        var position = new Position(item.MapMarkerDetail.Latitude, item.MapMarkerDetail.Longitude);

                        CustomMap customMap = new CustomMap()
                        {
                            CustomPins = CustomPins,
                            Location = position,
                            IsShowingUser = false,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            MinimumHeightRequest = 150,
                            HeightRequest = 150
                        };
                        // Centres the view on the pin with a 20-mile radius.
                        customMap.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(position, Xamarin.Forms.Maps.Distance.FromMiles(20)));

                        mapSL.Children.Add(customMap);
                        mapLayout.IsVisible = true;
                        // The handler is attached to each new map, so only the map currently in
                        // mapSL reacts to pin taps.
                        customMap.PinClicked += (sender, e) =>
                        {
                            try
                            {
                                // While the normal page is visible (mainSL shown) pin taps do
                                // nothing; the popup opens only in full-screen map mode.
                                if (mainSL.IsVisible)
                                {
                                    return;
                                }
                                CustomMap CMap = (CustomMap)sender;
                                // The tapped pin is looked up by the map's SelectedPinId; when
                                // none matches, the tap is ignored.
                                CustomPin selectedPin = CMap.CustomPins.FirstOrDefault(p => p.Id == CMap.SelectedPinId);
                                if (selectedPin.IsNotNull())
                                {
                                    // The popup is shown on whatever page is current in the
                                    // NavigationPage, using that page's ShowPopup.
                                    mapPopupView.LodaData(selectedPin.ActivityDetails, FinderSettings);
                                    (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(mapPopupView);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        };
                    }
                    else
                    {
                        mapLayout.IsVisible = false;
                    }
                }


            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region CustomFrameBorder Label UI

        /// <summary>
        /// Requirement tile of a fixed 80x80: a large value over a smaller caption on white, inside
        /// a material frame, inside a 3-unit border frame in the page background colour, which
        /// gives a thin outer gap.
        /// </summary>
        CustomFrameBorder GeneralReqUI(string value, string title)
        {
            MyLabel skillReq = new MyLabel
            { Text = value, Style = CustomStyles.ClubsDetailsLabelStyle, HorizontalTextAlignment = TextAlignment.Center, FontSize = (double)CustomFonts.H3, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel skillReqTitle = new MyLabel
            { Text = title, Style = CustomStyles.ClubsDetailsLabelStyle,  HorizontalTextAlignment = TextAlignment.Center, FontSize = (double)CustomFonts.H5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            StackLayout gendererInnerSL = new StackLayout { Padding = new Thickness(5, 10, 5, 10), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, MinimumHeightRequest = 80, MinimumWidthRequest = 80, Children = { skillReq, skillReqTitle } };

            MaterialFrame mat_gendererInnerSL = new MaterialFrame
            {
                BackgroundColor = Color.White,
                Padding = 5,
                CornerRadius = 5,
                Radius = 5,
                Elevation = 3,
                HasShadow = false,
                Content = gendererInnerSL,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 80,
                WidthRequest = 80,

            };
            CustomFrameBorder gendererInnerFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.RenneDorBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                HasShadow = false,
                Padding = 3,
                Margin = 0,
                CornerRadius = 5,
                Content = mat_gendererInnerSL,
                IsClippedToBounds = true,
            };
            return gendererInnerFrame;
        }

        /// <summary>
        /// Gender tile with the same three-layer framing as GeneralReqUI, but a black-tinted 17x17
        /// icon above the gender name instead of a value.
        /// </summary>
        CustomFrameBorder GenderUI(Xamarin.Forms.FileImageSource fileImageSource, string genderName)
        {
            MyImage skillImg = new MyImage { Source = fileImageSource, TintColor = Color.Black, HeightRequest = 17, WidthRequest = 17 };
            MyLabel skillReq = new MyLabel
            { Text = genderName, Style = CustomStyles.ClubsDetailsLabelStyle,  HorizontalTextAlignment = TextAlignment.Center, FontSize = (double)CustomFonts.H5, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            StackLayout gendererInnerSL = new StackLayout { Padding = new Thickness(5, 10, 5, 10), Spacing = 5, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, WidthRequest = 80, MinimumWidthRequest = 80, Children = { skillImg, skillReq } };

            MaterialFrame mat_gendererInnerSL = new MaterialFrame
            {
                BackgroundColor = Color.White,
                Padding = 5,
                CornerRadius = 5,
                Radius = 5,
                HasShadow = false,
                Elevation = 3,
                Content = gendererInnerSL,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 80,
                WidthRequest = 80
            };
            CustomFrameBorder gendererInnerFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.RenneDorBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                HasShadow = false,
                Padding = 3,
                Margin = 0,
                CornerRadius = 5,
                Content = mat_gendererInnerSL,
                IsClippedToBounds = true,
            };
            return gendererInnerFrame;
        }
        /// <summary>
        /// Skill tile: like GeneralReqUI, but its value uses font size H8 and the frame has no
        /// width request, so longer skill text widens the tile instead of being clipped at 80.
        /// </summary>
        CustomFrameBorder SkillReqUI(string value, string title)
        {
            MyLabel skillReq = new MyLabel
            { Text = value, Style = CustomStyles.ClubsDetailsLabelStyle, HorizontalTextAlignment = TextAlignment.Center, FontSize = (double)CustomFonts.H8, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            MyLabel skillReqTitle = new MyLabel
            { Text = title, Style = CustomStyles.ClubsDetailsLabelStyle, HorizontalTextAlignment = TextAlignment.Center, FontSize = (double)CustomFonts.H5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

            StackLayout gendererInnerSL = new StackLayout { Padding = new Thickness(5, 10, 5, 10), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, MinimumWidthRequest = 80, Children = { skillReq, skillReqTitle } };

            MaterialFrame mat_gendererInnerSL = new MaterialFrame
            {
                BackgroundColor = Color.White,
                Padding = 5,
                CornerRadius = 5,
                Radius = 5,
                Elevation = 3,
                HasShadow = false,
                Content = gendererInnerSL,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = 80,

            };
            CustomFrameBorder gendererInnerFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.RenneDorBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                HasShadow = false,
                Padding = 3,
                Margin = 0,
                CornerRadius = 5,
                Content = mat_gendererInnerSL,
                IsClippedToBounds = true,
            };
            return gendererInnerFrame;
        }
        #endregion CustomFrameBorder Label UI

        #region Blocks for sessions, Date and time details etc.

        /// <summary>
        /// Card for a repeating session. RepeatPeriod is read by position: index 1 is the count
        /// character and index 2 the unit character, so "P2W" yields "Every 2 Week" and "P1D"
        /// yields "Every Day". Days, a start-end time line and offers follow on the card.
        /// </summary>
        CustomFrameBorder ScheduleDetails(TorraDexTypeItem Children, List<CustomFinderBaseOffer> defaultOffers)
        {
            string repeat = "";
            // Only the unit letters D, W, M and Y are mapped; any other character leaves repeat
            // empty, so the label becomes "Every " with no unit.
            var repeatChar = Children.ScheduleDetails.RepeatPeriod[2];
            switch (repeatChar)
            {
                case 'D':
                    repeat = "Day";
                    break;
                case 'W':
                    repeat = "Week";
                    break;
                case 'M':
                    repeat = "Month";
                    break;
                case 'Y':
                    repeat = "Year";
                    break;

            }

            MyLabel dateLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle, 
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)CustomFonts.H7,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

            };

            // Characters are compared by code, so any count character above '1' (for example '2'
            // to '9') is printed, while '1' is left out so the label reads "Every Week" rather
            // than "Every 1 Week". Only that one character is read as the count.
            if (Children.ScheduleDetails.RepeatPeriod[1] > '1')
            {
                dateLabel.Text = "Every " + Children.ScheduleDetails.RepeatPeriod[1] + " " + repeat;
            }
            else
            {
                dateLabel.Text =  "Every " + repeat;
            }


            StackLayout DaysSL = new StackLayout { Padding = 0, Spacing = 5, HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal };
            if (Children.ScheduleDetails.IsNotNull() && Children.ScheduleDetails.Days.IsNotNullOrEmpty())
            {
                // Each day string gets its own bordered box, SaveButtonHeight wide, in a
                // horizontal row centred on the card.
                foreach (string item in Children.ScheduleDetails.Days)
                {
                    MyLabel dayLabel = new MyLabel
                    {
                        Text = item,
                        Style = CustomStyles.ClubsDetailsLabelStyle, 
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)CustomFonts.H7,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };

                    CustomFrameBorder dayLabelBorder = new CustomFrameBorder()
                    {
                        Padding = new Thickness(0, 5, 0, 5),
                        Radius = 5,
                        BorderWidth = 1,
                        BorderColor = CustomColors.RenneDorGray,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill,
                        MinimumWidthRequest = CustomStyles.SaveButtonHeight, WidthRequest = CustomStyles.SaveButtonHeight,
                        Content = dayLabel
                    };


                    DaysSL.Children.Add(dayLabelBorder);
                }
            }

            MyLabel startTimeEndTimeLbl = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle, 
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)CustomFonts.H7,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            if ((Children.ScheduleDetails.StartTime.IsNotNullOrEmpty()))
            {
                // The first five characters keep hours and minutes, so "18:30:00" shows as
                // "18:30", and with an end time the line reads "18:30 - 20:00".
                startTimeEndTimeLbl.Text = Children.ScheduleDetails.StartTime.Substring(0, 5);
            }
            if ((Children.ScheduleDetails.EndTime.IsNotNullOrEmpty()))
            {
                startTimeEndTimeLbl.Text = startTimeEndTimeLbl.Text + " - " + Children.ScheduleDetails.EndTime.Substring(0, 5);
            }

            // The time line is hidden when neither a start nor an end time produced text.
            startTimeEndTimeLbl.IsVisible = startTimeEndTimeLbl.Text.IsNotNullOrEmpty();

            StackLayout priceSL = new StackLayout { Padding = 0, Spacing = 0 };

            // The session's own offers win; the parent's offers are used only when the session's
            // list is null. An empty own list shows no prices and does not fall back.
            List<CustomFinderBaseOffer> resultOffer = Children.Offers;
            if (resultOffer.IsNull())
            {
                resultOffer = defaultOffers;
            }

            if (resultOffer.IsNotNullOrEmpty())
            {
                foreach (CustomFinderBaseOffer off in resultOffer)
                {
                    MyLabel disclaimerLabel = new MyLabel
                    {
                        Text = off.Name ?? string.Empty,
                        Style = CustomStyles.ClubsDetailsLabelStyle, 
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)CustomFonts.H7,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };

                    // A price is appended only when both a price and a currency code exist. For
                    // example, name "Adult" with price 5 becomes "Adult: " plus the currency
                    // symbol plus "5.00", formatted with two decimals.
                    if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                    {
                        disclaimerLabel.Text = disclaimerLabel.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                    }

                    priceSL.Children.Add(disclaimerLabel);
                }
            }

            MyImage scheduleImg = new MyImage { Source = CustomImages.RepeatImageSource, TintColor = CustomColors.RenneDorGray, HeightRequest = CustomStyles.SearchViewHeight - 10, WidthRequest = CustomStyles.SearchViewHeight - 10 };

            // The card's fixed width, RenneDorFrameSize, keeps every card in the horizontal strip
            // the same width.
            StackLayout scheduleInnerSL = new StackLayout
            {
                Padding = 10,
                Spacing = 10,
                Children = { scheduleImg, dateLabel, DaysSL, startTimeEndTimeLbl, priceSL },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                MinimumWidthRequest = CustomStyles.RenneDorFrameSize, 
                WidthRequest = CustomStyles.RenneDorFrameSize,
            };

            MaterialFrame mat_scheduleInnerSL = new MaterialFrame
            {
                BackgroundColor = Color.White,
                Padding = 0,
                CornerRadius = 5,
                Radius = 5,
                Elevation = 5,
                HasShadow = false,
                Content = scheduleInnerSL,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };



            CustomFrameBorder scheduleInnerFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.RenneDorBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5,
                Margin = 0,
                CornerRadius = 5,
                Content = mat_scheduleInnerSL,
                IsClippedToBounds = true,
            };


            return scheduleInnerFrame;
        }

        /// <summary>
        /// Same card as ScheduleDetails, for the BaseFinderTypeItem entries returned by the
        /// facility service, with the same RepeatPeriod reading by position and the same offer
        /// fallback.
        /// </summary>
        CustomFrameBorder ScheduleDetailsForFacility(BaseFinderTypeItem Children, List<CustomFinderBaseOffer> defaultOffers)
        {
            string repeat = "";
            var repeatChar = Children.ScheduleDetails.RepeatPeriod[2];
            switch (repeatChar)
            {
                case 'D':
                    repeat = "Day";
                    break;
                case 'W':
                    repeat = "Week";
                    break;
                case 'M':
                    repeat = "Month";
                    break;
                case 'Y':
                    repeat = "Year";
                    break;

            }

            MyLabel dateLabel = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle, 
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)CustomFonts.H7,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

            };

            if (Children.ScheduleDetails.RepeatPeriod[1] > '1')
            {
                dateLabel.Text = "Every " + Children.ScheduleDetails.RepeatPeriod[1] + " " + repeat;
            }
            else
            {
                dateLabel.Text =  "Every " + repeat;
            }


            StackLayout DaysSL = new StackLayout
            {
                Padding = 0,
                Spacing = 5,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            if (Children.ScheduleDetails.IsNotNull() && Children.ScheduleDetails.Days.IsNotNullOrEmpty())
            {
                foreach (string item in Children.ScheduleDetails.Days)
                {
                    MyLabel dayLabel = new MyLabel
                    {
                        Text = item,
                        Style = CustomStyles.ClubsDetailsLabelStyle, 
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)CustomFonts.H7,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };
                    CustomFrameBorder dayLabelBorder = new CustomFrameBorder()
                    {
                        Padding = new Thickness(0, 5, 0, 5),
                        Radius = 5,
                        BorderWidth = 1,
                        BorderColor = CustomColors.RenneDorGray,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill,
                        MinimumWidthRequest = CustomStyles.SaveButtonHeight,
                        WidthRequest = CustomStyles.SaveButtonHeight,
                        Content = dayLabel
                    };
                    DaysSL.Children.Add(dayLabelBorder);
                }
            }

            MyLabel startTimeEndTimeLbl = new MyLabel
            {
                Style = CustomStyles.ClubsDetailsLabelStyle, 
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = (double)CustomFonts.H7,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            if ((Children.ScheduleDetails.StartTime.IsNotNullOrEmpty()))
            {
                startTimeEndTimeLbl.Text = Children.ScheduleDetails.StartTime.Substring(0, 5);
            }
            if ((Children.ScheduleDetails.EndTime.IsNotNullOrEmpty()))
            {
                startTimeEndTimeLbl.Text = startTimeEndTimeLbl.Text + " - " + Children.ScheduleDetails.EndTime.Substring(0, 5);
            }

            startTimeEndTimeLbl.IsVisible = startTimeEndTimeLbl.Text.IsNotNullOrEmpty();

            StackLayout priceSL = new StackLayout { Padding = 0, Spacing = 0 };

            List<CustomFinderBaseOffer> resultOffer = Children.Offers;
            if (resultOffer.IsNull())
            {
                resultOffer = defaultOffers;
            }

            if (resultOffer.IsNotNullOrEmpty())
            {
                foreach (CustomFinderBaseOffer off in resultOffer)
                {
                    // Unlike ScheduleDetails, the offer name is used without a null fallback; with
                    // a price present, a null name yields a label starting with ": " followed by
                    // the price.
                    MyLabel disclaimerLabel = new MyLabel
                    {
                        Text = off.Name,
                        Style = CustomStyles.ClubsDetailsLabelStyle, 
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = (double)CustomFonts.H7,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };

                    if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                    {
                        disclaimerLabel.Text = disclaimerLabel.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                    }

                    priceSL.Children.Add(disclaimerLabel);
                }
            }

            MyImage scheduleImg = new MyImage { Source = CustomImages.RepeatImageSource, TintColor = CustomColors.RenneDorGray, HeightRequest = CustomStyles.SearchViewHeight - 10, WidthRequest = CustomStyles.SearchViewHeight - 10 };

            StackLayout scheduleInnerSL = new StackLayout
            {
                Padding = 10,
                Spacing = 10,
                Children = { scheduleImg, dateLabel, DaysSL, startTimeEndTimeLbl, priceSL },
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                MinimumWidthRequest = CustomStyles.RenneDorFrameSize,
                WidthRequest = CustomStyles.RenneDorFrameSize,
            };

            MaterialFrame mat_scheduleInnerSL = new MaterialFrame
            {
                BackgroundColor = Color.White,
                Padding = 0,
                CornerRadius = 5,
                Radius = 5,
                Elevation = 5,
                HasShadow = false,
                Content = scheduleInnerSL,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };



            CustomFrameBorder scheduleInnerFrame = new CustomFrameBorder
            {
                BackgroundColor = CustomColors.RenneDorBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                Padding = 5,
                Margin = 0,
                CornerRadius = 5,
                Content = mat_scheduleInnerSL,
                IsClippedToBounds = true,
            };


            return scheduleInnerFrame;
        }

        /// <summary>
        /// Builds a dated session card from either a TorraDexTypeItem (Children) or, when that is
        /// null, a facility BaseFinderTypeItem. With both null it returns an invisible empty frame.
        /// bookingURL is the fallback target and CheckoutUrl fills the checkout placeholder in
        /// default-offer links. The button's ClassId gets the chosen link and its StyleId the
        /// session date as dd-MM-yyyy for BookButton_Clicked.
        /// </summary>
        CustomFrameBorder TimeDetails(TorraDexTypeItem Children, List<CustomFinderBaseOffer> defaultOffers, string bookingURL, string CheckoutUrl, BaseFinderTypeItem baseFinderTypeItem = null)
        {
            // targetURL starts as the page-level link and can be replaced by the session's own
            // link or, in the default-offers branch, by the first offer's link. Comparing it with
            // bookingURL later decides the button text.
            string targetURL = bookingURL;
            string json_date = string.Empty;
            FinderBookingTxtOptions bookingTxtOptions = null;

            // With no type config there are no custom button texts, and every branch below uses
            // its built-in English default.
            if (FinderTypeConfig.IsNotNull())
            {
                bookingTxtOptions = FinderTypeConfig.BookingTxt;
            }
            if (Children.IsNotNull())
            {
                if (Children.BookingUrl.IsNotNullOrEmpty())
                {
                    targetURL = Children.BookingUrl;
                }
                
                MyLabel dateLabel = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,

                };

                MyImage dateImg = new MyImage { Source = CustomImages.ClearCalenderImageSource, Style = CustomStyles.ClubsDetailImageStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = CustomStyles.SearchViewHeight - 10, WidthRequest = CustomStyles.SearchViewHeight - 10 };


                // The remaining-places line appears only for a positive count, for example "3
                // Places left" with the number in bold; zero or missing hides the line.
                if (Children.Details.IsNotNull() && Children.Details.RemainingPlaces.IsNotNull() && Children.Details.RemainingPlaces > 0)
                {
                    FormattedString formattedString = new FormattedString();
                    formattedString.Spans.Add(new Span { Text = Children.Details.RemainingPlaces.ToString(), ForegroundColor = CustomColors.RenneDorGray, FontAttributes = FontAttributes.Bold, FontSize = (double)CustomFonts.H7, });
                    formattedString.Spans.Add(new Span { Text = string.Format(" {0}", PlacesLeftStr), ForegroundColor = CustomColors.RenneDorGray, FontSize = (double)CustomFonts.H7, });

                    dateLabel.FormattedText = formattedString;
                }
                else
                {
                    dateLabel.IsVisible = false;
                }

                MyLabel dateLbl = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };
                // The date label and json_date are both set only when StartDate parses as
                // dd/MM/yyyy. On failure both stay empty, the label is hidden, and the button
                // carries an empty StyleId.
                try
                {
                    DateTime convertedDateTime = DateTime.ParseExact(Children.TimeDetails.StartDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    dateLbl.Text = DateTimeConverter.ConvertDateFormatWithFullMonthYear(convertedDateTime);

                    json_date = convertedDateTime.ToString("dd-MM-yyyy");

                }
                catch (Exception)
                {

                }

                dateLbl.IsVisible = dateLbl.Text.IsNotNullOrEmpty();




                MyLabel timeLbl = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };

                if ((Children.TimeDetails.StartTime.IsNotNullOrEmpty()))
                {
                    // Start and end times go through FormateDate, which shifts them to device
                    // local time; the date label above is not shifted.
                    timeLbl.Text = FormateDate(Children.TimeDetails.StartTime, Children.TimeDetails.StartDate);
                }
                if ((Children.TimeDetails.EndTime.IsNotNullOrEmpty()))
                {
                    timeLbl.Text = timeLbl.Text + " - " + FormateDate(Children.TimeDetails.EndTime, Children.TimeDetails.StartDate);
                }

                timeLbl.IsVisible = timeLbl.Text.IsNotNullOrEmpty();

                StackLayout priceSL = new StackLayout { Padding = 0, Spacing = 5 };

                // Own offers are listed as they are: an offer appears only if it or the card has a
                // link, and its link is not used to change targetURL.
                if (Children.Offers != null)
                {
                    for (int i = 0; i < Children.Offers.Count(); i++)
                    {
                        CustomFinderBaseOffer off = Children.Offers[i];
                        string tg_URL = off.BookingUrl;
                        if (tg_URL == null)
                        {
                            tg_URL = targetURL;
                        }
                        // An offer with no link of its own and no card link is skipped entirely,
                        // so its price is not shown.
                        if (tg_URL != null)
                        {
                            MyLabel priceCostLbl = new MyLabel
                            {
                                Text = off.Name ?? string.Empty,
                                Style = CustomStyles.ClubsDetailsLabelStyle, 
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = (double)CustomFonts.H7,
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,

                            };


                            // Each offer price sits in a bordered box drawn in the finder's action
                            // colour, matching the button colour.
                            CustomFrameBorder priceCostFrame = new CustomFrameBorder
                            {
                                Padding = 5,
                                Margin = new Thickness(10, 0, 10, 0),
                                Radius = 5,
                                BorderWidth = 1,
                                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Content = priceCostLbl
                            };

                            if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                            {
                                priceCostLbl.Text = priceCostLbl.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                            }

                            priceSL.Children.Add(priceCostFrame);
                        }
                    }
                }
                else if (defaultOffers != null)
                {
                    for (int i = 0; i < defaultOffers.Count(); i++)
                    {
                        CustomFinderBaseOffer off = defaultOffers[i];
                        string tg_URL = off.BookingUrl;
                        if (tg_URL == null)
                        {
                            tg_URL = targetURL;
                        }
                        if (tg_URL != null)
                        {
                            // The placeholder {checkoutBaseUrl} in an offer link is replaced by
                            // the type config's checkout URL.
                            if (tg_URL.IndexOf("{checkoutBaseUrl}") >= 0)
                            {
                                tg_URL = tg_URL.Replace("{checkoutBaseUrl}", CheckoutUrl);
                            }
                            // The first parent offer's resolved link becomes the button target.
                            // Later offers only add price boxes.
                            if (i == 0)
                            {
                                targetURL = tg_URL;
                            }
                            MyLabel priceCostLbl = new MyLabel
                            {
                                Text = off.Name ?? string.Empty,
                                Style = CustomStyles.ClubsDetailsLabelStyle, 
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = (double)CustomFonts.H7,
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,

                            };


                            CustomFrameBorder priceCostFrame = new CustomFrameBorder
                            {
                                Padding = 5,
                                Margin = new Thickness(10, 0, 10, 0),
                                Radius = 5,
                                BorderWidth = 1,
                                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Content = priceCostLbl
                            };

                            if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                            {
                                priceCostLbl.Text = priceCostLbl.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                            }
                            priceSL.Children.Add(priceCostFrame);
                        }
                    }
                }

                // Default margin for short button texts: each side is RenneDorFrameSize/2 - 25, so
                // both sides together take RenneDorFrameSize - 50. Inside the 10-unit stack
                // padding that leaves the button about 30 units wide at any frame size, if the
                // stack lays out at its requested width. Longer texts switch to 40-unit margins.
                Thickness buttonMargin = new Thickness(CustomStyles.RenneDorFrameSize / 2 - 25, 0, CustomStyles.RenneDorFrameSize / 2 - 25, 0);

                string buttonText = "";
                // Button text precedence: zero places gives the Full text or "Sold Out"; otherwise
                // a BookingUrlText gives "Go to ..."; otherwise a target still equal to the
                // page-level link gives the WebsiteLink text or "Go To Provider"; anything else
                // gives the Book text or "Book". A missing place count is not zero, so it skips
                // the first rule.
                if (Children.Details.IsNotNull() && Children.Details.RemainingPlaces == 0)
                {
                    if (bookingTxtOptions == null || bookingTxtOptions.Full == null || bookingTxtOptions.Full == "")
                    {
                        buttonText = "Sold Out";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.Full;
                        buttonMargin = new Thickness(40, 0, 40, 0);
                    }
                }
                else if (Children.BookingUrlText.IsNotNull())
                {
                    // Any non-null BookingUrlText qualifies, even an empty one, which would give
                    // the text "Go to ".
                    buttonText = "Go to " + Children.BookingUrlText;
                    buttonMargin = new Thickness(40, 0, 40, 0);
                }
                else if (targetURL == bookingURL)
                {
                    // Reached when neither the session nor a parent offer supplied a different
                    // link, so the button points at the provider's general link rather than a
                    // booking.
                    if (bookingTxtOptions == null || bookingTxtOptions.WebsiteLink == null || bookingTxtOptions.WebsiteLink == "")
                    {
                        buttonText = "Go To Provider";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.WebsiteLink;
                    }
                    buttonMargin = new Thickness(40, 0, 40, 0);
                }
                else
                {
                    // The built-in "Book" keeps the narrow default margin; a custom Book text gets
                    // the wider 40-unit margins in case it is longer.
                    if (bookingTxtOptions == null || bookingTxtOptions.Book == null || bookingTxtOptions.Book == "")
                    {
                        buttonText = "Book";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.Book;
                        buttonMargin = new Thickness(40, 0, 40, 0);
                    }
                }

                // ClassId carries the target link and StyleId the session date as dd-MM-yyyy;
                // BookButton_Clicked reads both back from the sender.
                MyButton BookButton = new MyButton
                {
                    Text = buttonText,
                    Style = CustomStyles.SaveButtonStyle,
                    CornerRadius = 5,
                    BorderRadius = 5,
                    Margin = buttonMargin,
                    HeightRequest = CustomStyles.SaveButtonHeight - 15,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15,
                    BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                    BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                    ClassId = targetURL,
                    TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
                    StyleId = json_date,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                BookButton.Clicked += BookButton_Clicked;

                // Card order from top to bottom: places left, calendar icon, date, time, price
                // boxes, then the button.
                StackLayout sessionSL = new StackLayout
                {
                    Padding = 10,
                    Spacing = 10,
                    Children = { dateLabel, dateImg, dateLbl, timeLbl, priceSL, BookButton },
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    MinimumWidthRequest = CustomStyles.RenneDorFrameSize,
                    WidthRequest = CustomStyles.RenneDorFrameSize,
                };

                MaterialFrame mat_sessionSL = new MaterialFrame
                {
                    BackgroundColor = Color.White,
                    Padding = 0,
                    CornerRadius = 5,
                    Radius = 5,
                    Elevation = 5,
                    HasShadow = false,
                    Content = sessionSL,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };



                CustomFrameBorder sessionFrame = new CustomFrameBorder
                {
                    BackgroundColor = CustomColors.RenneDorBackgroundColor,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    Padding = 5,
                    Margin = 0,
                    CornerRadius = 5,
                    Content = mat_sessionSL,
                    IsClippedToBounds = true,
                };


                return sessionFrame;
            }
            else if (baseFinderTypeItem.IsNotNull())
            {

                // Facility branch: the same card as above, built from the BaseFinderTypeItem, with
                // its own booking link replacing the page-level one when set.
                if (baseFinderTypeItem.BookingUrl.IsNotNullOrEmpty())
                {
                    targetURL = baseFinderTypeItem.BookingUrl;
                }

                MyLabel dateLabel = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,

                };

                MyImage dateImg = new MyImage { Source = CustomImages.ClearCalenderImageSource, Style = CustomStyles.ClubsDetailImageStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = CustomStyles.SearchViewHeight - 10, WidthRequest = CustomStyles.SearchViewHeight - 10 };


                if (baseFinderTypeItem.Details.IsNotNull() && baseFinderTypeItem.Details.RemainingPlaces.IsNotNull() && baseFinderTypeItem.Details.RemainingPlaces > 0)
                {
                    FormattedString formattedString = new FormattedString();
                    formattedString.Spans.Add(new Span { Text = baseFinderTypeItem.Details.RemainingPlaces.ToString(), ForegroundColor = CustomColors.RenneDorGray, FontAttributes = FontAttributes.Bold, FontSize = (double)CustomFonts.H7, });
                    formattedString.Spans.Add(new Span { Text = string.Format(" {0}", PlacesLeftStr), ForegroundColor = CustomColors.RenneDorGray, FontSize = (double)CustomFonts.H7, });

                    dateLabel.FormattedText = formattedString;
                }
                else
                {
                    dateLabel.IsVisible = false;
                }

                MyLabel dateLbl = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };
                try
                {
                    DateTime convertedDateTime = DateTime.ParseExact(baseFinderTypeItem.TimeDetails.StartDate, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    dateLbl.Text = DateTimeConverter.ConvertDateFormatWithFullMonthYear(convertedDateTime);

                    json_date = convertedDateTime.ToString("dd-MM-yyyy");

                }
                catch (Exception)
                {

                }

                dateLbl.IsVisible = dateLbl.Text.IsNotNullOrEmpty();




                MyLabel timeLbl = new MyLabel
                {
                    Style = CustomStyles.ClubsDetailsLabelStyle, 
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)CustomFonts.H7,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };

                if ((baseFinderTypeItem.TimeDetails.StartTime.IsNotNullOrEmpty()))
                {
                    timeLbl.Text = FormateDate(baseFinderTypeItem.TimeDetails.StartTime, baseFinderTypeItem.TimeDetails.StartDate);
                }
                if ((baseFinderTypeItem.TimeDetails.EndTime.IsNotNullOrEmpty()))
                {
                    timeLbl.Text = timeLbl.Text + " - " + FormateDate(baseFinderTypeItem.TimeDetails.EndTime, baseFinderTypeItem.TimeDetails.StartDate);
                }

                timeLbl.IsVisible = timeLbl.Text.IsNotNullOrEmpty();

                StackLayout priceSL = new StackLayout { Padding = 0, Spacing = 5 };

                if (baseFinderTypeItem.Offers != null)
                {
                    for (int i = 0; i < baseFinderTypeItem.Offers.Count(); i++)
                    {
                        CustomFinderBaseOffer off = baseFinderTypeItem.Offers[i];
                        string tg_URL = off.BookingUrl;
                        if (tg_URL == null)
                        {
                            tg_URL = targetURL;
                        }
                        if (tg_URL != null)
                        {
                            MyLabel priceCostLbl = new MyLabel
                            {
                                Text = off.Name ?? string.Empty,
                                Style = CustomStyles.ClubsDetailsLabelStyle, 
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = (double)CustomFonts.H7,
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,

                            };


                            CustomFrameBorder priceCostFrame = new CustomFrameBorder
                            {
                                Padding = 5,
                                Margin = new Thickness(10, 0, 10, 0),
                                Radius = 5,
                                BorderWidth = 1,
                                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Content = priceCostLbl
                            };

                            if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                            {
                                priceCostLbl.Text = priceCostLbl.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                            }

                            priceSL.Children.Add(priceCostFrame);
                        }
                    }
                }
                else if (defaultOffers != null)
                {
                    for (int i = 0; i < defaultOffers.Count(); i++)
                    {
                        CustomFinderBaseOffer off = defaultOffers[i];
                        string tg_URL = off.BookingUrl;
                        if (tg_URL == null)
                        {
                            tg_URL = targetURL;
                        }
                        if (tg_URL != null)
                        {
                            if (tg_URL.IndexOf("{checkoutBaseUrl}") >= 0)
                            {
                                tg_URL = tg_URL.Replace("{checkoutBaseUrl}", CheckoutUrl);
                            }
                            if (i == 0)
                            {
                                targetURL = tg_URL;
                            }
                            MyLabel priceCostLbl = new MyLabel
                            {
                                Text = off.Name ?? string.Empty,
                                Style = CustomStyles.ClubsDetailsLabelStyle, 
                                HorizontalTextAlignment = TextAlignment.Center,
                                FontSize = (double)CustomFonts.H7,
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,

                            };


                            CustomFrameBorder priceCostFrame = new CustomFrameBorder
                            {
                                Padding = 5,
                                Margin = new Thickness(10, 0, 10, 0),
                                Radius = 5,
                                BorderWidth = 1,
                                BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Content = priceCostLbl
                            };

                            if (off.Price != null && off.Currency.IsNotNullOrEmpty())
                            {
                                priceCostLbl.Text = priceCostLbl.Text + ": " + CurrencySymbol.GetCurrencySymbol(off.Currency) + string.Format("{0:0.00}", off.Price);
                            }
                            priceSL.Children.Add(priceCostFrame);
                        }
                    }
                }

                Thickness buttonMargin = new Thickness(CustomStyles.RenneDorFrameSize / 2 - 25, 0, CustomStyles.RenneDorFrameSize / 2 - 25, 0);

                string buttonText = "";
                // Same button-text precedence as the first branch, read from the facility item.
                if (baseFinderTypeItem.Details.IsNotNull() && baseFinderTypeItem.Details.RemainingPlaces == 0)
                {
                    if (bookingTxtOptions == null || bookingTxtOptions.Full == null || bookingTxtOptions.Full == "")
                    {
                        buttonText = "Sold Out";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.Full;
                        buttonMargin = new Thickness(40, 0, 40, 0);
                    }
                }
                else if (baseFinderTypeItem.BookingUrlText.IsNotNull())
                {
                    buttonText = "Go to " + baseFinderTypeItem.BookingUrlText;
                    buttonMargin = new Thickness(40, 0, 40, 0);
                }
                else if (targetURL == bookingURL)
                {
                    if (bookingTxtOptions == null || bookingTxtOptions.WebsiteLink == null || bookingTxtOptions.WebsiteLink == "")
                    {
                        buttonText = "Go To Provider";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.WebsiteLink;
                    }
                    buttonMargin = new Thickness(40, 0, 40, 0);
                }
                else
                {
                    if (bookingTxtOptions == null || bookingTxtOptions.Book == null || bookingTxtOptions.Book == "")
                    {
                        buttonText = "Book";
                    }
                    else
                    {
                        buttonText = bookingTxtOptions.Book;
                        buttonMargin = new Thickness(40, 0, 40, 0);
                    }
                }

                MyButton BookButton = new MyButton
                {
                    Text = buttonText,
                    Style = CustomStyles.SaveButtonStyle,
                    CornerRadius = 5,
                    BorderRadius = 5,
                    Margin = buttonMargin,
                    HeightRequest = CustomStyles.SaveButtonHeight - 15,
                    MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15,
                    BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                    BorderColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                    ClassId = targetURL,
                    TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
                    StyleId = json_date,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                BookButton.Clicked += BookButton_Clicked;

                StackLayout sessionSL = new StackLayout
                {
                    Padding = 10,
                    Spacing = 10,
                    Children = { dateLabel, dateImg, dateLbl, timeLbl, priceSL, BookButton },
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.White,
                    MinimumWidthRequest = CustomStyles.RenneDorFrameSize,
                    WidthRequest = CustomStyles.RenneDorFrameSize,
                };

                MaterialFrame mat_sessionSL = new MaterialFrame
                {
                    BackgroundColor = Color.White,
                    Padding = 0,
                    CornerRadius = 5,
                    Radius = 5,
                    Elevation = 5,
                    HasShadow = false,
                    Content = sessionSL,
                    IsClippedToBounds = true,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };



                CustomFrameBorder sessionFrame = new CustomFrameBorder
                {
                    BackgroundColor = CustomColors.RenneDorBackgroundColor,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    Padding = 5,
                    Margin = 0,
                    CornerRadius = 5,
                    Content = mat_sessionSL,
                    IsClippedToBounds = true,
                };


                return sessionFrame;
            }
            else
            {
                // Neither source was given, so an empty hidden frame is returned and the caller
                // can add it without a null check.
                return new CustomFrameBorder
                {
                    IsVisible = false,
                };
            }

        }

        #endregion Blocks for sessions, Date and time details etc.         

        #endregion Mehtods
        #region TapGestureRecognizer_Tapped

        /// <summary>
        /// Handles every booking button and the on-demand button. Links containing the
        /// activity-portal host string tested below are opened inside the app through the
        /// group-play flow; any other link opens in the in-app web view. Errors are swallowed, so a
        /// failed tap does nothing visible.
        /// </summary>
        private async void BookButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MyButton btn = sender as MyButton;
                // The portal case stores the link and the session date in App statics before
                // anything else, because the invitation lookup and the detail page read them from
                // there.
                if (btn.ClassId.IsNotNullOrEmpty() && btn.ClassId.Contains("activityportal.example"))
                {
                    App.ConfirmInvitationUrl = btn.ClassId;
                    App.GPDate = btn.StyleId;
                    // An empty StyleId (no parsed date, or the on-demand button) falls back to
                    // today, formatted dd-MM-yyyy like the card dates.
                    if (App.GPDate.IsNullOrEmpty())
                    {
                        App.GPDate = DateTime.Now.ToString("dd-MM-yyyy");
                    }

                    // Stored username, password and first name must all be present; otherwise the
                    // login screen is opened instead of looking up the invitation.
                    if (RenraRix.Helpers.Settings.UserName.IsNotNullOrEmpty() && RenraRix.Helpers.Settings.Password.IsNotNullOrEmpty() && RenraRix.Helpers.Settings.FirstName.IsNotNullOrEmpty()
                        )
                    {

                        // The loading popup covers the awaited lookup and is closed before the
                        // result is checked, so it also disappears when no activity id comes back.
                        ShowPopup(ProgressLoadingView);
                        var dataResult = await MethodExtensions.getConfirmInvitation(false, "");
                        ClosePopup();
                        // Only a non-empty activity id leads on; otherwise the generic error
                        // message is shown.
                        if (dataResult.ActivityId.IsNotNullOrEmpty())
                        {
                            DateTime CurrentDate = DateTime.Now;
                            if (App.GPDate.IsNotNullAndEmpty())
                            {
                                try
                                {
                                    // The stored dd-MM-yyyy date is parsed back to a DateTime; if
                                    // parsing fails the exception goes to CommanException and the
                                    // current time is kept.
                                    CurrentDate = DateTime.ParseExact(App.GPDate, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                                }
                                catch (Exception ex) { ex.CommanException(); }
                            }

                            // Opens the group-play detail page for the returned activity on the
                            // chosen date.
                            await dataResult.ActivityId.OpenGroupPlayDetailPage(CurrentDate);
                        }
                        else
                        {
                            MethodExtensions.ErrorMessage(null, null);
                        }
                    }
                    else
                    {
                        MethodExtensions.OpenLoginScreen(false);
                    }
                    // The portal flow ends here, so the generic web-view code below runs only for
                    // other links.
                    return;
                }


                if (btn.ClassId.Substring(0, 4).ToLower() != "http")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView("http://" + btn.ClassId));
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(btn.ClassId));
                }


            }
            catch (Exception)
            {

            }

        }

        private void SocialTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                MyImage btn = sender as MyImage;
                if (btn.ClassId.IsNullOrEmpty())
                {
                    return;
                }

                if (btn.ClassId.Substring(0, 4).ToLower() != "http")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView("http://" + btn.ClassId));
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(btn.ClassId));
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Expects a MyLabel sender whose ClassId holds a link, and opens it with the same
        /// http-prefix rule as the other link handlers.
        /// </summary>
        private void WebsiteTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                MyLabel btn = sender as MyLabel;
                if (btn.ClassId.IsNullOrEmpty())
                {
                    return;
                }

                if (btn.ClassId.Substring(0, 4).ToLower() != "http")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView("http://" + btn.ClassId));
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(btn.ClassId));
                }
            }
            catch (Exception)
            {

            }

        }
        // Phone Call Gesture Recognizer Tapped
        private void PhoneTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                MyLabel btn = sender as MyLabel;
                // The phone label's visible text is used as-is in a tel: URI; if building or
                // opening the URI fails, a generic error alert is shown.
                Device.OpenUri(new Uri(String.Format("tel:{0}", btn.Text)));
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error", "Something went wrong", "Cancel");
            }
        }
        // Email Gesture Recognizer Tapped
        private void EmailTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                MyLabel btn = sender as MyLabel;
                // The e-mail label's visible text becomes a mailto: URI; failures show the same
                // generic alert as the phone handler.
                Device.OpenUri(new Uri(String.Format("mailto:{0}", btn.Text)));
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error", "Something went wrong", "Cancel");
            }
        }
        /// <summary>
        /// Toggles the map between the 150-unit strip and full screen. mapSL's current height tells
        /// which state the page is in, so the toggle depends on the 150 set in the field
        /// initialisers and restored below.
        /// </summary>
        private void MapTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Height is the laid-out height, not the request, so this test holds only after
                // layout has given mapSL exactly 150.
                if (mapSL.Height == 150)
                {
                    PageScrollView.IsVisible = false;
                    // mapLayout is removed from the inner stack before it becomes the content
                    // view's content, because a view can have only one parent.
                    InnerSL.Children.Remove(mapLayout);
                    ScrollContentView.Content = mapLayout;
                    mainSL.IsVisible = false;
                    // In full screen the map takes the content height minus the header grid
                    // height, so it fills the space under the header.
                    mapSL.HeightRequest = Content.Height - CustomStyles.HeaderGridHight;
                    mapSL.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight;

                    mapLayout.HeightRequest = Content.Height - CustomStyles.HeaderGridHight;
                    mapLayout.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight;
                    mapLayout.Margin = 0;
                    fullScreenIcon.Source = CustomImages.CollapseImageSource;
                }
                else
                {
                    // Children.Add appends, so after collapsing, the map returns at the end of the
                    // inner stack, below the website button.
                    InnerSL.Children.Add(mapLayout);
                    PageScrollView.IsVisible = true;
                    ScrollContentView.Content = PageScrollView;
                    mainSL.IsVisible = true;
                    // The 150 heights and the 10-unit bottom margin are restored, so the next
                    // tap's 150 test sees the collapsed state again.
                    mapSL.HeightRequest = 150;
                    mapSL.MinimumHeightRequest = 150;
                    mapLayout.HeightRequest = 150;
                    mapLayout.MinimumHeightRequest = 150;
                    mapLayout.Margin = new Thickness(0, 0, 0, 10);
                    fullScreenIcon.Source = CustomImages.ExpandImageSource;
                }
            }
            catch (Exception)
            {

            }
        }


        #endregion TapGestureRecognizer_Tapped


        #region FacilityUI

        /// <summary>
        /// Fills the sessions strip for Facility items from a service call keyed by the location
        /// id, with the finder id appended as an extra query parameter. It follows the same nesting
        /// and sorting rules as the constructor: schedule cards are added while walking, and dated
        /// cards are added afterwards in start order.
        /// </summary>
        async void LoadFacility()
        {
            try
            {
                // LoadCode is read from the static home page, so the finder id sent is whatever
                // that page last loaded.
                var result = await BEServices.GetFacilityById(LocationFacilityId + "&finderid=" + BEActivityFinderHomePage.LoadCode);
                // Only the first data entry of the first type-data block is used; the facility is
                // expected to come back as a single item.
                var data = result?.TypeData[0]?.Data[0];

                // The spinner is removed before the result is inspected, so it goes away even when
                // no data comes back.
                bookSessionsSL.Children.Remove(activityIndicator);
                activityIndicator.IsRunning = false;
                // No data leaves the sessions strip empty, with the header still visible.
                if (data.IsNull())
                {
                    return;
                }
                List<BaseFinderTypeItem> sortedList = new List<BaseFinderTypeItem>();
                if (data.Children.IsNotNullOrEmpty())
                {
                    // Same page-level link rule as the constructor: the facility's BookingUrl,
                    // else its details' WebsiteUrl.
                    var bookingURL = data.BookingUrl;
                    if (bookingURL == null)
                    {
                        bookingURL = data.Details.WebsiteUrl;
                    }
                    foreach (var Children in data.Children)
                    {
                        if (Children.Children.IsNotNullOrEmpty())
                        {

                            foreach (var Children2 in Children.Children)
                            {
                                // Unlike the constructor, a grandchild is either a schedule card
                                // or a dated entry, never both.
                                if (Children2.ScheduleDetails.IsNotNull() && Children2.ScheduleDetails.RepeatPeriod.IsNotNullOrEmpty())
                                {
                                    bookSessionsSL.Children.Add(ScheduleDetailsForFacility(Children2, data.Offers));
                                }
                                else if (Children2.TimeDetails.IsNotNull() && Children2.TimeDetails.StartDate.IsNotNullOrEmpty())
                                {
                                    // Date parsing as in the constructor: a failure leaves
                                    // DateTime.MinValue, so that entry sorts first.
                                    string dateFormatStr = "dd/MM/yyyy";
                                    string dateStr = Children2.TimeDetails.StartDate;
                                    DateTime convertedDateTime = new DateTime();
                                    try
                                    {
                                        if (Children2.TimeDetails.StartTime.IsNotNullOrEmpty())
                                        {
                                            dateStr = Children2.TimeDetails.StartDate + " " + Children2.TimeDetails.StartTime;
                                            dateFormatStr = "dd/MM/yyyy HH:mm:ss";
                                        }
                                        convertedDateTime = DateTime.ParseExact(dateStr, dateFormatStr, CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {


                                    }

                                    // The parsed start is stored on the item itself, and the sort
                                    // below reads it from there.
                                    BaseFinderTypeItem sortItem = Children2;
                                    sortItem.DateForAppInternalUseOnly = convertedDateTime;
                                    sortedList.Add(sortItem);
                                }
                            }
                        }
                        else if (Children.IsNotNull() && Children.TimeDetails.IsNotNull() && Children.TimeDetails.StartDate.IsNotNullOrEmpty())
                        {
                            // A child without grandchildren resets the fallback link to the
                            // facility's BookingUrl when it has one.
                            if (data.BookingUrl != null)
                            {
                                bookingURL = data.BookingUrl;
                            }

                            string dateFormatStr = "dd/MM/yyyy";
                            string dateStr = Children.TimeDetails.StartDate;
                            DateTime convertedDateTime = new DateTime();
                            try
                            {
                                if (Children.TimeDetails.StartTime.IsNotNullOrEmpty())
                                {
                                    dateStr = Children.TimeDetails.StartDate + " " + Children.TimeDetails.StartTime;
                                    dateFormatStr = "dd/MM/yyyy HH:mm:ss";
                                }
                                convertedDateTime = DateTime.ParseExact(dateStr, dateFormatStr, CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {


                            }

                            BaseFinderTypeItem sortItem = Children;
                            sortItem.DateForAppInternalUseOnly = convertedDateTime;
                            sortedList.Add(sortItem);
                        }
                        // Children with a repeat period also get a schedule card, whether or not
                        // they were handled as dated entries above.
                        if (Children.ScheduleDetails.IsNotNull() && Children.ScheduleDetails.RepeatPeriod.IsNotNullOrEmpty())
                        {
                            bookSessionsSL.Children.Add(ScheduleDetailsForFacility(Children, data.Offers));
                        }
                    }


                    if (sortedList.IsNotNullAndEmpty())
                    {
                        sortedList = sortedList.OrderBy(z => z.DateForAppInternalUseOnly).ToList();
                        foreach (var item in sortedList)
                        {
                            try
                            {
                                // Passing null as the first argument sends TimeDetails down its
                                // BaseFinderTypeItem branch; the facility's offers act as the
                                // default offers.
                                bookSessionsSL.Children.Add(TimeDetails(null, data.Offers, bookingURL, FinderTypeConfig?.CheckoutUrl, item));
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }
                else
                {
                    // Always true on this path, so a facility without children shows the "No ...
                    // have been found" message using SessionNameStr.
                    if (FinderTypes == FinderType.Facility.ToString())
                    {
                        MyLabel noResultsFoundLbl = new MyLabel
                        {
                            Style = CustomStyles.ClubsDetailsLabelStyle,
                            Text = $"No {SessionNameStr} have been found"
                        };
                        bookSessionsSL.Padding = 0;
                        bookSessionsSL.Children.Add(noResultsFoundLbl);
                    }
                    else
                    {
                        bookSessionsHeaderLabel.IsVisible = false;
                        bookSessionsScrollView.IsVisible = false;
                    }
                }
            }

            catch (Exception)
            {
                bookSessionsSL.Children.Remove(activityIndicator);
                activityIndicator.IsRunning = false;
                MethodExtensions.ErrorMessage(null, null);
            }

        }
        #endregion FacilityUI
        #region DateFomatted
        /// <summary>
        /// Converts the given date and time to local time and formats it as a short time.
        /// </summary>
        /// <returns>The date.</returns>
        /// <param name="time">Time.</param>
        /// <param name="sDate">S date.</param>
        public static string FormateDate(string time, string sDate)
        {
            try
            {
                // The time is split on ':' and the date on '/', expecting dd/MM/yyyy; the parts
                // build a DateTime with seconds set to 0, and any parse or index error falls to
                // the catch.
                if (sDate.IsNotNullOrEmpty())
                {
                    string[] sTime = time.Split(':');
                    string[] timeSDate = sDate.Split('/');
                    DateTime dateTime = new DateTime(Convert.ToInt32(timeSDate[2]), Convert.ToInt32(timeSDate[1]), Convert.ToInt32(timeSDate[0]), Convert.ToInt32(sTime[0]), Convert.ToInt32(sTime[1]), 0);

                    // The built DateTime has Unspecified kind, which ToLocalTime treats as UTC.
                    // For example, "18:30" on a device one hour ahead of UTC becomes 19:30.
                    dateTime = dateTime.ToLocalTime();
                    // The invariant short time pattern is HH:mm, so the result is always 24-hour,
                    // like "19:30", whatever the device culture.
                    return dateTime.ToString("t", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }

                // With no date, or when parsing fails, the first five characters of the time are
                // returned unconverted, for example "18:30" from "18:30:00".
                return time.Substring(0, 5);
            }
            catch (System.Exception)
            {
                return time.Substring(0, 5);
            }
        }

        #endregion DateFomatted
    }
}
