/*
 * Builds the activity-finder landing page: a banner image overlaid by a form where the user picks
 * an activity type, optionally a date range, a sport and a location, then starts a search. On
 * first appearance it loads app-level settings and then finder settings keyed by LoadCode, fills
 * the type picker from the returned type configs and applies colours. Choosing a type rebuilds the
 * sport suggestions, shows or hides the location and date rows and switches the filter view shared
 * with BEActivityListPage. The start button resolves a position, builds a search URL through that
 * filter view, fetches results and pushes the list page. The selected address, current position
 * and finder settings are static, so they outlive this instance.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using Plugin.Settings.Abstractions;
using RenraRix.ViewModels;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms.Maps;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
namespace RenraRix {
    /// <summary>
    /// Fields are created once in their initializers and wired together in the constructor. Most
    /// handlers swallow their exceptions, so a failure leaves the page as it was rather than
    /// crashing it.
    /// </summary>
    public class BEActivityFinderHomePage : CustomContentPage {
        /// <summary>
        /// One loading popup is reused by every network step. Each ShowPopup of it is paired with a
        /// ClosePopup in the same method, including on the failure paths.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// True until the first OnAppearing, which uses it to load settings once. Later appearances
        /// only resync the location text.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Root overlay. The banner image and mainGrid are both added with proportional bounds
        /// (0,0,1,1), so the grid sits on top of the full-size image.
        /// </summary>
        private AbsoluteLayout peakLayout = new AbsoluteLayout() {
            Padding = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        /// <summary>
        /// Banner behind the form, whose Source comes from the finder settings' header config. It
        /// is cached for 30 days and downsampled to the view size, and RetryCount 0 means a failed
        /// load is not retried.
        /// </summary>
        private CachedImage BannerImage = new CachedImage() {
            Aspect = Aspect.AspectFill,
            CacheDuration = TimeSpan.FromDays(30),
            DownsampleToViewSize = true,
            RetryCount = 0,
            RetryDelay = 250
        };
        /// <summary>
        /// Shows the banner text from the header config. ApplyTheme recolours it with the banner
        /// text colour.
        /// </summary>
        private MyLabel headerTitleLabel = new MyLabel() {
            TextColor = Color.White,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            FontFamily = "OpenSans-Bold",
            FontSize = CustomFonts.AllActivitiesHeader
        };
        private StackLayout headerLabelSL = new StackLayout() {
            Padding = 0,
            Spacing = 0
        };
        private MyLabelWithUnderLine refineYourSearchButton = new MyLabelWithUnderLine() {
            Text = "Refine your search",
            TextColor = Color.White,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            FontFamily = "OpenSans-Regular",
            FontSize = CustomFonts.H3,
            Margin = new Thickness(15, 15, 15, 15)
        };
        /// <summary>
        /// Hidden until ApplyTheme runs, so a search cannot start before the finder settings and
        /// type list are loaded. Its text is later replaced with "Find " plus the selected type's
        /// display name.
        /// </summary>
        private MyButton startButton = new MyButton() {
            Text = "Find Sessions",
            TextColor = Color.White,
            BackgroundColor = CustomColors.CustomBlueHex,
            BorderColor = CustomColors.CustomBlueHex,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = CustomStyles.SaveButtonHeight + 15,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 15,
            FontFamily = "OpenSans-Bold",
            BorderRadius = 5,
            FontSize = CustomFonts.H1,
            IsVisible = false
        };
        /// <summary>
        /// The logo source is chosen per app in the constructor. ApplyTheme replaces its white tint
        /// with the banner text colour.
        /// </summary>
        private MyImage appLogo = new MyImage() {
            Source = CustomImages.BELogoImageSource,
            WidthRequest = 200,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            TintColor = Color.White
        };
        /// <summary>
        /// Clear button inside the sport field. AutoCompleteEditor_TextChanged shows it only while
        /// the field holds real text rather than the placeholder.
        /// </summary>
        private MyImage imgClearText = new MyImage() {
            Source = "delete.png",
            WidthRequest = 17,
            HeightRequest = 17,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            TintColor = CustomColors.PrimaryColorHex,
            Margin = new Thickness(0, 0, 6, 0),
            IsVisible = false
        };
        private StackLayout appLogoSL = new StackLayout() {
            Padding = 0,
            Spacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        /// <summary>
        /// Location row, hidden at start. Its visibility is set from LocationConfig.CanEditLocation
        /// on load and then overwritten by TypeListPicker_ItemSelected for the chosen type.
        /// </summary>
        private StackLayout locationSL = new StackLayout() {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false
        };
        private StackLayout typeListPickerSL = new StackLayout() {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(5, 0, 15, 0)
        };
        /// <summary>
        /// Horizontal, so the sport editor and the clear image sit side by side inside one white
        /// frame.
        /// </summary>
        private StackLayout autoCompleteSL = new StackLayout() {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(5, 0, 15, 0)
        };
        private StackLayout datePickerSL = new StackLayout() {
            HeightRequest = CustomStyles.SaveButtonHeight + 5,
            MinimumHeightRequest = CustomStyles.SaveButtonHeight + 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(5, 0, 15, 0)
        };
        /// <summary>
        /// Date row wrapper. Its IsVisible is bound to the view model's IsDateFieldVisible, and the
        /// start button sends a date range only while that flag is true.
        /// </summary>
        private StackLayout datePickerOuterSL = new StackLayout() {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(0, 10, 0, 5),
            IsVisible = false
        };
        /// <summary>
        /// Sport row wrapper. Its IsVisible is bound to IsActivityFieldVisible, and the start
        /// button sends a sport only while that flag is true.
        /// </summary>
        private StackLayout autoCompleteOuterSL = new StackLayout() {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Padding = new Thickness(0, 5, 0, 5),
            IsVisible = false
        };
        private StackLayout startButtonSL = new StackLayout() {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent
        };
        /// <summary>
        /// Single-column layout of 15 rows. Content goes into rows 1, 3, 5, 6, 7, 9, 11 and 13, and
        /// the other rows are spacers. Row 2 is star-sized and takes the leftover height, pushing
        /// the form below the logo toward the bottom. The first and last rows grow from 40 to 60
        /// and 70 on iOS devices that report a notch. The 15 margin on each side is why SizeChanged
        /// sizes the rows to Content.Width - 30.
        /// </summary>
        private Grid mainGrid = new Grid() {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Transparent,
            Margin = new Thickness(15, 0, 15, 0),
            ColumnDefinitions = {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions = {
                new RowDefinition() { Height = new GridLength(Device.RuntimePlatform == "iOS" && DependencyService.Get<IDevice>().deviceHasNotch() ? 60 : 40, GridUnitType.Absolute) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(20, GridUnitType.Absolute) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(0, GridUnitType.Absolute) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(30, GridUnitType.Absolute) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(30, GridUnitType.Absolute) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition() { Height = new GridLength(Device.RuntimePlatform == "iOS" && DependencyService.Get<IDevice>().deviceHasNotch() ? 70 : 40, GridUnitType.Absolute) }
            }
        };
        private CustomFrameBorder frmLocation = new CustomFrameBorder() {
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
        private CustomFrameBorder frmPicker = new CustomFrameBorder() {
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
        private CustomFrameBorder frmAutoComplete = new CustomFrameBorder() {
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
        private CustomFrameBorder frmDatePicker = new CustomFrameBorder() {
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
        private CustomFrameBorder frmTabSection = new CustomFrameBorder() {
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
        /// Activity type picker. Its items come from FinderSettings.TypeConfigs, with Title as the
        /// display name and Value as the type enum name, which TypeListPicker_ItemSelected and the
        /// start button parse back with Enum.TryParse.
        /// </summary>
        private CustomListPicker typeListPicker = new CustomListPicker("Type", Color.White, CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray, false, false, false, false, false);
        /// <summary>
        /// Date preset picker filled by LoadDatePicker. The Value of a selected item has the form
        /// start-end in dd/MM/yyyy, and that string is passed to the search URL.
        /// </summary>
        private CustomListPicker datePicker = new CustomListPicker("Type", Color.White, CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray, false, false, false, false, false);
        /// <summary>
        /// Holds the ordering option sent with the search. It is given items and a first value on
        /// load but is not added to the visible layout here.
        /// </summary>
        private CustomListPicker OptionsPicker = new CustomListPicker("Type", Color.White, CustomColors.RenneDorGray, false, CustomStyles.SaveButtonHeight + 5, CustomColors.RenneDorGray, false, false, false, false, false);
        /// <summary>
        /// Custom range picker opened by the Custom Range preset. Its DateRangeSelected result is
        /// written back into datePicker.
        /// </summary>
        private CustomDatePicker dateRangePicker = new CustomDatePicker(string.Empty, true, "dd/MM/yyyy", "-");
        /// <summary>
        /// Appended to only during the one-time settings load.
        /// </summary>
        private List<ListData> typeList = new List<ListData>();
        /// <summary>
        /// Sport suggestions for the current type. The list is replaced on each type change that
        /// finds a sports filter and is handed to the autocomplete popup.
        /// </summary>
        private List<ListData> autoCompeteList = new List<ListData>();
        private Grid locationInnerGrid = new Grid() {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
            ColumnDefinitions = {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            }
        };
        private MyImage locationLogo = new MyImage() {
            Source = CustomImages.LocationImageSource,
            TintColor = CustomColors.RenneDorGray,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 20,
            HeightRequest = 20,
            Margin = new Thickness(14, 0, 0, 0)
        };
        /// <summary>
        /// Behaves as read-only. Focusing it opens a location popup instead of the keyboard, and
        /// the popup's SelectAddressEvent writes the chosen address back into Text.
        /// </summary>
        private LocationEditor locationEditor = new LocationEditor() {
            bgColor = Color.White,
            Style = CustomStyles.LocationEntryStyle,
            Placeholder = "Enter your town or postcode",
            Text = "Enter your town or postcode",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            customFontFamily = "OpenSans-Regular",
            hintColor = CustomColors.RenneDorGray,
            Margin = new Thickness(0, 0, 0, 0),
            customFontSize = CustomFonts.H5
        };
        /// <summary>
        /// Uses SportsPlaceHolder as both the placeholder and the initial Text, and the code treats
        /// Text equal to that string as empty. Static fields are initialised before any instance
        /// exists, so this initializer already sees the value.
        /// </summary>
        private LocationEditor autoCompleteEditor = new LocationEditor() {
            bgColor = Color.White,
            Style = CustomStyles.LocationEntryStyle,
            Placeholder = SportsPlaceHolder,
            Text = SportsPlaceHolder,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            customFontFamily = "OpenSans-Regular",
            hintColor = CustomColors.RenneDorGray,
            Margin = Device.RuntimePlatform == "Android" ? new Thickness(0, 0, 0, 0) : new Thickness(7, 0, 0, 0),
            customFontSize = CustomFonts.H5
        };
        private MyLabel searchForLabel = new MyLabel() {
            Text = "Search for:",
            TextColor = Color.White,
            Style = CustomStyles.MyLabelStyle,
            FontSize = CustomFonts.H5,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(0, 15, 0, 0)
        };
        /// <summary>
        /// Hidden until ApplyTheme. Tapping it opens the community home or the login screen,
        /// depending on the stored credentials.
        /// </summary>
        private MyLabel loginRegisterLabel = new MyLabel() {
            Text = "Login/Register",
            TextColor = Color.White,
            Style = CustomStyles.MyLabelStyle,
            FontSize = CustomFonts.H4,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = 0,
            IsVisible = false
        };
        /// <summary>
        /// Default message, replaced by the server's ErrorMsg when the app settings call returns a
        /// non-empty one.
        /// </summary>
        private string ErrorMsg = "Please enter the location";
        private ScrollView PageScrollView;
        /// <summary>
        /// Default ordering option per type: the second option if a type has more than one,
        /// otherwise the first. Types without options add nothing, so this list can be shorter than
        /// typeList and its indexes need not line up with it.
        /// </summary>
        private List<ListData> SelectedOptions = new List<ListData>();
        private TapGestureRecognizer loginRegisterTGR = new TapGestureRecognizer();
        private TapGestureRecognizer tgrClearText = new TapGestureRecognizer();

        /// <summary>
        /// Key for the finder settings request. GetGoogleApiAndFinderSettings resets it, chooses it
        /// per app and then overrides it with the server value when one is present.
        /// </summary>
        public static string LoadCode { get; set; }
        /// <summary>
        /// Last loaded finder settings. They are shared statically with filterSubView and passed to
        /// BEActivityListPage, and ApplyTheme also writes a text colour back into them.
        /// </summary>
        public static FinderBase FinderSettings { get; set; }

        /// <summary>
        /// Builds the view tree and wires the events; no data is fetched here, because the load
        /// waits for OnAppearing. Everything sits inside one try with an empty catch, so a failure
        /// partway leaves a half-wired page without any message.
        /// </summary>
        public BEActivityFinderHomePage() {
            try {
                // The view model supplies SelectedActivity, IsDateFieldVisible and
                // IsActivityFieldVisible to the bindings set below.
                BindingContext = new BEActivityFinderHomePageViewModel();
                // Picks the logo per app through CheckCurrentApp. If neither check matches, the
                // logo from the initializer stays.
                if (MethodExtensions.CheckCurrentApp("rennedor")) {
                    appLogo.Source = CustomImages.BELogoImageSource;
                }
                else if (MethodExtensions.CheckCurrentApp("dorvavik")) { 
                    appLogo.Source = CustomImages.HeaderLargeLogoImageSource;
                }
                typeListPicker.ItemSelected += TypeListPicker_ItemSelected;
                // Keeps the view model's SelectedActivity in step with the type picker.
                typeListPicker.SetBinding(CustomListPicker.SelectedItemProperty, "SelectedActivity", BindingMode.Default);
                datePicker.ItemSelected += DatePicker_ItemSelected;
                dateRangePicker.DateRangeSelected += DateRangePicker_DateRangeSelected;
                loginRegisterTGR.Tapped += LoginRegisterTGR_Tapped;
                loginRegisterLabel.GestureRecognizers.Add(loginRegisterTGR);
                tgrClearText.Tapped += TgrClearText_Tapped;
                imgClearText.GestureRecognizers.Add(tgrClearText);
                // Unfocuses first so no keyboard stays up, then shows the location popup on the
                // page actually visible. That is the NavigationPage's current page when the main
                // page is one, otherwise the main page itself, which must be a CustomContentPage
                // for the cast to succeed.
                locationEditor.Focused += (sender, e) => {
                    locationEditor.Unfocus();
                    var autoCompletePopup = new AutoCompleteLocationPopup(true);
                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(autoCompletePopup, 0, 0,true);
                    else
                        ((CustomContentPage) Application.Current.MainPage).ShowPopup(autoCompletePopup, 0, 0,true);

                };
                // Static event, so a selection from any AutoCompleteLocationPopup updates the
                // shared selectedAddressModel. UserCurrentLocation is reset to a default Position,
                // so a picked address replaces any earlier device position. The start button then
                // uses the address's coordinates unless both are zero.
                AutoCompleteLocationPopup.SelectAddressEvent += (sender, selectedAddress) => {
                    try {
                        selectedAddressModel = selectedAddress;
                        UserCurrentLocation = new Position();
                        if (selectedAddress != null) {
                            locationEditor.Text = selectedAddress.Address;
                            locationEditor.Unfocus();
                        }
                    } catch (Exception) { }
                };
                autoCompleteEditor.Focused += (sender, e) => {
                    autoCompleteEditor.Unfocus(); 
                    var autoCompletePopup = new AutoCompleteActivityFinderPopup();
                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(autoCompletePopup, 0, 0,true);
                    else
                        ((CustomContentPage)Application.Current.MainPage).ShowPopup(autoCompletePopup, 0, 0,true);
                };
                // Writes the chosen sport into the editor. The editor's TextChanged handler then
                // decides whether the clear image shows.
                AutoCompleteActivityFinderPopup.SelectActivityEvent += (sender, autocompleteText) => {
                    try {
                        if (autocompleteText != null) {
                            autoCompleteEditor.Text = autocompleteText;
                            autoCompleteEditor.Unfocus();
                        }
                    } catch (Exception) { }
                };
                autoCompleteEditor.TextChanged += AutoCompleteEditor_TextChanged;
                // Search flow: show the loader, make sure a position exists, read the type, date
                // and sport, fetch page 1 of the results, close the loader and navigate. Any
                // exception closes the loader and shows a generic error, so a type picker with no
                // selection also ends there.
                startButton.Clicked += async (sender, e) => {
                    try {
                        ShowPopup(ProgressLoadingView, true);
                        // Falls back to the device position when no address is stored or when its
                        // latitude and longitude are both 0, for example a config default with no
                        // coordinates. Without permission, the loader closes and the search stops.
                        if (selectedAddressModel.IsNull() || (selectedAddressModel.Latitude == 0 && selectedAddressModel.Longitude == 0)) {
                            if (await MethodExtensions.AskLocationPermission()) {
                                UserCurrentLocation = await App.GetCurrentLocation();
                            }
                            else {
                                await DisplayAlert("", "Please check your location service and try again.", "OK");
                                ClosePopup();
                                return;
                            }
                        }
                        FinderType finderTypeEnum;
                        // The TryParse result is ignored. If the value is not a FinderType name,
                        // finderTypeEnum keeps the enum's default value.
                        Enum.TryParse(typeListPicker.SelectedItem.Value, out finderTypeEnum);
                        // The date range is sent only when a preset is selected and the date row
                        // is visible; otherwise an empty string is sent.
                        var dateRangeString = MethodExtensions.IsNotNull(datePicker.SelectedItem) && ViewModel.IsDateFieldVisible ? datePicker.SelectedItem.Value : string.Empty;
                        // The sport is sent only when the field is visible and holds text other
                        // than the placeholder, so an untouched field means no sport filter.
                        var selectedSport = MethodExtensions.IsNotNullOrEmpty(autoCompleteEditor.Text) && !autoCompleteEditor.Text.Equals(SportsPlaceHolder) && ViewModel.IsActivityFieldVisible ? autoCompleteEditor.Text : string.Empty;
                        // The shared filter view builds the URL for page 1 from the type, sport,
                        // date range, type title and ordering value. The ordering value is null
                        // when no ordering options were loaded.
                        var result = await BEServices.GetBEActivities(BEActivityListPage.filterSubView.GetURL(finderTypeEnum, 1, selectedSport, dateRangeString, typeListPicker.SelectedItem.Title, OptionsPicker.SelectedItem?.Value));
                        ClosePopup();
                        if (result.IsNotNull()) {
                            // The list page receives the results together with every current
                            // selection and the finder settings.
                            Application.Current.MainPage.Navigation.PushAsync(new BEActivityListPage(result, FinderSettings, typeListPicker.SelectedItem,
                                datePicker.SelectedItem,
                                selectedSport, OptionsPicker.SelectedItem));
                        }
                        else
                            await DisplayAlert("Error", "Something went wrong", "Cancel");
                    }
                    catch (Exception ex) {
                        ClosePopup();
                        await DisplayAlert("Error", "Something went wrong", "Cancel");
                    }
                };
                #region Location
                // Column 0 is auto-sized for the pin icon, and column 1 is star-sized so the
                // editor takes the rest of the width.
                locationInnerGrid.Children.Add(locationLogo, 0, 0);
                locationInnerGrid.Children.Add(locationEditor, 1, 0);
                #endregion

                #region BackGround Image
                AbsoluteLayout.SetLayoutFlags(BannerImage, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(BannerImage, new Rectangle(0,0,1,1));
                peakLayout.Children.Add(BannerImage);
                #endregion

                #region Main Page View

                AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
                peakLayout.Children.Add(mainGrid);
                #endregion

                // Tapping "Refine your search" opens the filter view that is shared statically
                // with BEActivityListPage.
                var tgr = new TapGestureRecognizer();
                tgr.Tapped += (sender, e) => {
                    ShowPopup(BEActivityListPage.filterSubView, 0, 0,true);
                };
                refineYourSearchButton.GestureRecognizers.Add(tgr);


                appLogoSL.Children.Add(appLogo);
                headerLabelSL.Children.Add(headerTitleLabel);
                locationSL.Children.Add(frmLocation);
                frmLocation.Content = locationInnerGrid;

                typeListPickerSL.Children.Add(typeListPicker);
                frmPicker.Content = typeListPickerSL;

                datePickerSL.Children.Add(datePicker);
                frmDatePicker.Content = datePickerSL;

                datePickerOuterSL.Children.Add(frmDatePicker);
                datePickerOuterSL.SetBinding(StackLayout.IsVisibleProperty, "IsDateFieldVisible", BindingMode.OneWay);

                autoCompleteSL.Children.Add(autoCompleteEditor);
                autoCompleteSL.Children.Add(imgClearText);
                frmAutoComplete.Content = autoCompleteSL;

                autoCompleteOuterSL.Children.Add(frmAutoComplete);
                autoCompleteOuterSL.SetBinding(StackLayout.IsVisibleProperty, "IsActivityFieldVisible", BindingMode.OneWay);

                startButtonSL.Children.Add(startButton);
                mainGrid.Children.Add(appLogoSL, 0, 1);
                mainGrid.Children.Add(headerLabelSL, 0, 3);
                mainGrid.Children.Add(frmPicker, 0, 5);
                mainGrid.Children.Add(datePickerOuterSL, 0, 6);
                mainGrid.Children.Add(autoCompleteOuterSL, 0, 7);
                mainGrid.Children.Add(locationSL, 0, 9);
                mainGrid.Children.Add(startButtonSL, 0, 11);
                mainGrid.Children.Add(loginRegisterLabel, 0, 13);
             

                var peakContent = new StackLayout() {
                    Children = {
                        peakLayout,
                    },
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0
                };
                PageContent = new StackLayout() {
                    Children = {
                        peakContent,
                    },
                    Spacing = 0,
                    Padding = 0,
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                };
                // Called after PageContent is assigned. Content, used on the next line, must be
                // non-null by then, or the subscription throws into the empty catch.
                UpdateContent();
                // Resizes the fields from the real page size each time it changes and stores that
                // size in Settings as strings. Rows use Width - 30 to fit inside the grid's 15
                // margins, and the location editor uses Width - 90 to leave room for the pin icon.
                // For a page 375 wide, that gives 345 for the rows and 285 for the editor. The
                // overlay and banner are stretched to the full height.
                Content.SizeChanged += (sender, e) => {
                    Settings.ContentWidth = Content.Width.ToString();
                    Settings.ContentHeight = Content.Height.ToString();
                    locationSL.WidthRequest = Content.Width - 30;
                    locationSL.MinimumWidthRequest = Content.Width - 30;

                    locationEditor.WidthRequest = Content.Width - 90;
                    locationEditor.MinimumWidthRequest = Content.Width - 90;

                    peakLayout.HeightRequest = Content.Height;
                    peakLayout.MinimumHeightRequest = Content.Height;

                    BannerImage.HeightRequest = Content.Height;
                    BannerImage.MinimumHeightRequest = Content.Height;

                    startButtonSL.WidthRequest = Content.Width - 30;
                    startButtonSL.MinimumWidthRequest = Content.Width - 30;

                    typeListPickerSL.WidthRequest = Content.Width - 30;
                    typeListPickerSL.MinimumWidthRequest = Content.Width - 30;
                };
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Null if BindingContext is replaced by another type. The start button's visibility checks
        /// would then throw into their catch.
        /// </summary>
        public BEActivityFinderHomePageViewModel ViewModel {
            get { return BindingContext as BEActivityFinderHomePageViewModel; }
        }

        /// <summary>
        /// Reads the editor's Text rather than the event args, which is why LoadAutoComplete can
        /// call it with null arguments.
        /// </summary>
        private void AutoCompleteEditor_TextChanged(object sender, TextChangedEventArgs e) {
            try {
                imgClearText.IsVisible = MethodExtensions.IsNotNullOrEmpty(autoCompleteEditor.Text) && autoCompleteEditor.Text.Equals(SportsPlaceHolder) == false;
            }
            catch (Exception ex) {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Resets the sport field to the placeholder sentinel. When the text handler next runs it
        /// hides the clear image, and the start button treats the field as empty.
        /// </summary>
        private void TgrClearText_Tapped(object sender, EventArgs e) {
            try {
                autoCompleteEditor.Placeholder = SportsPlaceHolder;
                autoCompleteEditor.Text = SportsPlaceHolder;
            }
            catch (Exception ex) {
                ex.CommanException();
            }
        }

        /// <summary>
        /// The first appearance loads all settings. Later appearances only clear the location text
        /// when the shared address exists but has no address text.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            if (isFirst) {
                isFirst = false;
                GetGoogleApiAndFinderSettings();
            }
            else {
                if (selectedAddressModel.IsNotNull() && selectedAddressModel.Address.IsNullOrEmpty())
                    locationEditor.Text = string.Empty;
            }
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and its exceptions do not propagate;
        /// each phase catches its own. Phase one loads the app settings, and if it fails the error
        /// is swallowed and phase two still runs with the per-app LoadCode. Phase two loads the
        /// finder settings and builds the form from them. It runs once, guarded by isFirst, because
        /// typeList and SelectedOptions are only appended to.
        /// </summary>
        private async void GetGoogleApiAndFinderSettings() {
            // Reset before the app check, so an unmatched app leaves an empty code rather than one
            // left from an earlier value.
            LoadCode = string.Empty;
            if (MethodExtensions.CheckCurrentApp("rennedor"))
                LoadCode = "YOUR_LOAD_CODE";
            else if (MethodExtensions.CheckCurrentApp("dorvavik"))
                LoadCode = "AWActivitiesFacilities";
            try {

                // The loader is shown and closed separately for each phase.
                ShowPopup(ProgressLoadingView, true);
                var apiResult = await ApplicationServiceUrlService.GetServiceURL_V1();
                if (apiResult != null && apiResult.Result != null) {
                    // Stores branding, theme colours and the location API key in Settings.
                    Settings.MyCommunityBannerImageUrl = apiResult.Result.BannerImage;
                    Settings.MyCommunityHeaderImageUrl = apiResult.Result.CommunityHeaderImage;
                    Settings.MyCommunityTextColor = apiResult.Result.BannerColor;
                    Settings.AppThemeColor1 = apiResult.Result.ThemeColor1;
                    Settings.AppThemeColor2 = apiResult.Result.ThemeColor2;
                    Settings.GoogleApiKey = apiResult.Result.GoogleLocationApiKey;


                    MethodExtensions.PayOfflineMessage = apiResult.Result.PayOfflineMessage;
                    MethodExtensions.AwaitingApprovalMessage = apiResult.Result.AwaitingApprovalMessage;
                    MethodExtensions.FCRRequestMessage = apiResult.Result.FCRRequestMessage;
                    // Server values win only when they are non-empty, so the local defaults
                    // survive a blank response.
                    if (apiResult.Result.LoadCode.IsNotNullOrEmpty())
                        LoadCode = apiResult.Result.LoadCode;
                    if (apiResult.Result.ErrorMsg.IsNotNullOrEmpty())
                        ErrorMsg = apiResult.Result.ErrorMsg;
                }
            }
            catch (Exception) { }
            finally { ClosePopup(); }

            try {
                ShowPopup(ProgressLoadingView, true);
                // Fetches the finder settings for the resolved LoadCode. A null result skips all
                // setup, and because ApplyTheme is then not called, the start button stays hidden.
                var settingResult = await BEServices.GetCustomFinderSettings(LoadCode);
                if (settingResult != null) {
                    FinderSettings = settingResult;
                    // The filter view gets the same settings and loads its filters before the type
                    // handler below asks it to switch type.
                    BEActivityListPage.filterSubView.FinderSettings = settingResult;
                    BEActivityListPage.filterSubView.LoadFilter();

                    // Each config field overwrites only its own part of the shared address model,
                    // and the editor then shows the resulting address.
                    if (selectedAddressModel.IsNull())
                        selectedAddressModel = new AddressModel();
                    if (FinderSettings.LocationConfig.IsNotNull() && FinderSettings.LocationConfig.DefaultLocation.IsNotNullOrEmpty())
                        selectedAddressModel.Address = FinderSettings.LocationConfig.DefaultLocation;
                    // Converted with Convert.ToDecimal. A value it cannot convert throws into the
                    // catch below.
                    if (FinderSettings.LocationConfig.IsNotNull() && FinderSettings.LocationConfig.DefaultLat.IsNotNull())
                        selectedAddressModel.Latitude = Convert.ToDecimal(FinderSettings.LocationConfig.DefaultLat);
                    if (FinderSettings.LocationConfig.IsNotNull() && FinderSettings.LocationConfig.DefaultLng.IsNotNull())
                        selectedAddressModel.Longitude = Convert.ToDecimal(FinderSettings.LocationConfig.DefaultLng);
                    locationEditor.Text = selectedAddressModel.Address;
                    // Initial visibility only. TypeListPicker_ItemSelected, called further down,
                    // sets it again for the chosen type.
                    locationSL.IsVisible = FinderSettings.LocationConfig.IsNotNull() && FinderSettings.LocationConfig.CanEditLocation;

                    // new Uri throws on a null or relative URL. That aborts the rest of the setup
                    // and falls into the catch, which applies the theme and shows an error.
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderSettings.DisplayConfig.HeaderConfig.BannerImageUrl));
                    headerTitleLabel.Text = FinderSettings.DisplayConfig.HeaderConfig.BannerText;
                    #region Types
                    List<TabBindings> listtab = new List<TabBindings>();
                    if (FinderSettings.TypeConfigs.IsNotNullAndEmpty()) {
                        // For each type config, adds one picker entry and a default ordering
                        // option chosen by the rule described on SelectedOptions.
                        foreach (var item in FinderSettings.TypeConfigs) {
                            listtab.Add(new TabBindings {
                                TabName = item.DisplayName,
                                finderTypes = item.Type.ToString(),
                            });
                            typeList.Add(new ListData() {
                                Title = item.DisplayName,
                                Value = item.Type.ToString()
                            });
                            if (item.OrderingOptions.Count > 1)
                                SelectedOptions.Add(new ListData() {
                                    Title = item.OrderingOptions[1].Name,
                                    Value = item.OrderingOptions[1].Value
                                });
                            else if (item.OrderingOptions.Count > 0)
                                SelectedOptions.Add(new ListData() {
                                    Title = item.OrderingOptions[0].Name,
                                    Value = item.OrderingOptions[0].Value
                                });
                        }
                        // The first type config becomes the selected type, and the first collected
                        // ordering option becomes the selected ordering.
                        typeListPicker.ItemSource(typeList);
                        typeListPicker.SetItemValue(new ListData() {
                            Title = FinderSettings.TypeConfigs[0].DisplayName,
                            Value = FinderSettings.TypeConfigs[0].Type.ToString()
                        });
                        if (SelectedOptions.Count > 0) {
                            OptionsPicker.ItemSource(SelectedOptions);
                            OptionsPicker.SetItemValue(new ListData() {
                                Title = SelectedOptions[0].Title,
                                Value = SelectedOptions[0].Value
                            });
                        }
                        // Called directly with the new selection so the filter view, sport list,
                        // date picker and location row match the first type. Sender is null
                        // because no picker event fired.
                        TypeListPicker_ItemSelected(null, typeListPicker.SelectedItem);
                        startButton.Text = string.Format("Find {0}", FinderSettings.TypeConfigs[0].DisplayName);
                    }
                    #endregion
                    // Colours are applied only after the types exist. The catch below also calls
                    // ApplyTheme, so the theme is still attempted after a failure.
                    ApplyTheme();
                }
            }
            catch (Exception) {
                ApplyTheme();
                await DisplayAlert("Error", "Something went wrong", "Cancel");
            }
            finally { ClosePopup(); }
        }

        /// <summary>
        /// Runs on user selection and once at load. It parses the type, switches the shared filter
        /// view, relabels the button, rebuilds the sport suggestions and sets which rows show. The
        /// type config is matched by display name, so two configs with the same name resolve to the
        /// first.
        /// </summary>
        private void TypeListPicker_ItemSelected(object sender, ListData e) {
            try {
                FinderType finderType;
                Enum.TryParse(e.Value, out finderType);
                BEActivityListPage.filterSubView.ChangeFilterViewBasedOnActivity(finderType);
                startButton.Text = "Find " + e.Title;
                #region Autocomplete list and searchfor
                var currentTypeConfig = FinderSettings.TypeConfigs.FirstOrDefault(x => x.DisplayName == e.Title);
                if (currentTypeConfig.IsNotNull()) {
                    // Sport suggestions come from the first filter whose Param is "sports". Header
                    // filters are searched first, then each filter group in order, stopping at the
                    // first group that has one.
                    var currentSportsListGroup = currentTypeConfig.HeaderFilters.IsNotNullAndEmpty()
                        ? currentTypeConfig.HeaderFilters.FirstOrDefault(x => x.Param.IsNotNullOrEmpty() && x.Param == "sports")
                        : null;
                    if (currentSportsListGroup.IsNull() && currentTypeConfig.FilterGroups.IsNotNullAndEmpty()) {
                        foreach (var item in currentTypeConfig.FilterGroups) {
                            if (item.Filters.IsNotNullAndEmpty())
                                currentSportsListGroup = item.Filters.IsNotNullAndEmpty()
                                    ? item.Filters.FirstOrDefault(x => x.Param.IsNotNullOrEmpty() && x.Param == "sports")
                                    : null;
                            if (currentSportsListGroup.IsNotNull())
                                break;
                        }
                    }
                    // If no sports filter is found, autoCompeteList and the editor keep their
                    // previous contents.
                    if (currentSportsListGroup.IsNotNull()) {
                        var selectList = currentSportsListGroup.ValidValues;
                        if (selectList.IsNotNull() && selectList.SelectList.IsNotNullAndEmpty()) {
                            // Options without Text show their Value, and an extra "All" entry is
                            // appended at the end. For example, values A and B give A, B, All.
                            autoCompeteList = selectList.SelectList.Select(x => new ListData() {
                                Title = x.Text.IsNull() ? x.Value : x.Text,
                                Value = x.Value
                            }).ToList();
                            autoCompeteList.Add(new ListData() {
                                Title = "All",
                                Value = "All"
                            });
                            LoadAutoComplete();
                        }
                    }
                }
                #endregion Autocomplete list and searchfor
                // Leagues hide the location row and load the date presets, and Gyms hide the
                // location row. Every other type shows the location row regardless of
                // CanEditLocation. The date row's own visibility comes from the view model
                // binding.
                switch (finderType) {
                    case FinderType.Leagues: {
                            locationSL.IsVisible = false;
                            LoadDatePicker();
                            break;
                        }
                    case FinderType.Gyms: { locationSL.IsVisible = false; break; }
                    default: { locationSL.IsVisible = true; break; }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns a preset into a concrete start-end string in dd/MM/yyyy and writes it back as the
        /// picker's value, keeping the preset's Type. Custom Range instead opens the range picker
        /// and sets nothing here.
        /// </summary>
        private void DatePicker_ItemSelected(object sender, ListData e) {
            try {
                var date = DateTime.Now;
                var firstDayOfMonth = new DateTime(DateTime.Now.Year, date.Month, 1);
                // The last day of the month is the first of the next month minus one day, which
                // gives 28, 29, 30 or 31 as that month requires.
                var lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
                switch (e.Type) {
                    case CommonType.Today:
                        datePicker.SetItemValue(new ListData() {
                            Title = DateTime.Now.ToString("dd/MM/yyyy"),
                            Type = CommonType.Today,
                            Value = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), DateTime.Now.ToString("dd/MM/yyyy"))
                        });
                        break;
                    case CommonType.Tomorrow:
                        datePicker.SetItemValue(new ListData() {
                            Title = DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"),
                            Type = CommonType.Tomorrow,
                            Value = string.Format("{0}-{1}", DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"), DateTime.Now.AddDays(1).ToString("dd/MM/yyyy"))
                        });
                        break;
                    case CommonType.ThisWeek:
                        // The week ends on Saturday because DayOfWeek counts Sunday as 0. On a
                        // Wednesday (3), it steps back 3 days to Sunday, adds 7 days to reach the
                        // next Sunday, and subtracting one second gives Saturday 23:59:59,
                        // formatted as that Saturday. On a Saturday, the range is a single day.
                        datePicker.SetItemValue(new ListData() {
                            Title = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek).AddDays(7).AddSeconds(-1).ToString("dd/MM/yyyy")),
                            Type = CommonType.ThisWeek,
                            Value = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek).AddDays(7).AddSeconds(-1).ToString("dd/MM/yyyy"))
                        });
                        break;
                    case CommonType.ThisMonth:
                        datePicker.SetItemValue(new ListData() {
                            Title = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), lastDayOfMonth.ToString("dd/MM/yyyy")),
                            Type = CommonType.ThisMonth,
                            Value = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), lastDayOfMonth.ToString("dd/MM/yyyy"))
                        });
                        break;
                    // The chosen range arrives later through DateRangeSelected.
                    case CommonType.CustomRange: {
                            dateRangePicker.ForceFoucas();
                            break;
                        }
                }
                datePicker.ClearSelection(null);// This is for selected the same value
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The range string from the custom picker is used as both title and value and is tagged
        /// CustomRange. The start button sends this Value unchanged as the date range.
        /// </summary>
        private void DateRangePicker_DateRangeSelected(object sender, string e) {
            try {
                datePicker.SetItemValue(new ListData() {
                    Title = e,
                    Value = e,
                    Type = CommonType.CustomRange
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Device position set by the start button. It is reset to a default whenever an address is
        /// picked in the location popup.
        /// </summary>
        public static Position UserCurrentLocation = new Position();
        /// <summary>
        /// Shared address used by the start button. It is set from the location popup and from the
        /// finder config's default location.
        /// </summary>
        public static AddressModel selectedAddressModel = new AddressModel();
        /// <summary>
        /// Sentinel text for an empty sport field. The text handler and the start button compare
        /// against it by value.
        /// </summary>
        public static string SportsPlaceHolder = "Of this activity";

        /// <summary>
        /// Opens the community home only when the user name, password and first name are all
        /// stored; if any one is missing, it opens the login screen instead.
        /// </summary>
        private void LoginRegisterTGR_Tapped(object sender, EventArgs e) {
            try {
                if (!string.IsNullOrEmpty(Settings.UserName) && !string.IsNullOrEmpty(Settings.Password) && !string.IsNullOrEmpty(Settings.FirstName)) {
                    MethodExtensions.OpenNetworkCommunityHome(true, "", null);
                }
                else {
                    MethodExtensions.OpenLoginScreen(false);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Colours the controls from FinderSettings and is the only place the start button and
        /// login link become visible. If FinderSettings or its display config is null, the first
        /// line throws, the error is logged and both stay hidden.
        /// </summary>
        private void ApplyTheme() {
            try {

                startButton.BackgroundColor = Color.FromHex(FinderSettings.DisplayConfig.FilterConfig.FilterActionColour);
                startButton.BorderColor = Color.FromHex(FinderSettings.DisplayConfig.FilterConfig.FilterActionColour);
                startButton.IsVisible = true;

                // These calls use null-conditional access, so the pickers receive null colours
                // instead of throwing. The surrounding lines without it still require the full
                // settings.
                typeListPicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
                datePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
                dateRangePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);

                var actionColor = FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour;
                // The clear image is retinted only when an action colour is configured.
                if (actionColor.IsNotNullOrEmpty())
                    imgClearText.TintColor = Color.FromHex(actionColor);
                // The header text, logo tint and login link all share the banner text colour.
                headerTitleLabel.TextColor = Color.FromHex(FinderSettings.DisplayConfig.HeaderConfig.BannerTextColour);
                appLogo.TintColor = Color.FromHex(FinderSettings.DisplayConfig.HeaderConfig.BannerTextColour);
                loginRegisterLabel.TextColor = Color.FromHex(FinderSettings.DisplayConfig.HeaderConfig.BannerTextColour);
                loginRegisterLabel.IsVisible = true;

                Color startButtonBgColor = Color.FromHex(FinderSettings.DisplayConfig.FilterConfig.FilterActionColour);
                if ((startButtonBgColor.R * 0.299 + startButtonBgColor.G * 0.587 + startButtonBgColor.B * 0.114) > 186)
                    FinderSettings.DisplayConfig.FilterConfig.FilterTextColour = "#000000";
                else
                    FinderSettings.DisplayConfig.FilterConfig.FilterTextColour = "#ffffff";
            }
            catch (Exception ex) {
                ex.CommanException();
            }
        }

        /// <summary>
        /// The five presets carry only a Title and a Type; their concrete dates are worked out in
        /// DatePicker_ItemSelected when one is chosen. The initial value is today's date as a
        /// same-day range.
        /// </summary>
        private void LoadDatePicker() {
            try {
                List<ListData> dateRange = new List<ListData>();

                dateRange.Add(new ListData() {
                    Title = "Today",
                    Type = CommonType.Today
                });
                dateRange.Add(new ListData() {
                    Title = "Tomorrow",
                    Type = CommonType.Tomorrow
                });
                dateRange.Add(new ListData() {
                    Title = "This Week",
                    Type = CommonType.ThisWeek
                });
                dateRange.Add(new ListData() {
                    Title = "This Month",
                    Type = CommonType.ThisMonth
                });
                dateRange.Add(new ListData() {
                    Title = "Custom Range",
                    Type = CommonType.CustomRange
                });
                datePicker.ItemSource(dateRange);

                datePicker.SetItemValue(new ListData() {
                    Title = DateTime.Now.ToString("dd/MM/yyyy"),
                    Type = CommonType.Today,
                    Value = string.Format("{0}-{1}", DateTime.Now.ToString("dd/MM/yyyy"), DateTime.Now.ToString("dd/MM/yyyy"))
                });
            }
            catch (Exception ex) {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Publishes the suggestions through the popup's static ItemSource, then resets the field
        /// to the placeholder so a sport from the previous type is not kept. Calling the text
        /// handler directly hides the clear image.
        /// </summary>
        private void LoadAutoComplete() {
            try {
                AutoCompleteActivityFinderPopup.ItemSource = autoCompeteList;
                autoCompleteEditor.Placeholder = SportsPlaceHolder;
                autoCompleteEditor.Text = SportsPlaceHolder;
                AutoCompleteEditor_TextChanged(null, null);
            }
            catch (Exception ex) {
                ex.CommanException();
            }
        }
    }
}
