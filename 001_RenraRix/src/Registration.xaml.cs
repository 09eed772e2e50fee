/*
 * Builds a user registration page entirely in code. The page has entries for email, password,
 * confirmation and names, a tappable profile photo, and consent checkboxes that arrive from the
 * server. The constructor lays out the views, wires the handlers and then starts LoadDetails.
 * LoadDetails fetches the app configuration and then the registration details, and only after that
 * adds and reveals the privacy and marketing opt-in rows. Ticking the privacy box enables Save.
 * Save runs Registration_Call, which validates the date of birth, fills a RegisterUserModel,
 * checks it with RegisterUserUtility and, on "Success", opens EmailNotificationRegisterSubView
 * with that model and the chosen photo. Location fields and the photo are page state filled in by
 * separate tap and popup handlers.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;
using Button = Xamarin.Forms.Button;
using Color = Xamarin.Forms.Color;
using Image = Xamarin.Forms.Image;
using CheckBox = RenraRix.Controls.CheckBox;
using RenraRix.ViewModels.Pickers;

namespace RenraRix
{
	public class Registration : CustomContentPage
    {
        /// <summary>
        /// Shown as a blocking popup around each of the two server requests in LoadDetails, and
        /// closed after each one.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// latitude, longitude, country, county and postcode are written only by the
        /// AutoCompleteLocationPopup.SelectAddressEvent handler set up in the constructor; they
        /// keep their previous values until an address is chosen.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string country { get; set; }
        public string county { get; set; }
        public string postcode { get; set; }

        /// <summary>
        /// Filled from the registration details in LoadDetails and passed to HyperinkURLView when
        /// the privacy link is tapped; it is null until that load succeeds.
        /// </summary>
        private string PrivacyPolicyUrl { get; set; }

        HeaderWithLableView LabelHeaderView = new HeaderWithLableView();

        /// <summary>
        /// EmailBehav is attached to this entry in the constructor, and its IsValid result is what
        /// Registration_Call hands to the detail validation.
        /// </summary>
        public MyEntry Email = new MyEntry() { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Email, Placeholder = "Email*" };
        public MyEntry Password = new MyEntry() { IsPassword = true, Style = CustomStyles.MyEntryStyle, Placeholder = "Password*" };
        public MyEntry ConfirmPassword = new MyEntry() { IsPassword = true, Style = CustomStyles.MyEntryStyle, Placeholder = "Confirm password*" };
        public MyEntry FirstName = new MyEntry() { Style = CustomStyles.MyEntryStyle, Placeholder = "First name*" };
        public MyEntry SecondName = new MyEntry() { Style = CustomStyles.MyEntryStyle, Placeholder = "Second name*" };
        public MyEntry Phone_Number = new MyEntry() { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Telephone, Placeholder = "Phone Number" };
        /// <summary>
        /// DDTextBox, MMTextBox and YYYYTextBox are read by ValidateDate and, when valid, joined
        /// into the DateOfBirth string in Registration_Call.
        /// </summary>
        public MyEntry DDTextBox = new MyEntry() { Style = CustomStyles.MyEntryStyle, Placeholder = "DD", Keyboard = Keyboard.Telephone };
        public MyEntry MMTextBox = new MyEntry() { Placeholder = "MM", Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Telephone };
        public MyEntry YYYYTextBox = new MyEntry() { Placeholder = "YYYY", Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Telephone };
        private MyLabel LocationLabel = new MyLabel() { Text = "LOCATION", Style = CustomStyles.MyLabelStyle };
        private LocationEditor Location = new LocationEditor() { WidthRequest = 180, Style = CustomStyles.LocationEntryStyle };

        /// <summary>
        /// Starts hidden and is made visible at the very start of LoadDetails; the constructor
        /// assigns its Content through the local scrollView alias.
        /// </summary>
        public ScrollView LoginRegisterView = new ScrollView() { IsVisible = false };
        HeaderView MyHeader = new HeaderView(MyHeaderType.BeforeLogin, "");
        public EmailValidatorBehavior EmailBehav = new EmailValidatorBehavior();
        /// <summary>
        /// Both opt-in checkboxes start hidden and ungridded; LoadDetails places them in
        /// RegistrationFormGridForOpt and shows them only when the registration details load
        /// without errors.
        /// </summary>
        CheckBox cbMarketingOptIn = new CheckBox() { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        CheckBox cbPrivacyOptIn = new CheckBox() { Style = CustomStyles.MyCheckBoxStyle, DefaultText = "", IsVisible = false };
        /// <summary>
        /// Uses the same four column widths as RegistrationForm, so the checkboxes in column 1 line
        /// up under the form icons and their labels under the entries in column 2. Row 0 holds
        /// privacy and row 1 holds marketing, and the whole grid stays hidden until LoadDetails
        /// fills it.
        /// </summary>
        Grid RegistrationFormGridForOpt = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize+5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)},
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                           },
            Style = CustomStyles.FormGridStyle,
            RowSpacing = 5,
            Padding = new Thickness(0, 10, 0, 0),
            IsVisible = false
        };

        /// <summary>
        /// CountryPicker_SelectedIndexChanged reads this picker's SelectedItem and copies its Value
        /// into Settings.
        /// </summary>
        private CustomListPicker CountryPicker = new CustomListPicker(CustomStrings.SelectCountry, CustomColors.CustomMyEntryBackColor);
        List<ListData> CountryTypeData = new List<ListData>();
        /// <summary>
        /// Starts with the default user image tinted with the footer colour and bordered in theme
        /// colour 1, or CustomBlueHex as the fallback; AddImage later replaces the source and
        /// clears the tint.
        /// </summary>
        CircleImage ProfileImage = new CircleImage { Style= CustomStyles.SliderUserImageStyle, Source = CustomImages.DefaultUserImageSource, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand , BackgroundColor = Color.Transparent, TintColor = CustomColors.FooterTintTextColor, BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), BorderThickness = 4 };

        MyLabel profilePhotoUploadNoteLabel = new MyLabel()
        {
            Text = "Tap to upload profile photo",
            Style = CustomStyles.MyLabelStyle,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// Disabled with a white background until the privacy checkbox is ticked;
        /// CbPrivacyOptIn_CheckedChanged switches both the enabled state and the colour.
        /// </summary>
        MyButton SaveButton = new MyButton() { Style = CustomStyles.SaveButtonStyle, BackgroundColor = Color.White, IsEnabled=false, Text= "Save", BorderRadius=20 };

        /// <summary>
        /// Base64 form of the chosen photo, set only after AddImage succeeds for a camera or
        /// gallery result.
        /// </summary>
        public string ProfileImageString { get; set; }

        /// <summary>
        /// The photo file handed to EmailNotificationRegisterSubView on a successful Save; it stays
        /// null if no photo was chosen.
        /// </summary>
        public MediaFile SelectedMediaFile { get; set; }

        /// <summary>
        /// One recognizer instance is shared by the photo frame and the note label below it, so
        /// tapping either one runs ProfilePhotoTGR_Tapped.
        /// </summary>
        TapGestureRecognizer profilePhotoTGR = new TapGestureRecognizer();

        /// <summary>
        /// Attached to the privacy link label that LoadDetails creates, so the handler is wired
        /// here before that label exists.
        /// </summary>
        TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();

        public Registration()
        {
            // The page hides the navigation bar and draws its own header (MyHeader plus
            // LabelHeaderView) in the layout below.
            NavigationPage.SetHasNavigationBar(this, false);
            LabelHeaderView.HeaderlblText.Text = "Register";
            LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            LabelHeaderView.LeftImageStack.IsVisible = false;

            profilePhotoTGR.Tapped += ProfilePhotoTGR_Tapped;


            // Save stays disabled until this checkbox fires CheckedChanged with a checked state.
            cbPrivacyOptIn.CheckedChanged += CbPrivacyOptIn_CheckedChanged;


            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;

            MyButton CancelButton = new MyButton
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel",
            };

            // Two equal star columns, Save on the left and Cancel on the right; EndAndExpand
            // pushes the row to the bottom of the outer stack.
            Grid bottomGrid = new Grid
            {
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        },
                Padding = new Thickness(10, 10, 10, 10),
                ColumnSpacing = 15,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand
            };


            bottomGrid.Children.Add(SaveButton, 0, 0);
            bottomGrid.Children.Add(CancelButton, 1, 0);


            // Attaching the behavior here lets EmailBehav.IsValid follow the Email text as the
            // user types, which Registration_Call reads later.
            Email.Behaviors.Add(EmailBehav);


            Grid TitleName = new Grid
            {
                ColumnDefinitions = { 
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)} },
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            BoxView TitleNameBoxView = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };

            MyLabel RegisterTitle = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Register",
                HorizontalTextAlignment = TextAlignment.Center,
                MinimumHeightRequest = CustomStyles.FormsTitleNameHieght - 10,
                HeightRequest = CustomStyles.FormsTitleNameHieght,
                VerticalTextAlignment= TextAlignment.Center
            };
            TitleName.Children.Add(RegisterTitle, 0, 0);

            // Six fixed and star columns set up for a date-of-birth row with an icon and an entry
            // area.
            Grid DOBGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(120, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(3, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(8, GridUnitType.Absolute) },
                        },
                Style = CustomStyles.FormGridStyle
            };

            // Four columns: a 5-unit margin, an icon column of MyGridIconSize plus 5, a star
            // column for the entries, and a closing 5-unit margin. Rows are created implicitly by
            // the row indexes passed to Children.Add further down.
            Grid RegistrationForm = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize+5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star)},
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                        },
                Style = CustomStyles.FormGridStyle,
                RowSpacing = 10,
                Padding = new Thickness(0, 10, 0, 0)
            };

            BoxView EmailIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyImage EmailIcon = new MyImage 
            { 
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.Blue_MailImageSource,
                Style = CustomStyles.FormsImageViewStyle
            };


            MyLabel EmailLabel = new MyLabel { Text = "EMAIL*", Style = CustomStyles.MyLabelStyle };

            BoxView PasswordIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyImage PasswordIcon1 = new MyImage 
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.PasswordImageSource,
                Style = CustomStyles.FormsImageViewStyleNew
            };


            MyLabel PasswordLabel = new MyLabel { Text = "PASSWORD*", Style = CustomStyles.MyLabelStyle };

            BoxView ConfirmPasswordIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyImage PasswordIcon2 = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.PasswordImageSource,
                Style = CustomStyles.FormsImageViewStyleNew
            };

            MyLabel ConfirmPasswordLabel = new MyLabel { Text = "CONFIRM PASSWORD*", Style = CustomStyles.MyLabelStyle };

            BoxView FirstNameIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyImage FirstNameIcon = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.UserBrownIconImageSource,
                Style = CustomStyles.FormsImageViewStyle
            };

            MyLabel FirstNameLabel = new MyLabel { Text = "FIRST NAME*", Style = CustomStyles.MyLabelStyle };

            BoxView SecondNameIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            MyLabel SecondNameLabel = new MyLabel { Text = "SECOND NAME*", Style = CustomStyles.MyLabelStyle };

            BoxView PhoneIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            MyImage PhoneIcon = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.UserBrownIconImageSource,
                Style = CustomStyles.FormsImageViewStyle
            };

            MyLabel PhoneLabel = new MyLabel { Text = "PHONE", Style = CustomStyles.MyLabelStyle };

            BoxView DOBIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            MyLabel DOBLabel = new MyLabel { Text = "DATE OF BIRTH", Style = CustomStyles.MyLabelStyle };

            // Three equal columns, filled below in year, month, day order from left to right.
            Grid DOBTextGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        },
                ColumnSpacing = 10,
            };

            DOBTextGrid.Children.Add(YYYYTextBox, 0, 0);
            DOBTextGrid.Children.Add(MMTextBox, 1, 0);
            DOBTextGrid.Children.Add(DDTextBox, 2, 0);

            BoxView GenderIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            MyLabel GenderLabel = new MyLabel { Text = "GENDER", Style = CustomStyles.MyLabelStyle };


            BoxView CountryIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyImage CountryIcon = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.LocationImageSource,
                Style = CustomStyles.FormsImageViewStyleNew
            };
            MyLabel CountryLabel = new MyLabel { Text = "COUNTRY", Style = CustomStyles.MyLabelStyle };

            BoxView PostCodeIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
            MyLabel PostCodeLabel = new MyLabel { Text = "REGION", Style = CustomStyles.MyLabelStyle };

            BoxView LocationIconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            // Password spans both columns, and the eye icon sits in column 1 aligned to the End,
            // so the icon overlays the right edge of the entry instead of taking space beside it.
            Grid PasswordViewGrid = new Grid
            {
                ColumnDefinitions = { 
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }                            
                        },
            };
            MyImage iconPassword = new MyImage
            {
                TintColor = CustomColors.CustomDarkGrayBackgroundHex,
                HeightRequest = CustomStyles.EntryHeight - 15,
                HorizontalOptions = LayoutOptions.End,
                Margin = 10,
                Source = "HidePassword.png"
            };
            TapGestureRecognizer PasswordTapGestureRecognizer = new TapGestureRecognizer();
            // Toggles masking on the Password entry and swaps the icon to match: an unmasked entry
            // shows ShowPassword.png and a masked one shows HidePassword.png.
            PasswordTapGestureRecognizer.Tapped += (sender, e) =>
            {
                // change the source image
                if (Password.IsPassword)
                {
                    Password.IsPassword = false;
                    iconPassword.Source = "ShowPassword.png";
                }
                else
                {
                    Password.IsPassword = true;
                    iconPassword.Source = "HidePassword.png";
                }
            };
            iconPassword.GestureRecognizers.Add(PasswordTapGestureRecognizer);
            // The span is set before Children.Add(view) so the entry is placed at column 0, row 0
            // while still covering both columns.
            Grid.SetColumnSpan(Password, 2);
            PasswordViewGrid.Children.Add(Password);
            PasswordViewGrid.Children.Add(iconPassword, 1, 0);



            // Same overlay layout as PasswordViewGrid, applied to the confirmation entry with its
            // own eye icon and toggle.
            Grid ConfirmPasswordViewGrid = new Grid
            {
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
            };
            MyImage iconConfirmPassword = new MyImage
            {
                TintColor = CustomColors.CustomDarkGrayBackgroundHex,
                HeightRequest = CustomStyles.EntryHeight - 15,
                HorizontalOptions = LayoutOptions.End,
                Margin = 10,
                Source = "HidePassword.png"
            };
            TapGestureRecognizer ConfirmPasswordTapGestureRecognizer = new TapGestureRecognizer();
            ConfirmPasswordTapGestureRecognizer.Tapped += (sender, e) =>
            {
                // change the source image
                if (ConfirmPassword.IsPassword)
                {
                    ConfirmPassword.IsPassword = false;
                    iconConfirmPassword.Source = "ShowPassword.png";
                }
                else
                {
                    ConfirmPassword.IsPassword = true;
                    iconConfirmPassword.Source = "HidePassword.png";
                }
            };
            iconConfirmPassword.GestureRecognizers.Add(ConfirmPasswordTapGestureRecognizer);
            Grid.SetColumnSpan(ConfirmPassword, 2);
            ConfirmPasswordViewGrid.Children.Add(ConfirmPassword);
            ConfirmPasswordViewGrid.Children.Add(iconConfirmPassword, 1, 0);


            // Form rows: 0 email, 1 password grid, 2 confirm-password grid, 3 first name, 4 second
            // name paired with the PhoneIcon image. Each icon goes in column 1 and each input in
            // column 2.
            RegistrationForm.Children.Add(EmailIcon, 1, 0);

            RegistrationForm.Children.Add(Email, 2, 0);

            RegistrationForm.Children.Add(PasswordIcon1, 1, 1);

            RegistrationForm.Children.Add(PasswordViewGrid, 2, 1);

            RegistrationForm.Children.Add(PasswordIcon2, 1, 2);

            RegistrationForm.Children.Add(ConfirmPasswordViewGrid, 2, 2);

            RegistrationForm.Children.Add(FirstNameIcon, 1, 3);

            RegistrationForm.Children.Add(FirstName, 2, 3);

            RegistrationForm.Children.Add(PhoneIcon, 1, 4);

            RegistrationForm.Children.Add(SecondName, 2, 4);


            MyButton LoginButton = new MyButton
            {
                Text = "Login",
                BackgroundColor = CustomColors.CustomGreenHex,
                Style = CustomStyles.LoginScreenButtonStyle
            };
            // The handler sends the user back to the login screen, the same as Cancel.
            LoginButton.Clicked += LoginButton_Clicked;

            Grid AddProfileImageHorizontalStackLayout = new Grid
            {
                ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                        },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(10, 0, 10, 0),
            };

            BoxView boxview = new BoxView { Style = CustomStyles.FormsIconViewStyle };

            MyButton AddImageGrid = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "Add Profile Picture" };
            // Wires the button to AddProfileImageButton_Clicked; photo selection itself runs
            // through profilePhotoTGR on the image and its label.
            AddImageGrid.Clicked += AddProfileImageButton_Clicked;
            AddProfileImageHorizontalStackLayout.Children.Add(AddImageGrid, 0, 0);

            BoxView ProfileImageStackLayoutBoxView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle, WidthRequest = 5 };

            Frame ProfileImageStackLayout = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 10,
                Content = ProfileImage,
                HasShadow = false,
                BackgroundColor = Color.White,
                OutlineColor = Color.Transparent
            };

            // Clearing first leaves profilePhotoTGR as the only recognizer on each view, so one
            // tap cannot raise the handler twice.
            ProfileImageStackLayout.GestureRecognizers.Clear();
            profilePhotoUploadNoteLabel.GestureRecognizers.Clear();
            ProfileImageStackLayout.GestureRecognizers.Add(profilePhotoTGR);
            profilePhotoUploadNoteLabel.GestureRecognizers.Add(profilePhotoTGR);

            StackLayout imageStackLayout = new StackLayout() 
                                            {
                                                Padding = 0,
                                                Spacing = 0,
                                                HorizontalOptions = LayoutOptions.Center,
                                                Children = { ProfileImageStackLayout, profilePhotoUploadNoteLabel }
                                            };

            // scrollView points at the LoginRegisterView field, so setting its Content below fills
            // that field.
            ScrollView scrollView = LoginRegisterView;


            // Vertical order inside the scroll area: label header, profile photo, form fields,
            // then the opt-in grid that LoadDetails fills later.
            StackLayout stackLayout = new StackLayout
            {
                Children = { LabelHeaderView, imageStackLayout, RegistrationForm, RegistrationFormGridForOpt },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            scrollView.Content = stackLayout;

            // The outer stack keeps MyHeader fixed at the top and the Save/Cancel row at the
            // bottom, with only the middle part scrolling.
            StackLayout stackLayout1 = new StackLayout
            {
                Children = { MyHeader, LoginRegisterView, bottomGrid },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White
            };


            // PageContent is the CustomContentPage content slot; ShowPopup and ClosePopup used
            // elsewhere in this class come from the same base.
            PageContent = stackLayout1;

            UpdateContent();
            // LoadDetails is async void, so the constructor returns while the two server requests
            // are still running, and the opt-in rows appear later.
            LoadDetails();


            // Save and Cancel are wired after LoadDetails starts; Save stays disabled until the
            // privacy box is ticked, so an early tap cannot run Registration_Call.
            SaveButton.Clicked += Registration_Button_Clicked;
            CancelButton.Clicked += CancelButton_Clicked;

            // Focusing the location editor opens an address search popup instead of a keyboard.
            // Unfocus comes first so the keyboard does not stay up behind the popup. The popup is
            // shown on the navigation stack's current page when MainPage is a NavigationPage, and
            // on MainPage itself otherwise; in both cases the page is cast to CustomContentPage.
            Location.Focused += (sender, e) =>
            {
                Location.Unfocus();
                AutoCompleteLocationPopup MyPopupPage = new AutoCompleteLocationPopup(false);
                if (Xamarin.Forms.Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)App.Current.MainPage).CurrentPage).ShowPopup(MyPopupPage);
                }
                else
                {
                    ((CustomContentPage)App.Current.MainPage).ShowPopup(MyPopupPage);
                }
            };

            // SelectAddressEvent is static, so this handler is attached to the popup type and not
            // to one popup instance; each Registration page that is constructed adds its own
            // handler.
            AutoCompleteLocationPopup.SelectAddressEvent += (sender, selectedAddress) =>
            {
                try
                {
                    // A null address leaves every field unchanged. Otherwise the text and
                    // coordinates are copied, and every entry is unfocused so no keyboard reopens
                    // when the popup closes. Any exception in this handler is swallowed.
                    if (null != selectedAddress)
                    {
                        Location.Text = selectedAddress.Address;
                        latitude = selectedAddress.Latitude.ToString();
                        longitude = selectedAddress.Longitude.ToString();
                        country = selectedAddress.Country;
                        county = selectedAddress.State;
                        postcode = selectedAddress.ZipCode;

                        Location.Unfocus();
                        Email.Unfocus();
                        Password.Unfocus();
                        ConfirmPassword.Unfocus();
                        FirstName.Unfocus();
                        SecondName.Unfocus();
                        Phone_Number.Unfocus();
                        DDTextBox.Unfocus();
                        MMTextBox.Unfocus();
                        YYYYTextBox.Unfocus();
                    }
                }
                catch (Exception)
                {

                }
            };
        }

        /// <summary>
        /// SaveButton.IsEnabled mirrors the privacy checkbox. For example, ticking gives an enabled
        /// button with PrimaryColorHex, and unticking gives a disabled white button. The null check
        /// guards the field before it is used.
        /// </summary>
        private void CbPrivacyOptIn_CheckedChanged(object sender, EventArgs<bool> e)
        {
            try
            {
                if (SaveButton != null)
                {
                    SaveButton.IsEnabled = cbPrivacyOptIn.Checked;
                    if (SaveButton.IsEnabled)
                    {
                        SaveButton.BackgroundColor = CustomColors.PrimaryColorHex;
                    }
                    else
                    {
                        SaveButton.BackgroundColor = Color.White;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Pushes the policy web view onto MainPage's navigation stack using the URL stored by
        /// LoadDetails; failures are passed to ExceptionHelper.
        /// </summary>
        async void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(PrivacyPolicyUrl));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Cancel leaves registration by reopening the login screen; nothing typed on this page is
        /// kept.
        /// </summary>
        void CancelButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenLoginScreen(false);
        }

        /// <summary>
        /// Starts the registration flow. Registration_Call is async void and is not awaited, so
        /// this handler returns as soon as it starts.
        /// </summary>
        public async void Registration_Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                Registration_Call();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Validates the date first, then builds the model from the entries and checkboxes and asks
        /// RegisterUserUtility to check it. Only the exact string "Success" opens the email
        /// notification popup; any other text is shown as the alert message, and so is any date
        /// error.
        /// </summary>
        public async void Registration_Call()
        {
            RegisterUserModel registerUserModel = new RegisterUserModel();

            string isValid = ValidateDate();

            // ValidateDate returns null when a date part is missing, "" when the date is valid,
            // and message text otherwise; the first two cases both continue to registration.
            if (isValid == "" || isValid == null)
            {
                if (isValid != null)
                {
                    // The parts are joined exactly as typed, without zero padding. For example, DD
                    // "7", MM "3" and YYYY "1990" give "1990-3-7".
                    string DateOfBirth = YYYYTextBox.Text + "-" + MMTextBox.Text + "-" + DDTextBox.Text;
                    registerUserModel.DateOfBirth = DateOfBirth;
                }
                else
                {
                    registerUserModel.DateOfBirth = null;
                }

                // The full name is the first name, one space, then the second name: "Ann" and
                // "Lee" give "Ann Lee". A null part concatenates as empty, which leaves a leading
                // or trailing space.
                registerUserModel.Name = FirstName.Text+" "+SecondName.Text;
                registerUserModel.FirstName = FirstName.Text;
                registerUserModel.SecondName = SecondName.Text;
                registerUserModel.Password = Password.Text;
                registerUserModel.ConfirmPassword = ConfirmPassword.Text;

                registerUserModel.UserName = Email.Text;
                string ErrorForImage = "";


                // Both consent flags come straight from the checkboxes; they are false when
                // LoadDetails never revealed the checkboxes.
                registerUserModel.PrivacyOptin = cbPrivacyOptIn.Checked;
                registerUserModel.MarketingOptin = cbMarketingOptIn.Checked;

                // Email validity comes from the behavior attached in the constructor and not from
                // a new check of Email.Text here.
                string isValidDetail = RegisterUserUtility.IsValidRegisterUserDetail(registerUserModel, EmailBehav.IsValid, ErrorForImage);

                if (isValidDetail == "Success")
                {
                    // The popup receives the whole model plus the chosen photo file, which is null
                    // if no photo was picked.
                    EmailNotificationRegisterSubView popup = new EmailNotificationRegisterSubView(registerUserModel, SelectedMediaFile);
                    ShowPopup(popup);
                }
                else
                {
                    await DisplayAlert("Registration", isValidDetail, "Cancel");
                }
            }
            else
            {
                await DisplayAlert("Registration", isValid, "Cancel");
            }
        }

        /// <summary>
        /// Returns null when any of the three parts is empty, so a partial date counts the same as
        /// no date. Otherwise it checks day 1–31, then month 1–12, then year from 1000 to the
        /// current year, and returns the first failure only. Days are not checked against the
        /// month, so 31 with month 2 passes. Text that is not a number, such as "2a", fails
        /// TryParse and reports that part as incorrect.
        /// </summary>
        string ValidateDate()
        {
            if(string.IsNullOrEmpty(DDTextBox.Text) || string.IsNullOrEmpty(MMTextBox.Text) || string.IsNullOrEmpty(YYYYTextBox.Text))
            {
                return null;
            }

            if(!string.IsNullOrEmpty(DDTextBox.Text))
            {
                if (!int.TryParse(DDTextBox.Text, out int day) || day < 1 || day > 31)
                {
                    return "Day is incorrect";
                }
            }
            if (!string.IsNullOrEmpty(MMTextBox.Text))
            {
                if (!int.TryParse(MMTextBox.Text, out int month) || month < 1 || month > 12)
                {
                    return "Month is incorrect";
                }
            }
            if (!string.IsNullOrEmpty(YYYYTextBox.Text))
            {
                if (!int.TryParse(YYYYTextBox.Text, out int year) || year < 1000 || year > DateTime.Now.Year)
                {
                    return "Year is incorrect";
                }
            }

            return "";
        }

        /// <summary>
        /// Same destination as Cancel: the login screen, opened with false.
        /// </summary>
        private void LoginButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenLoginScreen(false);
        }


        /// <summary>
        /// Returning true always consumes the hardware back press. With no popup active it opens
        /// the login screen; with a popup active the press does nothing on this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!PopupIsActive)
            {
                MethodExtensions.OpenLoginScreen(false);
            }
            return true;
        }


        /// <summary>
        /// Makes two requests in sequence, each wrapped in the loading popup. The app configuration
        /// result is copied into Settings and MethodExtensions messages, and any exception from
        /// that step is caught by the inner try so the second request still runs. The registration
        /// details then supply the policy URL and opt-in texts and build the consent rows. Any
        /// failure in the second step closes an open popup, is logged, and shows a retry alert.
        /// </summary>
        async public void LoadDetails()
        {
            try
            {
                // Made visible before the requests so the form shows while details load.
                LoginRegisterView.IsVisible = true;

                UserServices userServices = new UserServices();
                ReturnAppConfigResult ReturnAppConfigResult = new ReturnAppConfigResult();

                try
                {
                    ShowPopup(ProgressLoadingView, true);
                    ReturnAppConfigResult = await ApplicationServiceUrlService.GetServiceURL_V1();
                    // Settings are updated only when both the result and its Result payload are
                    // non-null; otherwise the previous stored values stay.
                    if (ReturnAppConfigResult != null)
                    {
                        if (ReturnAppConfigResult.Result != null)
                        {
                            Settings.MyCommunityBannerImageUrl = ReturnAppConfigResult.Result.BannerImage;
                            Settings.MyCommunityHeaderImageUrl = ReturnAppConfigResult.Result.CommunityHeaderImage;
                            Settings.MyCommunityTextColor = ReturnAppConfigResult.Result.BannerColor;
                            Settings.AppThemeColor1 = ReturnAppConfigResult.Result.ThemeColor1;
                            Settings.AppThemeColor2 = ReturnAppConfigResult.Result.ThemeColor2;
                            Settings.GoogleApiKey = ReturnAppConfigResult.Result.GoogleLocationApiKey;

                            MethodExtensions.PayOfflineMessage = ReturnAppConfigResult.Result.PayOfflineMessage;
                            MethodExtensions.AwaitingApprovalMessage = ReturnAppConfigResult.Result.AwaitingApprovalMessage;
                            MethodExtensions.FCRRequestMessage = ReturnAppConfigResult.Result.FCRRequestMessage;
                        }
                    }
                    ClosePopup();
                }
                catch (Exception ex)
                {

                }

                RegisterUserModel registerUserModel = new RegisterUserModel();
                ShowPopup(ProgressLoadingView, true);
                registerUserModel = await userServices.GetDetailForRegistration(ServiceHelper.AppName);
                ClosePopup();
                if(registerUserModel != null)
                {
                    // The consent rows are built only when the response has no errors; otherwise
                    // only the first error is shown.
                    if (registerUserModel.Errors.Count < 1)
                    {
                        // Replaces the GoogleApiKey stored from the app configuration a moment
                        // earlier with the key from the registration details.
                        Settings.GoogleApiKey = registerUserModel.GoogleLocationApiKey;

                        PrivacyPolicyUrl = registerUserModel.PrivacyPolicyUrl;

                        FormattedString formattedString = new FormattedString();
                        formattedString.Spans.Add(new Span { Text = " I agree to the ", TextColor = CustomColors.CustomLabelColor, FontFamily = "Nunito-Regular", FontSize = CustomFonts.H7 });
                        formattedString.Spans.Add(new Span { Text = registerUserModel.PrivacyPolicyMessage, TextColor = Color.DeepSkyBlue, FontFamily = "Nunito-Regular", FontSize = CustomFonts.H7, TextDecorations = TextDecorations.Underline });

                        MyLabel PrivacyLink = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            VerticalTextAlignment = TextAlignment.Start,
                            HorizontalTextAlignment = TextAlignment.Start,
                            FormattedText = formattedString
                        };

                        PrivacyLink.GestureRecognizers.Add(LinkTapGestureRecognizer);

                        // Column 1 is the icon column and column 2 the entry column of the opt-in
                        // grid, matching the main form.
                        RegistrationFormGridForOpt.Children.Add(cbPrivacyOptIn, 1, 0);
                        RegistrationFormGridForOpt.Children.Add(PrivacyLink, 2, 0);

                        MyLabel MarketingOpt = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            VerticalTextAlignment = TextAlignment.Start,
                            HorizontalTextAlignment = TextAlignment.Start,
                            Text = registerUserModel.MarketingOptInMessage
                        };
                        RegistrationFormGridForOpt.Children.Add(cbMarketingOptIn, 1, 1);
                        RegistrationFormGridForOpt.Children.Add(MarketingOpt, 2, 1);

                        // The checkboxes and their grid are revealed only after their rows exist,
                        // so the user never sees an empty consent area.
                        cbPrivacyOptIn.IsVisible = true;
                        cbMarketingOptIn.IsVisible = true;
                        RegistrationFormGridForOpt.IsVisible = true;
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null, registerUserModel.Errors[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                // The loading popup may still be open if the failure happened during
                // GetDetailForRegistration, so it is closed before the alert is shown.
                if (PopupIsActive)
                {
                    ClosePopup();
                }
                ExceptionHelper.CommanException(ex);
                await DisplayAlert("Registration", "Unable to load registration details. Please try again.", "Cancel");
            }
        }

        async void AddProfileImageButton_Clicked(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Shows the chosen photo in ProfileImage and returns true; any exception returns false,
        /// and both callers then show the "file too large" message. ImageSource.FromStream takes a
        /// factory, so result.GetStream runs when the image is loaded and not during this call.
        /// Clearing the tint lets the photo show in its own colours.
        /// </summary>
        private bool AddImage(MediaFile result)
        {
            try
            {
                Grid SelecteFileGrid = new Grid
                {
                    ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) },
                        },
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                BoxView iconBoxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };

                ImageSource imagesource = ImageSource.FromStream(() =>
                result.GetStream());

                ProfileImage.Source = imagesource;
                ProfileImage.TintColor = Color.Transparent;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for storage and camera access, then reads the camera and storage statuses. The flow
        /// continues if either camera or storage read is granted, and then offers an action sheet.
        /// Each choice checks its own permission again. Camera and gallery results both go through
        /// AddImage, and only on success are SelectedMediaFile and ProfileImageString updated. A
        /// null result means the user cancelled, and nothing changes.
        /// </summary>
        async void ProfilePhotoTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                await MethodExtensions.AskStorageAndCamera();

                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                var statusStorage = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                var statusStorageWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

                if (status == PermissionStatus.Granted ||
                    statusStorage == PermissionStatus.Granted)
                {
                    // If the action sheet throws, action stays "" and neither branch runs;
                    // choosing Cancel returns "Cancel", which also matches neither branch.
                    string action = "";
                    try
                    {
                        action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Choose", "Cancel", null, "From Camera", "From Gallery");
                    }
                    catch (Exception ex)
                    {

                    }

                    if (action == "From Camera")
                    {
                        if (status == PermissionStatus.Granted)
                        {
                            try
                            {
                                // BeginInvokeOnMainThread only queues the work, so the surrounding
                                // try sees scheduling errors; errors inside the camera flow are
                                // handled by the lambda's own catch.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                  try
                                  {
                                    // Requires both a camera and photo-capture support; if either
                                    // is missing, a warning is shown instead.
                                    if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                                    {
                                        // Takes a JPEG at compression quality 70 without saving it
                                        // to the album or keeping metadata.
                                        MediaFile result = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                                        {
                                            Directory = "Sample",
                                            Name = "test.jpg",
                                            CompressionQuality = 70,
                                            SaveToAlbum = false,
                                            SaveMetaData = false
                                        });

                                        if (null == result)
                                        {
                                            return;
                                        }

                                        if (!AddImage(result))
                                        {
                                            await DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                            return;
                                        }
                                        else
                                        {
                                            SelectedMediaFile = result;
                                            ProfileImageString = MediaUtility.ConvertMediaToBase64String(result);
                                        }
                                    }
                                    else
                                    {
                                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                    }
                                  }
                                  catch (Exception lambdaEx)
                                  {
                                      ExceptionHelper.CommanException(lambdaEx);
                                  }
                                });

                            }
                            catch (Exception ex)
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
                                    // Stops with a warning when photo picking is not supported;
                                    // the warning text still says "Camera Not Available".
                                    if (!CrossMedia.Current.IsPickPhotoSupported)
                                    {
                                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Camera Not Available", "Ok");
                                        return;
                                    }
                                    // Picks a photo without metadata and without rotating the
                                    // image.
                                    var result = await CrossMedia.Current.PickPhotoAsync(
                                        new Plugin.Media.Abstractions.PickMediaOptions
                                        {
                                            SaveMetaData = false,
                                            RotateImage = false
                                        });

                                    if (null == result)
                                    {
                                        return;
                                    }

                                    if (!AddImage(result))
                                    {
                                        await DisplayAlert("Information", "Sorry that file is too large", "Cancel");
                                        return;
                                    }
                                    else
                                    {
                                        SelectedMediaFile = result;
                                        ProfileImageString = MediaUtility.ConvertMediaToBase64String(result);
                                    }
                                });
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Storage", "Ok");
                        }
                    }
                }
                else
                {
                    // Reached when neither camera nor storage read is granted; no warning is shown
                    // when the camera status is Unknown.
                    if (status != PermissionStatus.Unknown)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "You have not granted permission to access Camera", "Ok");
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Copies the picker's selected Value into Settings.SelectedCountry and ignores the event
        /// argument; an empty or null Value leaves the stored country unchanged.
        /// </summary>
        private void CountryPicker_SelectedIndexChanged(object sender, ListData e)
        {
            if (!string.IsNullOrEmpty(CountryPicker.SelectedItem.Value))
            {
                Settings.SelectedCountry= CountryPicker.SelectedItem.Value;
            }
        }
    }
}
