/*
 * Builds the signed-in user's profile page, where the user can view account details, ID cards and
 * linked data sets in tabs, edit and save the account, change the profile photo or delete the
 * account. The constructor builds the whole view tree once and leaves the read-only and edit
 * panels hidden. OnAppearing runs LoadData until one load succeeds; LoadData fetches the profile
 * into res, fills the view controls and the edit controls, and on that first success calls
 * CreateTab. ChangeTab decides which panels, Save/Cancel and Delete rows and settings icon are
 * visible, using the chosen tab and the shared isEdit flag. The settings icon, Cancel and Save
 * flip isEdit and then re-run ChangeTab with the stored currentOpenTab and currentOpenTabId.
 * Account saves go through SaveUserDetails, which validates, posts through SaveEditProfileV1 and
 * reloads.
 */
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.Views.Account;
using RenraRix.Views.Account.SubViews;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using CheckBox = RenraRix.Controls.CheckBox;

namespace RenraRix
{
    public class NewUserDetail : CustomContentPage
    {
        /// <summary>
        /// One loading overlay is reused around every service call on this page. Each call shows it
        /// before awaiting the service and closes it afterwards, in some places from a finally
        /// block, so the overlay does not stay up when the call throws.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Single help popup reused by ShowHelpText. Each call replaces its help text before
        /// showing it again.
        /// </summary>
        AlertPopupView popupview = new AlertPopupView();
        HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
        FooterView footerView = new FooterView();
        List<string> lstTabTitle = new List<string>();
        /// <summary>
        /// Latest profile response. It starts as an empty object, so the help-icon tap and
        /// CreateTab can read it before the first load completes. LoadData replaces it with
        /// whatever the service returns, and then checks that result with IsNotNull before using
        /// it.
        /// </summary>
        UserDetailsV1 res = new UserDetailsV1();
        /// <summary>
        /// Gender options handed to CreateLinkedAccountPage. LoadData replaces this list only when
        /// the profile carries a non-empty choices list. Otherwise the earlier list stays, and
        /// before any load it is empty.
        /// </summary>
        List<SelectListItem> GenderChoiceList = new List<SelectListItem>();
        /// <summary>
        /// Ordered tab definitions rebuilt by CreateTab. ChangeTab draws one tab item per entry in
        /// this order. Each entry's FeatureName picks the panel, and its TabId identifies which tab
        /// is underlined and which linked data set to fetch.
        /// </summary>
        List<UserDetailTab> userDetailTab = new List<UserDetailTab>();
        TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Linked data for the open linked-data tab. GetLinkData overwrites it before each linked
        /// tab is shown. LoadData(string) reads it for the read-only layout, and in edit mode it is
        /// passed to linkedDataSubView.LoadData.
        /// </summary>
        LinkedDataPartialView UserDetail = new LinkedDataPartialView();
        TapGestureRecognizer ProfileImageTGR = new TapGestureRecognizer();
        TapGestureRecognizer EditAccountSettingTGR = new TapGestureRecognizer();
        TapGestureRecognizer AddNewLinkedAccountTGR = new TapGestureRecognizer();
        UserServices us = new UserServices();
        /// <summary>
        /// Edit-mode flag. The settings icon sets it, and Cancel and a successful save clear it.
        /// ChangeTab reads it to choose between the read-only and edit panels and to show or hide
        /// the Save and Delete rows.
        /// </summary>
        bool isEdit = false;
        /// <summary>
        /// Set at the end of ChangeTab to a feature name such as "Digital IDs", "Account" or
        /// "LinkDataSet". The companion id below holds the tab's TabId. Save, Cancel and the
        /// settings icon pass both back to ChangeTab to reopen the same tab after changing isEdit.
        /// </summary>
        string currentOpenTab;
        string currentOpenTabId;
        /// <summary>
        /// Stays true until LoadData gets a non-null profile. Until then OnAppearing reloads on
        /// every appearance. After that, tabs are never rebuilt and OnAppearing stops reloading.
        /// Saves call LoadData directly instead.
        /// </summary>
        bool isFirstTime = true;
        TapGestureRecognizer TabPaneTGR = new TapGestureRecognizer();
        MyImage imgClear;
        LocationEditor Location;
        /// <summary>
        /// The Day picker's items are rebuilt by getdays whenever the month changes, or the year
        /// changes while February is chosen. The selected day is cleared on each rebuild.
        /// </summary>
        readonly CustomListPicker DatePicker = new CustomListPicker("Day");
        readonly CustomListPicker MonthPicker = new CustomListPicker("Month");
        readonly CustomListPicker YearPicker = new CustomListPicker("Year");
        readonly CustomListPicker GenderPicker = new CustomListPicker("Select Gender");
        /// <summary>
        /// Photo chosen in edit mode, set only after AddImage has displayed it. When it is not
        /// null, SaveEditProfileV1 uploads its bytes as the "file" part of the save request.
        /// </summary>
        public MediaFile SelectedMediaFile { get; set; }
        /// <summary>
        /// Attached to EmailAddressTextbox in the constructor. Its IsValid value is passed to the
        /// validator in SaveUserDetails.
        /// </summary>
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();
        public string ProfileImageString { get; set; }
        /// <summary>
        /// Parts of the profile's date-of-birth text split on spaces in LoadData, in the order day,
        /// abbreviated month name, year. They are used to preselect the three date pickers.
        /// </summary>
        string Date1, Month1, Year1;
        /// <summary>
        /// Latitude, longitude, country and county are set when an address is picked in the
        /// location popup. Country and county are sent with an account save, and LoadData resets
        /// those two from the profile. Tapping the clear icon empties country, county and the
        /// location text.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string country { get; set; }
        public string county { get; set; }
        /// <summary>
        /// Horizontal strip of tab items. ChangeTab clears it and rebuilds it on every call. The
        /// constructor wraps it in a horizontal ScrollView, so extra tabs scroll sideways.
        /// </summary>
        StackLayout stkTab = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = CustomColors.CustomLightSkinColor };
        /// <summary>
        /// The panels below swap in and out by visibility. stkAccountDetail is the read-only
        /// account view, stkEditAccountDetail the edit form, stkDigitalIds holds the ID cards, and
        /// stkLinkDataSet holds the linked data. CreateTab and ChangeTab set which of them is
        /// visible.
        /// </summary>
        StackLayout stkAccountDetail = new StackLayout { IsVisible = false };
        StackLayout stkEditAccountDetail = new StackLayout { IsVisible = false };
        StackLayout stkDigitalIds = new StackLayout() { Spacing = 0 };
        StackLayout stkIdCards = new StackLayout() { Spacing = 0 };
        /// <summary>
        /// Editor for a linked data set, used only in edit mode. Its SaveClicked event is routed to
        /// SaveButton_Clicked, which calls its own save method when the linked tab is open.
        /// </summary>
        UserLinkedDataDetailSubView linkedDataSubView = new UserLinkedDataDetailSubView();
        StackLayout stkLinkDataSet = new StackLayout { IsVisible = false };
        MyLabelWithUnderLine Email = new MyLabelWithUnderLine { Style = CustomStyles.MyLabelStyle, TextColor = CustomColors.CustomBlueHex };
        /// <summary>
        /// The username label and the disabled username entry take their text from Settings at
        /// construction. LoadData does not refresh them.
        /// </summary>
        MyLabel lblUsername = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = Settings.UserName };
        MyLabelWithUnderLine Phone = new MyLabelWithUnderLine { Style = CustomStyles.MyLabelStyle, TextColor = CustomColors.CustomBlueHex };
        /// <summary>
        /// Each read-only row grid uses the same layout: a fixed icon column and a star text
        /// column. The rows start hidden, and LoadData shows each one only when its profile value
        /// is present. gridUsername below has no IsVisible setting, so it is always shown.
        /// </summary>
        Grid NameGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        Grid EmailGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        Grid gridUsername = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 10, 0)
        };
        Grid NumberGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        MyLabel Gender = new MyLabel { Style = CustomStyles.MyLabelStyle };
        Grid GenderGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        MyLabel DOB = new MyLabel { Style = CustomStyles.MyLabelStyle };
        Grid DateOfBirthGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        MyLabel lblLocation = new MyLabel { Style = CustomStyles.MyLabelStyle };
        Grid LocationGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            },
            ColumnSpacing = 15,
            RowSpacing = 0,
            IsVisible = false,
            Padding = new Thickness(10, 0, 10, 0)
        };
        MyLabel Name = new MyLabel { Style = CustomStyles.MyLabelStyle };
        CircleImage ProfileImage = new CircleImage
        {
            Style = CustomStyles.MemberImageStyle,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Margin = new Thickness(0, 30, 0, 0),
            HeightRequest = CustomStyles.MemberImageSize + 20,
            WidthRequest = CustomStyles.MemberImageSize + 20
        };
        StackLayout stkSave = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 20,
            Padding = new Thickness(30, 0, 30, 0),
            IsVisible = false
        };
        StackLayout stkDelete = new StackLayout
        {
            Spacing = 20,
            Padding = new Thickness(30, 0, 30, 30),
            IsVisible = false
        };
        /// <summary>
        /// Edit form layout with four columns: icon, a 5-unit gap, the field, and a 10-unit right
        /// margin. The constructor fills rows 0 to 5 with name, username, email, phone, date
        /// pickers and gender.
        /// </summary>
        Grid ContactContentGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
            },
            ColumnSpacing = 0,
            RowSpacing = 10,
            Padding = new Thickness(10, 0, 10, 0)
        };
        Grid LocationContentGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
            },
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(10, 0, 10, 0)
        };
        /// <summary>
        /// Edit-mode opt-in grid. Column 1 takes the check box, column 3 the message and column 4
        /// the help icon. LoadData fills row 0 with the marketing option and row 1 with the email
        /// option, and the Checked states here are what a save sends.
        /// </summary>
        Grid gridOptIn = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(6, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition {Width = new GridLength(15, GridUnitType.Absolute) }
            },
            Style = CustomStyles.FormGridStyle,
            ColumnSpacing = 0,
            RowSpacing = 5,
            Padding = new Thickness(0, 0, 0, 10),
            IsVisible = false
        };
        /// <summary>
        /// The ...View check boxes and help icon sit in the read-only gridOptInView inside disabled
        /// wrappers. The other pair is the editable one in gridOptIn, so each opt-in shows twice
        /// with separate controls.
        /// </summary>
        CheckBox cbMarketingOptIn = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        CheckBox cbEmailOptIn = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        MyImage imageEmailHelpOptInView = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.HelpQuestionSource, Aspect = Aspect.AspectFit, HeightRequest = (CustomStyles.HeaderButtonSize) - 5, WidthRequest = (CustomStyles.HeaderButtonSize) - 5, VerticalOptions = LayoutOptions.Center };
        MyImage imageEmailHelpOptIn = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.HelpQuestionSource, Aspect = Aspect.AspectFit, HeightRequest = (CustomStyles.HeaderButtonSize) - 5, WidthRequest = (CustomStyles.HeaderButtonSize) - 5, VerticalOptions = LayoutOptions.Center };
        MyEntry NameTextbox = new MyEntry { Style = CustomStyles.MyEntryStyle };
        MyEntry entUserName = new MyEntry { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Email, Text = Settings.UserName, IsEnabled = false };
        MyEntry EmailAddressTextbox = new MyEntry { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Email };
        MyEntry PhoneNumberTextbox = new MyEntry { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Numeric, Placeholder = "Phone Number" };
        /// <summary>
        /// Three equal columns holding the year, month and day pickers, in that order, filled in
        /// the constructor.
        /// </summary>
        Grid DatePickerGrid = new Grid
        {
            ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
            ColumnSpacing = 2,
            RowSpacing = 0
        };
        Grid gridOptInView = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(6.5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength((6.5+7), GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition {Width = new GridLength(15, GridUnitType.Absolute) }
            },
            Style = CustomStyles.FormGridStyle,
            ColumnSpacing = 0,
            RowSpacing = 0,
            Padding = new Thickness(0, 0, 0, 10),
            IsVisible = false
        };
        CheckBox cbMarketingOptInView = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        CheckBox cbEmailOptInView = new CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        MyLabel lblEmailNotiView = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };
        MyLabel lblEmailNoti = new MyLabel
        {
            Style = CustomStyles.MyLabelStyle,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };
        MyButton EditButton = new MyButton
        {
            Style = CustomStyles.AdminButtonStyle,
            Text = "Edit",
            WidthRequest = (int)Convert.ToDouble(Settings.ContentWidth) / 2
        };
        MyImage DOBImgEdit = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            Source = CustomImages.CalenderBlueIconImageSource
        };
        /// <summary>
        /// Settings icon. Tapping it enters edit mode for the current tab. ChangeTab hides it while
        /// editing and on the Digital IDs tab. Beneath it, lblHiddenSetting is a zero-height,
        /// 20-wide label.
        /// </summary>
        MyImage imgSetting = new MyImage { Source = CustomImages.FooterSelectedSettingsImageSource, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start, TintColor = Color.Black };
        MyLabel lblHiddenSetting = new MyLabel { WidthRequest = 20, MinimumWidthRequest = 20, HeightRequest = 0, MinimumHeightRequest = 0, Padding = 0 };
        /// <summary>
        /// Shows Settings.FirstName at construction. LoadData overwrites both the label and the
        /// setting with the profile name.
        /// </summary>
        MyLabel lblUsernameMain = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, Text = Settings.FirstName, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center };
        MyLabel lblUserEmail = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, Text = Settings.UserName, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
        public NewUserDetail()
        {
            // The whole view tree is built inside this try. An exception is reported through
            // ExceptionHelper, and UpdateContent is then not reached.
            try
            {
                // Shared recognizers: TabPaneTGR serves every tab item and
                // LinkTapGestureRecognizer serves every link label. Their handlers use the sender
                // to tell which tab or link was tapped.
                TabPaneTGR.Tapped += TabPaneTGR_Tapped;
                LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
                ProfileImageTGR.Tapped += AddProfileImageButton_Clicked;
                EditAccountSettingTGR.Tapped += EditAccountSettingTGR_Tapped;
                AddNewLinkedAccountTGR.Tapped += AddNewLinkedAccountTGR_Tapped;
                linkedDataSubView.SaveClicked += SaveButton_Clicked;
                EmailAddressTextbox.Behaviors.Add(EmailBehav);
                string email = lblUserEmail.Text;
                Regex isValidemail = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
                if (isValidemail.Match(email).Success)
                {
                    lblUserEmail.IsVisible = true;
                    imgSetting.Margin = new Thickness(0, 10, 0, 0);
                }
                else
                {
                    lblUserEmail.IsVisible = false;
                    imgSetting.Margin = 0;
                }
                // The stored photo URL is shown immediately from Settings, before any network
                // load. Without one, the tinted default image is used. LoadData later replaces
                // either with the profile's photo.
                if (string.IsNullOrEmpty(Settings.ProfilePhoto))
                {
                    ProfileImage.Source = "DefaultUser.png";
                    ProfileImage.TintColor = CustomColors.FooterTintTextColor;
                }
                else
                {
                    ProfileImage.Source = Settings.ProfilePhoto;
                }
                AbsoluteLayout abs = new AbsoluteLayout { BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand };
                // Proportional bounds of 0,0,1,1 make the photo fill the whole AbsoluteLayout.
                AbsoluteLayout.SetLayoutFlags(ProfileImage, AbsoluteLayoutFlags.SizeProportional | AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(ProfileImage, new Rectangle(0, 0, 1, 1));
                abs.Children.Add(ProfileImage);
                StackLayout imgProfileHolder = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = 0,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { abs }
                };
                // Photo taps reach AddProfileImageButton_Clicked. That handler acts only while
                // editing on the Account tab.
                ProfileImage.GestureRecognizers.Add(ProfileImageTGR);
                StackLayout stkUserInfo = new StackLayout
                {
                    Padding = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Children = {
                        lblUsernameMain,
                        lblUserEmail
                    }
                };
                imgSetting.GestureRecognizers.Add(EditAccountSettingTGR);
                StackLayout stkUserNameEmail = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = {
                        imgSetting,
                        lblHiddenSetting
                    }
                };
                StackLayout ProfileAndSetting = new StackLayout
                {
                    Padding = new Thickness(40, 0, 0, 0),
                    Spacing = 20,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children = {
                        stkUserInfo,
                        stkUserNameEmail
                    }
                };

                // The "add new linked account" row. Tapping it pushes CreateLinkedAccountPage with
                // the current GenderChoiceList.
                MyImage imgAddLInkedAC = new MyImage { Source = "puls.png", HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.Center, TintColor = Color.Black };
                MyLabel lblAddLinkedAC = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, Text = "Add new linked account", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                StackLayout stkAddLinkedAC = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children = {
                        imgAddLInkedAC,
                        lblAddLinkedAC
                    }
                };
                stkAddLinkedAC.GestureRecognizers.Add(AddNewLinkedAccountTGR);
                ScrollView TabScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Never, Content = new StackLayout { Children = { this.stkTab } } };

                // Order of the read-only account rows: name, username, email, phone, gender, date
                // of birth, location, then the opt-in view grid.
                stkDigitalIds.Children.Add(stkIdCards);
                stkAccountDetail.Children.Add(NameGrid);
                stkAccountDetail.Children.Add(gridUsername);
                stkAccountDetail.Children.Add(EmailGrid);
                stkAccountDetail.Children.Add(NumberGrid);
                stkAccountDetail.Children.Add(GenderGrid);
                stkAccountDetail.Children.Add(DateOfBirthGrid);
                stkAccountDetail.Children.Add(LocationGrid);
                stkAccountDetail.Children.Add(gridOptInView);
                MyImage imgName = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.UserBrownIconImageSource };
                MyImage imgDOB = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.UserBrownIconImageSource };
                BoxView boxView1 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                MyImage imgEmail = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.Blue_MailImageSource };
                MyImage imgEmail1 = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.Blue_MailImageSource };
                MyImage imgUserMenu = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.AtTheRateImageSource };
                MyImage imgUserMenu1 = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.AtTheRateImageSource };
                BoxView boxView2 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                MyImage imgPhone = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.OrangeCallImgImageource };
                MyImage imgPhone1 = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.OrangeCallImgImageource };
                BoxView boxView3 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                MyImage imgGender = new MyImage { Source = CustomImages.OrangeMultiUserImageSource, TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex) };
                MyImage imgGender1 = new MyImage { Source = CustomImages.OrangeMultiUserImageSource, TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex) };
                BoxView boxView4 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                MyImage imgDate = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.CalenderBlueIconImageSource };
                BoxView boxView5 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                MyImage imgLocation = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.LocationPinBrownIconImageSource };
                MyImage imgLocation1 = new MyImage { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.LocationPinBrownIconImageSource };
                // Every read-only row puts its icon in column 0 and its value in column 1 of its
                // own grid.
                NameGrid.Children.Add(imgName, 0, 0);
                NameGrid.Children.Add(Name, 1, 0);
                EmailGrid.Children.Add(imgEmail, 0, 0);
                EmailGrid.Children.Add(Email, 1, 0);
                gridUsername.Children.Add(imgUserMenu, 0, 0);
                gridUsername.Children.Add(lblUsername, 1, 0);
                NumberGrid.Children.Add(imgPhone, 0, 0);
                NumberGrid.Children.Add(Phone, 1, 0);
                // One recognizer is attached to both the phone label and its icon. Either tap
                // dials whatever Phone.Text currently holds.
                TapGestureRecognizer phoneTapGestureRecognizer = new TapGestureRecognizer();
                phoneTapGestureRecognizer.Tapped += PhoneTapGestureRecognizer_Tapped;
                Phone.GestureRecognizers.Add(phoneTapGestureRecognizer);
                imgPhone.GestureRecognizers.Add(phoneTapGestureRecognizer);
                GenderGrid.Children.Add(imgGender, 0, 0);
                GenderGrid.Children.Add(Gender, 1, 0);
                DateOfBirthGrid.Children.Add(imgDate, 0, 0);
                DateOfBirthGrid.Children.Add(DOB, 1, 0);
                LocationGrid.Children.Add(imgLocation, 0, 0);
                LocationGrid.Children.Add(lblLocation, 1, 0);
                // Save and Cancel share the stkSave row, which stays hidden outside edit mode.
                // Save is also reached from linkedDataSubView through its SaveClicked event.
                MyButton SaveButton = new MyButton
                {
                    Style = CustomStyles.AdminButtonStyle,
                    Text = "Save",
                    WidthRequest = CustomStyles.SaveButtonWidth
                };
                SaveButton.Clicked += SaveButton_Clicked;
                MyButton CancelButton = new MyButton
                {
                    Style = CustomStyles.CancelButtonStyle,
                    Text = "Cancel",
                    WidthRequest = CustomStyles.SaveButtonWidth
                };
                CancelButton.Clicked += CancelButton_Clicked;
                stkSave.Children.Add(SaveButton);
                stkSave.Children.Add(CancelButton);
                MyButton DeleteAccountButton = new MyButton
                {
                    Style = CustomStyles.DeleteAccountButtonStyle,
                    Text = "Delete Account",
                    BackgroundColor = CustomColors.CustomRed_C93B37_Hex
                };
                DeleteAccountButton.Clicked += DeleteAccountTGR_Tapped;
                stkDelete.Children.Add(DeleteAccountButton);
                DatePickerGrid.Children.Add(YearPicker, 0, 0);
                DatePickerGrid.Children.Add(MonthPicker, 1, 0);
                DatePickerGrid.Children.Add(DatePicker, 2, 0);
                // Edit form rows: 0 name, 1 username, 2 email, 3 phone, 4 date of birth, 5 gender.
                // Icons go in column 0 and fields in column 2.
                ContactContentGrid.Children.Add(imgDOB, 0, 0);
                ContactContentGrid.Children.Add(NameTextbox, 2, 0);
                ContactContentGrid.Children.Add(imgUserMenu1, 0, 1);
                ContactContentGrid.Children.Add(entUserName, 2, 1);
                ContactContentGrid.Children.Add(imgEmail1, 0, 2);
                ContactContentGrid.Children.Add(EmailAddressTextbox, 2, 2);
                ContactContentGrid.Children.Add(imgPhone1, 0, 3);
                ContactContentGrid.Children.Add(PhoneNumberTextbox, 2, 3);
                // A month change always rebuilds the day list. A year change rebuilds it only
                // while February is chosen, because only February's length depends on the year.
                MonthPicker.ItemSelected += GetDaysOfMonth;
                YearPicker.ItemSelected += GetLeapYearDays;
                ContactContentGrid.Children.Add(DOBImgEdit, 0, 4);
                ContactContentGrid.Children.Add(DatePickerGrid, 2, 4);
                ContactContentGrid.Children.Add(imgGender1, 0, 5);
                ContactContentGrid.Children.Add(GenderPicker, 2, 5);
                // The location box starts with its text equal to its placeholder. LoadData
                // overwrites that text with the profile location. Focusing the box opens the
                // address search popup instead of allowing typing.
                Location = new LocationEditor
                {
                    WidthRequest = 200,
                    Style = CustomStyles.LocationEntryStyle,
                    Placeholder = "Location*",
                    Text = "Location*",
                    VerticalOptions = LayoutOptions.Center
                };
                // The red cross is shown only while a location is set. Tapping it clears the
                // location text, country and county.
                imgClear = new MyImage { TintColor = CustomColors.CustomLightDarkGrayBackgroundHex, Source = CustomImages.Red_CrossImageSource, HeightRequest = 20, WidthRequest = 20, IsVisible = false };
                TapGestureRecognizer my_TGR = new TapGestureRecognizer();
                my_TGR.Tapped += TGRimgClear_Tapped;
                imgClear.GestureRecognizers.Add(my_TGR);
                StackLayout imgClearHolder = new StackLayout
                {
                    Children = {
                        imgClear
                    },
                    Spacing = 5,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
                };
                StackLayout stkLayout2 = new StackLayout
                {
                    Children =
                    {
                        Location,
                        imgClear
                    },
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
                };
                // Bordered frame holding the location box and its clear icon, sized to the
                // standard entry height.
                CustomFrameBorder borderFrame = new CustomFrameBorder
                {
                    HeightRequest = CustomStyles.EntryHeight,
                    MinimumHeightRequest = CustomStyles.EntryHeight,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Content = stkLayout2,
                    BorderColor = CustomColors.CustomLightGrayBackgroundHex,
                    BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                    IsClippedToBounds = true,
                    Padding = new Thickness(10, 0, 10, 0),
                    BorderWidth = 1,
                    Radius = 5
                };
                LocationContentGrid.Children.Add(imgLocation1, 0, 0);
                LocationContentGrid.Children.Add(borderFrame, 2, 0);
                // Location_Focused replaces typing with the popup. The event below is reached
                // through the popup type rather than an instance, so this page hears addresses
                // picked in any such popup.
                Location.Focused += Location_Focused;
                AutoCompleteLocationPopup.SelectAddressEvent += AutoCompleteLocationPopup_SelectAddressEvent;
                // Edit panel order: contact grid, then the location row, then the opt-in grid.
                this.stkEditAccountDetail.Children.Add(ContactContentGrid);
                this.stkEditAccountDetail.Children.Add(LocationContentGrid);
                this.stkEditAccountDetail.Children.Add(gridOptIn);
                // One recognizer serves both email help icons. It reads res when tapped, so a tap
                // before any load finds no message and shows the popup with an empty text.
                TapGestureRecognizer optInHelpTapped = new TapGestureRecognizer();
                optInHelpTapped.Tapped += (object sender, EventArgs e) => { ShowHelpText(res?.UserDetails?.EmailOptInHelpMessage); };
                imageEmailHelpOptIn.GestureRecognizers.Add(optInHelpTapped);
                imageEmailHelpOptInView.GestureRecognizers.Add(optInHelpTapped);
                // Scroll content from top to bottom: photo, name and settings icon,
                // add-linked-account row, Save/Cancel row, tab strip, ID cards, read-only account,
                // account edit form, linked data, delete row.
                ScrollView scrollView = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            imgProfileHolder,
                            ProfileAndSetting,
                            stkAddLinkedAC,
                            stkSave,
                            TabScrollView,
                            stkDigitalIds,
                            stkAccountDetail,
                            stkEditAccountDetail,
                            stkLinkDataSet,
                            stkDelete
                        },
                        Spacing = 20,
                        Padding = new Thickness(0, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                PageContent = new StackLayout
                {
                    Children =
                    {
                        headerView,
                        scrollView,
                        footerView
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                UpdateContent();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads only until one load succeeds. Coming back from a pushed page after that does
            // not refresh the data.
            if (isFirstTime) LoadData();
        }
        /// <summary>
        /// async void, so callers such as OnAppearing and SaveUserDetails do not wait for it. It
        /// fetches the profile, rebuilds the ID cards, fills the read-only rows, fills the edit
        /// controls and pickers, and on the first successful load builds the tabs.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                // The inner finally closes the overlay even when the service call throws. The
                // exception then reaches the outer catch, and res keeps its previous value.
                ShowPopup(ProgressLoadingView);
                try
                {
                    res = await us.GetUserProfileDetail_V1(Settings.UserName);
                }
                finally
                {
                    ClosePopup();
                }
                // A null profile shows a generic error, leaves isFirstTime set, and the next
                // appearance tries again.
                if (res.IsNotNull())
                {
                    // Clearing first keeps repeated loads from stacking duplicate cards.
                    stkIdCards.Children.Clear();
                    if (res.UserLicenceCards.IsNotNull() && res.UserLicenceCards.Count > 0)
                    {
                        foreach (var item in res.UserLicenceCards)
                        {
                            CircleImage CommunityLogoImageView = new CircleImage
                            {
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center,
                                HeightRequest = 50,
                                WidthRequest = 50,
                                Source = item.CommunityLogoUrl
                            };
                            // A 50 by 50 frame clips the community logo. Its corner radius is 25
                            // on iOS and 30 on other platforms.
                            Frame frame = new Frame
                            {
                                Padding = 0,
                                IsClippedToBounds = true,
                                CornerRadius = Device.RuntimePlatform == "iOS" ? 25 : 30,
                                HasShadow = false,
                                BackgroundColor = Color.White,
                                HorizontalOptions = LayoutOptions.End,
                                VerticalOptions = LayoutOptions.Start,
                                HeightRequest = 50,
                                WidthRequest = 50,
                                Content = CommunityLogoImageView,
                                Margin = new Thickness(0, 0, 3, 0)
                            };

                            // The card heading is the response's licence-card string in bold,
                            // followed by the user-level LicenseCardDate from res.UserDetails.
                            // Every card therefore shows the same date, not a per-card value.
                            FormattedString formattedString = new FormattedString();
                            formattedString.Spans.Add(new Span { Text = $"{res.LicenceCardString} - ", FontAttributes = FontAttributes.Bold });
                            formattedString.Spans.Add(new Span { Text = $"{res.UserDetails.LicenseCardDate}" });

                            MyLabel lblTypename = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, FormattedText = formattedString, LineBreakMode = LineBreakMode.HeadTruncation, VerticalTextAlignment = TextAlignment.Center, 
                                Margin = new Thickness(10, 0, 0, 0) };
                            // The heading row gives the text 2.5 parts of the width and the logo
                            // 1.5 parts.
                            Grid grLogoAndName = new Grid
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition {Width = new GridLength(2.5, GridUnitType.Star)},
                                    new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)}
                                },
                                ColumnSpacing = 0,
                                RowSpacing = 0
                            };
                            grLogoAndName.Children.Add(lblTypename, 0, 0);
                            grLogoAndName.Children.Add(frame, 1, 0);

                            StackLayout stkSubMemberNames = new StackLayout { };
                            // A "Name" pair is inserted at index 0 of the card's own Fields list
                            // inside res, so the name is the first row. A blank name shows " - ".
                            // If Fields is null the insert is skipped and the card has no field
                            // rows.
                            KeyValuePair<string, string> pair = new KeyValuePair<string, string>("Name", string.IsNullOrEmpty(item.Name) ? " - " : item.Name);
                            item.Fields?.Insert(0, pair);
                            if (item.Fields != null && item.Fields.Count > 0)
                            {
                                foreach (var itemSubName in item.Fields)
                                {
                                    // Each field row puts the key on the left and the value on the
                                    // right, in a 1.5 to 2.5 split. A blank key or value shows " -
                                    // ".
                                    MyLabel lblUerTypename = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, Text = string.IsNullOrEmpty(itemSubName.Key) ? " - " : itemSubName.Key, LineBreakMode = LineBreakMode.HeadTruncation, VerticalTextAlignment = TextAlignment.Center };

                                    StackLayout stkLabel = new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.Fill,
                                        HorizontalOptions = LayoutOptions.Fill,
                                        Spacing = 0,
                                        Padding = 0,
                                        WidthRequest = 150,
                                        Children =
                                        {
                                            lblUerTypename
                                        }
                                    };
                                    MyLabel lblUserSubName = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, FontSize = CustomFonts.H4, Text = string.IsNullOrEmpty(itemSubName.Value) ? " - " : itemSubName.Value, LineBreakMode = LineBreakMode.HeadTruncation, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                                    StackLayout stkValue = new StackLayout
                                    {
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Spacing = 0,
                                        Padding = 0,
                                        Children =
                                        {
                                            lblUserSubName
                                        }
                                    };

                                    Grid grSingleMemberLabelSingle = new Grid
                                    {
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        ColumnDefinitions =
                                        {
                                            new ColumnDefinition {Width = new GridLength(1.5, GridUnitType.Star)},
                                            new ColumnDefinition {Width = new GridLength(2.5, GridUnitType.Star)}
                                        },
                                        ColumnSpacing = 0,
                                        RowSpacing = 0
                                    };
                                    grSingleMemberLabelSingle.Children.Add(stkLabel, 0, 0);
                                    grSingleMemberLabelSingle.Children.Add(stkValue, 1, 0);

                                    BoxView boxView1 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                                    // The outer grid's first column has zero width, so the row
                                    // content fills the second column.
                                    Grid grSingleMember = new Grid
                                    {
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        ColumnDefinitions =
                                        {
                                            new ColumnDefinition {Width = new GridLength(0, GridUnitType.Absolute)},
                                            new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)}
                                        },
                                        Padding = new Thickness(0, 0, 0, 0),
                                        RowDefinitions =
                                        {
                                            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                                        },
                                        ColumnSpacing = 15,
                                        RowSpacing = 0
                                    };
                                    grSingleMember.Children.Add(grSingleMemberLabelSingle, 1, 0);
                                    stkSubMemberNames.Children.Add(grSingleMember);
                                    stkSubMemberNames.HorizontalOptions = LayoutOptions.FillAndExpand; 
                                    stkSubMemberNames.VerticalOptions = LayoutOptions.FillAndExpand;
                                }
                            }
                            StackLayout stkFormMemberCard = new StackLayout
                            {
                                VerticalOptions = LayoutOptions.Fill,
                                HorizontalOptions = LayoutOptions.Fill,
                                Padding = new Thickness(0, 0, 0, 10),
                                Children =
                                {
                                    grLogoAndName,
                                    stkSubMemberNames
                                }
                            };
                            CustomFrameBorder borderFormMemberCard = new CustomFrameBorder
                            {
                                BackgroundColor = CustomColors.CustomLightSkinColor,
                                HorizontalOptions = LayoutOptions.Fill,
                                VerticalOptions = LayoutOptions.Fill,
                                CornerRadius = 10,
                                Radius = 10,
                                BorderWidth = 1,
                                BorderColor = CustomColors.CustomDarkGrayBackgroundHex,
                                Content = stkFormMemberCard,
                                Margin = 5,
                                Padding = 5
                            };
                            stkIdCards.Children.Add(borderFormMemberCard);
                        }
                    }
                    if (res.UserDetails.IsNotNull())
                    {
                        // The profile name updates the heading label and also Settings.FirstName,
                        // so the stored name follows the server.
                        Settings.FirstName = lblUsernameMain.Text = res.UserDetails.Name;
                        // Each read-only row below is shown only when its profile value is
                        // non-empty, and its text is set only in that case. A hidden row keeps its
                        // old text until the next non-empty value arrives.
                        if (string.IsNullOrEmpty(res.UserDetails.EmailAddress))
                        {
                            this.EmailGrid.IsVisible = false;
                        }
                        else
                        {
                            this.EmailGrid.IsVisible = true;
                            Email.Text = res.UserDetails.EmailAddress;
                        }
                        if (string.IsNullOrEmpty(res.UserDetails.Name))
                        {
                            this.NameGrid.IsVisible = false;
                        }
                        else
                        {
                            Name.Text = res.UserDetails.Name;
                            this.NameGrid.IsVisible = true;
                        }
                        if (!string.IsNullOrEmpty(res.UserDetails.PhoneNumber))
                        {
                            Phone.Text = res.UserDetails.PhoneNumber; this.NumberGrid.IsVisible = true;
                        }
                        else
                        {
                            this.NumberGrid.IsVisible = false;
                        }
                        // A non-empty photo URL is shown and also stored in Settings. Otherwise
                        // the tinted default image is restored.
                        if (res.UserDetails.ProfilePhoto.IsNotNull() && res.UserDetails.ProfilePhoto.Url.IsNotNullAndEmpty())
                        {
                            ProfileImage.Source = res.UserDetails.ProfilePhoto.Url;
                            Settings.ProfilePhoto = res.UserDetails.ProfilePhoto.Url;
                        }
                        else
                        {
                            ProfileImage.Source = "DefaultUser.png";
                            ProfileImage.TintColor = CustomColors.FooterTintTextColor;
                        }
                        if (!string.IsNullOrEmpty(res.UserDetails.Gender))
                        {
                            Gender.Text = res.UserDetails.Gender;
                            this.GenderGrid.IsVisible = true;
                        }
                        else
                        {
                            this.GenderGrid.IsVisible = false;
                        }
                        // "01 Jan 0001" is DateTime's minimum value in this day, month, year text
                        // form. It is treated as no date of birth and hides the row.
                        if (res.UserDetails.DateOfBirth != "01 Jan 0001")
                        {
                            DOB.Text = res.UserDetails.DateOfBirth;
                            this.DateOfBirthGrid.IsVisible = true;
                        }
                        else
                        {
                            this.DateOfBirthGrid.IsVisible = false;
                        }
                        // The four location parts are joined with commas, runs of commas are
                        // collapsed, and commas are trimmed from both ends. For example, country
                        // "UK", an empty county, borough "Camden" and an empty postcode give
                        // "UK,,Camden,", then "UK,Camden,", then "UK,Camden".
                        if (!string.IsNullOrEmpty(res.UserDetails.Country) || !string.IsNullOrEmpty(res.UserDetails.County) || !string.IsNullOrEmpty(res.UserDetails.Borough) || !string.IsNullOrEmpty(res.UserDetails.PostCode))
                        {
                            string address = res.UserDetails.Country + "," + res.UserDetails.County + "," + res.UserDetails.Borough + "," + res.UserDetails.PostCode;
                            address = Regex.Replace(address, @",+", ",");
                            lblLocation.Text = address.Trim(new char[] { ',' });
                            this.LocationGrid.IsVisible = true;
                        }
                        else
                        {
                            this.LocationGrid.IsVisible = false;
                        }
                        MyLabel lblOptInViewMarketing = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                            Text = res.UserDetails.MarketingOptInMessage
                        };
                        // Wrapping each view check box in a disabled StackLayout keeps the
                        // read-only opt-ins from being toggled.
                        StackLayout stkMarketingOptView = new StackLayout
                        {
                            Children =
                            {
                                cbMarketingOptInView
                            },
                            Padding = 0,
                            IsEnabled = false
                        };
                        StackLayout stkMarketingEmailView = new StackLayout
                        {
                            Children =
                            {
                                cbEmailOptInView
                            },
                            Padding = 0,
                            IsEnabled = false
                        };
                        cbMarketingOptInView.Checked = res.UserDetails.MarketingOptin;
                        cbEmailOptInView.Checked = res.UserDetails.EmailNotify;
                        lblEmailNotiView.Text = res.UserDetails.EmailOptInMessage;
                        // The help icon shows only when the help message has text.
                        this.imageEmailHelpOptInView.IsVisible = res.UserDetails.EmailOptInHelpMessage.IsNotNullAndEmpty();
                        gridOptInView.Children.Add(stkMarketingOptView, 1, 0);
                        gridOptInView.Children.Add(lblOptInViewMarketing, 3, 0);
                        gridOptInView.Children.Add(stkMarketingEmailView, 1, 1);
                        gridOptInView.Children.Add(lblEmailNotiView, 3, 1);
                        gridOptInView.Children.Add(imageEmailHelpOptInView, 4, 1);
                        cbEmailOptInView.IsVisible = cbMarketingOptInView.IsVisible = true;
                        gridOptInView.IsVisible = true;

                        // A profile sent without a choices list skips this block and keeps the
                        // earlier choices.
                        if (res.UserDetails.GenderChoices != null && res.UserDetails.GenderChoices.Count > 0)
                        {
                            // The selection is cleared before the new items go in. Each option
                            // uses its Text as both title and value, so the saved gender is the
                            // display text.
                            GenderChoiceList = res.UserDetails.GenderChoices;
                            GenderPicker.SetItemValue(null);
                            List<ListData> itemsource = new List<ListData>();
                            foreach (var itemvalue in res.UserDetails.GenderChoices)
                            {
                                itemsource.Add(new ListData { Title = itemvalue.Text, Value = itemvalue.Text });
                            }
                            GenderPicker.ItemSource(itemsource);
                        }
                        // The date-of-birth text is split on spaces, the month abbreviation is
                        // parsed with "MMM" in the current culture, and the day list is sized to
                        // that month and year. For example, the minimum-date text gives month 1 of
                        // year 1 and so 31 days. A text that does not split into three parts, or
                        // whose month does not parse, is reported, and the day list is left as it
                        // was.
                        if (!string.IsNullOrEmpty(res.UserDetails.DateOfBirth))
                        {
                            try
                            {
                                string[] DOBDate = res.UserDetails.DateOfBirth.Split(' ');
                                Date1 = DOBDate[0];
                                Month1 = DOBDate[1];
                                Year1 = DOBDate[2];
                                var mon = DateTime.ParseExact(Month1, "MMM", CultureInfo.CurrentCulture).Month;
                                getdays(DateTime.DaysInMonth(Convert.ToInt32(Year1), Convert.ToInt32(mon)));
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                            }
                        }
                        else
                        {
                            // With no date of birth, the day list offers 31 days.
                            getdays(31);
                        }

                        // SET DOB PICKER
                        List<ListData> lstDate = new List<ListData>();
                        lstDate.Clear();
                        string Mnt = null;
                        // Month items use the current culture's abbreviated names as titles and
                        // two-digit values "01" to "12". For example, month 3 gets the value "03".
                        // These values end up in the saved date.
                        var monthNames = DateTimeFormatInfo.GetInstance(null);

                        for (int i = 1; i <= 12; i++)
                        {
                            if (i < 10)
                            {
                                Mnt = "0" + Convert.ToString(i);
                            }
                            else
                            {
                                Mnt = Convert.ToString(i);
                            }
                            var month = monthNames.GetAbbreviatedMonthName(i);
                            lstDate.Add(new ListData { Title = month, Value = Mnt });
                        }
                        MonthPicker.ItemSource(lstDate);

                        List<ListData> lstYear = new List<ListData>();
                        lstYear.Clear();
                        // Years run from the current year down to 1919 inclusive, newest first.
                        for (int i = System.DateTime.Now.Year; i >= 1919; i--)
                        {
                            lstYear.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                        }
                        YearPicker.ItemSource(lstYear);

                        //Set Values
                        NameTextbox.Text = res.UserDetails.Name;
                        // The edit fields start from the loaded profile. country and county are
                        // reset here too, so an unsaved address picked earlier is dropped on
                        // reload.
                        EmailAddressTextbox.Text = res.UserDetails.EmailAddress;
                        PhoneNumberTextbox.Text = res.UserDetails.PhoneNumber;
                        country = res.UserDetails.Country;
                        county = res.UserDetails.County;
                        // Gender is preselected from the profile text whether or not it appears in
                        // the choices list.
                        GenderPicker.SetItemValue(new ListData { Title = res.UserDetails.Gender, Value = res.UserDetails.Gender });
                        // getdays has already run above, so setting the day now is not undone by
                        // the clear that getdays performs. The month value is zero-padded to match
                        // the month items, so "Mar" gives 3 and then "03". Any failure hides the
                        // date editor's icon and picker grid.
                        if (res.UserDetails.DateOfBirth != "01 Jan 0001")
                        {
                            try
                            {
                                DatePicker.SetItemValue(new ListData { Title = Date1, Value = Date1 });
                                var getMonth = DateTime.ParseExact(Month1.ToString(), "MMM", CultureInfo.CurrentCulture).Month;
                                if (getMonth < 10)
                                {
                                    MonthPicker.SetItemValue(new ListData { Title = Month1, Value = "0" + Convert.ToString(getMonth) });
                                }
                                else
                                {
                                    MonthPicker.SetItemValue(new ListData { Title = Month1, Value = Convert.ToString(getMonth) });
                                }
                                YearPicker.SetItemValue(new ListData { Title = Year1, Value = Year1 });
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                                DOBImgEdit.IsVisible = DatePickerGrid.IsVisible = false;
                            }
                        }
                        // The clear icon appears only when the loaded location has text. It is not
                        // hidden here for an empty location.
                        Location.Text = res.UserDetails.Location;
                        if (Location.Text.IsNotNullOrEmpty())
                        {
                            imgClear.IsVisible = true;
                        }
                        // Edit-mode opt-ins mirror the view ones, but these check boxes are
                        // enabled, and SaveUserDetails sends their Checked values.
                        MyLabel lblOptInMarketing = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            HorizontalTextAlignment = TextAlignment.Start,
                            Text = res.UserDetails.MarketingOptInMessage
                        };
                        cbMarketingOptIn.Checked = res.UserDetails.MarketingOptin;
                        cbEmailOptIn.Checked = res.UserDetails.EmailNotify;
                        lblEmailNoti.Text = res.UserDetails.EmailOptInMessage;
                        this.imageEmailHelpOptIn.IsVisible = res.UserDetails.EmailOptInHelpMessage.IsNotNullAndEmpty();
                        gridOptIn.Children.Add(cbMarketingOptIn, 1, 0);
                        gridOptIn.Children.Add(lblOptInMarketing, 3, 0);
                        gridOptIn.Children.Add(cbEmailOptIn, 1, 1);
                        gridOptIn.Children.Add(lblEmailNoti, 3, 1);
                        gridOptIn.Children.Add(imageEmailHelpOptIn, 4, 1);
                        gridOptIn.IsVisible = cbEmailOptIn.IsVisible = cbMarketingOptIn.IsVisible = true;
                    }
                    // Tabs are built only on the first successful load. Later reloads keep the
                    // existing tabs, along with their underline and open panel.
                    if (isFirstTime) CreateTab();
                    isFirstTime = false;
                }
                else
                {
                    // Reached only when the service returns null. The error message call is not
                    // awaited.
                    MethodExtensions.ErrorMessage(null);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Tab order is Digital IDs first, but only when there are licence cards, then Account,
        /// then one tab per linked data display name. The initially selected tab is Digital IDs
        /// when cards exist, otherwise Account.
        /// </summary>
        private void CreateTab()
        {
            try
            {
                string selectedTabName = string.Empty;
                string selectedTabId = string.Empty;
                userDetailTab = new List<UserDetailTab>();
                bool HasLicenceCard = false;
                if (res.UserLicenceCards.IsNotNull() && res.UserLicenceCards.Count > 0)
                {
                    imgSetting.IsVisible = false;
                    HasLicenceCard = true;
                    // For this tab the TabId equals the FeatureName "Digital IDs". ChangeTab
                    // therefore receives the same text whether the tab is chosen here or by a tap.
                    userDetailTab.Add(new UserDetailTab { FeatureName = "Digital IDs", TabName = res.LicenceCardString, TabId = "Digital IDs" });
                    selectedTabName = selectedTabId = "Digital IDs";
                }
                UserDetailTab tbAccountDetail = new UserDetailTab { FeatureName = "Account", TabName = res.AccountString, TabId = "Account" };
                // Without cards the Account tab opens first. Its panels are set to match isEdit
                // here before ChangeTab applies the same rules again.
                if (string.IsNullOrEmpty(selectedTabName) && !HasLicenceCard)
                {
                    imgSetting.IsVisible = true;
                    selectedTabName = "Account";
                    selectedTabId = "Account";
                    stkDigitalIds.IsVisible = false;
                    this.stkLinkDataSet.IsVisible = false;
                    if (isEdit)
                    {
                        stkEditAccountDetail.IsVisible = true;
                        stkAccountDetail.IsVisible = false;
                    }
                    else
                    {
                        stkAccountDetail.IsVisible = true;
                        stkEditAccountDetail.IsVisible = false;
                    }
                }
                userDetailTab.Add(tbAccountDetail);
                if (res.IsNotNull() && res.UserDetails.IsNotNull() && res.UserDetails.LinkedDataDisplayNames.IsNotNull() && res.UserDetails.LinkedDataDisplayNames.Count > 0)
                {
                    foreach (var item in res.UserDetails.LinkedDataDisplayNames)
                    {
                        // A linked data set without a display name is labelled with its Id.
                        var substr = item.Name;
                        if (string.IsNullOrEmpty(item.Name))
                        {
                            substr = item.Id;
                        }
                        UserDetailTab tbLinkDataSet = new UserDetailTab { TabId = item.Id, FeatureName = "LinkDataSet", TabName = substr };
                        userDetailTab.Add(tbLinkDataSet);
                    }
                }
                // Selection is by feature name and tab id. For Account both are "Account", and the
                // tab whose TabId matches gets the underline.
                ChangeTab(selectedTabName, selectedTabId);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// async void, so callers continue before any linked data has loaded. Every call rebuilds
        /// all tab items and then sets panel visibility for the chosen feature. For a linked data
        /// set it fetches data first and then builds either the editor or the read-only layout.
        /// </summary>
        private async void ChangeTab(string selectedTabName, string selectedTabId = null)
        {
            try
            {
                stkTab.Children.Clear();
                for (int i = 0; i < userDetailTab.Count; i++)
                {
                    // Each tab is at least a third of the content width. With a content width of
                    // 360, every tab is at least 120 wide, so three tabs fit and more tabs scroll.
                    MyLabel lblTab = new MyLabel { Style = CustomStyles.AppNavBoldLabelStyle, Text = userDetailTab[i].TabName, TextColor = Color.Black, FontSize = CustomFonts.H5, HorizontalTextAlignment = TextAlignment.Center, MinimumWidthRequest = (int)Convert.ToDouble(Settings.ContentWidth) / 3, Padding = 5 };
                    // A zero-height spacer label with a fixed width of one third forces the tab
                    // item to that width even when its title is short.
                    var emptyLbl = new MyLabel { WidthRequest = (int)Convert.ToDouble(Settings.ContentWidth) / 3, MinimumWidthRequest = (int)Convert.ToDouble(Settings.ContentWidth) / 3, HeightRequest = 0, MinimumHeightRequest = 0, Padding = 0, };
                    // The underline shows on the tab whose TabId equals selectedTabId. When no id
                    // is given, it shows on the first tab instead.
                    BoxView boxViewActiveTab = new BoxView { ClassId = $"TB{i}", Style = CustomStyles.ActiveTabBootomWhiteViewStyle, BackgroundColor = CustomColors.PrimaryColorHex, IsVisible = (i == 0 && string.IsNullOrEmpty(selectedTabId)) || selectedTabId == userDetailTab[i].TabId, Margin = new Thickness(0, 0, 0, 0), HeightRequest = 2 };
                    StackLayout stkTabItem = new StackLayout
                    {
                        ClassId = i.ToString(),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = CustomColors.CustomLightSkinColor,
                        Padding = new Thickness(0, 0, 0, 0),
                        Children =
                        {
                            emptyLbl,
                            lblTab,
                            boxViewActiveTab
                        }
                    };
                    stkTabItem.GestureRecognizers.Clear();
                    // TabPaneTGR_Tapped reads ClassId as the tab id and StyleId as the feature
                    // name, so these two overwrite the index-based ClassId set above.
                    stkTabItem.ClassId = userDetailTab[i].TabId;
                    stkTabItem.StyleId = userDetailTab[i].FeatureName;
                    stkTabItem.GestureRecognizers.Add(TabPaneTGR);
                    stkTab.Children.Add(stkTabItem);
                }
                // ID cards are read-only. Save, Delete and the settings icon are hidden, but
                // isEdit itself is left unchanged.
                if (selectedTabName == "Digital IDs")
                {
                    imgSetting.IsVisible = stkDelete.IsVisible = false;
                    stkSave.IsVisible = false;
                    stkDigitalIds.IsVisible = true;
                    stkAccountDetail.IsVisible = false;
                    stkLinkDataSet.IsVisible = false;
                    stkEditAccountDetail.IsVisible = false;
                }
                else if (selectedTabName == "Account")
                {
                    stkDigitalIds.IsVisible = false;
                    stkLinkDataSet.IsVisible = false;
                    if (isEdit)
                    {
                        imgSetting.IsVisible = false;
                        stkEditAccountDetail.IsVisible = true;
                        stkAccountDetail.IsVisible = false;
                        stkSave.IsVisible = stkDelete.IsVisible = true;
                    }
                    else
                    {
                        stkAccountDetail.IsVisible = true;
                        stkEditAccountDetail.IsVisible = false;
                        stkSave.IsVisible = stkDelete.IsVisible = false;
                        imgSetting.IsVisible = true;
                    }
                }
                else if (selectedTabName == "LinkDataSet")
                {
                    imgSetting.IsVisible = true;
                    stkDigitalIds.IsVisible = false;
                    stkAccountDetail.IsVisible = false;
                    stkLinkDataSet.IsVisible = true;
                    stkEditAccountDetail.IsVisible = false;
                    stkLinkDataSet.Children.Clear();
                    linkedDataSubView.ClearData();
                    await GetLinkData(selectedTabId);
                    if (this.isEdit)
                    {
                        imgSetting.IsVisible = false;
                        stkSave.IsVisible = stkDelete.IsVisible = true;
                        ShowPopup(ProgressLoadingView);
                        await Task.Delay(100);
                        // The editor is added to the panel before it loads, and it receives the
                        // tab id, feature name and the fetched UserDetail.
                        stkLinkDataSet.Children.Add(linkedDataSubView);
                        await linkedDataSubView.LoadData(selectedTabId, selectedTabName, this.UserDetail);
                        await Task.Delay(10);
                        ClosePopup();
                    }
                    else
                    {
                        imgSetting.IsVisible = true;
                        stkSave.IsVisible = stkDelete.IsVisible = false;
                        // This calls the private LoadData overload that builds a read-only layout
                        // from UserDetail, not the profile loader.
                        StackLayout stkLinkedDataDetailSubView = await LoadData(selectedTabId);
                        stkLinkDataSet.Children.Add(stkLinkedDataDetailSubView);
                    }
                }
                // Stored last, after the panels are set, so later Save, Cancel and settings-icon
                // taps reopen this same tab.
                currentOpenTab = selectedTabName;
                currentOpenTabId = selectedTabId;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void TabPaneTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The sender is the tab item built in ChangeTab. Its StyleId carries the feature
                // name and its ClassId the tab id.
                if (sender is StackLayout tabItem && tabItem.IsNotNull())
                {
                    ChangeTab(tabItem.StyleId, tabItem.ClassId);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Fetches the linked data for one tab id, sent as Type with the current username. If the
        /// call throws, UserDetail keeps its previous value and the error is reported.
        /// </summary>
        private async Task GetLinkData(string communitytype)
        {
            UserDetailsInput_Mobile i = new UserDetailsInput_Mobile
            {
                Username = Settings.UserName,
                Type = communitytype
            };
            UserServices us = new UserServices();
            try
            {
                ShowPopup(ProgressLoadingView);
                try
                {
                    UserDetail = await us.GetLinkedDatabyCommunityType(i);
                }
                finally
                {
                    ClosePopup();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Builds the read-only layout for the linked data already in UserDetail. Each data item
        /// becomes a label and value row, followed by the links when data items exist. The layout
        /// is returned even after an exception, holding whatever rows were added by then.
        /// </summary>
        private async Task<StackLayout> LoadData(string communitytype)
        {
            StackLayout borderLinkData = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            try
            {
                StackLayout stkLinkData = new StackLayout
                {
                    Spacing = 5,
                    Padding = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                var stkSeparator = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                Grid grLinkload = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},//Name
                        new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)}
                    },
                    ColumnSpacing = 5,
                    RowSpacing = 0
                };
                if (UserDetail.IsNotNull())
                {
                    if (UserDetail.UserDataForMobile != null && UserDetail.UserDataForMobile.Count > 0)
                    {
                        foreach (var item in UserDetail.UserDataForMobile)
                        {
                            Grid gridname = new Grid
                            {
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},//Name
                                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                                },
                                Padding = 5,
                                ColumnSpacing = 0,
                                RowSpacing = 0
                            };
                            LinksLabel label;
                            // A label containing both "{" and "}" and having a LabelLink is drawn
                            // as a single tappable link with custom text. Any other label is drawn
                            // as plain text.
                            if (item.LabelLink.IsNotNullAndEmpty() && item.Label.Contains("}") && item.Label.Contains("{"))
                            {
                                label = new LinksLabel { IsSignleLinkWithCustomText = true, HorizontalOptions = LayoutOptions.StartAndExpand };
                                label.Link = item.LabelLink;
                                label.LinksText = item.Label;
                                gridname.Children.Add(label, 0, 0);
                            }
                            else
                            {
                                var lblm = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = !string.IsNullOrEmpty(item.Label) ? item.Label : "" };
                                gridname.Children.Add(lblm, 0, 0);
                            }
                            var lblv = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = !string.IsNullOrEmpty(item.UsersValue) ? item.UsersValue : " - " };
                            gridname.Children.Add(lblv, 1, 0);
                            // For date fields, the minimum-date texts "01 Jan 0001", "01/01/0001"
                            // and "01/01/0001 00:00:00", and empty values, are all shown as " - ".
                            if (item.DataType.ToLower().Equals("date"))
                            {
                                if (item.UsersValue != "01 Jan 0001" && item.UsersValue != "01/01/0001" && item.UsersValue != "01/01/0001 00:00:00" && !string.IsNullOrEmpty(item.UsersValue))
                                {
                                    lblv.Text = item.UsersValue;
                                }
                                else
                                {
                                    lblv.Text = " - ";
                                }
                            }

                            BoxView boxView1 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                            Grid grSingleMember = new Grid
                            {
                                ColumnDefinitions =
                                {
                                    new ColumnDefinition {Width = new GridLength(0, GridUnitType.Absolute)},
                                    new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)}
                                },
                                RowDefinitions =
                                {
                                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                                },
                                ColumnSpacing = 15,
                                RowSpacing = 0
                            };
                            grSingleMember.Children.Add(gridname, 1, 0);
                            borderLinkData.Children.Add(grSingleMember);
                        }
                        if (UserDetail.LinksForMobile != null && UserDetail.LinksForMobile.Count > 0)
                        {
                            Grid grLink = new Grid
                            {
                                ColumnDefinitions =
                            {
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},//Name
                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                            },
                                RowSpacing = 5,
                                ColumnSpacing = 0,
                                Padding = new Thickness(10, 0, 10, 0)
                            };

                            // Links fill a two-column grid row by row. With three links, they go
                            // to column 0 row 0, column 1 row 0, then column 0 row 1.
                            int r = 0, c = 0;
                            stkLinkData.Children.Add(new SeparatorView());
                            foreach (var item in UserDetail.LinksForMobile)//link view
                            {
                                // The link URL travels in ClassId, and the shared tap handler
                                // reads it from there.
                                MyLabelWithUnderLine lbllink = new MyLabelWithUnderLine { Text = item.Text, ClassId = item.Link, Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                                lbllink.GestureRecognizers.Add(LinkTapGestureRecognizer);
                                if (c == 2)
                                {
                                    c = 0;
                                    r++;
                                }
                                grLink.Children.Add(lbllink, c++, r);
                                // Exactly one link is placed straight into the outer layout, and
                                // the grid is not added. With two or more links, the grid is added
                                // after the loop.
                                if (UserDetail.LinksForMobile.Count == 1)
                                {
                                    borderLinkData.Children.Add(lbllink);
                                }
                            }
                            if (UserDetail.LinksForMobile.Count != 1)
                            {
                                borderLinkData.Children.Add(grLink);
                            }
                        }
                    }
                    else
                    {
                        // A "-----" message stands in for the data when UserDetail is null or has
                        // no data items.
                        borderLinkData.Children.Add(new MessageInnerCell("-----"));
                    }
                }
                else
                {
                    borderLinkData.Children.Add(new MessageInnerCell("-----"));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            return borderLinkData;
        }
        private void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped label's ClassId holds the URL set in LoadData(string). The page push
                // is not awaited.
                MyLabelWithUnderLine recognizer = (MyLabelWithUnderLine)sender;
                App.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(recognizer.ClassId));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Leaving edit mode and reopening the same tab swaps the read-only panel back in.
                // For a linked data set this refetches the data, dropping edits made in the
                // editor.
                isEdit = stkSave.IsVisible = stkDelete.IsVisible = false;
                this.imgSetting.IsVisible = true;
                this.ChangeTab(this.currentOpenTab, this.currentOpenTabId);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// The save is routed by the open feature. On the Digital IDs tab nothing is saved and
        /// nothing changes.
        /// </summary>
        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool isSavedSuccessfully = false;
                if (this.currentOpenTab == "Account")
                {
                    isSavedSuccessfully = await SaveUserDetails();
                }
                else if (this.currentOpenTab == "LinkDataSet")
                {
                    isSavedSuccessfully = await this.linkedDataSubView.SaveLinkedDataButton_Clicked();
                }

                // Only a successful save leaves edit mode and reopens the tab. A failed save keeps
                // the form open with the user's input.
                if (isSavedSuccessfully)
                {
                    isEdit = stkDelete.IsVisible = false;
                    imgSetting.IsVisible = true;
                    stkSave.IsVisible = false;
                    this.ChangeTab(this.currentOpenTab, this.currentOpenTabId);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void PhoneTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Dialing goes through the platform service registered for PhoneCallEmail.
                DependencyService.Get<PhoneCallEmail>().MakeQuickCall(Phone.Text);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Only February's length depends on the year. For month value "02" the day list becomes 29
        /// in a leap year and 28 otherwise. Other months are left alone.
        /// </summary>
        public async void GetLeapYearDays(object sender, ListData e)
        {
            try
            {
                if ((MonthPicker.SelectedItem.Value.Equals("02")))
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// When no year is chosen yet, the current year is used. The day count therefore matches
        /// whichever year ends up applying, once that year is picked and GetLeapYearDays re-checks
        /// February.
        /// </summary>
        public async void GetDaysOfMonth(object sender, ListData e)
        {
            try
            {
                if (YearPicker.SelectedItem == null)
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
                else
                {
                    getdays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Clears the selected day and fills days 1 to count as unpadded text values. For example,
        /// count 30 gives "1" to "30". Any day chosen earlier must be picked again.
        /// </summary>
        public void getdays(int count)
        {
            try
            {
                List<ListData> lstDate = new List<ListData>();
                lstDate.Clear();
                DatePicker.SetItemValue(null);
                for (int i = 1; i <= count; i++)
                {
                    lstDate.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                }
                DatePicker.ItemSource(lstDate);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void TGRimgClear_Tapped(object sender, EventArgs e)
        {
            try
            {
                imgClear.IsVisible = false;
                // The chained assignment empties all three fields at once, so a later save sends
                // no location, country or county.
                county = country = Location.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Returns true only when the server replies "Success". In that case it has already left
        /// edit mode and started a reload, so the caller only needs to reopen the tab.
        /// </summary>
        private async Task<bool> SaveUserDetails()
        {
            bool isSuccess = false;
            try
            {
                EditUserProfileInputModel EditUserProfileObj = new EditUserProfileInputModel();
                // ValidateDate returns "" when all three pickers are set, null when none are set
                // or for other partial choices, and a message when month and year are set without
                // a day. Both "" and null continue the save.
                string validatedateError = ValidateDate();
                if (validatedateError == "" || validatedateError == null)
                {
                    if (validatedateError != null)
                    {
                        // With all pickers set, the date is sent as year, month value and day
                        // value joined by hyphens. For example, month "03" and day "5" give the
                        // year followed by "-03-5", with the month padded and the day not padded.
                        string dateOFBrith = YearPicker.SelectedItem.Value + "-" + MonthPicker.SelectedItem.Value + "-" + DatePicker.SelectedItem.Value;
                        EditUserProfileObj.DateOfBirth = dateOFBrith;
                    }
                    else
                    {
                        // When ValidateDate returns null, the loaded date-of-birth text is sent
                        // back unchanged.
                        EditUserProfileObj.DateOfBirth = res.UserDetails.DateOfBirth;
                    }
                    EditUserProfileObj.CurrentUserName = Settings.UserName;
                    EditUserProfileObj.Name = NameTextbox.Text;
                    EditUserProfileObj.EmailAddress = EmailAddressTextbox.Text;
                    // The email loaded from the profile is sent alongside the new one.
                    EditUserProfileObj.OldEmailAddress = res.UserDetails.EmailAddress;
                    EditUserProfileObj.PhoneNumber = PhoneNumberTextbox.Text;
                    // Gender is sent only when one is selected. Otherwise the field is left unset
                    // on the input model.
                    if (GenderPicker.SelectedItem != null)
                    {
                        EditUserProfileObj.Gender = GenderPicker.SelectedItem.Value;
                    }
                    EditUserProfileObj.Country = country;
                    EditUserProfileObj.County = county;
                    EditUserProfileObj.Location = Location.Text;
                    EditUserProfileObj.MarketingOptin = cbMarketingOptIn.Checked;
                    EditUserProfileObj.EmailNotify = cbEmailOptIn.Checked;

                    // The validator gets the model and the email behaviour's validity. Any result
                    // other than "Success" is shown as the error text.
                    string validationResult = EditUserProfileUtility.IsValidUserDetail(EditUserProfileObj, EmailBehav.IsValid);
                    if (validationResult == "Success")
                    {
                        string returnResult = "";
                        ShowPopup(ProgressLoadingView);
                        // SaveEditProfileV1 catches its own exceptions and returns a message
                        // instead, so the overlay is closed on the next line in either case.
                        returnResult = await SaveEditProfileV1(EditUserProfileObj);
                        ClosePopup();
                        if (returnResult == "Success")
                        {
                            isEdit = stkDelete.IsVisible = false;
                            imgSetting.IsVisible = true;
                            this.stkSave.IsVisible = false;
                            // The reload is not awaited, so the page refreshes its rows after this
                            // method has already returned true.
                            LoadData();
                            isSuccess = true;
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(null, returnResult);
                        }
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, validationResult);
                    }
                }
                else
                {
                    await DisplayAlert("Warning", validatedateError, "Cancel");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            return isSuccess;
        }
        /// <summary>
        /// Decides how the date of birth is sent. "" means use the pickers, null means keep the
        /// loaded date, and "Day is incorrect" blocks the save.
        /// </summary>
        private string ValidateDate()
        {
            if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem == null && YearPicker.SelectedItem == null)
            {
                return null;
            }
            else if (DatePicker.SelectedItem == null && MonthPicker.SelectedItem != null && YearPicker.SelectedItem != null)
            {
                return "Day is incorrect";
            }
            else if (DatePicker.SelectedItem != null && MonthPicker.SelectedItem != null && YearPicker.SelectedItem != null)
            {
                return "";
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Shows the chosen photo through a stream factory and clears the tint that the default
        /// image uses. It returns false only if setting the image throws, and callers then show the
        /// "too large" message.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            try
            {
                BoxView boxView1 = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                Grid gridPhoto = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},//Name
                        new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength(50, GridUnitType.Absolute)},//Name
                        new ColumnDefinition {Width = new GridLength(10, GridUnitType.Absolute)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    },
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                ImageSource imageSource = ImageSource.FromStream(() => result.GetStream());
                ProfileImage.Source = imageSource;
                ProfileImage.TintColor = Color.Transparent;
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private async void AddProfileImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only active while editing on the Account tab, whose TabId is "Account". Photo
                // taps at any other time do nothing.
                if (isEdit && currentOpenTabId == "Account")
                {
                    //Check Storage and Camera Permissions
                    await MethodExtensions.AskStorageAndCamera();

                    PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    PermissionStatus statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                    // Continues when either camera or storage-read permission is granted. Each
                    // menu choice then checks its own permission again before opening.
                    if (status == PermissionStatus.Granted || statusStorage == PermissionStatus.Granted)
                    {
                        var action = "";
                        try
                        {
                            action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                        }
                        catch (Exception exsub)
                        {
                        }

                        if (action == "From Camera")
                        {
                            if (status == PermissionStatus.Granted)
                            {
                                try
                                {
                                    // The try covers only queuing this work. The lambda runs later
                                    // on the main thread, outside this try and after the handler
                                    // has returned.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                                        {
                                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                            return;
                                        }
                                        // The photo is stored at compression quality 70, without
                                        // saving to the album and without metadata.
                                        var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                                        {
                                            Directory = "Sample",
                                            Name = "test.jpg",
                                            CompressionQuality = 70,
                                            SaveToAlbum = false,
                                            SaveMetaData = false
                                        });
                                        // A null file, as happens on cancel, leaves the current
                                        // photo and SelectedMediaFile unchanged.
                                        if (file == null)
                                            return;
                                        if (!AddImage(file))
                                            await this.DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                        else
                                        {
                                            // The file and its base64 text are stored only after
                                            // the photo is shown, so a save uploads exactly what
                                            // the user sees.
                                            SelectedMediaFile = file;
                                            ProfileImageString = MediaUtility.ConvertMediaToBase64String(file);
                                        }
                                    });
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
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
                                        if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                                        {
                                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                            return;
                                        }
                                        var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                                        {
                                            SaveMetaData = false,
                                            RotateImage = false
                                        });
                                        // A null file leaves the photo unchanged, as in the camera
                                        // path.
                                        if (file == null)
                                            return;
                                        if (!AddImage(file))
                                            await this.DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                        else
                                        {
                                            SelectedMediaFile = file;
                                            ProfileImageString = MediaUtility.ConvertMediaToBase64String(file);
                                        }
                                    });
                                }
                                catch (Exception ex)
                                {
                                    ExceptionHelper.CommanException(ex);
                                }
                            }
                            else
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                            }
                        }
                    }
                    else if (status != PermissionStatus.Unknown)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Sends the account edit as a multipart POST to "User/EditUserProfile_V1". The body holds
        /// an optional "file" part with the photo and a "Data" part with the model as JSON. It
        /// returns the server's Result text, or "Something went wrong." on any exception.
        /// </summary>
        public async Task<string> SaveEditProfileV1(EditUserProfileInputModel input)
        {
            try
            {
                EditUserProfileObj EditUserProfileObj = new EditUserProfileObj();
                EditUserProfileObj.EditUserProfileDetail = input;
                // A new client is created per call, with a 10-minute timeout and the service base
                // URL.
                HttpClient client = new HttpClient
                {
                    Timeout = new TimeSpan(0, 10, 0),
                    BaseAddress = new Uri(ServiceHelper.ServiceUrl)
                };
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                // The multipart body uses a fixed boundary string.
                MultipartFormDataContent dataContent = new MultipartFormDataContent("---8d0f01e6b3b5dafaaadaad");
                if (SelectedMediaFile != null)
                {
                    // The photo stream is copied into memory so its bytes can be sent as an
                    // octet-stream part named "file", with the file name taken from the photo's
                    // path.
                    Stream stream = SelectedMediaFile.GetStream();
                    using (var ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        var fileContent = new ByteArrayContent(ms.ToArray());
                        fileContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/octet-stream");
                        fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = System.IO.Path.GetFileName(SelectedMediaFile.Path)
                        };
                        dataContent.Add(fileContent);
                    }
                }
                try
                {
                    StringContent stringContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(EditUserProfileObj), Encoding.UTF8, "application/json");
                    dataContent.Add(stringContent, "Data");
                    HttpResponseMessage response = await client.PostAsync("User/EditUserProfile_V1", dataContent);
                    // The body is read by blocking on the read task. It is then deserialised, and
                    // its Result becomes the return value.
                    string strValue = response.Content.ReadAsStringAsync().Result;
                    ReturnResult ResultObj = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnResult>(strValue);
                    return ResultObj.Result;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                    return "Something went wrong.";
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                return "Something went wrong.";
            }
        }
        /// <summary>
        /// Asks for confirmation through the current page of the NavigationPage. On a "success"
        /// reply, compared case-insensitively, it clears the stored session and community settings,
        /// resets the theme and opens the login screen. Any other reply is shown in a warning
        /// popup.
        /// </summary>
        private async void DeleteAccountTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (await ((NavigationPage)Application.Current.MainPage).CurrentPage.DisplayAlert("Alert", "Are you sure you want to delete your account? if you continue to delete, it will remove all the bookings linked to this account.", "YES", "NO"))
                {
                    //Continue to Delete Account
                    ShowPopup(ProgressLoadingView);
                    var result = await us.DeleteAccount(Settings.UserName);
                    // The overlay closes before the reply is checked, so it is gone on both paths.
                    ClosePopup();
                    if (result.ToLower() == "success")
                    {
                        Settings.UserName = null;
                        Settings.FirstName = null;
                        Settings.SelectedCountry = null;
                        Settings.CurrentCommunityId = null;
                        Settings.CurrentCommunityName = null;
                        Settings.CurrentCommunitySlug = null;
                        Settings.ProfilePhoto = null;
                        Settings.HasLinkedAC = false;
                        App.ConfirmInvitationUrl = null;
                        CommunityUtility.SetCommunityTheme(null);

                        MethodExtensions.OpenLoginScreen(true);
                    }
                    else
                    {
                        var pop = new DeleteAccountWarningView(result);
                        ShowPopup(pop, 0, 0, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void EditAccountSettingTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Sets edit mode and reopens the same tab, so ChangeTab swaps in the edit panel or
                // the linked data editor.
                isEdit = stkSave.IsVisible = stkDelete.IsVisible = true;
                imgSetting.IsVisible = false;
                this.ChangeTab(this.currentOpenTab, this.currentOpenTabId);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void EditButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Sets the same edit flags as the settings icon but does not call ChangeTab, so
                // the panels do not swap by themselves here.
                isEdit = stkSave.IsVisible = stkDelete.IsVisible = true;
                imgSetting.IsVisible = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void AddNewLinkedAccountTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The new page receives the gender options from the most recent profile load that
                // included them.
                App.Current.MainPage.Navigation.PushAsync(new CreateLinkedAccountPage(GenderChoiceList));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void Location_Focused(object sender, FocusEventArgs e)
        {
            // Focus is dropped at once, and the address search popup opens on the current page
            // instead. If MainPage is a NavigationPage its current page is used, otherwise
            // MainPage itself, cast to CustomContentPage in both cases.
            Location.Unfocus();
            var autoCompleteLocationPopup = new AutoCompleteLocationPopup(false);
            if (App.Current.MainPage.GetType() == typeof(NavigationPage))
            {
                var page = ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage);
                page.ShowPopup(autoCompleteLocationPopup, 0, 0, true);
            }
            else
            {
                var page = ((CustomContentPage)App.Current.MainPage);
                page.ShowPopup(autoCompleteLocationPopup, 0, 0, true);
            }
        }
        private void AutoCompleteLocationPopup_SelectAddressEvent(object sender, AddressModel selectedAddress)
        {
            try
            {
                // A null address changes nothing. Otherwise the text, coordinates, country and
                // county (taken from the address's State) are stored, the edit fields lose focus,
                // and the clear icon is shown.
                if (selectedAddress != null)
                {
                    Location.Text = selectedAddress.Address;
                    latitude = selectedAddress.Latitude.ToString();
                    longitude = selectedAddress.Longitude.ToString();
                    country = selectedAddress.Country;
                    county = selectedAddress.State;
                    Location.Unfocus();
                    NameTextbox.Unfocus();
                    EmailAddressTextbox.Unfocus();
                    PhoneNumberTextbox.Unfocus();
                    imgClear.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void ShowHelpText(string text)
        {
            // The one shared popup gets the new text each time before it is shown. A null text
            // gives an empty popup.
            popupview.HelpLabel.Text = text;
            ShowPopup(popupview, 0, 0, true);
        }
    }
}
