/*
 * Signs the user in again in the background with the stored credentials, behind a full-screen
 * background image. The constructor builds the layout, records the content size in Settings, then
 * starts LoginCalled without awaiting it. LoginCalled first fetches the application configuration
 * and copies branding and message texts into Settings and MethodExtensions, switching to the
 * maintenance page when ApplicationConfiguration says so. It then validates the stored
 * credentials, posts a LoginModel through UserServices, and sends the user to the
 * subscription-expired page, the community home or the login screen, depending on the response.
 * OnAppearing and OnDisappearing switch iOS status bar styling on notched devices.
 */
using System;
using System.Linq;
using System.Net.Http;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RestSharp.Portable;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class BackgroundLogin : CustomContentPage
    {
        /// <summary>
        /// A single loading overlay is shared by both ShowPopup calls in LoginCalled, so the same
        /// view covers the configuration fetch and the login request.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");

        public BackgroundLogin()
        {
            // Cleared at the very start, before any network call, so the first-launch flag is
            // already off even if the login below fails.
            Settings.IsFirstTime = false;
            var BannerImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = CustomImages.BackgroundImageSource
            };
            var mainLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backgroundLayout = new StackLayout
            {
                Spacing = 0,
                Padding = 0,
                Children = {
                    BannerImage
                }
            };
            // The All flag with bounds (0, 0, 1, 1) makes the bounds proportional, so the
            // background stack spans the full width and height of the AbsoluteLayout.
            AbsoluteLayout.SetLayoutFlags(backgroundLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(backgroundLayout, new Rectangle(0, 0, 1, 1));
            mainLayout.Children.Add(backgroundLayout);

            PageContent = mainLayout;
            UpdateContent();

            // The handler attaches to Content, so it is subscribed only after PageContent is
            // assigned and UpdateContent has run. On every size change the banner is pinned to the
            // page's exact size, and the size is saved as strings in Settings; a width of 375 is
            // stored as "375".
            Content.SizeChanged += delegate
            {
                var height = Content.Height;
                var width = Content.Width;
                BannerImage.HeightRequest = height;
                BannerImage.MinimumHeightRequest = height;
                BannerImage.WidthRequest = width;
                BannerImage.MinimumWidthRequest = width;
                Settings.ContentWidth = Content.Width.ToString();
                Settings.ContentHeight = Content.Height.ToString();
            };
            // Because LoginCalled is async void, the constructor returns at the first await inside
            // it, and the page is already built by then.
            LoginCalled(Settings.UserName, Settings.Password);
        }

        #region Login Service Call
        public async void LoginCalled(string username, string password)
        {
            // The network calls are tried only with full internet access. Otherwise an alert is
            // shown and no navigation happens, so this page stays on screen.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    ShowPopup(ProgressLoadingView, true);
                    var result = await ApplicationServiceUrlService.GetServiceURL_V1();
                    // Fields are copied only when both the response and its Result are non-null;
                    // otherwise the values already held in Settings and MethodExtensions stay in
                    // place.
                    if (result != null && result.Result != null)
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

                    // Maintenance is checked after the configuration fetch. When it is set, the
                    // root page is replaced and the method returns before the credentials are
                    // used.
                    if (ApplicationConfiguration.IsInMaintenance)
                    {
                        Application.Current.MainPage = new NavigationPage(new MaintenancePage())
                        {
                            BarTextColor = Color.White
                        };

                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            DependencyService.Get<IDevice>().TransparentStatusBarColor();
                        }
                        return;
                    }
                    ClosePopup();
                }
                catch (Exception exception)
                {
                }

                // If anything in the configuration step throws, control still reaches this point.
                // The local check covers username, password and selected country: the literal
                // "Success" means valid, and any other string is the message shown in the alert
                // further down.
                var validate = new UserModel().IsValidUserLoginDetails(username, password, Settings.SelectedCountry);
                if (validate == "Success")
                {
                    try
                    {
                        // Data sent to login
                        LoginModel value = new LoginModel();
                        value.UserName = username;
                        value.Password = password;
                        value.DeviceToken = Settings.DeviceToken;
                        value.DeviceUDID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;

                        // Maps the platform to the DeviceOSType string; any platform other than
                        // the three listed sends "Not Found".
                        if (Device.OS == TargetPlatform.Android)
                        {
                            value.DeviceOSType = "Android";
                        }
                        else if (Device.OS == TargetPlatform.iOS)
                        {
                            value.DeviceOSType = "iOS";
                        }
                        else if (Device.OS == TargetPlatform.WinPhone)
                        {
                            value.DeviceOSType = "WinPhone";
                        }
                        else
                        {
                            value.DeviceOSType = "Not Found";
                        }
                        value.ApplicationID = ServiceHelper.AppName;
                        var Service = new UserServices();
                        UserDetailsInput viewModel = new UserDetailsInput();
                        ShowPopup(ProgressLoadingView, true);
                        // The empty UserDetailsInput created above is replaced by the object
                        // returned from Login.
                        viewModel = await Service.Login(value);
                        ClosePopup();
                        // An empty Errors list means the request was accepted. The response then
                        // picks the branch: IsExpire leads to the expired page, a non-null Name
                        // means a matched user, and a null Name means the credentials did not
                        // match.
                        if (viewModel.Errors.Count < 1)
                        {
                            if (viewModel.IsExpire)
                            {
                                Application.Current.MainPage = new SubscriptionExpired();
                            }
                            else
                            {
                                if (viewModel.Name != null)
                                {
                                    // Credentials and the user object are written back only after
                                    // a matched login, so Settings reflects the account that last
                                    // signed in here.
                                    Settings.UserName = username;
                                    Settings.FirstName = viewModel.Name;
                                    Settings.Password = password;
                                    Settings.HasLinkedAC = viewModel.HasLinkedAccounts;
                                    Settings.CurrentUser = viewModel;
                                    if (viewModel.ProfilePhoto != null)
                                    {
                                        Settings.ProfilePhoto = viewModel.ProfilePhoto.Url;
                                    }
                                    else
                                    {
                                        // Default image name used when the response carries no
                                        // profile photo.
                                        Settings.ProfilePhoto = "DefaultUser.png";
                                    }

                                    // On iOS, notification registration is requested. The "Noti"
                                    // and "FailtoregisterNoti" messages run the same call, and
                                    // only when remote notifications are enabled and a device
                                    // token is stored.
                                    if (Device.RuntimePlatform == "iOS")
                                    {
                                        DependencyService.Get<IDevice>().RegisteredForNotifications();

                                        MessagingCenter.Subscribe<object>(this, "Noti", (sender1) =>
                                        {
                                            if (App.RemoteNotitificationEnable && !string.IsNullOrEmpty(Settings.DeviceToken))
                                            {
                                                MethodExtensions.Notificationservice();
                                            }
                                        });
                                        //Method called when Registratrion is failed for Notification Service  
                                        MessagingCenter.Subscribe<object>(this, "FailtoregisterNoti", (sender1) =>
                                        {
                                            if (App.RemoteNotitificationEnable && !string.IsNullOrEmpty(Settings.DeviceToken))
                                            {
                                                MethodExtensions.Notificationservice();
                                            }
                                        });
                                    }

                                    // The privacy opt-in, URL and message from the login response
                                    // are passed straight to the community home navigation.
                                    MethodExtensions.OpenNetworkCommunityHome(viewModel.PrivacyOptin, viewModel.PrivacyPolicyUrl, viewModel.PrivacyPolicyMessage);
                                }
                                else
                                {
                                    await DisplayAlert("Authentication", "Username or password does not matched", "Cancel");
                                    MethodExtensions.OpenLoginScreen(false);
                                }
                            }
                        }
                        else
                        {
                            // When errors come back, maintenance mode takes precedence over
                            // showing an error message.
                            if (ApplicationConfiguration.IsInMaintenance)
                            {
                                Application.Current.MainPage = new NavigationPage(new MaintenancePage())
                                {
                                    BarTextColor = Color.White
                                };

                                if (DeviceInfo.Platform == DevicePlatform.iOS)
                                {
                                    DependencyService.Get<IDevice>().TransparentStatusBarColor();
                                }
                            }
                            else
                            {
                                // Only the first entry of Errors is shown, and then the login
                                // screen is opened.
                                await DisplayAlert("Authentication", viewModel.Errors[0].ToString(), "Cancel");
                                MethodExtensions.OpenLoginScreen(false);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // Any exception from the request or from the handling after it ends with
                        // the same server-busy alert and a return to the login screen.
                        await DisplayAlert("Authentication", "Sorry!! server is busy.", "Cancel");
                        MethodExtensions.OpenLoginScreen(false);
                    }
                }
                else
                {                
                    await DisplayAlert("Authentication", validate, "Cancel");
                    MethodExtensions.OpenLoginScreen(false);
                }
            }
            else
            {
                await DisplayAlert("Alert", "Please check your internet Connection!!", "OK");
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with OnDisappearing: on notched iOS devices the status bar is made
            // transparent while this page is visible and restored with ApplyStatusBarColor when it
            // leaves, so a change to one side needs the matching change on the other.
            if (Device.RuntimePlatform == "iOS" && DependencyService.Get<IDevice>().deviceHasNotch()) {
                DependencyService.Get<IDevice>().TransparentStatusBarColor();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == "iOS" && DependencyService.Get<IDevice>().deviceHasNotch())
                DependencyService.Get<IDevice>().ApplyStatusBarColor();
        }
        #endregion
    }
}
