/*
 * Builds and runs a login screen. The constructor assembles an email entry, a password entry with
 * a show/hide toggle, a hidden country picker, a forgot-password link and Login/Register buttons
 * inside a grid that starts hidden. OnAppearing fetches the app configuration, copies branding and
 * message text into settings, may switch the app to the maintenance page, and then reveals the
 * grid. LoginCalled checks the input locally, sends a login request with device details, stores
 * the returned user data and navigates onward, while LoadDetails fetches the same configuration to
 * fill the country picker. One loading popup is shown and closed around each network call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class LoginView : CustomContentPage
    {
        private int a;
        /// <summary>
        /// Single loading popup reused by OnAppearing, LoginCalled and LoadDetails; each shows it
        /// before awaiting a service call and closes it afterwards or in a catch.
        /// </summary>
        ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Expression-bodied property: each read builds a new Command wrapping LoginCalled, so the
        /// password entry's return key and the Login button hold separate command objects that run
        /// the same method.
        /// </summary>
        public ICommand LoginClickCommand => new Command(LoginCalled);
        /// <summary>
        /// Six-row root layout: the Star rows 0, 2 and 5 absorb spare height so the Auto rows 1
        /// (logo), 3 (fields) and 4 (buttons) stay centered. It starts hidden and OnAppearing sets
        /// IsVisible once the configuration fetch finishes or fails.
        /// </summary>
        Grid mainGrid = new Grid()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Color.Transparent,
            ColumnDefinitions =
            {
                new ColumnDefinition()
                {
                    Width = new GridLength(1,GridUnitType.Star),
                },
            },
            RowDefinitions =
            {
            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
            },
            Padding = new Thickness(40, 0, 40, 0),
            RowSpacing = 5,
            IsVisible =false
        };
        /// <summary>
        /// Added to the form but kept invisible; nothing in this class shows it, while LoadDetails
        /// supplies its items.
        /// </summary>
        CustomListPicker CountryPicker = new CustomListPicker(CustomStrings.SelectCountry.ToUpper())
        {
            IsVisible = false
        };
        /// <summary>
        /// Backing list for the picker items; LoadDetails clears it before refilling so repeated
        /// loads don't duplicate countries.
        /// </summary>
        List<ListData> CountryTypeData = new List<ListData>();

        MyEntry userName;
        MyEntry password;
        public LoginView()
        {
            // Opening the login page clears the first-time flag in persisted settings.
            RenraRix.Helpers.Settings.IsFirstTime = false;
            BackgroundColor = Color.White;
            CountryPicker.InnerCell.HeightRequest = 23;
            CountryPicker.InnerCell.MinimumHeightRequest = 23;
            // The outer picker layout is 13 units taller than a standard entry, leaving room
            // around the 23-unit inner cell.
            CountryPicker.MainSL.HeightRequest = CustomStyles.EntryHeight + 13;
            CountryPicker.MainSL.MinimumHeightRequest = CustomStyles.EntryHeight + 13;
            userName = new MyEntry
            {
                Placeholder = "EMAIL ADDRESS",
                Style = CustomStyles.LoginMyEntryStyle,
                Keyboard = Keyboard.Email,
                Radius = 10,
                CustomFontSize = CustomFonts.H4,
                ReturnType = ReturnType.Next,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                Margin = DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(0, 0, 0, 10) : new Thickness(0, 0, 0, 20),
            };
            // Two-column grid that lets the eye icon overlay the password entry: column 0 sizes to
            // its content and column 1 takes the remaining width.
            Grid grid = new Grid()
            {
                ColumnDefinitions =
                {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            password = new MyEntry
            {
                Placeholder = "PASSWORD",
                IsPassword = true,
                Radius = 10,
                CustomFontSize = CustomFonts.H4,
                Style = CustomStyles.LoginMyEntryStyle,
                bgColor = CustomColors.CustomScreenBackGroundColorHex,
                ReturnType = ReturnType.Done,
                ReturnCommand = LoginClickCommand
            };
            MyImage iconPassword = new MyImage
            {
                TintColor = CustomColors.CustomDarkGrayBackgroundHex,
                HeightRequest = CustomStyles.EntryHeight - 10,
                HorizontalOptions = LayoutOptions.End,
                Margin = 10,
                Source = "HidePassword.png"
            };
            // Each tap flips IsPassword and swaps the icon so it matches the current state:
            // HidePassword.png while the text is masked, ShowPassword.png while it is readable.
            var iconPasswordtapGestureRecognizer = new TapGestureRecognizer();
            iconPasswordtapGestureRecognizer.Tapped += (sender, e) =>
            {
                if (password.IsPassword)
                {
                    password.IsPassword = false;
                    iconPassword.Source = "ShowPassword.png";
                }
                else
                {
                    password.IsPassword = true;
                    iconPassword.Source = "HidePassword.png";
                }
            };
            iconPassword.GestureRecognizers.Add(iconPasswordtapGestureRecognizer);

            // The password spans both columns while the icon sits only in column 1 with End
            // alignment, so the icon lies over the right end of the entry instead of narrowing it.
            Grid.SetColumnSpan(password, 2);//2 is the number of columns the control should span.
            grid.Children.Add(password);
            grid.Children.Add(iconPassword, 1, 0);
            MyLabel forgotPassword = new MyLabel()
            {
                Text = "FORGOT PASSWORD?",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.MyLabelStyle
            };
            var forgotPasswordTapGestureRecognizer = new TapGestureRecognizer();
            // Forwards the tap to ForgotPassword_Clicked, which opens the forgot-password screen.
            forgotPasswordTapGestureRecognizer.Tapped += (sender, e) =>
            {
                ForgotPassword_Clicked(sender, e);
            };
            forgotPassword.GestureRecognizers.Add(forgotPasswordTapGestureRecognizer);
            StackLayout StackLayout1 = new StackLayout
            {
                Spacing = 5,
            };
            StackLayout1.Padding = DeviceInfo.Platform == DevicePlatform.Android ? new Thickness(0, 10, 0, 10) : new Thickness(0, 15, 0, 15);
            StackLayout1.Children.Add(userName);
            StackLayout1.Children.Add(grid);
            // The picker sits between the password row and the forgot-password link and takes no
            // space while invisible.
            StackLayout1.Children.Add(CountryPicker);
            StackLayout1.Children.Add(forgotPassword);
            StackLayout1.VerticalOptions = LayoutOptions.FillAndExpand;
            StackLayout1.HorizontalOptions = LayoutOptions.FillAndExpand;

            MyButton btnLogin = new MyButton
            {
                Text = "Login",
                Style = CustomStyles.BELoginScreenButtonStyle,
                BorderColor = Color.Transparent,
                TextColor = Color.White,
                FontSize = (double)CustomFonts.H3
            };
            btnLogin.Command = LoginClickCommand;

            MyButton btnLegalNamePageOpen = new MyButton
            {
                Text = "Register",
                Style = CustomStyles.BELoginScreenButtonStyle,
                BorderColor = Color.Transparent,
                TextColor = Color.White,
                FontSize = (double)CustomFonts.H3
            };
            // Register uses the Clicked event rather than a command and routes to RegisterCalled.
            btnLegalNamePageOpen.Clicked += RegisterCalled;
            // iOS only: Next on the email field moves focus to the password, and focusing the
            // password shifts the whole grid up 100 units (back on unfocus) through
            // SetLayoutPosition.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                userName.Completed += (sender, e) => { password.Focus(); };
                password.Focused += (s, e) => { SetLayoutPosition(true); };
                password.Unfocused += (s, e) => { SetLayoutPosition(false); };
            }
            StackLayout StackLayout2 = new StackLayout
            {
                Spacing = DeviceInfo.Platform == DevicePlatform.Android ? 15 : 20
            };
            StackLayout2.Children.Add(btnLogin);
            StackLayout2.Children.Add(btnLegalNamePageOpen);
            StackLayout2.VerticalOptions = LayoutOptions.FillAndExpand;
            StackLayout2.HorizontalOptions = LayoutOptions.FillAndExpand;

            MyScrollView scrollView = new MyScrollView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            MyImage logoImageLarge = new MyImage
            {
                Aspect = Aspect.AspectFit,
                Source = CustomImages.HeaderLargeLogoImageSource,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            StackLayout stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    logoImageLarge
                }
            };
            // Logo, fields and buttons go into the Auto rows 1, 3 and 4; rows 0, 2 and 5 stay
            // empty as flexible spacers.
            mainGrid.Children.Add(stackLayout, 0, 1);
            mainGrid.Children.Add(StackLayout1, 0, 3);
            mainGrid.Children.Add(StackLayout2, 0, 4);
            logoImageLarge.VerticalOptions = LayoutOptions.StartAndExpand;
            forgotPassword.TextColor = Color.Black;
            btnLogin.BackgroundColor = CustomColors.PrimaryColorHex;
            btnLegalNamePageOpen.BackgroundColor = Color.Black;
            // Wrapping mainGrid in a ScrollView lets the form scroll when the screen or the
            // visible area is shorter than its content.
            ScrollView sv1 = new ScrollView { Content = mainGrid, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            StackLayout mainlayout = new StackLayout();
            mainlayout.Children.Add(sv1);
            mainlayout.Padding = 0;
            mainlayout.VerticalOptions = LayoutOptions.FillAndExpand;
            mainlayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The layout is handed to the CustomContentPage base through PageContent, and
            // UpdateContent runs before the SizeChanged handler is attached to Content.
            PageContent = mainlayout;
            UpdateContent();
            // On each resize the content's width and height are saved as strings, e.g. a width of
            // 360 and a height of 640 are stored as "360" and "640".
            Content.SizeChanged += (sender, e) =>
            {
                Helpers.Settings.ContentWidth = Content.Width + "";
                Helpers.Settings.ContentHeight = Content.Height + "";
            };
        }
        /// <summary>
        /// Animates mainGrid vertically over 50 ms: a -100 offset moves it up while the password
        /// has focus, and 0 returns it to its laid-out position.
        /// </summary>
        void SetLayoutPosition(bool onFocus)
        {
            if (onFocus)
            {
                mainGrid.TranslateTo(0, -100, 50);
            }
            else
            {
                mainGrid.TranslateTo(0, 0, 50);
            }
        }
        void ForgotPassword_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenForgotPasswordScreen();
        }
        /// <summary>
        /// async void override: the base call runs first, then the popup stays up while the
        /// configuration is awaited; exceptions are caught here because no caller awaits this
        /// method.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                ShowPopup(ProgressLoadingView);
                var result = await ApplicationServiceUrlService.GetServiceURL_V1();
                // Settings are updated only when the response and its Result exist and the server
                // URL does not contain "192.168.1."; otherwise the previously stored values stay.
                if (result != null && result.Result != null && !ServiceHelper.ServerUrl.Contains("192.168.1."))
                {
                    // Each field is assigned as returned, so a null field in the result is passed
                    // on as null to its setting or message.
                    Helpers.Settings.MyCommunityBannerImageUrl = result?.Result?.BannerImage;
                    Helpers.Settings.MyCommunityHeaderImageUrl = result?.Result?.CommunityHeaderImage;
                    Helpers.Settings.MyCommunityTextColor = result?.Result?.BannerColor;
                    Helpers.Settings.AppThemeColor1 = result?.Result?.ThemeColor1;
                    Helpers.Settings.AppThemeColor2 = result?.Result?.ThemeColor2;
                    Helpers.Settings.GoogleApiKey = result?.Result?.GoogleLocationApiKey;
                    MethodExtensions.PayOfflineMessage = result?.Result?.PayOfflineMessage;
                    MethodExtensions.AwaitingApprovalMessage = result?.Result?.AwaitingApprovalMessage;
                    MethodExtensions.FCRRequestMessage = result?.Result?.FCRRequestMessage;
                }
                // Checked whether or not the fetch result was applied; when set, the app's root
                // page is replaced by the maintenance page, and on iOS a platform service makes
                // the status bar transparent.
                if (ApplicationConfiguration.IsInMaintenance)
                {
                    Application.Current.MainPage = new NavigationPage(new RenraRix.Views.MaintenancePage()) { BarTextColor = Color.White };
                    if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                        DependencyService.Get<IDevice>().TransparentStatusBarColor();
                }
                // The popup is closed on both the success and the exception path; afterwards the
                // grid is made visible either way, so the form appears even when the configuration
                // fetch failed.
                ClosePopup();
            }
            catch (Exception e)
            {
                ClosePopup();
            }
            mainGrid.IsVisible = true;
        }
        /// <summary>
        /// Runs from the Login button and the password Done key; async void, so its own catch
        /// handles service failures.
        /// </summary>
        public async void LoginCalled()
        {
            // Nothing is validated or sent unless the device reports internet access; otherwise
            // only a connection alert is shown.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Local validation returns "Success" or a message string, and that string becomes
                // the alert text in the else branch.
                var result = new UserModel().IsValidUserLoginDetails(userName.Text, password.Text, Helpers.Settings.SelectedCountry);
                if (result == "Success")
                {
                    try
                    {
                        var login = new LoginModel();
                        {
                            login.UserName = userName.Text;
                            login.Password = password.Text;
                            // "No Device" is sent when no push token is stored, so the request
                            // always carries a token value.
                            login.DeviceToken = !string.IsNullOrEmpty(Helpers.Settings.DeviceToken) ? Helpers.Settings.DeviceToken : "No Device";
                            login.DeviceUDID = CrossDeviceInfo.Current.Id;
                            // Maps the Forms platform to an OS name; any platform other than
                            // Android, iOS or WinPhone is sent as "Not Found".
                            if (Xamarin.Forms.Device.OS == TargetPlatform.Android) login.DeviceOSType = "Android";
                            else if (Xamarin.Forms.Device.OS == TargetPlatform.iOS) login.DeviceOSType = "iOS";
                            else if (Xamarin.Forms.Device.OS == TargetPlatform.WinPhone) login.DeviceOSType = "WinPhone";
                            else login.DeviceOSType = "Not Found";
                            login.ApplicationID = RenraRix.Common.ServiceHelper.AppName;
                        };
                        var LService = new UserServices();
                        var LResult = new UserDetailsInput();
                        // The popup covers only the login request; if Login throws, the catch
                        // below closes it instead.
                        ShowPopup(ProgressLoadingView);
                        LResult = await LService.Login(login);
                        ClosePopup();
                        // An empty error list counts as success; a non-empty list shows its first
                        // entry unless maintenance mode is on.
                        if (LResult.Errors.Count < 1)
                        {
                            //Setting up UserDetails
                            if (LResult.Name != null)
                            {
                                // With no errors but a null Name, the login is treated as failed
                                // and the mismatch alert is shown.
                                Helpers.Settings.UserName = LResult.Username;
                                Helpers.Settings.FirstName = LResult.Name;
                                // The entered password is kept in settings alongside the user
                                // name, first name and linked-account flag.
                                Helpers.Settings.Password = password.Text;
                                Helpers.Settings.HasLinkedAC = LResult.HasLinkedAccounts;
                                // Falls back to the bundled DefaultUser.png image when the
                                // response has no profile photo.
                                if (LResult.ProfilePhoto != null)
                                    Helpers.Settings.ProfilePhoto = LResult.ProfilePhoto.Url;
                                else
                                    Helpers.Settings.ProfilePhoto = "DefaultUser.png";

                                // On iOS, registers for notifications and subscribes this page to
                                // "Noti" and "FailtoregisterNoti"; both handlers call
                                // Notificationservice only when a device token is stored. Each
                                // successful login subscribes again with this page as subscriber.
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    DependencyService.Get<IDevice>().RegisteredForNotifications();
                                    MessagingCenter.Subscribe<Object>(this, "Noti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Helpers.Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });

                                    MessagingCenter.Subscribe<Object>(this, "FailtoregisterNoti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Helpers.Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });
                                }

                                // Users with linked accounts get LinkedAccountPage pushed onto the
                                // current main page's navigation; others go to the community home
                                // with the privacy opt-in flag, policy URL and message.
                                if (LResult.HasLinkedAccounts)
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new LinkedAccountPage(true));
                                }
                                else
                                {
                                    MethodExtensions.OpenNetworkCommunityHome(LResult.PrivacyOptin, LResult.PrivacyPolicyUrl, LResult.PrivacyPolicyMessage);
                                }
                            }
                            else
                            {
                                await DisplayAlert("Login", "Username or password does not matched", "Cancel");
                            }
                        }
                        else
                        {
                            // After a failed login the maintenance flag is read again, so the app
                            // switches to the maintenance page instead of showing the server's
                            // error.
                            if (ApplicationConfiguration.IsInMaintenance)
                            {
                                Application.Current.MainPage = new NavigationPage(new RenraRix.Views.MaintenancePage()) { BarTextColor = Color.White };
                                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                                    DependencyService.Get<IDevice>().TransparentStatusBarColor();
                            }
                            else
                                await DisplayAlert(null, LResult.Errors[0], ServiceHelper.ErrorMessageOKText);
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached by any exception from building the request, the service call or
                        // navigation; closing again covers a throw before the popup was closed
                        // above.
                        ClosePopup();
                        await DisplayAlert("Login", "Sorry!! server is busy.", "Cancel");
                    }
                }
                else
                {
                    await DisplayAlert(null, result, ServiceHelper.ErrorMessageOKText);
                }
            }
            else
            {
                await DisplayAlert(null, "Please check your internet Connection!!", ServiceHelper.ErrorMessageOKText);
            }
        }
        /// <summary>
        /// Opens the registration screen; any exception thrown while opening it is caught and
        /// ignored, leaving the user on the login page.
        /// </summary>
        public void RegisterCalled(object sender, EventArgs ea)
        {
            try
            {
                MethodExtensions.OpenRegistrationScreen();
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Defers entirely to the base page's back-button handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        /// <summary>
        /// Fetches the configuration and fills the country picker from its Locations; errors end in
        /// a generic alert, and the finally block closes the popup on every path.
        /// </summary>
        public async void LoadDetails()
        {
            try
            {
                try
                {
                    ApplicationConfiguration appConfig = new ApplicationConfiguration();
                    try
                    {
                        ShowPopup(ProgressLoadingView);
                        // If the fetch throws, appConfig keeps the freshly constructed object, and
                        // a null Result sets it to null; both cases then fall through to the
                        // Locations check.
                        appConfig = (await ApplicationServiceUrlService.GetServiceURL_V1()).Result;
                        ClosePopup();
                    }
                    catch (Exception)
                    {
                    }
                    // Each location string becomes both the Title and the Value of a picker item,
                    // e.g. Locations ["A", "B"] give two items; a missing or empty list shows an
                    // alert and returns.
                    if (appConfig != null && appConfig.Locations != null && appConfig.Locations.Count > 0)
                    {
                        CountryTypeData.Clear();
                        foreach (var item in appConfig.Locations)
                        {
                            CountryTypeData.Add(new ListData { Title = item, Value = item });
                        }
                        CountryPicker.ItemSource(CountryTypeData);
                    }
                    else
                    {
                        await DisplayAlert("Error", "Something went wrong", "Cancel");
                        return;
                    }
                }
                catch (Exception e)
                {
                    await DisplayAlert("Error", "Something went wrong", "Cancel");
                    return;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns after alerts, so the popup
                // closes even when the fetch threw before the inner ClosePopup.
                ClosePopup();
            }
        }
    }
}
