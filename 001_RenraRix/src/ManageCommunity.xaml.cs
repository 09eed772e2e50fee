/*
 * Builds a Xamarin.Forms page that either creates a new community or edits the current one, chosen
 * once by the constructor flag. The constructor lays out the controls through
 * GenerateCommunityFormGrid and wires the save button to CreateNewButton_Clicked or
 * SaveButton_Clicked. OnAppearing then fills the form from CommunityServices, through
 * getCommunityDetailsForCreateNew or getCommunityDetails. The loaded EditCommunityView is kept in
 * Details and the administrators in AdministratorsList; the edit save reads both back, along with
 * the latitude, longitude, country and county fields that the location popup's address event
 * fills. Each service call is wrapped in the shared loading popup, and each save runs its input
 * through a validator before calling the service, going back a page on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;


namespace RenraRix
{
    public class ManageCommunity : CustomContentPage
    {
        /// <summary>
        /// One loading popup shared by every service call on this page. ShowPopup and ClosePopup
        /// pair around each await, and each catch block also calls ClosePopup, because a throwing
        /// await skips the normal close.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        private HeaderWithLableView LabelHeaderView = new HeaderWithLableView();
        private HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        /// <summary>
        /// Hidden by default. The constructor makes it visible only in edit mode, where it is the
        /// last child of PageContent.
        /// </summary>
        private FooterView MyFooterView = new FooterView {IsVisible = false};
        /// <summary>
        /// One popup reused by both help icons. ShowHelpText only swaps its HelpLabel text before
        /// showing it, so whichever icon was tapped last decides what it says.
        /// </summary>
        private AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// Starts as an empty EditCommunityView and is replaced only when getCommunityDetails gets
        /// a non-null response. SaveButton_Clicked reads its EditForm latitude, longitude, country
        /// and county as fallbacks, and its IsCMCommunity flag.
        /// </summary>
        EditCommunityView Details = new EditCommunityView();
        MyLabel NameLabel = new MyLabel {Text = CustomStrings.NAME, Style = CustomStyles.MyLabelStyle};
        MyEntry NameEntry = new MyEntry {Style = CustomStyles.MyEntryStyle, Placeholder = "Name *"};
        MyEntry NetworkCodeEntry = new MyEntry {Style = CustomStyles.MyEntryStyle, Placeholder = "Enter a network access code"};
        MyLabel DescriptionLabel = new MyLabel { Text = CustomStrings.DESCRIPTION, Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// Text starts equal to the placeholder string, so until the user types or
        /// getCommunityDetails overwrites it, the field holds that string and
        /// CreateNewButton_Clicked sends it as the description.
        /// </summary>
        MyEditor DescriptionEditor = new MyEditor {Style = CustomStyles.MyEditorStyle, Placeholder = CustomStrings.Description_Placeholder, Text = CustomStrings.Description_Placeholder};
        RenraRix.Controls.CheckBox isPrivateCheckBox = new RenraRix.Controls.CheckBox{Style = CustomStyles.MyCheckBoxStyle, DefaultText = CustomStrings.PRIVATE, HorizontalOptions = LayoutOptions.CenterAndExpand, MinimumWidthRequest = 90, WidthRequest = 90};
        MyLabel PrivateLabel = new MyLabel { Text = CustomStrings.PRIVATE };
        MyLabel LocationLabel = new MyLabel { Text = CustomStrings.LOCATION, Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// Like DescriptionEditor, Text starts as the placeholder string. Focusing this control
        /// never opens a keyboard; the constructor's Focused handler turns it into the address
        /// popup.
        /// </summary>
        LocationEditor Location = new LocationEditor { WidthRequest = 200, Style = CustomStyles.LocationEntryStyle, VerticalOptions = LayoutOptions.FillAndExpand, Placeholder = CustomStrings.Location_Placeholder, Text = CustomStrings.Location_Placeholder };
        MyLabel PostCodeLabel = new MyLabel {Text = CustomStrings.POSTCODE, Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// Filled from the selected address's ZipCode or from the loaded EditForm.PostCode.
        /// </summary>
        MyEntry PostCodeEntry = new MyEntry { Style = CustomStyles.MyEntryStyle };
        /// <summary>
        /// These four strings are written only by the address popup handler. They stay null until
        /// an address is picked; SaveButton_Clicked then falls back to Details.EditForm for each
        /// empty one, while CreateNewButton_Clicked sends them as they are.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string country { get; set; }
        public string county { get; set; }
        MyLabel PrimaryContactPickerLabel = new MyLabel
        {
            Text = CustomStrings.PRIMARY_CONTACT,
            Style = CustomStyles.MyLabelStyle            
        };

        /// <summary>
        /// Its items carry each PrimaryContactList entry's Value, so the selected Value is sent as
        /// PrimaryContact without any lookup.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomListPicker PrimaryContactPicker = new RenraRix.ViewModels.Pickers.CustomListPicker(
                                                                                Constants.Select_primary_Contact,
                                                                                null, null, true,
                                                                                null, null, false, false, false, false,false);

        RenraRix.Controls.CheckBox AllowMemberRequestCheckBox = new RenraRix.Controls.CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "ACCESS REQUESTS REQUIRE ADMINISTRATOR APPROVAL"};
        /// <summary>
        /// Administrator entries from the loaded details, set only when that list is non-empty.
        /// SaveButton_Clicked searches it by Text to turn the notification picker's selection back
        /// into an administrator Value.
        /// </summary>
        public List<SelectListItem> AdministratorsList { get; set; }
        public string tmpRegionName { get; set; }
        MyLabel RequestNotificationPickerLabel = new MyLabel
        {
            Text = "SEND ACCESS REQUEST NOTIFICATIONS TO",
            Style = CustomStyles.MyLabelStyle
        };

        /// <summary>
        /// Its items use the display Text as their Value, for both SecurityTypes and
        /// Administrators, so the save handler has to map the chosen text back through
        /// AdministratorsList.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomListPicker RequestNotificationReceiverPicker = new RenraRix.ViewModels.Pickers.CustomListPicker(
                                                                                            Constants.Select_request_notification_receiver,
                                                                                            null, null, true,
                                                                                            null, null, false, false, false, false, false);

        MyLabel PaymentReceiverPickerLabel = new MyLabel
        {
            Text = "WHO CAN RECEIVE PAYMENTS?",
            Style = CustomStyles.MyLabelStyle,
            VerticalTextAlignment = TextAlignment.Start
        };

        /// <summary>
        /// Items keep each PaymentRecivers entry's server Value, which is sent unchanged as
        /// whocanrecivepayments, or null when nothing is selected.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomListPicker PaymentReceiverPicker = new RenraRix.ViewModels.Pickers.CustomListPicker(
                                                                                Constants.Select_payment_receiver,
                                                                                null, null, true,
                                                                                null, null, false, false, false, false, false);

        MyLabel SportLabel = new MyLabel { Text = CustomStrings.SPORT, Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// In create mode this is filled with sport names whose Value equals Text. The edit layout
        /// does not place it in any grid; there it only holds the loaded sport set through
        /// SetItemValue, which SaveButton_Clicked reads back.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomListPicker SportPicker = new RenraRix.ViewModels.Pickers.CustomListPicker(
                                                                        "Select Sport *",
                                                                        null, null, true,
                                                                        null, null, false, false, false, false, false);
        MyLabel CommunityType = new MyLabel { Text = CustomStrings.TYPE, Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// Also left out of the edit layout. getCommunityDetails still sets its items and
        /// selection, so SaveButton_Clicked can send the loaded type back, or null when no item is
        /// selected.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomListPicker CommunityTypePicker = new RenraRix.ViewModels.Pickers.CustomListPicker(
                                                                                Constants.Select_Type,
                                                                                null, null, true,
                                                                                null, null, false, false, false, false, false);
        MyLabel FaceBookLabel = new MyLabel { Text = CustomStrings.FACEBOOK, Style = CustomStyles.MyLabelStyle };
        MyEntry FacebookEntry = new MyEntry { Placeholder = "www.facebook.com/", Style = CustomStyles.MyEntryStyle };
        MyLabel TwitterLabel = new MyLabel { Text = CustomStrings.TWITTER, Style = CustomStyles.MyLabelStyle };
        MyEntry TwitterEntry = new MyEntry { Placeholder = "www.twitter.com/", Style = CustomStyles.MyEntryStyle };
        MyLabel InstagramLabel = new MyLabel { Text = CustomStrings.INSTAGRAM, Style = CustomStyles.MyLabelStyle };
        MyEntry InstagramEntry = new MyEntry { Placeholder = "www.instagram.com/", Style = CustomStyles.MyEntryStyle };
        MyLabel WebsiteLabel = new MyLabel { Text = CustomStrings.WEBSITE, Style = CustomStyles.MyLabelStyle };
        MyEntry WebsiteEntry = new MyEntry { Placeholder = "www.", Style = CustomStyles.MyEntryStyle };
        MyLabel NetworkCodeLabel = new MyLabel { Text = CustomStrings.NETWORK_CODE, Style = CustomStyles.MyLabelStyle };

        MyImage LocationImg = new MyImage 
        { 
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.LocationImageSource,
            Style = CustomStyles.FormsImageViewStyle, VerticalOptions = LayoutOptions.StartAndExpand};

        MyImage NameImg = new MyImage 
        { 
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.NameImageSource,
            Style = CustomStyles.FormsImageViewStyle };

        MyImage DescriptionImg = new MyImage 
        { 
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.DescriptionImageSource,
            Style = CustomStyles.FormsImageViewStyle, VerticalOptions = LayoutOptions.Start };

        MyImage SportImg = new MyImage 
        { 
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.SportImageSource, 
            Style = CustomStyles.FormsImageViewStyle };

        MyImage NetworkCodeImg = new MyImage 
        { 
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.EnterImageSource,
            Style = CustomStyles.FormsImageViewStyle };

        MyLabel QuickPlayLabel = new MyLabel { Text = "QUICK PLAY TITLE", Style = CustomStyles.MyLabelStyle };
        MyEntry QuickPlayEntry = new MyEntry { Placeholder = "Arrange a Game", Style = CustomStyles.MyEntryStyle };

        MyLabel lblGPString = new MyLabel { Text = "SIGN UP TITLE", Style = CustomStyles.MyLabelStyle };
        MyEntry txtGPString = new MyEntry { Placeholder = "Sign Up", Style = CustomStyles.MyEntryStyle };

        MyLabel TeamDeadlineLabel = new MyLabel { Text = "TEAM SHEET DEADLINE", Style = CustomStyles.MyLabelStyle };

        /// <summary>
        /// SaveButton_Clicked treats a SelectedDate in year 1 as no date chosen.
        /// getCommunityDetails sets a date only when the server string parses as dd/MM/yyyy.
        /// </summary>
        RenraRix.ViewModels.Pickers.CustomDatePicker TeamDeadlinePicker = new RenraRix.ViewModels.Pickers.CustomDatePicker("Select date",false ,"dd/MM/yyyy","-");

        RenraRix.Controls.CheckBox AllownewsPost = new RenraRix.Controls.CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "ALLOW ANYONE TO POST TO THE NEWS FEED"};
        RenraRix.Controls.CheckBox KeepnewsPost = new RenraRix.Controls.CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "KEEP NEWS POSTS" };
       
        /// <summary>
        /// Set once in the constructor. It picks the layout, the save handler and which loader
        /// OnAppearing runs, and none of these change for the life of the page.
        /// </summary>
        bool isEditMode { get; set; }
        /// <summary>
        /// Optional constructor value. When it is non-empty, the create layout prefills
        /// NetworkCodeEntry with it and disables the entry.
        /// </summary>
        string NetworkCode { get; set; }
        /// <summary>
        /// Set by getCommunityDetailsForCreateNew, as "" when the server sends none.
        /// CreateNewButton_Clicked uses it whenever NetworkCodeEntry is empty; it is still null if
        /// that load has not finished or has failed.
        /// </summary>
        string DefaultNetworkCode { get; set; }
        BoxView BoxForNormality = new BoxView() { Style = CustomStyles.FormsAutoHeightIconViewStyle };
        MyLabel NormalityHeaderLabel = new MyLabel{ Style = CustomStyles.MyHeaderLabelStyle, Text = "Normality", TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// The Normality label and footer stacks start hidden. The edit-mode constructor block
        /// fills and shows them, and getCommunityDetails then ties their visibility to
        /// IsCMCommunity.
        /// </summary>
        StackLayout Normalitylblstack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, IsVisible = false };
        MyLabel NormalityLabel = new MyLabel{ Style = CustomStyles.MyHeaderLabelStyle, Text = "A Player's normal team is established after they have played for it.", IsVisible = false, Margin = new Thickness(10, 10, 10, 0)};
        StackLayout NormalitylFooterblstack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal, IsVisible = false };
        MyLabel NormalityTempLabel = new MyLabel{ Style= CustomStyles.MyLabelStyle, Text = "Once a player's normal team is established they can no longer play for teams below that team.",IsVisible = false,Margin = new Thickness(10, 0, 10, 10) };

        /// <summary>
        /// The first two columns have zero width, so the BoxView placed in column 0 takes no space
        /// and the header label stack in column 2 fills the row.
        /// </summary>
        Grid NormalityHeaderGrid = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition{ Width = 0 },
                new ColumnDefinition{ Width = 0},
                new ColumnDefinition{ Width = new GridLength(10, GridUnitType.Star)}
            },
            RowSpacing = 0,
            ColumnSpacing = 0,
            IsVisible = false,
            BackgroundColor = CustomColors.HeaderStackBgColorHex
        };
        Grid NormalityMainHeaderGrid1 = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
            },
            RowSpacing = 0,
            ColumnSpacing = 0,
            IsVisible = false
        };
        Grid NormalityMainGrid1 = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = 195 },
                new ColumnDefinition { Width = 50 },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
            },

            ColumnSpacing = 5,
            RowSpacing = 10,
            Padding = 10,
            IsVisible = false
        };
        StackLayout NormalityMainstack1 = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(0, 10, 0, 20), Spacing = 0 };
        MyLabel TeamPlayerPlayLabel = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "A Player's normal team is established after they have played for it" };
        /// <summary>
        /// Numeric keyboard only. The text is still parsed with Convert.ToInt32 on save, so
        /// anything the keyboard lets through that is not an integer ends the save in the catch.
        /// </summary>
        MyEntry Entry1 = new MyEntry { Style = CustomStyles.MyEntryStyle, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = 50, MinimumHeightRequest = 50, WidthRequest = 100, MinimumWidthRequest = 100, Keyboard = Keyboard.Numeric, Placeholder = "e.g.2", HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(30, 0, 30, 0) };
        MyLabel TeamPlayerPlayTimeLabel1 = new MyLabel { Style = CustomStyles.FixtureRequestLabelStyle, Text = "A Player's normal team is established after they have played for it", LineBreakMode = LineBreakMode.WordWrap };
        MyLabel TeamPlayerPlayTimeLabel2 = new MyLabel { Style = CustomStyles.FixtureRequestLabelStyle, Text = "times", LineBreakMode = LineBreakMode.WordWrap, Margin = new Thickness(30, 0, 30, 0) };
        /// <summary>
        /// Checked from the start, so a community whose details carry no PlayDownType begins on the
        /// constant option. Its CheckedChanged handler and radio2's keep the two options exclusive.
        /// </summary>
        public RenraRix.Controls.CustomRadioButton radio1 = new RenraRix.Controls.CustomRadioButton { Style = CustomStyles.MyRadioButtonStyle, Checked = true, Text = "A Player's normal team is established after they have played for it.", Margin = new Thickness(0, 0, 10, 0) };
        RenraRix.Controls.CheckBox checkbox1 = new RenraRix.Controls.CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "A Player's normal team is established after they have played for it" };
        Grid NormalityMainGrid2 = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = 50 },
                new ColumnDefinition { Width = 30 }
            },
            ColumnSpacing=5,
            RowSpacing = 10,
            Padding = 10,
            IsVisible = false
        };
        StackLayout NormalityMainstack2 = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(0, 0, 0, 20), Spacing = 0 };
        RenraRix.Controls.CheckBox checkbox2 = new RenraRix.Controls.CheckBox { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "A Player's normal team is established after they have played for it" };
        MyEntry Entry2 = new MyEntry { Style = CustomStyles.MyEntryStyle, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = 50, MinimumHeightRequest = 50, WidthRequest = 100, MinimumWidthRequest = 100, Keyboard = Keyboard.Numeric, Placeholder = "e.g.5", HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(30, 0, 30, 0) };
        MyLabel TeamPlayerPlayPersentLabel1 = new MyLabel { Style = CustomStyles.FixtureRequestLabelStyle, Text = "A Player's normal team is established after they have played for it", LineBreakMode = LineBreakMode.WordWrap };
        MyLabel TeamPlayerPlayPersentLabel2 = new MyLabel { Style = CustomStyles.FixtureRequestLabelStyle, Text = "% of the season's matches for that team.", LineBreakMode = LineBreakMode.WordWrap, Margin = new Thickness(30, 0, 30, 0) };
        public RenraRix.Controls.CustomRadioButton radio2 = new RenraRix.Controls.CustomRadioButton { Style = CustomStyles.MyRadioButtonStyle, Text = "A Player's normal team is established after they have played for it.", Margin = new Thickness(0, 0, 10, 0) };
        /// <summary>
        /// Edit-mode grid with column 2 as the label column and column 4 as the star-width input
        /// column. The constructor resets column 2 to EditCommunityLabelWidth in edit mode;
        /// CommunityForm1Grid and LocationGrid share this column scheme.
        /// </summary>
        Grid CommunityFormGrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength( CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
            },
            Style = CustomStyles.FormGridStyle
        };

        /// <summary>
        /// The only form grid shown in create mode. Column 1 holds the icons, sized to the icon
        /// plus 5, and column 2 holds the inputs.
        /// </summary>
        Grid CreateCommunityFormGrid = new Grid()
        {
            IsVisible = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength( CustomStyles.MyGridIconSize+5 , GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
            },
            RowSpacing = 10,
            Padding = new Thickness(0, 10, 0, 0),
            Style = CustomStyles.FormGridStyle
        };

        Grid CommunityForm1Grid = new Grid()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength( CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
            },
            Style = CustomStyles.FormGridStyle
        };
        Grid LocationGrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(CustomStyles.CreateCommunityLabelWidth, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
            },
            Style = CustomStyles.FormGridStyle
        };
        /// <summary>
        /// Edit-only news settings: each checkbox sits in column 0 and its help icon in the
        /// auto-width column 2, with a 5-unit spacer between them.
        /// </summary>
        Grid OtherSettingGrid = new Grid()
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(1,  GridUnitType.Auto) }
            },
            ColumnSpacing = 5,
            RowSpacing = 10,
            Padding = 10,
            IsVisible = false
        };

        /// <summary>
        /// While true, the radio handlers leave the other entry's text alone. getCommunityDetails
        /// sets it to true before choosing a radio from loaded data and back to false once a
        /// Constant or Percent type is applied, so any other type value leaves it true for the rest
        /// of the page's life.
        /// </summary>
        bool isFirst { get; set; }
        /// <summary>
        /// Builds the whole page in one pass. The layout depends only on _isEditMode and is fixed
        /// afterwards, while field values arrive later from OnAppearing.
        /// </summary>
        public ManageCommunity(bool _isEditMode, string _NetworkCode = "")
        {
            isEditMode = _isEditMode;
            NetworkCode = _NetworkCode;

            LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            LabelHeaderView.LeftImageStack.IsVisible = false;
            MyButton Savebutton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = CustomStrings.Save};
            MyButton Cancelbutton = new MyButton { Style = CustomStyles.CancelButtonStyle, Text = CustomStrings.Cancel };
            Cancelbutton.Clicked += CancelButton_Clicked;

            Grid MyGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = 15,
                RowSpacing = 0,
                Padding = new Thickness(15, 0, 15, 15),
                Children = { { Savebutton, 0, 0 }, { Cancelbutton, 1, 0 } }
            };
            string HeaderMsg = CustomStrings.CreateCommunity;
            LabelHeaderView.HeaderlblText.Text = HeaderMsg;
            // Edit mode wires SaveButton_Clicked, shows the footer and prefixes the header with
            // the current community name; a community named Alpha reads "Alpha - " followed by the
            // EditCommunity text.
            if (isEditMode)
            {
                HeaderMsg = CustomStrings.EditCommunity;
                Savebutton.Clicked += SaveButton_Clicked;
                MyFooterView.IsVisible = true;
                LabelHeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - " + HeaderMsg;
            }
            else
            {
                // Create mode shows no footer, so the button row also gets top padding to keep it
                // off the form.
                MyGrid.Padding = new Thickness(15, 15, 15, 15);
                Savebutton.Clicked += CreateNewButton_Clicked;
                
            }

            // Fills the field grids for the chosen mode and sets OtherSettingGrid's visibility;
            // the page stacks built below then place those grids.
            GenerateCommunityFormGrid(isEditMode);

            Grid MyPageGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            Xamarin.Forms.BoxView BoxForOtherSettings = new Xamarin.Forms.BoxView() { Style = CustomStyles.FormsTitleNameBlueIconViewStyle, BackgroundColor = CustomColors.HeaderStackBgColorHex, HeightRequest = 35 };
            MyLabel OtherSettingHeaderLabel = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = HeaderMsg };

            MyPageGrid.Children.Add(OtherSettingHeaderLabel, 2, 0);

            MyImage AllownewsPostHelp = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.HelpQuestionSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.HeaderButtonSize,
                WidthRequest = CustomStyles.HeaderButtonSize
            };
            // Each help icon gets its own tap recognizer, and both route through ShowHelpText and
            // the single shared popupview.
            TapGestureRecognizer gesture_1 = new TapGestureRecognizer();
            gesture_1.Tapped += (sender, e) =>
            {
                ShowHelpText("Tick this to allow anyone to post to the news feed. If you untick this only administrators can post to the news feed.");
            };
            AllownewsPostHelp.GestureRecognizers.Add(gesture_1);

            OtherSettingGrid.Children.Add(AllownewsPost, 0, 0);
            OtherSettingGrid.Children.Add(AllownewsPostHelp, 2, 0);

            MyImage KeepnewsPostHelp = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.HelpQuestionSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.HeaderButtonSize,
                WidthRequest = CustomStyles.HeaderButtonSize
            };
            TapGestureRecognizer gesture_2 = new TapGestureRecognizer();
            gesture_2.Tapped += (sender, e) =>
            {
                ShowHelpText("If you tick this your news posts will stay in your news feed until you delete them. If you untick this your news posts will be automatically deleted after 3 months.");
            };
            KeepnewsPostHelp.GestureRecognizers.Add(gesture_2);

            OtherSettingGrid.Children.Add(KeepnewsPost, 0, 1);
            OtherSettingGrid.Children.Add(KeepnewsPostHelp, 2, 1);

            // The label column is index 2 in all three edit grids, so all three are widened
            // together to keep their labels aligned.
            if (isEditMode)
            {
                CommunityFormGrid.ColumnDefinitions[2].Width = new GridLength(CustomStyles.EditCommunityLabelWidth);
                CommunityForm1Grid.ColumnDefinitions[2].Width = new GridLength(CustomStyles.EditCommunityLabelWidth);
                LocationGrid.ColumnDefinitions[2].Width = new GridLength(CustomStyles.EditCommunityLabelWidth);
            }

            // Focusing the location field unfocuses it at once and opens the address autocomplete
            // popup on the current page. When the app root is a NavigationPage, that is its
            // CurrentPage cast to CustomContentPage; otherwise the root itself is cast.
            Location.Focused += (sender, e) =>
            {
                Location.Unfocus();
                var LocationPopup = new AutoCompleteLocationPopup(false);

                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(LocationPopup, 0, 0, true);
                else
                    ((CustomContentPage)Application.Current.MainPage).ShowPopup(LocationPopup, 0, 0, true);

            };

            // Subscribed through the popup class name, so this is a static event. The handler
            // copies the picked address into the form and the four location fields, then unfocuses
            // the inputs. A null address changes nothing, and any exception inside the handler is
            // swallowed.
            AutoCompleteLocationPopup.SelectAddressEvent += ((object sender, AddressModel selectedAddress) =>
            {
                try
                {
                    if (selectedAddress != null)
                    {
                        Location.Text = selectedAddress.Address;
                        PostCodeEntry.Text = selectedAddress.ZipCode;
                        latitude = selectedAddress.Latitude.ToString();
                        longitude = selectedAddress.Longitude.ToString();
                        country = selectedAddress.Country;
                        county = selectedAddress.State;

                        Location.Unfocus();
                        PostCodeEntry.Unfocus();
                        NameEntry.Unfocus();
                        DescriptionEditor.Unfocus();
                    }
                }
                catch (Exception)
                {
                }
            });

            Grid BoxForMyPageGrid = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = 0
            };

            // This runs in the constructor, before Details is loaded, so the Normality section is
            // built for every community in edit mode; getCommunityDetails shows it only when the
            // loaded details report IsCMCommunity.
            if (isEditMode)
            {
                // This local shadows the field of the same name. The label shown in the Normality
                // header is this black-text one, not the field.
                MyLabel NormalityHeaderLabel = new MyLabel { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Style = CustomStyles.MyHeaderBlackTxtLabelStyle, Text = "Normality" };
                var NormalityHeaderLabelStack = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(10, 10, 10, 0), Spacing = 0, BackgroundColor = CustomColors.ListPickerBgColorHex, HeightRequest = 30, Children = { NormalityHeaderLabel } };

                NormalityHeaderGrid.Children.Add(BoxForOtherSettings, 0, 0);
                NormalityHeaderGrid.Children.Add(NormalityHeaderLabelStack, 2, 0);

                // Each option stacks vertically as its radio, then its numeric entry, then the
                // trailing text ("times" or the percent sentence).
                NormalityMainstack1.Children.Add(radio1);
                NormalityMainstack1.Children.Add(Entry1);
                NormalityMainstack1.Children.Add(TeamPlayerPlayTimeLabel2);

                NormalityMainstack2.Children.Add(radio2);
                NormalityMainstack2.Children.Add(Entry2);
                NormalityMainstack2.Children.Add(TeamPlayerPlayPersentLabel2);

                Normalitylblstack.Children.Add(NormalityLabel);
                NormalitylFooterblstack.Children.Add(NormalityTempLabel);

                Normalitylblstack.IsVisible = true;
                NormalitylFooterblstack.IsVisible = true;

                NormalityLabel.IsVisible = true;
                NormalityTempLabel.IsVisible = true;
                NormalityHeaderGrid.IsVisible = true;

                var NormalityStack = new StackLayout
                {
                    Children = { Normalitylblstack, NormalityMainstack1, NormalityMainstack2, NormalitylFooterblstack }
                };

                BoxForMyPageGrid.Children.Add(NormalityStack, 1, 0);
                
            }
            // The edit page stacks the form grids in display order: header, core fields, location,
            // network and contact fields, news settings, then the Normality section and the
            // buttons.
            if (isEditMode)
            {
                var MyPageContent = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children = { LabelHeaderView, CreateCommunityFormGrid, CommunityFormGrid, LocationGrid, CommunityForm1Grid, OtherSettingGrid, NormalityHeaderGrid, BoxForMyPageGrid, MyGrid },
                        Spacing = 0
                    }
                };

                PageContent = new StackLayout
                {
                    Children = { MyHeader, MyPageContent, MyFooterView },
                    Spacing = 0,
                    BackgroundColor = Color.White
                };
            }
            else
            {
                // Create mode shows only the header, the create grid and the buttons. The edit
                // grids exist but are never added to the page.
                var MyPageContent = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Children = { LabelHeaderView, CreateCommunityFormGrid, MyGrid },
                        Spacing = 0
                    }
                };

                PageContent = new StackLayout
                {
                    Children = { MyHeader, MyPageContent, MyFooterView },
                    Spacing = 0,
                    BackgroundColor = Color.White
                };
            }

            UpdateContent();            
            // Acts only when radio1 becomes checked. It enables Entry1, disables Entry2, unchecks
            // radio2 and, unless isFirst, clears Entry2. Example: with Entry1 "2" and Entry2 "5",
            // choosing radio1 empties Entry2, so the save sends PlayDownPercent null and
            // PlayDownConstant 2.
            radio1.CheckedChanged += (s, e) =>

            {
                if (e.Value)
                {
                    Entry1.IsEnabled = true;
                    Entry2.IsEnabled = false;
                    radio2.Checked = false;
                    if (!isFirst)
                    {
                        Entry2.Text =null;
                    }
                }
            };           
            // Mirror of radio1's handler. Choosing radio2 enables Entry2, disables and (unless
            // isFirst) clears Entry1, and unchecks radio1, whose own handler ignores the false
            // value.
            radio2.CheckedChanged += (s, e) =>
            {
                if (e.Value)
                {
                    Entry2.IsEnabled = true;
                    Entry1.IsEnabled = false;
                    radio1.Checked = false;
                    if (!isFirst)
                    {
                        Entry1.Text = null;
                    }
                }
            };
        }

        /// <summary>
        /// Sets the shared popup's label and shows it; the text is replaced on every call, never
        /// appended.
        /// </summary>
        private void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            ShowPopup(popupview, 0, 0, true);
        }
        /// <summary>
        /// Runs each time the page appears, so coming back to it reloads the details and overwrites
        /// anything typed since the last load.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (isEditMode)
                getCommunityDetails();
            else
                getCommunityDetailsForCreateNew();
        }      

        /// <summary>
        /// Pops without saving and without awaiting the navigation task.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync(); 
        }
        /// <summary>
        /// Returns true whenever a popup is active, which marks the hardware back press as handled
        /// so the page stays; otherwise the default back behaviour runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return PopupIsActive || base.OnBackButtonPressed();
        }

        /// <summary>
        /// An async void event handler, so no caller can observe its exceptions. The outer catch
        /// handles every failure by closing the popup and showing the generic error.
        /// </summary>
        public async void CreateNewButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                CreateCommunityInput CreateData = new CreateCommunityInput();

                CreateData.Name = NameEntry.Text;           
                CreateData.Description = DescriptionEditor.Text;
                // An empty entry falls back to DefaultNetworkCode. Example: entry "" with a loaded
                // default "ABC" sends "ABC", while entry "XYZ" sends "XYZ" whatever the default
                // is.
                CreateData.NetworkCode = string.IsNullOrEmpty(NetworkCodeEntry.Text) ? DefaultNetworkCode : NetworkCodeEntry.Text;

                // With no sport chosen, Sport is sent as null, and it is left to the validator
                // below to reject or accept it.
                if (SportPicker.SelectedItem != null)
                {
                    CreateData.Sport = SportPicker.SelectedItem.Value;
                }
                else
                {
                    CreateData.Sport = null;
                }

                CreateData.CommunityLocation = Location.Text;
                // Type is filled with the app name for every app except "synorex", where it is
                // left unset. The comparison ignores case.
                if (!ServiceHelper.AppName.ToLower().Equals("synorex"))
                    CreateData.Type = ServiceHelper.AppName;

                CreateData.Latitude = latitude;
                CreateData.Longitude = longitude;
                CreateData.Country = country;
                CreateData.County = county;
                CreateData.IsPrivate = isPrivateCheckBox.Checked;
              

                // The validator returns Constants.Success or a message. A message is shown as a
                // warning and no service call is made.
                string Msg = UtilityCreateCommunityInput.CheckValidCommunityInput(CreateData);
                if (Msg == Constants.Success)
                {
                    CommunityServices CommunityServices = new CommunityServices();
                    CreateCommunityInputModel CreatCommunityModel = new CreateCommunityInputModel();
                    CreatCommunityModel.CreateCommunityInput = CreateData;
                    CreatCommunityModel.UserName = Settings.UserName;
                    string result = "";
                    // The loading popup is shown before the await and closed after it. If the call
                    // throws, ClosePopup is skipped and the catch closes it and shows the error
                    // message.
                    ShowPopup(ProgressLoadingView, true);
                    result = await CommunityServices.CreateCommunity(CreatCommunityModel);
                    ClosePopup();   
                    // On success the app root's navigation stack is popped, which returns from
                    // this page when it is the top page there.
                    if (result == Constants.Success)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        // Any non-success result string is passed to ErrorMessage for display.
                        await MethodExtensions.ErrorMessage(null, result);
                    }
                }
                else
                {
                    await DisplayAlert(Constants.Warning, Msg, Constants.OK);
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Copies every field into EditCommunityInput, applying fallbacks for empty location
        /// values, validates it, and calls EditCommunity. The model's RavenId gets the full
        /// CurrentCommunityId, while the input's Id gets only the part after the first "/".
        /// </summary>
        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                EditCommunityInput EditData = new EditCommunityInput();

                EditData.Name = NameEntry.Text;
                EditData.Description = DescriptionEditor.Text;
                // This has no null check. If no sport is selected it throws and the outer catch
                // ends the save with the error message.
                EditData.Sport = SportPicker.SelectedItem.Value;
                // Always sent as true; no control on this page sets it.
                EditData.EnableTeamLeagues = true;
                if (CommunityTypePicker.SelectedItem != null)
                {
                    EditData.CommunityType = CommunityTypePicker.SelectedItem.Value;
                }
                else
                {
                    EditData.CommunityType = null;
                }

                EditData.CommunityLocation = Location.Text;
                // An empty string counts as unset, just like null. Example: with latitude "" and
                // Details.EditForm.Latitude "51.5", "51.5" is sent; the same rule applies to
                // longitude, country and county below.
                if (string.IsNullOrEmpty(latitude))
                {
                    EditData.Latitude = Details.EditForm.Latitude;
                }
                else
                {
                    EditData.Latitude = latitude;
                }

                if (string.IsNullOrEmpty(longitude))
                {
                    EditData.Longitude = Details.EditForm.Longitude;
                }
                else
                {
                    EditData.Longitude = longitude;
                }
                if (string.IsNullOrEmpty(country))
                {
                    EditData.Country = Details.EditForm.Country;
                }
                else
                {
                    EditData.Country = country;
                }
                if (string.IsNullOrEmpty(county))
                {
                    EditData.County = Details.EditForm.County;
                }
                else
                {
                    EditData.County = county;
                }
                // Sent exactly as typed. Unlike the create path, an empty entry here has no
                // default to fall back on.
                EditData.NetworkCode = NetworkCodeEntry.Text;
                if (!ServiceHelper.AppName.ToLower().Equals("synorex"))
                    EditData.Type = ServiceHelper.AppName;

                EditData.Facebook =FacebookEntry.Text;
                EditData.Twitter = TwitterEntry.Text;
                EditData.Instagram = InstagramEntry.Text;
                EditData.Website = WebsiteEntry.Text;
                EditData.QuickPlayString = QuickPlayEntry.Text;
                EditData.GroupPlayString = txtGPString.Text;
                EditData.ApproveRequests = AllowMemberRequestCheckBox.Checked;
                EditData.IsPrivate = isPrivateCheckBox.Checked;
                EditData.AllowAnyonePostNews = AllownewsPost.Checked;
                EditData.IsKeepOldPosts = KeepnewsPost.Checked;
                // A non-numeric value, such as "2a", makes Convert.ToInt32 throw. The outer catch
                // then shows the error message and nothing is saved.
                if (Entry1.Text != null && Entry1.Text != "")
                {
                    // Entry1 sets the type to Constant first. A non-empty Entry2 below overrides
                    // it to Percent, and the radio checks after that override both.
                    EditData.PlayDownConstant = Convert.ToInt32(Entry1.Text);
                    EditData.PlayDownType = Constants.Constant;
                }
                else
                {
                    EditData.PlayDownConstant = null;

                }
                if (Entry2.Text != null && Entry2.Text != "")
                {
                    // A value beyond the int range, such as "3000000000", also throws
                    // (OverflowException) and ends the save in the outer catch.
                    EditData.PlayDownPercent = Convert.ToInt32(Entry2.Text);
                    EditData.PlayDownType = Constants.Percent;
                }
                else
                {
                    EditData.PlayDownPercent = null;
                }                
                // The radio state wins over the entries. Example: with Entry1 "2", Entry2 "5" and
                // radio1 checked, Entry2 first sets Percent, radio1 resets it to Constant, and
                // both 2 and 5 are sent. With no radio checked, the type comes from the last
                // non-empty entry; with both entries empty as well, it stays unset.
                if (radio1.Checked)
                {
                    EditData.PlayDownType = Constants.Constant;
                }
                if (radio2.Checked)
                {
                    EditData.PlayDownType = Constants.Percent;
                }
                // DateTime's default value has year 1, so that year is read as no date picked and
                // TeamSheetDeadline is sent as null.
                if (TeamDeadlinePicker.SelectedDate.Year != 1)
                {
                    // Sent with dashes, while getCommunityDetails parses the loaded value with
                    // slashes (dd/MM/yyyy).
                    EditData.TeamSheetDeadline = TeamDeadlinePicker.SelectedDate.ToString("dd-MM-yyyy");
                }
                else
                {
                    EditData.TeamSheetDeadline = null;
                }
                // Keeps the part after the first "/". Example: "communities/42" gives "42". With
                // no "/", IndexOf returns -1, so Substring(0) keeps the whole id.
                EditData.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                EditData.Slug = Settings.CurrentCommunitySlug;
                // assign community notification id
                try
                {
                    // The picker's Value is the administrator's display text, so it is matched
                    // against AdministratorsList by Text; if two entries match, the last one wins.
                    // A null selection or a null AdministratorsList throws here, the exception is
                    // swallowed, and RequestReceiver stays unset.
                    string notificationvalue = RequestNotificationReceiverPicker.SelectedItem.Value;

                    foreach (var item in AdministratorsList)
                    {
                        if (item.Text == notificationvalue)
                        {
                            EditData.RequestReceiver = item.Value;
                        }
                    }
                }
                catch (Exception ex)
                {

                }
                try
                {
                    // A null selection throws, and the exception is swallowed, leaving
                    // PrimaryContact unset instead of failing the save.
                    string primaryContactvalue = PrimaryContactPicker.SelectedItem.Value;
                    EditData.PrimaryContact = primaryContactvalue;
                }
                catch (Exception ex)
                {

                }
                if (PaymentReceiverPicker.SelectedItem != null)
                {
                    EditData.whocanrecivepayments = PaymentReceiverPicker.SelectedItem.Value;
                }
                else
                {
                    EditData.whocanrecivepayments = null;
                }
                // Details starts as an empty view, so this is false until getCommunityDetails has
                // loaded a community that reports IsCMCommunity.
                EditData.IsCMCommunity = Details.IsNotNull() && Details.IsCMCommunity;
                string Msg = UtilityEditCommunityInput.CheckValidCommunityInput(EditData);
                if (Msg == Constants.Success)
                {
                    CommunityServices CommunityServices = new CommunityServices();
                    EditCommunityInputModel EditCommunityModel = new EditCommunityInputModel();
                    EditCommunityModel.EditCommunityInput = EditData;
                    // RavenId gets the full CurrentCommunityId, including any prefix before "/",
                    // unlike EditData.Id above.
                    EditCommunityModel.RavenId = Settings.CurrentCommunityId;
                    EditCommunityModel.UserName = Settings.UserName;
                    string result = "";
                    ShowPopup(ProgressLoadingView, true);
                    result = await CommunityServices.EditCommunity(EditCommunityModel);
                    ClosePopup();
                    if (result == Constants.Success)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        // Unlike the create path, a failed edit shows the service result in a
                        // plain alert with an empty title.
                        await DisplayAlert("", result, Constants.OK);
                    }
                }
                else
                {
                    await DisplayAlert(Constants.Warning, Msg, Constants.OK);
                }
            }

            catch (Exception ex)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Loads the current community's edit form and fills every control from it. It runs from
        /// OnAppearing in edit mode, and it sets Details and AdministratorsList, which
        /// SaveButton_Clicked depends on.
        /// </summary>
        public async void getCommunityDetails()
        {
            CommunityServices CommunityServices = new CommunityServices();
           
            try
            {
                // Same id rule as the save: only the text after the first "/" is sent, or the
                // whole id when there is no "/".
                string CommunityId = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                EditCommunityView EditDetails = new EditCommunityView();
                ShowPopup(ProgressLoadingView, true);
                EditDetails = await CommunityServices.GetCommunityDetailsById(CommunityId, Settings.UserName);
                ClosePopup();
                // A null response keeps the previous Details and shows the generic error without
                // touching the controls.
                if (EditDetails != null)
                {
                    Details = EditDetails;
                    // These five sections are tied together to one flag, so they all show or all
                    // hide.
                    NormalityHeaderGrid.IsVisible = Normalitylblstack.IsVisible = NormalityMainstack1.IsVisible = NormalityMainstack2.IsVisible = NormalitylFooterblstack.IsVisible = EditDetails.IsCMCommunity;
                    // isFirst is raised while the loaded type selects a radio, so the radio
                    // handlers do not clear the other entry. Only a Constant or Percent type
                    // lowers it again.
                    if (EditDetails.EditForm.PlayDownType != null)
                    {
                        isFirst = true;
                        if (EditDetails.EditForm.PlayDownType==Constants.Constant)
                        {
                            radio1.Checked = true;
                            radio2.Checked = false;
                            isFirst = false;
                        }
                        if (EditDetails.EditForm.PlayDownType == Constants.Percent)
                        {
                            radio2.Checked = true;
                            radio1.Checked = false;
                            isFirst = false;
                        }
                    }
                    else
                    {
                        // With no stored type, the constant option is chosen, which matches
                        // radio1's default.
                        radio1.Checked = true;
                    }
                    // The entries are filled after the radios are set, so any text that a radio
                    // handler cleared is replaced by the loaded values.
                    if (EditDetails.EditForm.PlayDownConstant != null)
                    {
                        Entry1.Text = (EditDetails.EditForm.PlayDownConstant).ToString();
                    }
                    if (EditDetails.EditForm.PlayDownPercent != null)
                    {
                        Entry2.Text = (EditDetails.EditForm.PlayDownPercent).ToString();
                    }

                    NameEntry.Text = EditDetails.EditForm.Name;
                    //get notification id                    
                    if (EditDetails.SecurityTypes.Count > 0)
                    {
                        // Item Values are the display texts. selectedItem stays an empty ListData
                        // when no entry is Selected, and with several Selected the last one wins.
                        // When administrators exist, the Administrators block below replaces these
                        // items and this selection.
                        this.RequestNotificationReceiverPicker.SetItemValue(null);
                        List<ListData> listDataList = new List<ListData>();
                        ListData selectedItem = new ListData();
                        foreach (var item in EditDetails.SecurityTypes)
                        {
                            listDataList.Add(new ListData { Title = item.Text, Value = item.Text });
                            if (item.Selected == true)
                            {
                                try
                                {
                                    selectedItem.Title = item.Text;
                                    selectedItem.Value = item.Text;
                                }
                                catch(Exception ex)
                                {

                                }
                            }
                        }

                        RequestNotificationReceiverPicker.ItemSource(listDataList);
                        RequestNotificationReceiverPicker.SetItemValue(selectedItem);
                    }
                    // Unlike the other lists, each item keeps the server Value, which is what the
                    // save sends back. A null list throws on Count and ends in the catch.
                    if (EditDetails.PaymentRecivers.Count > 0)
                    {
                        List<ListData> listDataList = new List<ListData>();
                        ListData selectedItem = new ListData();
                        foreach (var item in EditDetails.PaymentRecivers)
                        {
                            listDataList.Add(new ListData { Title = item.Text, Value = item.Value });
                            if (item.Selected == true)
                            {
                                try
                                {
                                    selectedItem.Title = item.Text;
                                    selectedItem.Value = item.Value;
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }

                        PaymentReceiverPicker.ItemSource(listDataList);
                        PaymentReceiverPicker.SetItemValue(selectedItem);
                    }
                    //get Community Type                
                    if (EditDetails.CommunityTypes.Count > 0)
                    {
                        // Types are keyed by their text. The same empty-selection and
                        // last-Selected-wins rules as the notification list apply here.
                        this.CommunityTypePicker.SetItemValue(null);
                        List<ListData> listDataList = new List<ListData>();
                        ListData selectedItem = new ListData();
                        foreach (var item in EditDetails.CommunityTypes)
                        {
                            listDataList.Add(new ListData { Title = item.Text, Value = item.Text });
                            if (item.Selected == true)
                            {
                                try
                                {
                                    selectedItem.Title = item.Text;
                                    selectedItem.Value = item.Text;
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }

                        CommunityTypePicker.ItemSource(listDataList);
                        CommunityTypePicker.SetItemValue(selectedItem);
                    }
                    // The sport is set directly as the selection, with no item list, and this is
                    // the value SaveButton_Clicked reads back.
                    SportPicker.SetItemValue(new ListData { Title = EditDetails.EditForm.Sport, Value = EditDetails.EditForm.Sport });
                    DescriptionEditor.Text = EditDetails.EditForm.Description;
                    // Filled from the top-level DefaultLocation, not from EditForm.
                    Location.Text = EditDetails.DefaultLocation;
                    PostCodeEntry.Text = EditDetails.EditForm.PostCode;
                    NetworkCodeEntry.Text = EditDetails.EditForm.NetworkCode;
                    FacebookEntry.Text = EditDetails.EditForm.Facebook;
                    TwitterEntry.Text = EditDetails.EditForm.Twitter;
                    InstagramEntry.Text = EditDetails.EditForm.Instagram;
                    WebsiteEntry.Text = EditDetails.EditForm.Website;
                    QuickPlayEntry.Text = EditDetails.EditForm.QuickPlayString;
                    txtGPString.Text = EditDetails.EditForm.GroupPlayString;
                    AllowMemberRequestCheckBox.Checked = EditDetails.EditForm.ApproveRequests;
                    // Privacy comes from the top-level IsPrivate, while the other checkboxes read
                    // EditForm.
                    isPrivateCheckBox.Checked = EditDetails.IsPrivate;
                    try
                    {
                        // Parsed with the en-GB culture as dd/MM/yyyy. Any other shape throws, the
                        // exception is swallowed, and the picker keeps its previous date.
                        if (!string.IsNullOrEmpty(EditDetails.EditForm.TeamSheetDeadline))
                            TeamDeadlinePicker.SetDate(DateTime.ParseExact(EditDetails.EditForm.TeamSheetDeadline, "dd/MM/yyyy", CultureInfo.GetCultureInfo("en-GB")));
                    }
                    catch (Exception ex)
                    {
                        
                    }
                
                    AllownewsPost.Checked = EditDetails.EditForm.AllowAnyonePostNews;
                    KeepnewsPost.Checked = EditDetails.EditForm.IsKeepOldPosts;
                    // Only a non-empty Administrators list refreshes both pickers below.
                    // PrimaryContactList is iterated without its own count check, so a null list
                    // there throws into the outer catch.
                    if (EditDetails.Administrators.Count > 0)
                    {
                        AdministratorsList = EditDetails.Administrators;
                        this.PrimaryContactPicker.SetItemValue(null);
                        this.RequestNotificationReceiverPicker.SetItemValue(null);
                        List<ListData> PrimarilListDataList = new List<ListData>();
                        ListData PrimarySelectedItem = new ListData();
                        List<ListData> listDataList = new List<ListData>();
                        ListData selectedItem = new ListData();

                        foreach (var item in EditDetails.PrimaryContactList)
                        {
                            PrimarilListDataList.Add(new ListData { Title = item.Text, Value = item.Value });
                            if (item.Selected == true)
                            {
                                try
                                {
                                    PrimarySelectedItem.Title = item.Text;
                                    PrimarySelectedItem.Value = item.Value;
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }

                        PrimaryContactPicker.ItemSource(PrimarilListDataList);
                        PrimaryContactPicker.SetItemValue(PrimarySelectedItem);

                        // Administrators are keyed by their display text, which is why
                        // SaveButton_Clicked maps the selection back through AdministratorsList.
                        foreach (var item in EditDetails.Administrators)
                        {
                            listDataList.Add(new ListData { Title = item.Text, Value = item.Text });
                            if (item.Selected == true)
                            {
                                try
                                {
                                    selectedItem.Title = item.Text;
                                    selectedItem.Value = item.Text;
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }

                        RequestNotificationReceiverPicker.ItemSource(listDataList);
                        RequestNotificationReceiverPicker.SetItemValue(selectedItem);
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                // Closes the loading popup when the await or any later step throws, then shows the
                // generic error.
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }
        }     

        /// <summary>
        /// Create-mode loader. It fills SportPicker with the available sports and stores the
        /// server's default network code for CreateNewButton_Clicked.
        /// </summary>
        public async void getCommunityDetailsForCreateNew()
        {
            CommunityServices CommunityServices = new CommunityServices();

            try
            {                
                CreateCommunityView CreatCommunityDetails = new CreateCommunityView();
                ShowPopup(ProgressLoadingView, true);
                CreatCommunityDetails = await CommunityServices.GetCreateCommunityDetails_V1(Settings.UserName);
                ClosePopup();
                if (CreatCommunityDetails != null)
                {
                    // Sport names serve as both Title and Value, and no item is preselected, so
                    // the user must pick one.
                    if (CreatCommunityDetails.Sports.Count > 0)
                    {
                        this.SportPicker.SetItemValue(null);
                        List<ListData> listDataList = new List<ListData>();
                        foreach (var item in CreatCommunityDetails.Sports)
                        {
                            listDataList.Add(new ListData { Title = item.Text, Value = item.Text });
                        }

                        SportPicker.ItemSource(listDataList);
                    }

                    // A null or empty code becomes "", so once this load succeeds, an empty entry
                    // on create sends "" instead of null.
                    DefaultNetworkCode = string.IsNullOrEmpty(CreatCommunityDetails.CreateForm.NetworkCode) ? "" : CreatCommunityDetails.CreateForm.NetworkCode;
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null, null);
            }

        }


        /// <summary>
        /// Lays out the controls for one mode only. The create branch fills CreateCommunityFormGrid
        /// and returns early; the edit branch fills CommunityFormGrid, LocationGrid and
        /// CommunityForm1Grid. It is called once, so each control is added to at most one grid.
        /// </summary>
        void GenerateCommunityFormGrid(bool isEditMode)
        {
            var MyHorizontalDivisionLineList = new List<BoxView>();
            // The loop runs for i = 0 through 18, giving 19 white boxes for the zero-offset first
            // column of the edit grids.
            for (int i = 0; i <= 18; i++)
            {
                var BoxForDivisionLine = new Xamarin.Forms.BoxView() { Style = CustomStyles.FormsIconViewStyle, BackgroundColor = Color.White };
                MyHorizontalDivisionLineList.Add(BoxForDivisionLine);
            }

            int CreateCommunityFormGridRow = 0;
            // Create rows trace as: 0 name, 1 and 2 description, 3 sport, 4 location, 5 network
            // code, 6 the private checkbox.
            if (!isEditMode)
            {
                CreateCommunityFormGridRow = 0;
                OtherSettingGrid.IsVisible = false;
                CreateCommunityFormGrid.IsVisible = true;
                CreateCommunityFormGrid.Children.Add(NameImg, 1, CreateCommunityFormGridRow);
                CreateCommunityFormGrid.Children.Add(NameEntry, 2, CreateCommunityFormGridRow++);
                // The Add overload takes left, right, top and bottom with exclusive ends, so this
                // icon fills column 1 and rows 1 and 2.
                CreateCommunityFormGrid.Children.Add(DescriptionImg, 1, 2, CreateCommunityFormGridRow, CreateCommunityFormGridRow + 2);
                CreateCommunityFormGrid.Children.Add(DescriptionEditor, 2, 3, CreateCommunityFormGridRow, CreateCommunityFormGridRow + 2);
                CreateCommunityFormGridRow += 2;
                CreateCommunityFormGrid.Children.Add(SportImg, 1, CreateCommunityFormGridRow);
                CreateCommunityFormGrid.Children.Add(SportPicker, 2, CreateCommunityFormGridRow++);
                CreateCommunityFormGrid.Children.Add(LocationImg, 1, CreateCommunityFormGridRow);
                CreateCommunityFormGrid.Children.Add(Location, 2, CreateCommunityFormGridRow++);
                CreateCommunityFormGrid.Children.Add(NetworkCodeImg, 1, CreateCommunityFormGridRow);
                CreateCommunityFormGrid.Children.Add(NetworkCodeEntry, 2, CreateCommunityFormGridRow++);
                // A network code passed to the constructor is prefilled and locked, so
                // CreateNewButton_Clicked always sends it rather than DefaultNetworkCode.
                if (!string.IsNullOrEmpty(NetworkCode))
                {
                    NetworkCodeEntry.Text = NetworkCode;
                    NetworkCodeEntry.IsEnabled = false;
                }
                // Placed in column 0 and spanned over all four columns, so the checkbox can center
                // across the full form width.
                CreateCommunityFormGrid.Children.Add(isPrivateCheckBox, 0, CreateCommunityFormGridRow++);
                Grid.SetColumnSpan(isPrivateCheckBox, 4);

                // The early return keeps create mode from also filling the edit grids below.
                return;
            }
            // News settings are shown only in edit mode; the create branch above hides them.
            OtherSettingGrid.IsVisible = true;

            int index = 0;
            int form1GridIndex = 0;

            // Edit rows in CommunityFormGrid trace as: 0 name, 1 and 2 description, 3 the private
            // checkbox.
            CommunityFormGrid.Children.Add(MyHorizontalDivisionLineList[0], 0, index);
            CommunityFormGrid.Children.Add(NameLabel, 2, index);
            CommunityFormGrid.Children.Add(NameEntry, 4, index);
            index++;
            CommunityFormGrid.Children.Add(MyHorizontalDivisionLineList[1], 0, index);
            CommunityFormGrid.Children.Add(MyHorizontalDivisionLineList[2], 0, index + 1);
            CommunityFormGrid.Children.Add(DescriptionLabel, 2, index);
            // Spans column 4 only (right bound 5 is exclusive) and rows 1 and 2, matching the two
            // boxes placed in column 0.
            CommunityFormGrid.Children.Add(DescriptionEditor, 4, 5, index, index + 2);
            index += 2;
            CommunityFormGrid.Children.Add(MyHorizontalDivisionLineList[3], 0, index);
            CommunityFormGrid.Children.Add(isPrivateCheckBox, 4, index);

            LocationGrid.Children.Add(MyHorizontalDivisionLineList[4], 0, 0);
            LocationGrid.Children.Add(LocationLabel, 2, 0);
            LocationGrid.Children.Add(Location, 4, 0);

            // CommunityForm1Grid rows trace as: 0 network code, 1 primary contact, 2 approval
            // checkbox, 3 and 4 notification receiver, 5 and 6 payment receiver, then 7 to 13 for
            // Facebook, Twitter, Instagram, website, quick play, sign-up title and deadline.
            CommunityForm1Grid.Children.Add(NetworkCodeLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(NetworkCodeEntry, 4, form1GridIndex);
            form1GridIndex++;

            CommunityForm1Grid.Children.Add(PrimaryContactPickerLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(PrimaryContactPicker, 4, form1GridIndex);
            form1GridIndex++;

            CommunityForm1Grid.Children.Add(AllowMemberRequestCheckBox, 4, form1GridIndex);
            index++;
            form1GridIndex++;

            var BoxForStackRequestNotification = new StackLayout { Padding = 0, Spacing = 0, Children = { RequestNotificationPickerLabel }, VerticalOptions = LayoutOptions.StartAndExpand };
            // The label spans rows 3 and 4 so that long text can wrap, while the picker sits in
            // row 3 only.
            CommunityForm1Grid.Children.Add(BoxForStackRequestNotification, 2, 3, form1GridIndex, form1GridIndex+ 2);
            CommunityForm1Grid.Children.Add(RequestNotificationReceiverPicker, 4, form1GridIndex);
            form1GridIndex += 2;


            var BoxForStackPaymentReceiver = new StackLayout { Padding = 0, Spacing = 0, Children = { PaymentReceiverPickerLabel }, VerticalOptions = LayoutOptions.StartAndExpand };
            // With an exclusive bottom bound, this label covers row 5 only. The two increments
            // below still skip row 6, so Facebook lands on row 7.
            CommunityForm1Grid.Children.Add(BoxForStackPaymentReceiver, 2, 3, form1GridIndex, form1GridIndex + 1);
            CommunityForm1Grid.Children.Add(PaymentReceiverPicker, 4, form1GridIndex);
            form1GridIndex++;
            form1GridIndex++;

            CommunityForm1Grid.Children.Add(FaceBookLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(FacebookEntry, 4, form1GridIndex);
            form1GridIndex++;
            CommunityForm1Grid.Children.Add(TwitterLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(TwitterEntry, 4, form1GridIndex);
            form1GridIndex++;
            CommunityForm1Grid.Children.Add(InstagramLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(InstagramEntry, 4, form1GridIndex);
            form1GridIndex++;
            CommunityForm1Grid.Children.Add(WebsiteLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(WebsiteEntry, 4, form1GridIndex);

            form1GridIndex++;
            CommunityForm1Grid.Children.Add(QuickPlayLabel, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(QuickPlayEntry, 4, form1GridIndex);

            form1GridIndex++;
            CommunityForm1Grid.Children.Add(lblGPString, 2, form1GridIndex);
            CommunityForm1Grid.Children.Add(txtGPString, 4, form1GridIndex);

            form1GridIndex++;
            CommunityForm1Grid.Children.Add(TeamDeadlineLabel, 2, form1GridIndex);
            // The date picker is wrapped in a stack that fills the row, which sets how it sits in
            // column 4 of row 13.
            var BoxForDeadline = new StackLayout { Padding = 0, Spacing = 0, Children = { TeamDeadlinePicker }, VerticalOptions = LayoutOptions.FillAndExpand };
            CommunityForm1Grid.Children.Add(BoxForDeadline, 4, form1GridIndex);

        }
    }
}
