using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.CustomMap;
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix
{
    public class BEActivityListPage : CustomContentPage
    {

        #region Header 
        /// <summary>
        /// Header with a back button; its BackButtonHandler replaces the whole MainPage with a
        /// fresh home page instead of popping this page.
        /// </summary>
        HeaderView MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithBack, "");
        #endregion
        #region PopupLayout
        /// <summary>
        /// Overlay shown by GetActivities while a request runs; its finally block always closes it,
        /// even when the request or LoadData throws.
        /// </summary>
        PopupLayoutModel.LoadingView ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
        #endregion

        #region PickerSection
        /// <summary>
        /// Holds the finder types from FinderSettings.TypeConfigs; each item's Value is the
        /// FinderType name, which is parsed back with Enum.TryParse and compared against
        /// TypeData.Type strings.
        /// </summary>
        CustomListPicker typeListPicker = new CustomListPicker("Type",  Color.White, CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray);
        /// <summary>
        /// Holds the relative date choices built by LoadDatePicker; only its selected item's Value,
        /// a "dd/MM/yyyy-dd/MM/yyyy" range, is sent in the request.
        /// </summary>
        CustomListPicker datePicker = new CustomListPicker("Type", Color.White,CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray);
		/// <summary>
		/// Holds the ordering options of the type selected at construction; the selected Value is
		/// sent only while ViewModel.IsOptionsAvailable is true.
		/// </summary>
		CustomListPicker OptionsListPicker = new CustomListPicker("Type", Color.White, CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray);
		/// <summary>
		/// Raises DateRangeSelected with a range string, which DateRangePicker_DateRangeSelected
		/// stores as the date picker's custom item; it is focused through ForceFoucas when "Custom
		/// Range" is picked.
		/// </summary>
		CustomDatePicker dateRangePicker = new CustomDatePicker(string.Empty, true, "dd/MM/yyyy", "-");
        /// <summary>
        /// Filled once in the constructor from TypeConfigs in their configured order.
        /// </summary>
        List<ListData> typeList = new List<ListData>();
        /// <summary>
        /// Filled in the constructor from the initial type's OrderingOptions; it is not rebuilt
        /// when the type changes.
        /// </summary>
        List<ListData> OptionsList = new List<ListData>();
        /// <summary>
        /// Rebuilt by each TypeListPicker_ItemSelected call from the "sports" filter's select list,
        /// with an "All" entry added at the end, and handed to the static autocomplete popup.
        /// </summary>
        List<ListData> autoCompeteList = new List<ListData>();

        CustomFrameBorder frmTabSection = new CustomFrameBorder
        {
            Padding = 0,
            Radius = 5,
            BackgroundColor = Color.Black,
            BorderWidth = 1,
            BorderColor = CustomColors.RenneDorGray,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = 15,
            IsClippedToBounds = true
        };

        /// <summary>
        /// Auto column 0 holds the location icon and star column 1 holds the address label, so the
        /// icon keeps its size and the label takes the remaining width.
        /// </summary>
        Grid locationInnerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            }
        };

		/// <summary>
		/// Column 0 is a fixed 5-unit gap, column 1 holds the sport label and the Auto column 2
		/// holds the clear icon.
		/// </summary>
		Grid autoCompleteInnerGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = 0,
			ColumnDefinitions =
			{
				new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
			}
		};


        /// <summary>
        /// Field initializers run before the constructor body assigns FinderSettings, so these
        /// colours come from the static BEActivityFinderHomePage.FinderSettings, which must already
        /// hold DisplayConfig.FilterConfig when the page is created. The type picker sits in column
        /// 0. The location field and the sport field are both placed in column 1, and their
        /// visibility is bound to separate view model flags.
        /// </summary>
        Grid gridTypePickerAndLocation = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            },
            Margin = 5,
            Padding = 0,
            RowSpacing = 0,
            ColumnSpacing = 5,
            BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
            HeightRequest = CustomStyles.SaveButtonHeight + 10,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10
        };

        /// <summary>
        /// Four equal columns; the option and date pickers are added at column 1 with a span of 2,
        /// so they fill the middle half. The grid starts hidden and gets its visibility from the
        /// bindings set in the constructor.
        /// </summary>
        Grid gridDatePicker = new Grid
        {
			RowDefinitions = {
				new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
			},
			Margin = new Thickness(5, 0, 5, 0),
			Padding = 0,
			RowSpacing = 0,
			ColumnSpacing = 0,
            BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
			HeightRequest = CustomStyles.SaveButtonHeight + 10,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 10,
			ColumnDefinitions =
            {
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
			},
            IsVisible = false
        };
        

        /// <summary>
        /// Tapping anywhere on this stack opens the location search popup through tgrLocation.
        /// </summary>
        StackLayout locationSL = new StackLayout
        {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor =Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
        };

		/// <summary>
		/// Tapping this stack opens the sport autocomplete popup through tgrAutoComplete.
		/// </summary>
		StackLayout autoCompleteSL = new StackLayout
		{
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor =Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
		};

		MyImage locationLogo = new MyImage
		{
			Source = CustomImages.LocationImageSource,
			TintColor = CustomColors.RenneDorGray,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			WidthRequest = 20,
			HeightRequest = 20,
			Margin = new Thickness(14, 0, 0, 0)
		};

		MyImage iconSport = new MyImage
		{
			Source = CustomImages.SportImageSource,
			TintColor = CustomColors.RenneDorGray,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			WidthRequest = 20,
			HeightRequest = 20,
			Margin = new Thickness(14, 0, 0, 0)
        };

        /// <summary>
        /// Transparent inner wrapper, so the white frame around the type picker supplies the
        /// visible background.
        /// </summary>
        StackLayout typeListPickerSL = new StackLayout
        {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent
        };

		StackLayout OptionsListPickerSL = new StackLayout
		{
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor = Color.Transparent
		};

		StackLayout DatePickerSL = new StackLayout
		{
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor = Color.Transparent
		};

		CustomFrameBorder frmPicker = new CustomFrameBorder
		{
			Radius = 5,
			BackgroundColor = Color.White,
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			BorderWidth = 1,
			BorderColor = Color.White,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = 0
		};

		CustomFrameBorder frmOptionsPicker = new CustomFrameBorder
		{
			Radius = 5,
			BackgroundColor = Color.White,
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			BorderWidth = 1,
			BorderColor = Color.White,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = 0
		};

		CustomFrameBorder frmDatePicker = new CustomFrameBorder
		{
			Radius = 5,
			BackgroundColor = Color.White,
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			BorderWidth = 1,
			BorderColor = Color.White,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			Padding = 0
		};

        /// <summary>
        /// Outer wrapper whose column span UpdateActivityPickerColumnSpan switches between 1 and 2.
        /// </summary>
        StackLayout pickerOuterSL = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor =Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
            Padding = 0
        };

		StackLayout OptionsListSL = new StackLayout
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor =Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
			Padding = 0
		};
        
		StackLayout datePickerOuterSL = new StackLayout
		{
			HorizontalOptions = LayoutOptions.FillAndExpand,
			BackgroundColor =Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
			Padding = 0
		};
        
        CustomFrameBorder frmLocation = new CustomFrameBorder
        {
            Padding = 0,
            Radius = 5,
            BackgroundColor = Color.White,
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            BorderWidth = 1,
            BorderColor = Color.White,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

		CustomFrameBorder frmAutoComplete = new CustomFrameBorder
		{
			Padding = 0,
			Radius = 5,
			BackgroundColor = Color.White,
			HeightRequest = CustomStyles.SaveButtonHeight + 5,
			MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
			BorderWidth = 1,
			BorderColor = Color.White,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.FillAndExpand
		};


        /// <summary>
        /// Shares filterTGR with FilterLbl, so tapping either of them opens the same static filter
        /// popup.
        /// </summary>
        MyImage filterLogo = new MyImage
        {
            Source = CustomImages.FilterImageSource,
            TintColor = CustomColors.RenneDorGray,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 20,
            HeightRequest = 20,
            Margin = new Thickness(10, 0, 20, 0)
        };

        /// <summary>
        /// Placeholder text; the constructor replaces it with a stored address, and
        /// selectAddressHandler replaces it with each newly chosen address.
        /// </summary>
        MyLabel lblLocation = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
			Text = "Enter your town or postcode",
            TextColor = CustomColors.RenneDorGray,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            FontFamily = "OpenSans-Regular",
            FontSize = CustomFonts.H5,
            LineBreakMode = LineBreakMode.TailTruncation
        };

		/// <summary>
		/// Not an input control but a label showing the chosen sport. LoadAutoComplete sets it to
		/// selectedSport or to SportsPlaceHolder, and GetActivities sends its text only when it is
		/// not empty and not the placeholder.
		/// </summary>
		MyLabel autoCompleteEditor = new MyLabel
		{
			Style = CustomStyles.MyLabelStyle,
			Text = "All",
			TextColor = CustomColors.RenneDorGray,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			HorizontalOptions = LayoutOptions.StartAndExpand,
			FontFamily = "OpenSans-Regular",
			FontSize = CustomFonts.H5,
			LineBreakMode = LineBreakMode.TailTruncation
		};

		/// <summary>
		/// Visible only while a real sport is shown (see AutoCompleteEditor_TextChanged). The
		/// constructor overrides its tint with the filter action colour when one is configured.
		/// </summary>
		MyImage imgClearText = new MyImage
        {
			Source = "delete.png",
			WidthRequest = 17,
			HeightRequest = 17,
			HorizontalOptions = LayoutOptions.EndAndExpand,
			VerticalOptions = LayoutOptions.FillAndExpand,
			TintColor = CustomColors.PrimaryColorHex,
			IsVisible = false,
			Margin = new Thickness(0, 0, 10, 0)
		};

        /// <summary>
        /// Added to activityListSL by LoadData in place of the pager when no row was built.
        /// </summary>
        MessageInnerCell NoResultMessage = new MessageInnerCell("No results found", CustomColors.PrimaryColorHex, Color.Transparent);
        #endregion

        #region Activity Resutl
        /// <summary>
        /// Holds the BEActivitySubView rows followed by either pageNavigationSection or
        /// NoResultMessage. Because rows always come first, the casting loops in
        /// UpdateActivityBanner and ClearActivityData reach every row before the trailing non-row
        /// child throws into their catch.
        /// </summary>
        StackLayout activityListSL = new StackLayout
        {
            Padding = 0,
            Spacing = 0
        };

        /// <summary>
        /// Holds the map control added by LoadMap and, after it, pageNavigationMapSection added by
        /// LoadData. The constructor gives it proportional bounds so it fills mapLayout.
        /// </summary>
        StackLayout activityMapLayout = new StackLayout
        {
            Spacing = 0,
            BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
            HeightRequest = 150,
            MinimumHeightRequest = 150
        };

        /// <summary>
        /// Shares mapTGR with ShowMapLbl; MapTGR_Tapped swaps its image between the expand and
        /// collapse sources.
        /// </summary>
        MyImage fullScreenIcon = new MyImage
        {
            Source = CustomImages.ExpandImageSource
        };

        /// <summary>
        /// 350 units tall in list mode; MapTGR_Tapped stretches it in map mode, and LoadMap hides
        /// it while the map label reads "Map".
        /// </summary>
        AbsoluteLayout mapLayout = new AbsoluteLayout
        {
            Padding = 0,
            HeightRequest = 350,
            MinimumHeightRequest = 350
        };

        StackLayout resultCountSL = new StackLayout
        {
            Padding = 10,
            Spacing = 0,
            BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour)
        };

        /// <summary>
        /// Auto | 2* | Auto columns: the Filter label, the result count and the map toggle, so the
        /// count takes the space between the two fixed-width labels.
        /// </summary>
        Grid resultBannerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
            }
        };

        /// <summary>
        /// LoadData sets this to "Found &lt;count&gt; &lt;DisplayName&gt;", for example "Found 42
        /// Clubs" when TotalResults is 42.
        /// </summary>
        MyLabel resultCount = new MyLabel
        {
            FontFamily = "OpenSans-Bold",
            FontSize = CustomFonts.H1,
            TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Text = ""
        };

        MyLabel FilterLbl = new MyLabel
        {
            FontFamily = "OpenSans-SemiBold",
            FontSize = CustomFonts.H5,
            TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 50,
            HorizontalTextAlignment = TextAlignment.Start,
            Text = "Filter"
        };

        /// <summary>
        /// Its text, "Map" in list mode and "List" in map mode, is the state LoadMap reads to
        /// decide whether the map stays hidden. LoadData shows it only when the selected type has
        /// EnableMap.
        /// </summary>
        MyLabel ShowMapLbl = new MyLabel
        {
            FontFamily = "OpenSans-SemiBold",
            FontSize = CustomFonts.H5,
            TextColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 50,
            HorizontalTextAlignment = TextAlignment.End,
            IsVisible = false,
            Text = "Map"
        };

        StackLayout slMaplbl = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            WidthRequest = 50
        };

        /// <summary>
        /// Pager under the list rows. Both its DivisionChanged and PageChanged events hand an int
        /// to GetActivities as the page to request.
        /// </summary>
        DivisionsView pageNavigationSection = new DivisionsView("#ffffff")
        {
            SelectedBackgroundColor = BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour,
            SelectedTextColor = BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour,
            UnselectedTextColor = "#000000"
        };

        public string latitude { get; set; }

        public string longitude { get; set; }

		/// <summary>
		/// Pager under the map; it raises the same events to the same handler as the list pager,
		/// and LoadData keeps both pagers at the same page count.
		/// </summary>
		DivisionsView pageNavigationMapSection = new DivisionsView("#ffffff")
		{
			SelectedBackgroundColor = BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour,
			SelectedTextColor = BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterTextColour,
			UnselectedTextColor = "#000000"
		};

        /// <summary>
        /// Its height is set from the page's measured height in the SizeChanged handler and in
        /// MapTGR_Tapped, not by layout options alone.
        /// </summary>
        ScrollView activityListScrollView;

        TapGestureRecognizer filterTGR = new TapGestureRecognizer();

        /// <summary>
        /// Current search result. It is replaced by every GetActivities response and is read by
        /// LoadData, by pin taps and by Popup_ActivityDetailHandler, which look items up by type
        /// and IdForAppInternalUseOnly.
        /// </summary>
        RenraRix.Common.TorraDexResult Model = new RenraRix.Common.TorraDexResult();

        /// <summary>
        /// One popup reused for every pin; LodaData refills it before each show, and its
        /// ActivityDetailHandler opens the detail page.
        /// </summary>
        MapDetailsView mapPopupView = new MapDetailsView(true);

        /// <summary>
        /// Shared by ShowMapLbl and fullScreenIcon, so both toggle between list and map.
        /// </summary>
        TapGestureRecognizer mapTGR = new TapGestureRecognizer();

        TapGestureRecognizer tgrLocation = new TapGestureRecognizer();
        /// <summary>
        /// Kept in a field so that OnDisappearing removes the same delegate instance that
        /// OnAppearing added to the static SelectAddressEvent.
        /// </summary>
        EventHandler<AddressModel> selectAddressHandler;

		TapGestureRecognizer tgrAutoComplete = new TapGestureRecognizer();
        TapGestureRecognizer tgrClearText = new TapGestureRecognizer();

        /// <summary>
        /// Initial date choice from the caller; LoadDatePicker applies it only when the selected
        /// type is Events.
        /// </summary>
        ListData selectedDate;

        /// <summary>
        /// Set only by the constructors, so every type selection resets the sport label to this
        /// initial sport or to the placeholder.
        /// </summary>
        string selectedSport;

        /// <summary>
        /// The constructor reads LocationConfig and TypeConfigs from this without null checks, so a
        /// null config or a config without them throws during construction.
        /// </summary>
        FinderBase FinderSettings {
            get; set;
        }

        #endregion

        /// <summary>
        /// Wires the layout and events, fills the pickers, configures the sport and date fields for
        /// SelectedTab without fetching, and renders the passed Model. SelectedTab must match a
        /// TypeConfigs display name, because the lookup at the ordering options dereferences the
        /// match without a null check.
        /// </summary>
        public BEActivityListPage(RenraRix.Common.TorraDexResult Model, FinderBase finderBase, ListData SelectedTab, ListData selectedDate, string selectedSport, ListData selectedOptions)
        {

            // Must come first: ViewModel casts BindingContext, so every later ViewModel access and
            // binding depends on it.
            BindingContext = new BEActivityListPageViewModel();
            ViewModel.SelectedActivity = SelectedTab;
            // Keeps the type picker's column span in step with HasWideActivityPicker whenever the
            // view model changes it.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            FinderSettings = finderBase;
            // The null-conditional chain passes null colours to ApplyTheme when part of the config
            // is missing, instead of throwing.
            typeListPicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            datePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            dateRangePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            var backgroundColour = FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour;
            // When no action colour is configured, the clear icon keeps its PrimaryColorHex tint.
            if (backgroundColour.IsNotNullOrEmpty())
            {
                imgClearText.TintColor = Color.FromHex(backgroundColour);
            }

            this.Model = Model;
            this.selectedSport = selectedSport;
            this.selectedDate = selectedDate;
            locationSL.IsVisible = FinderSettings.LocationConfig.CanEditLocation;
			MyHeader.BackButtonHandler += MyHeader_BackButtonHandler;
			// Shows an address already chosen on another page, because selectedAddressModel is
			// static and outlives that page.
			if (BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && BEActivityFinderHomePage.selectedAddressModel.Address.IsNotNullOrEmpty())
			{
				lblLocation.Text = BEActivityFinderHomePage.selectedAddressModel.Address;
			}
			
			mapPopupView.ActivityDetailHandler += Popup_ActivityDetailHandler;

            // Both events of both pagers go to one handler, whose int argument becomes the
            // requested page number.
            pageNavigationSection.DivisionChanged += PageNavigationSection_DivisionChanged;
            pageNavigationSection.PageChanged += PageNavigationSection_DivisionChanged;

            pageNavigationMapSection.DivisionChanged += PageNavigationSection_DivisionChanged;
            pageNavigationMapSection.PageChanged += PageNavigationSection_DivisionChanged;

            // All flags with bounds (0, 0, 1, 1) make the rectangle proportional, so
            // activityMapLayout fills mapLayout at any height.
            AbsoluteLayout.SetLayoutFlags(activityMapLayout, AbsoluteLayoutFlags.All);

            AbsoluteLayout.SetLayoutBounds(activityMapLayout, new Rectangle(0, 0, 1, 1));

            mapLayout.Children.Add(activityMapLayout);

            tgrClearText.Tapped += TgrClearText_Tapped;
            imgClearText.GestureRecognizers.Add(tgrClearText);

            slMaplbl.Children.Add(ShowMapLbl);

            // Column indexes match resultBannerGrid's definitions: Filter label, count, map
            // toggle.
            resultBannerGrid.Children.Add(FilterLbl, 0, 0);
            resultBannerGrid.Children.Add(resultCount, 1, 0);
            resultBannerGrid.Children.Add(slMaplbl, 2, 0);

            FilterLbl.GestureRecognizers.Add(filterTGR);
            ShowMapLbl.GestureRecognizers.Add(mapTGR);

            resultCountSL.Children.Add(resultBannerGrid);

            tgrLocation.Tapped += TgrLocation_Tapped;

			tgrAutoComplete.Tapped += TgrAutoComplete_Tapped;

            var outerSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = {
                    activityListSL
                }
            };

            activityListScrollView = new ScrollView
            {
                Content = outerSL,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The popup is the static filterSubView; its FilterApplied event reaches this page
            // only while it is shown, through the subscription in OnAppearing.
            filterTGR.Tapped += (sender, e) => ShowPopup(filterSubView, 0, 0, true);
            filterLogo.GestureRecognizers.Add(filterTGR);

            mapTGR.Tapped += MapTGR_Tapped;

            // Clearing first leaves mapTGR as the icon's only recognizer.
            fullScreenIcon.GestureRecognizers.Clear();
            fullScreenIcon.GestureRecognizers.Add(mapTGR);

            locationSL.GestureRecognizers.Add(tgrLocation);
            locationSL.Children.Add(frmLocation);

            // From here on, the field's visibility follows IsPostcodeFieldVisible.
            locationSL.SetBinding(StackLayout.IsVisibleProperty, nameof(ViewModel.IsPostcodeFieldVisible), BindingMode.OneWay);
            frmLocation.Content = locationInnerGrid;
            locationInnerGrid.Children.Add(locationLogo, 0, 0);
            locationInnerGrid.Children.Add(lblLocation, 1, 0);

			autoCompleteSL.GestureRecognizers.Add(tgrAutoComplete);
            autoCompleteSL.Children.Add(frmAutoComplete);
            frmAutoComplete.Content = autoCompleteInnerGrid;
            
            // Column 0 is left empty as the 5-unit gap.
            autoCompleteInnerGrid.Children.Add(autoCompleteEditor, 1, 0);
            autoCompleteInnerGrid.Children.Add(imgClearText, 2, 0);

            // Shares column 1 with locationSL, added below; which of the two shows depends on
            // their separate view model flags.
            gridTypePickerAndLocation.Children.Add(autoCompleteSL, 1, 0);
		   
            autoCompleteSL.SetBinding(StackLayout.IsVisibleProperty, nameof(ViewModel.IsActivityFieldVisible), BindingMode.OneWay);

            typeListPickerSL.Children.Add(typeListPicker);
            frmPicker.Content = typeListPickerSL;
            pickerOuterSL.Children.Add(frmPicker);
            typeListPicker.ItemSelected += TypeListPicker_ItemSelected;
            // Ties the picker's selection to SelectedActivity, which the view model may use to
            // derive flags such as HasWideActivityPicker.
            typeListPicker.SetBinding(CustomListPicker.SelectedItemProperty, nameof(ViewModel.SelectedActivity), BindingMode.Default);
                  
			OptionsListPickerSL.Children.Add(OptionsListPicker);
			frmOptionsPicker.Content = OptionsListPickerSL;
			OptionsListSL.Children.Add(frmOptionsPicker);
			OptionsListPicker.ItemSelected += OptionsListPicker_ItemSelected;

			DatePickerSL.Children.Add(datePicker);
			frmDatePicker.Content = DatePickerSL;
			datePickerOuterSL.Children.Add(frmDatePicker);
			datePicker.ItemSelected += DatePicker_ItemSelected;

			dateRangePicker.DateRangeSelected += DateRangePicker_DateRangeSelected;
                            
            gridDatePicker.Children.Add(datePickerOuterSL, 1,0);
			Grid.SetColumnSpan(datePickerOuterSL, 2);
			gridDatePicker.SetBinding(Grid.IsVisibleProperty, nameof(ViewModel.IsDateFieldVisible), BindingMode.OneWay);

            // The static event holds this handler only while the page is shown (added on appear,
            // removed on disappear), so pages left behind do not react to later selections.
            selectAddressHandler = async (sender, selectedAddress) =>
            {
                // Both statics are updated before the fetch because LoadData and LoadMap read them
                // for coordinates. Resetting UserCurrentLocation to (0, 0) means an address
                // without coordinates gives a (0, 0) fallback, and LoadMap then draws no map. The
                // page argument 0 is not 1, so the pagers keep their selection.
                try
                {
                    BEActivityFinderHomePage.selectedAddressModel = selectedAddress;
                    BEActivityFinderHomePage.UserCurrentLocation = default(Position);
                    if (selectedAddress != null)
                    {
                        lblLocation.Text = selectedAddress.Address;

                        await GetActivities(null, 0);
                    }
                }
                catch (Exception)
                {
                }
            };

			// Each Value is the enum name from Type.ToString(), the form both Enum.TryParse and
			// the TypeData.Type comparison expect.
			if (FinderSettings.TypeConfigs.IsNotNullAndEmpty())
            {
                foreach (var e in FinderSettings.TypeConfigs)
                {
                    typeList.Add(new ListData
                    {
                        Title = e.DisplayName,
                        Value = e.Type.ToString()

                    });
                }
                typeListPicker.ItemSource(typeList);
            }

            // Selects the caller's type before the ordering and filter setup that read
            // typeListPicker.SelectedItem.
            typeListPicker.SetItemValue(SelectedTab);

            gridTypePickerAndLocation.Children.Add(pickerOuterSL, 0, 0);
            gridTypePickerAndLocation.Children.Add(locationSL, 1, 0);

            // Matches by display name against the selected title. SingleOrDefault throws when two
            // configs share a display name, and a missing match makes the next line throw outside
            // any try.
            var finderItem = FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName.ToString() == typeListPicker.SelectedItem.Title);

            if (finderItem.OrderingOptions.IsNotNullAndEmpty())
            {
                // Count stored for the view model, which may base its option visibility flags on
                // it.
                ViewModel.OptionListCount = finderItem.OrderingOptions.Count();
                foreach (var e in finderItem.OrderingOptions)
                {
                    OptionsList.Add(new ListData
                    {
                        Title = e.Name,
                        Value = e.Value
                    });
                }
                OptionsListPicker.ItemSource(OptionsList);
            }
            // Applied even when no options exist, in which case the picker has no list to match
            // against.
            OptionsListPicker.SetItemValue(selectedOptions);
			gridDatePicker.Children.Add(OptionsListSL, 1, 0);
			Grid.SetColumnSpan(OptionsListSL, 2);
			gridDatePicker.SetBinding(Grid.IsVisibleProperty, nameof(ViewModel.IsOptionsAvailable), BindingMode.OneWay);
			// Sets the initial span before any PropertyChanged event arrives.
			UpdateActivityPickerColumnSpan();
			// A null sender runs the sport, date and filter view setup for the initial type but
			// skips the fetch, because the initial results are the Model passed in.
			TypeListPicker_ItemSelected(null, SelectedTab);
            
            var filterSectionSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.FromHex(BEActivityFinderHomePage.FinderSettings.DisplayConfig.FilterConfig.FilterActionColour),
                Children = {
                    gridTypePickerAndLocation,
                    gridDatePicker
                }
            };

            PageContent = new StackLayout
            {
                Children = {
                    MyHeader,
                    filterSectionSL,
                    resultCountSL,
                    activityListScrollView,
                    mapLayout
                },
                Spacing = 0,
                BackgroundColor = CustomColors.CustomScreenBackGroundColorHex
            };
            UpdateContent();
            // Recomputes the list height whenever the page is measured. For instance,
            // Content.Height 800 with EntryHeight 40, HeaderGridHight 60, filter rows of 55 and 55
            // and a banner of 60 gives 800 - 40 - 60 - 55 - 55 - 60 - 60 = 470. It then resizes
            // the rows to the new width.
            Content.SizeChanged += (sender, e) =>
            {
                activityListScrollView.WidthRequest = Content.Width;
                activityListScrollView.MinimumWidthRequest = Content.Width;
                activityListScrollView.HeightRequest = Content.Height -  CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - gridDatePicker.Height- resultCountSL.Height - 60;
                activityListScrollView.MinimumHeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - gridDatePicker.Height - resultCountSL.Height - 60;
                UpdateActivityBanner();
            };

            // Renders the constructor's Model and resets both pagers to page 1.
            LoadData(resetPage: true);
        }
        /// <summary>
        /// Only HasWideActivityPicker changes affect layout here; other property changes reach the
        /// UI through bindings.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.HasWideActivityPicker))
            {
                UpdateActivityPickerColumnSpan();
            }
        }

		/// <summary>
		/// Opens the sport popup on the navigation page's current page, or on MainPage itself when
		/// MainPage is not exactly a NavigationPage. The chosen sport comes back through the static
		/// SelectActivityEvent subscribed in OnAppearing.
		/// </summary>
		void TgrAutoComplete_Tapped(object sender, EventArgs e)
		{
			try
			{               
				AutoCompleteActivityFinderPopup view = new AutoCompleteActivityFinderPopup();
				if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
				{
					(((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(view, 0, 0, true);
				}
				else
				{
					(Application.Current.MainPage as CustomContentPage).ShowPopup(view, 0, 0, true);
				}

			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

		/// <summary>
		/// A null text leaves the label unchanged, but the fetch below still runs, restarting at
		/// page 1.
		/// </summary>
		async void AutoCompleteActivityFinderPopup_SelectActivityEvent(object sender, string autocompleteText)
		{
			try
			{
				if (autocompleteText != null)
				{
					autoCompleteEditor.Text = autocompleteText;
					// Refreshes the clear icon, because setting a label's text does not call this
					// handler.
					AutoCompleteEditor_TextChanged(null, null);
				}
			}
			catch (Exception)
			{
			}

			try
			{
				await GetActivities(null, 1);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Only stores its arguments; the layout, events and view model are set up by the other
		/// constructor alone.
		/// </summary>
		public BEActivityListPage(Common.TorraDexResult torraDexResult, FinderBase finderSettings, ListData selectedItem1, ListData selectedItem2, string selectedSport)
		{
			TorraDexResult = torraDexResult;
			FinderSettings = finderSettings;
			SelectedItem1 = selectedItem1;
			SelectedItem2 = selectedItem2;
			this.selectedSport = selectedSport;
		}

		/// <summary>
		/// Null whenever BindingContext is not a BEActivityListPageViewModel.
		/// </summary>
		public BEActivityListPageViewModel ViewModel => BindingContext as BEActivityListPageViewModel;
		public TorraDexResult TorraDexResult { get; }
		public ListData SelectedItem1 { get; }
		public ListData SelectedItem2 { get; }
		public List<FinderOrderingConfig> SelectedOptions { get; }
        /// <summary>
        /// One instance shared by every page of this type, so filter choices such as the radius
        /// persist across pages.
        /// </summary>
        public static FilterSubView filterSubView = new FilterSubView();
        /// <summary>
        /// Each subscription here is paired with a removal in OnDisappearing, so a page that
        /// appears again does not get its handlers added twice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            filterSubView.FilterApplied += FilterSubView_FilterApplied;
            AutoCompleteActivityFinderPopup.SelectActivityEvent += AutoCompleteActivityFinderPopup_SelectActivityEvent;
            AutoCompleteLocationPopup.SelectAddressEvent += selectAddressHandler;
        }

        /// <summary>
        /// Leaves the static events first, so a hidden page no longer reacts to popups or filters
        /// opened elsewhere.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            filterSubView.FilterApplied -= FilterSubView_FilterApplied;
            AutoCompleteActivityFinderPopup.SelectActivityEvent -= AutoCompleteActivityFinderPopup_SelectActivityEvent;
            AutoCompleteLocationPopup.SelectAddressEvent -= selectAddressHandler;

            try
            {
                if (Application.Current.MainPage as NavigationPage != null)
                {
                    // Rows are released only when the navigation stack holds exactly two pages at
                    // this point; otherwise they stay for when the page reappears.
                    if ((Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count == 2)
                    {
                        ClearActivityData();
                    }
                }
            }
            catch (Exception)
            {
            }
            GC.Collect();
        }

        /// <summary>
        /// The current state is read from mapLayout.IsVisible. Map mode hides the list, sets the
        /// scroll height to 0 and stretches the map to Content.Height - EntryHeight -
        /// HeaderGridHight - top row - banner + 15; list mode restores the 350-unit map and the
        /// list height.
        /// </summary>
        void MapTGR_Tapped(object sender, EventArgs e)
        {
            if (!mapLayout.IsVisible)
            {
                activityListSL.IsVisible = false;
                mapLayout.IsVisible = true;
                // This text is the flag LoadMap checks, so it must change together with the
                // visibility.
                ShowMapLbl.Text = "List";
                activityListScrollView.HeightRequest =  0;
                activityListScrollView.MinimumHeightRequest = 0;
                activityMapLayout.HeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight-gridTypePickerAndLocation.Height-resultCountSL.Height+15;
                activityMapLayout.MinimumHeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - resultCountSL.Height + 15;
                mapLayout.HeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - resultCountSL.Height + 15;
                mapLayout.MinimumHeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - resultCountSL.Height + 15;
                fullScreenIcon.Source = CustomImages.CollapseImageSource;
            }
            else
            {
                mapLayout.IsVisible = false;
                activityListSL.IsVisible = true;
                ShowMapLbl.Text = "Map";
                activityMapLayout.HeightRequest = 350;
                activityMapLayout.MinimumHeightRequest = 350;
                mapLayout.HeightRequest = 350;
                mapLayout.MinimumHeightRequest = 350;
                activityListScrollView.HeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - resultCountSL.Height - 60;
                activityListScrollView.MinimumHeightRequest = Content.Height - CustomStyles.EntryHeight - CustomStyles.HeaderGridHight - gridTypePickerAndLocation.Height - resultCountSL.Height - 60;
                fullScreenIcon.Source = CustomImages.ExpandImageSource;
            }
        }


        /// <summary>
        /// Rebuilds the map for the given pins and type title. It contains no await, so it runs to
        /// completion before returning, which the caller relies on to add the map pager after the
        /// map.
        /// </summary>
        public async Task LoadMap(List<MapMarkerDetail> items, string type)
        {
            try
            {
                // Removes the old map and the map pager; LoadData adds the pager back after this
                // returns.
                activityMapLayout.Children.Clear();

                // In list mode the map stays hidden even when a new map is built; in map mode its
                // visibility is kept.
                if (ShowMapLbl.Text == "Map")
                {
                    mapLayout.IsVisible = false;
                }

                // The title passed with no results is string.Empty, which matches no config, so
                // that call skips the EnableMap check.
                var finderItem = FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName.ToString() == type);
                if (finderItem.IsNotNull() && !finderItem.EnableMap)
                {
                    mapLayout.IsVisible = false;
                    return;
                }

                if (BEActivityFinderHomePage.UserCurrentLocation.IsNull())
                {
                    BEActivityFinderHomePage.UserCurrentLocation = default(Position);
                }
                // Address coordinates win when an address exists and either coordinate is
                // non-zero; otherwise the user's position is used. For example, an address at
                // (51.5, 0) is chosen here, but the check below needs both coordinates non-zero,
                // so no map is drawn.
                var lat1 = BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && (
                    BEActivityFinderHomePage.selectedAddressModel.Latitude != 0
                    || BEActivityFinderHomePage.selectedAddressModel.Longitude != 0)
                ? (double)BEActivityFinderHomePage.selectedAddressModel.Latitude : BEActivityFinderHomePage.UserCurrentLocation.Latitude;

                var long1 = BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && (
                    BEActivityFinderHomePage.selectedAddressModel.Latitude != 0
                    || BEActivityFinderHomePage.selectedAddressModel.Longitude != 0)
                ? (double)BEActivityFinderHomePage.selectedAddressModel.Longitude : BEActivityFinderHomePage.UserCurrentLocation.Longitude;

                var currentLoc = new Position(lat1, long1);

                if (currentLoc.Latitude != 0 && currentLoc.Longitude != 0)
                {
                    // Pin Ids are "0", "1", ... in item order and are used only to find the tapped
                    // pin; the activity lookup uses the Id on ActivityDetails.
                    var pins = new ObservableCollection<CustomPin>();
                    int id = 0;

                    if (items != null && items.Count > 0)
                    {
                        // All with a callback that always returns true is used as a loop over
                        // every item.
                        items.All(c =>
                        {
                            pins.Add(new CustomPin()
                            {
                                Id = Convert.ToString(id++),
                                Pin = new Pin()
                                {
                                    Type = PinType.Place,
                                    Position = new Position(c.Latitude, c.Longitude),
                                    Label = c.Name,
                                    Address = c.Address
                                },
                                PinImage = CustomImages.RedLocationPinBrownIconImageSource,
                                ActivityDetails = c
                            });

                            return true;
                        });
                    }

                    CustomCircleMapOverlay mapPro = new CustomCircleMapOverlay
                    {
                        CustomPins = pins,
                        Location = currentLoc,
                        IsShowingUser = false,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 350,
                        MinimumHeightRequest = 350
                    };

                    // Taps are ignored while the list is showing. Otherwise the tapped pin's
                    // picture is refreshed from Model when a match is found, and the reused popup
                    // is shown.
                    mapPro.PinClicked += (sender, e) =>
                    {
                        if (activityListSL.IsVisible)
                        {
                            return;
                        }

                        var CMap = (CustomCircleMapOverlay)sender;

                        CustomPin CurrentPin = CMap.CustomPins.FirstOrDefault(p => p.Id == CMap.SelectedPinId);

                        if (CurrentPin.IsNotNull())
                        {
                            try
                            {
                                // Single throws when the type or id matches zero or several items;
                                // the catch then keeps the pin's existing picture and the popup
                                // still opens.
                                var bEActivityType = Model.TypeData.Single(x => x.Type == CurrentPin.ActivityDetails.FilterType).Data.Single(x => x.IdForAppInternalUseOnly == CurrentPin.ActivityDetails.Id);
                                if (bEActivityType.IsNotNull() && bEActivityType.DisplayPictureUrlForAPP.IsNotNullOrEmpty())
                                {
                                    CurrentPin.ActivityDetails.PictureUrl = bEActivityType.DisplayPictureUrlForAPP;
                                }
                            }
                            catch (Exception)
                            {
                            }

                            mapPopupView.LodaData(CurrentPin.ActivityDetails, FinderSettings);

                            (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(mapPopupView, 0, 0, true);
                        }
                    };

                    var currentLoc1 = new Position(lat1, long1);

                    // The circle and the visible region use the same filter radius; the region
                    // adds 1000 m, so for example 5000 gives a 6000 m span radius and the circle
                    // fits inside with a margin.
                    mapPro.Circle = new CustomCircle()
                    {
                        Position = currentLoc1,
                        Radius = filterSubView.GetSelectedRadiusForMap()
                    };

                    mapPro.MoveToRegion(MapSpan.FromCenterAndRadius(currentLoc1, Distance.FromMeters(filterSubView.GetSelectedRadiusForMap() + 1000)));
                    activityMapLayout.Children.Add(mapPro);
                    activityMapLayout.IsVisible = true;

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends a row for each item of the selected type in Model, numbers the items so pins and
        /// rows point to the same entries, updates the count and the pagers, and rebuilds the map.
        /// GetActivities clears the rows before calling this; the constructor's call starts from an
        /// empty list. updateCount has no effect in this body.
        /// </summary>
        void LoadData(bool updateBanner = false, bool updateCount = false, bool resetPage = false)
        {
            try
            {
                var finderItem = FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName.ToString() == typeListPicker.SelectedItem.Title);
                // The map toggle and its wrapper show only when the selected type's config has
                // EnableMap.
                slMaplbl.IsVisible = ShowMapLbl.IsVisible = finderItem.IsNotNull() && finderItem.EnableMap;

                if (BEActivityFinderHomePage.UserCurrentLocation.IsNull())
                {
                    BEActivityFinderHomePage.UserCurrentLocation = default(Position);
                }

                var lat1 = BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && (
                    BEActivityFinderHomePage.selectedAddressModel.Latitude != 0
                    || BEActivityFinderHomePage.selectedAddressModel.Longitude != 0)
                ? (double)BEActivityFinderHomePage.selectedAddressModel.Latitude : BEActivityFinderHomePage.UserCurrentLocation.Latitude;

                var long1 = BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && (
                    BEActivityFinderHomePage.selectedAddressModel.Latitude != 0
                    || BEActivityFinderHomePage.selectedAddressModel.Longitude != 0)
                ? (double)BEActivityFinderHomePage.selectedAddressModel.Longitude : BEActivityFinderHomePage.UserCurrentLocation.Longitude;

                if (Model.TypeData.IsNotNullAndEmpty())
                {
                    // TypeData entries are matched by the enum name held in the picker's Value,
                    // not by the display title.
                    var filterData = Model.TypeData.SingleOrDefault(x => x.Type.IsNotNull() && x.Type.Equals(typeListPicker.SelectedItem.Value));
                    if (filterData.IsNotNull() && filterData.Data.IsNotNullAndEmpty())
                    {
						var pinList = new List<Common.MapMarkerDetail>();
						int id = 0;

                        foreach (var e in filterData.Data)
                        {
                            try
                            {
                                // Uses the server's TotalResults, not the number of rows on this
                                // page, so 42 results split over pages still reads "Found 42".
                                resultCount.Text = "Found " + filterData.TotalResults.ToString() + " " + FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName.ToString() == typeListPicker.SelectedItem.Title).DisplayName;

                                // Ids run 0, 1, 2 ... over this page's Data. The increment sits
                                // after the try, so an item that fails still uses its number and
                                // later ids stay equal to their positions.
                                e.IdForAppInternalUseOnly = id;
                                var bEActivitySubView = new BEActivitySubView(filterData.Type, e, FinderSettings, typeListPicker.SelectedItem.Title);
                                activityListSL.Children.Add(bEActivitySubView);

                                // Records on each item the coordinates the search was centred on.
                                e.CurrentUserLatitudeForAppInternalUseOnly = lat1;
                                e.CurrentUserLongitudeForAppInternalUseOnly = long1;

                                if (e.Location.IsNotNull())
                                {
									var addressString = e.Location.Location;
									// For Coaching results, the pin's address line shows the
									// comma-joined qualifications, or nothing when there are none.
									if (filterData.Type == FinderType.Coaching.ToString())
									{
										addressString = string.Empty;

										if (e.Details.IsNotNull() && e.Details.BECoachingQualifications.IsNotNullOrEmpty())
										{
											addressString = string.Join(",", e.Details.BECoachingQualifications);
										}
									}
                                    pinList.Add(new Common.MapMarkerDetail()
                                    {
                                        Name = e.Name,
                                        Description = e.Description,
                                        Address = addressString,
                                        PictureUrl = e.PictureUrl,
                                        Latitude = e.Location.Latitude,
                                        Longitude = e.Location.Longitude,
                                        Id = id,
                                        FilterType = filterData.Type
                                    });
                                }
                            }
                            catch (Exception)
                            {

                            }

                            id++;
                        }

                        // Resetting before UpdateDivisionView lets the pagers redraw with page 1
                        // selected after a new search.
                        if (resetPage)
                        {
                            pageNavigationSection.SelectedPageNo = 1;
                            pageNavigationSection.SelectedDivisionNo = 1;
                            pageNavigationMapSection.SelectedPageNo = 1;
                            pageNavigationMapSection.SelectedDivisionNo = 1;
                        }

                        pageNavigationSection.UpdateDivisionView(filterData.TotalPages);
                        pageNavigationMapSection.UpdateDivisionView(filterData.TotalPages);                        
						// Not awaited; since LoadMap contains no await, the map is in place before
						// the map pager is added below.
						LoadMap(pinList, typeListPicker.SelectedItem.Title);                        
					}
                }

                // Also reached when every row failed to build. LoadMap(null, "") clears the old
                // map, and the count is then "Found 0 <DisplayName>".
                if (activityListSL.Children.Count == 0)
                {
                    LoadMap(null, string.Empty);
                    resultCount.Text = "Found " + activityListSL.Children.Count.ToString() + " " + FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName.ToString() == typeListPicker.SelectedItem.Title).DisplayName;
                    activityListSL.Children.Add(NoResultMessage);
                }
                else
                {                    
                    activityListSL.Children.Add(pageNavigationSection);
                }
                // Added after LoadMap so the pager sits below the map, even when LoadMap returned
                // early for a type without a map.
                activityMapLayout.Children.Add(pageNavigationMapSection);

                if (updateBanner)
                {
                    UpdateActivityBanner();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets up the sport, date and filter popup for the chosen type, then fetches page 1 only
        /// when a real picker event raised it (non-null sender). A Value that does not parse leaves
        /// selectedType at the enum's default value.
        /// </summary>
        async void TypeListPicker_ItemSelected(object sender, ListData e)
        {
            try
            {               
                Enum.TryParse(e.Value, out FinderType selectedType);
                var finderItem = FinderSettings.TypeConfigs.FirstOrDefault(x => x.Type == selectedType);
                if (finderItem.IsNotNull())
                {
					// The "sports" filter is looked for first among HeaderFilters, then group by
					// group in FilterGroups; the first match wins.
					var item = finderItem.HeaderFilters.IsNotNullAndEmpty() ? finderItem.HeaderFilters.FirstOrDefault(x => x.Param.IsNotNullOrEmpty() && x.Param == "sports") : null;
					if (item.IsNull())
					{
						if (finderItem.FilterGroups.IsNotNullAndEmpty())
						{
                            foreach (var groupItem in finderItem.FilterGroups)
                            {
								if (groupItem.Filters.IsNotNullAndEmpty())
								{
									item = groupItem.Filters.IsNotNullAndEmpty() ? groupItem.Filters.FirstOrDefault(x => x.Param.IsNotNullOrEmpty() && x.Param == "sports") : null;
									if (item.IsNotNull())
									{
										break;
									}
								}
							};							
						}
					}
					if (item.IsNotNull())
					{
						var listFormater = item.ValidValues;
						if (listFormater.IsNotNull() && listFormater.SelectList.IsNotNullAndEmpty())
						{
							// Items with no Text show their Value as the title; "All" is always
							// the last entry.
							autoCompeteList = listFormater.SelectList.Select(x => new ListData
							{
                                Title = x.Text.IsNull() ? x.Value : x.Text,
								Value = x.Value
							}).ToList();
							autoCompeteList.Add(new ListData
							{
								Title = "All",
								Value = "All"
							});
                            // Runs only when the type has a sports filter with values; otherwise
                            // the sport label keeps its previous text.
                            LoadAutoComplete(selectedSport);
						}
					}
                }
                // When no config matched, finderItem is null, this throws into the catch and
                // ChangeFilterViewBasedOnActivity is skipped.
                if (finderItem.Type == FinderType.Events)
                {
                    // Only Events types get the date choices; for other types the date value is
                    // still sent when the picker has a selection and the date field is visible.
                    LoadDatePicker(selectedDate);
                }
                filterSubView.ChangeFilterViewBasedOnActivity(selectedType);
            }
            catch (Exception)
            {
            }

            try
            {
                // The constructor passes a null sender, so the initial setup does not fetch.
                if (sender.IsNotNull())
                {
                    await GetActivities(null, 1);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches page 1 for a real selection; the selected option itself is read later by
        /// GetActivities.
        /// </summary>
        async void OptionsListPicker_ItemSelected(object sender, ListData e)
		{
            try
            {
				if (sender.IsNotNull())
				{
					await GetActivities(null, 1);
				}
            }
            catch (Exception)
            {
            }
		}

        /// <summary>
        /// Clears the rows, shows the loader and builds the request from the current filters, where
        /// each value is sent only while its field is visible. e is the page number: 1 resets both
        /// pagers, any other value keeps their selection. It always returns true, including after a
        /// caught failure.
        /// </summary>
        async Task<bool> GetActivities(object sender, int e)
        {
			try
			{
				// Clearing before the request keeps old rows from showing during the load and lets
				// their resources be released first.
				ClearActivityData();

				ShowPopup(ProgressLoadingView, true);
               
                Enum.TryParse(typeListPicker.SelectedItem.Value, out FinderType finder);
                var filterDate = datePicker.SelectedItem.IsNotNull() && ViewModel.IsDateFieldVisible ? datePicker.SelectedItem.Value : string.Empty;
                // The placeholder and empty text both count as "no sport", so an empty string is
                // sent.
                var textSport = !autoCompleteEditor.Text.IsNullOrEmpty() && !autoCompleteEditor.Text.Equals(BEActivityFinderHomePage.SportsPlaceHolder) && ViewModel.IsActivityFieldVisible ? autoCompleteEditor.Text : string.Empty;
                var optionsValues = OptionsListPicker.SelectedItem.IsNotNull() && ViewModel.IsOptionsAvailable ? OptionsListPicker.SelectedItem.Value : string.Empty;
                string url = filterSubView.GetURL(finder, e, textSport, filterDate, typeListPicker.SelectedItem.Title, optionsValues);
                // Model is replaced even when the response is null; that case shows an alert and
                // leaves the list empty.
                Model = await Common.BEServices.GetBEActivities(url);
				if (Model.IsNotNull())
				{
					LoadData(updateBanner: true, updateCount: true, resetPage : e == 1);					
				}
				else
				{
					await DisplayAlert("Error", "Something went wrong", "Cancel");
				}
			}
			catch (Exception)
			{
			}
            finally
            {
                ClosePopup();
            }

            return true;
        }

        /// <summary>
        /// Passes the page number from either pager, for example 3, straight through as the page to
        /// request.
        /// </summary>
        async void PageNavigationSection_DivisionChanged(object sender, int e)
        {
            await GetActivities(null, e);
        }

        /// <summary>
        /// Resizes each row to the page width; called after a resize and after new results when
        /// updateBanner is set.
        /// </summary>
        void UpdateActivityBanner()
        {
            try
            {
                foreach (View activitySubView in activityListSL.Children)
                {
                    ((BEActivitySubView)activitySubView).updateSize(Content.Width);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A new filter always restarts at page 1.
        /// </summary>
        async void FilterSubView_FilterApplied(object sender, bool e)
        {
            await GetActivities(null, 1);
        }

        /// <summary>
        /// Releases each row's resources, then always empties the list in finally, even when a cast
        /// fails partway through.
        /// </summary>
        public void ClearActivityData()
        {
            try
            {
                foreach (View activitySubView in activityListSL.Children)
                {
                    ((BEActivitySubView)activitySubView).RemoveResource();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                activityListSL.Children.Clear();
            }
        }
        /// <summary>
        /// Finds the full activity for the marker by type and per-page id. Single throws when
        /// either lookup does not match exactly one item, and the catch then skips navigation.
        /// PushAsync is not awaited.
        /// </summary>
        void Popup_ActivityDetailHandler(object sender, MapMarkerDetail e)
        {
            try
            {
                var bEActivityType = Model.TypeData.Single(x => x.Type == e.FilterType).Data.Single(x => x.IdForAppInternalUseOnly == e.Id);
                if (bEActivityType.IsNotNull())
                {                    
                    Application.Current.MainPage.Navigation.PushAsync(new BEActivityDetailPage(bEActivityType, FinderSettings, e.FilterType, typeListPicker.SelectedItem.Title));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces MainPage with a new navigation stack rooted at a fresh home page, which drops
        /// this page and everything under it.
        /// </summary>
        private void MyHeader_BackButtonHandler(object sender, bool e)
		{
			try
			{
				Application.Current.MainPage = new NavigationPage(new BEActivityFinderHomePage())
				{
					BarTextColor = MethodExtensions.StatusBarTextColor
				};

				// The iOS status bar colour is reset through the platform IDevice service after
				// the new page is set.
				if (Device.RuntimePlatform == Device.iOS)
				{
					DependencyService.Get<IDevice>().TransparentStatusBarColor();
				}
			}
			catch (Exception)
			{
				
			}
		}

		/// <summary>
		/// Opens the address search popup; the chosen address comes back through the static
		/// SelectAddressEvent to selectAddressHandler.
		/// </summary>
		void TgrLocation_Tapped(object sender, EventArgs e)
		{
			try
			{
				AutoCompleteLocationPopup view = new AutoCompleteLocationPopup(true);
				if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
				{
					(((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(view, 0, 0, true);
				}
				else
				{
					(Application.Current.MainPage as CustomContentPage).ShowPopup(view, 0, 0, true);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}

        /// <summary>
        /// Turns a relative choice into a concrete item whose Value is "dd/MM/yyyy-dd/MM/yyyy" in
        /// invariant culture, while the Title uses the current culture. Every choice except Custom
        /// Range then fetches page 1.
        /// </summary>
        async void DatePicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                // For any date in April, firstDayOfMonth is 1 April and lastDayOfMonth is 1 May
                // minus one day, 30 April.
                var firstDayOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                var lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
                switch (e.Type)
                {
                    case CommonType.Today:
                        {
                            datePicker.SetItemValue(new ListData
                            {
                                Title = DateTime.Now.ToString("dd/MM/yyyy"),
                                Type = CommonType.Today,
                                Value = $"{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}-{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}"
                            });
                        }
                        break;
					case CommonType.Tomorrow:
                        {
                            datePicker.SetItemValue(new ListData
                            {
                                Title = DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"),
                                Type = CommonType.Tomorrow,
                                Value = $"{DateTime.Now.AddDays(1).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}-{DateTime.Now.AddDays(1).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}"
                            });
                        }
						break;
					// The week ends on the coming Saturday: on Wednesday the 10th, DayOfWeek is 3,
					// so Sunday the 7th plus 7 days minus 1 second is Saturday the 13th. On a
					// Saturday, the range starts and ends on the same day.
					case CommonType.ThisWeek:
                        {
                            datePicker.SetItemValue(new ListData
                            {
                                Title = $"{DateTime.Now.ToString("dd/MM/yyyy")}-{DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek).AddDays(7).AddSeconds(-1).ToString("dd/MM/yyyy")}",
                                Type = CommonType.ThisWeek,
                                Value = $"{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}-{DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek).AddDays(7).AddSeconds(-1).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}"
                            });
                        }
                        
                        break;
					case CommonType.ThisMonth:
                        {
                            datePicker.SetItemValue(new ListData
                            {
                                Title = $"{DateTime.Now.ToString("dd/MM/yyyy")}-{lastDayOfMonth.ToString("dd/MM/yyyy")}",
                                Type = CommonType.ThisMonth,
                                Value = $"{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}-{lastDayOfMonth.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}"
                            });
                        }
						break;
					// Custom Range only opens the range picker; the fetch happens in
					// DateRangePicker_DateRangeSelected.
					case CommonType.CustomRange:
                        dateRangePicker.ForceFoucas();
						break;
					default:
						break;
				}

				datePicker.ClearSelection();
            }
            catch (Exception)
            {
            }

            // Skipped for Custom Range, so nothing is requested until a range is actually chosen.
            if (e.Type != CommonType.CustomRange)
            {
                try
                {
                    await GetActivities(null, 1);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// The range string is stored as both title and value and is sent to GetActivities
        /// unchanged.
        /// </summary>
        async void DateRangePicker_DateRangeSelected(object sender, string e)
        {
            try
            {				
				datePicker.SetItemValue(new ListData
				{
					Title = e,
					Value = e,
                    Type = CommonType.CustomRange
				});
            }
            catch (Exception)
            {
            }

            try
            {
                await GetActivities(null, 1);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Publishes the list through a static property shared with the popup, then shows the given
        /// sport or the placeholder.
        /// </summary>
        void LoadAutoComplete(string selectedSport)
        {
			try
			{
				AutoCompleteActivityFinderPopup.ItemSource = autoCompeteList;

                if (selectedSport.IsNotNullOrEmpty())
                {                    
                    autoCompleteEditor.Text = selectedSport;
                }
                else
                {
                    autoCompleteEditor.Text = BEActivityFinderHomePage.SportsPlaceHolder;
                }
                AutoCompleteEditor_TextChanged(null, null);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
        }

        /// <summary>
        /// The five choices carry no Value; DatePicker_ItemSelected fills it in when one is picked.
        /// Without a passed choice, today's single-day range is preselected.
        /// </summary>
        void LoadDatePicker(ListData listData)
        {
			try
			{
				var item = new List<ListData>();
				item.Add(new ListData
				{
					Title = "Today",
					Type = CommonType.Today
				});
				item.Add(new ListData
				{
					Title = "Tomorrow",
					Type = CommonType.Tomorrow
				});
				item.Add(new ListData
				{
					Title = "This Week",
					Type = CommonType.ThisWeek
				});

				item.Add(new ListData
				{
					Title = "This Month",
					Type = CommonType.ThisMonth
				});

				item.Add(new ListData
				{
					Title = "Custom Range",
					Type = CommonType.CustomRange
				});
				datePicker.ItemSource(item);
				if (listData.IsNotNull())
				{					
					datePicker.SetItemValue(listData);
				}
				else
				{
					datePicker.SetItemValue(new ListData
					{
						Title = DateTime.Now.ToString("dd/MM/yyyy"),
						Type = CommonType.Today,
                        Value = $"{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}-{DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}"
					});
                }

			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
        }
		#region SportsFinder

		/// <summary>
		/// The clear icon is shown only for a real sport, never for empty text or the placeholder.
		/// </summary>
		void AutoCompleteEditor_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				imgClearText.IsVisible = !autoCompleteEditor.Text.IsNullOrEmpty() && !autoCompleteEditor.Text.Equals(BEActivityFinderHomePage.SportsPlaceHolder);
			}
			catch (Exception ex)
			{
				ExceptionHelper.CommanException(ex);
			}
		}


		/// <summary>
		/// Resets the sport to the placeholder, which GetActivities sends as an empty sport, and
		/// fetches page 1.
		/// </summary>
		async void TgrClearText_Tapped(object sender, EventArgs e)
        {            
            try
            {                
                autoCompleteEditor.Text = BEActivityFinderHomePage.SportsPlaceHolder;
                AutoCompleteEditor_TextChanged(null, null);
			}
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }

            try
            {
                await GetActivities(null, 1);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A span of 2 covers both columns of the top row, so the type picker then also covers
        /// column 1, where the location and sport fields sit.
        /// </summary>
        void UpdateActivityPickerColumnSpan()
        {
            var numberOfColumns = 1;
            if (ViewModel.HasWideActivityPicker)
            {
                numberOfColumns = 2;
            }
            Grid.SetColumnSpan(pickerOuterSL, numberOfColumns);
        }
        #endregion
    }
}
