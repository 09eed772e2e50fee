/*
 * Builds a login screen in code: a header with a logo, a title, a sign-up prompt, email and
 * password entries, a Sign In button and a forgot-password link, with everything below the header
 * inside a scroll view. Tapping Sign In first checks network access and local validation. It then
 * fetches app configuration into Settings and sends the credentials and device details to the
 * login service. On success it stores the user's data in Settings and opens the community home.
 * Sign-up and forgot-password taps hand off to MethodExtensions navigation helpers, and the
 * constructor records the page's size in Settings each time it changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Common;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using RenraRix.ViewModels;
using Xamarin.Essentials;
using RenraRix.Helpers;
using RenraRix.Controls;
using System.Runtime.CompilerServices;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    /// <summary>
    /// Controls are created as field initializers and wired together only in the constructor, and
    /// the finished tree is handed to the base page through PageContent.
    /// </summary>
    public class LoginViewRALRINOR : CustomContentPage
    {
        /// <summary>
        /// One loading popup serves both network calls in LoginCalled; ShowPopup runs before each
        /// await and ClosePopup after it.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// The header uses its logo variant, and the constructor overrides its padding and
        /// background per platform.
        /// </summary>
        HeaderView MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");

        /// <summary>
        /// This is the root column of the form; the constructor adds five rows in a fixed order:
        /// title, sign-up prompt, entries, button and forgot-password link. Padding is 20 on the
        /// top and sides with none at the bottom, so the forgot-password row's own 20 bottom
        /// padding ends the form.
        /// </summary>
        StackLayout mainLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Padding = new Thickness(20, 20, 20, 0),
            BackgroundColor = Color.White,
        };

        /// <summary>
        /// CenterAndExpand lets this block take up the spare vertical space, which keeps the
        /// entries centred between the prompt and the button.
        /// </summary>
        StackLayout InnerEntryStackLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Spacing = 10,
            Padding = new Thickness(0, 0, 0, 0),
        };

        /// <summary>
        /// The 40-point top padding sets the title apart from the fixed header.
        /// </summary>
        StackLayout LoginStackLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            Padding = new Thickness(0, 40, 0, 0)
        };

        /// <summary>
        /// The row is horizontal so the prompt text and the Sign up label sit side by side as one
        /// centred line.
        /// </summary>
        StackLayout AcctxtStackLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Fill,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
            Padding = new Thickness(0, 10, 0, 0)
        };

        /// <summary>
        /// End alignment pushes the Sign In button towards the bottom of the space left over.
        /// </summary>
        StackLayout LoginBtnStackLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.End,
            Orientation = StackOrientation.Vertical,
            Spacing = 10,
            Padding = new Thickness(0, 0, 0, 0),
        };
        /// <summary>
        /// The forgot-password tap recognizer is attached to this layout, not to the label. Taps
        /// anywhere inside its padded area (20 on the sides and bottom, 10 on top) therefore open
        /// the forgot-password screen.
        /// </summary>
        StackLayout ForgotpwdBtnStackLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.End,
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            Padding = new Thickness(20, 10, 20, 20),
        };
        MyLabel HaveAccountTxtlbl = new MyLabel
        {
            Text = "Don't have an account? ",
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = CustomStyles.RALRINORRegularLabelStyle,
            FontSize = CustomFonts.RALRINORFontSize14,

        };
        /// <summary>
        /// A tap recognizer added in the constructor routes taps on this label to RegisterCalled.
        /// </summary>
        MyLabelWithUnderLine SignupTxtLabel = new MyLabelWithUnderLine
        {
            Text = "Sign up",
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = CustomStyles.RALRINORRegularLabelStyle,
            FontSize = CustomFonts.RALRINORFontSize14,
        };
        MyLabelWithUnderLine forgotPasswordLabel = new MyLabelWithUnderLine
        {
            Text = "Forgot Password?",
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            Style = CustomStyles.LYGGTBoldLabelStyle,
            FontSize = CustomFonts.RALRINORFontSize14
        };
        /// <summary>
        /// The embedded newline splits the centred title onto two lines.
        /// </summary>
        MyLabel LoginLabel = new MyLabel
        {
            Text = "LOGIN TO YOUR \n ACCOUNT",
            TextColor = CustomColors.CustomMaroonRGB,
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Center,
            FontSize = CustomFonts.RALRINORFontSize20,
            Style = CustomStyles.RALRINORBoldLabelStyle,
        };

        /// <summary>
        /// Its Completed event, raised by the Next return key, moves focus to the password entry,
        /// and LoginCalled reads its Text as the username.
        /// </summary>
        public MyEntry userName = new MyEntry { Style = CustomStyles.MyEntryStyle, Placeholder = "Email", Keyboard = Keyboard.Email, ReturnType = ReturnType.Next };

        /// <summary>
        /// Its Text goes into the login request and is also written to Settings.Password after a
        /// successful login.
        /// </summary>
        MyEntry password = new MyEntry { Placeholder = "Password", IsPassword = true, Style = CustomStyles.MyEntryStyle, ReturnType = ReturnType.Done };
        /// <summary>
        /// The constructor attaches LoginCalled to Clicked; the button has no other handler.
        /// </summary>
        Button loginButton = new Button()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Text = "Sign In",
            TextColor = Color.Black,
            BackgroundColor = CustomColors.CustomLimeHex,
            BorderColor = CustomColors.CustomLimeHex,
            Style = CustomStyles.RALRINORButtonStyle,
        };
       
        public LoginViewRALRINOR()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // Worked cases: Android gets padding (20,15,10,10); other platforms with a notch get
            // (20,5,10,10); the rest get (20,20,10,5). The conditional short-circuits, so IDevice
            // is resolved only when the platform is not Android.
            MyHeader.Header.Padding = Device.RuntimePlatform == Device.Android ? new Thickness(20, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(20, 5, 10, 10) : new Thickness(20, 20, 10, 5);
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            // Building this page clears the first-time flag in Settings, whether or not a login
            // follows.
            Settings.IsFirstTime = false;

            var RegisterTap = new TapGestureRecognizer();
            RegisterTap.Tapped += RegisterCalled;
            SignupTxtLabel.GestureRecognizers.Add(RegisterTap);


            LoginStackLayout.Children.Add(LoginLabel);
            AcctxtStackLayout.Children.Add(HaveAccountTxtlbl);
            AcctxtStackLayout.Children.Add(SignupTxtLabel);
            InnerEntryStackLayout.Children.Add(userName);
            InnerEntryStackLayout.Children.Add(password);
            LoginBtnStackLayout.Children.Add(loginButton);
            ForgotpwdBtnStackLayout.Children.Add(forgotPasswordLabel);
            loginButton.Clicked += LoginCalled;

            mainLayout.Children.Add(LoginStackLayout);
            mainLayout.Children.Add(AcctxtStackLayout);
            mainLayout.Children.Add(InnerEntryStackLayout);
            mainLayout.Children.Add(LoginBtnStackLayout);
            mainLayout.Children.Add(ForgotpwdBtnStackLayout);
            // The lambda only forwards the sender and arguments to ForgotPassword_Clicked.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                ForgotPassword_Clicked(s, e);
            };
            this.ForgotpwdBtnStackLayout.GestureRecognizers.Add(tapGestureRecognizer);
            // The scroll view wraps only the form, so the form can scroll when it is taller than
            // the screen.
            MyScrollView MyScrollView = new MyScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    Children = { mainLayout },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                }
            };
            // The header sits outside the scroll view, so it stays in place while the form scrolls
            // below it.
            this.PageContent = new StackLayout
            {
                Children = { MyHeader, MyScrollView },
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };
            userName.Completed += (sender, e) =>
            {
                password.Focus();
            };
            UpdateContent();
            // Each size change writes the current width and height as strings; for example, a 360
            // by 640 content area stores "360" and "640".
            this.Content.SizeChanged += (se,e)=>
            {
                Settings.ContentWidth = this.Content.Width.ToString();
                Settings.ContentHeight = this.Content.Height.ToString();
            };
        }

        private void ForgotPassword_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenForgotPasswordScreen();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// The handler is async void because it is an event handler. The steps run in order:
        /// network check, local validation, configuration fetch, then the login call, and each
        /// failure branch ends in a message instead of navigation.
        /// </summary>
        public async void LoginCalled(object sender, EventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The validator returns "Success" or a message; any other string is shown to the
                // user as-is in the else branch below. The third argument is passed as an empty
                // string.
                string status = new UserModel().IsValidUserLoginDetails(userName.Text, password.Text, string.Empty);
                if (status == "Success")
                {
                    try
                    {
                        ShowPopup(ProgressLoadingView, true);
                        var result = await ApplicationServiceUrlService.GetServiceURL_V1();
                        // Configuration is copied only when the response and its inner Result are
                        // both non-null and the server URL does not contain "192.168.1.";
                        // otherwise Settings and the MethodExtensions messages keep their earlier
                        // values.
                        if (result != null && result.Result != null && !ServiceHelper.ServerUrl.Contains("192.168.1."))
                        {
                            Settings.MyCommunityBannerImageUrl = result.Result.BannerImage;
                            Settings.MyCommunityHeaderImageUrl = result.Result.CommunityHeaderImage;
                            Settings.MyCommunityTextColor = result.Result.BannerColor;
                            Settings.AppThemeColor1 = result.Result.ThemeColor1;
                            Settings.AppThemeColor2 = result.Result.ThemeColor2;
                            Settings.GoogleApiKey = result.Result.GoogleLocationApiKey;
                            MethodExtensions.PayOfflineMessage = result.Result.PayOfflineMessage;
                            MethodExtensions.AwaitingApprovalMessage = result.Result.AwaitingApprovalMessage;
                            MethodExtensions.FCRRequestMessage = result.Result.FCRRequestMessage;
                        }
                        ClosePopup();
                    }
                    catch (Exception)
                    {
                    }
                    // This block runs whether the configuration fetch succeeded or threw, so a
                    // failed fetch does not stop the login attempt.
                    try
                    {
                        LoginModel Details = new LoginModel();
                        Details.UserName = userName.Text;
                        Details.Password = password.Text;
                        // A null or empty stored token is sent as the literal "No Device".
                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                        {
                            Details.DeviceToken = Settings.DeviceToken;
                        }
                        else
                        {
                            Details.DeviceToken = "No Device";
                        }
                        Details.DeviceUDID = CrossDeviceInfo.Current.Id;
                        // Android, iOS and WinPhone map to fixed names; any other platform is
                        // reported as "Not Found".
                        if (Device.OS == TargetPlatform.Android)
                        {
                            Details.DeviceOSType = "Android";

                        }
                        else if (Device.OS == TargetPlatform.iOS)
                        {
                            Details.DeviceOSType = "iOS";

                        }
                        else if (Device.OS == TargetPlatform.WinPhone)
                        {
                            Details.DeviceOSType = "WinPhone";

                        }
                        else
                        {
                            Details.DeviceOSType = "Not Found";
                        }
                        Details.ApplicationID = ServiceHelper.AppName;
                        UserServices fpservice = new UserServices();
                        UserDetailsInput result = new UserDetailsInput();
                        // The popup closes right after the call returns, before the result is
                        // examined; if the call throws, the catch below closes it instead.
                        ShowPopup(ProgressLoadingView, true);
                        result = await fpservice.Login(Details);
                        ClosePopup();
                        // A Count below 1 means an empty error list; any errors go to
                        // ErrorMessage, and nothing is stored.
                        if (result.Errors.Count < 1)
                        {
                            // Even with no errors, a null Name counts as bad credentials and shows
                            // the mismatch alert.
                            if (result.Name != null)
                            {
                                Settings.UserName = result.Username;
                                Settings.FirstName = result.Name;
                                Settings.Password = password.Text;
                                Settings.HasLinkedAC = result.HasLinkedAccounts;
                                // A missing photo sets the stored value to null, so no earlier
                                // profile photo URL is left in Settings.
                                if (result.ProfilePhoto != null)
                                {
                                    Settings.ProfilePhoto = result.ProfilePhoto.Url;
                                }
                                else
                                {
                                    Settings.ProfilePhoto = null;
                                }
                                
                                // On iOS only, the code asks for notification registration and
                                // subscribes to two messages. Both handlers call
                                // Notificationservice only when a device token has been stored.
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    var device = DependencyService.Get<IDevice>();
                                    device.RegisteredForNotifications();
                                    MessagingCenter.Subscribe<object>(this, "Noti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });
                                    MessagingCenter.Subscribe<Object>(this, "FailtoregisterNoti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });
                                }
                                // The three privacy fields from the login response are passed
                                // through so the home navigation can decide about privacy opt-in.
                                MethodExtensions.OpenNetworkCommunityHome(result.PrivacyOptin, result.PrivacyPolicyUrl, result.PrivacyPolicyMessage);
                            }
                            else
                            {
                                await DisplayAlert("Login", "Username or password does not matched", "Cancel");
                            }
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(result.Errors, null);
                        }
                    }
                    catch (Exception)
                    {
                        // This closes the loading popup on any exception from building the request
                        // or calling the service, then shows a generic busy message.
                        ClosePopup();
                        await DisplayAlert("Login", "Sorry!! server is busy.", "Cancel");
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, status);
                }
            }
            else
            {
                await MethodExtensions.ErrorMessage(null, "Please check your internet Connection!!");
            }
        }
        /// <summary>
        /// This only opens the registration screen, and any exception from the navigation helper is
        /// caught here.
        /// </summary>
        public async void RegisterCalled(object sender, EventArgs ea)
        {
            try
            {
                MethodExtensions.OpenRegistrationScreen();

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// No page-specific handling; the back button result comes from the base page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

    }
}
