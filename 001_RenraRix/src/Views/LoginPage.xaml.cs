/*
 * Runs the login screen. When the device has internet access and the entered username, password
 * and stored country pass validation, it first fetches app configuration to store branding images
 * and colors. It then sends a login request carrying the device token, device id, OS name and app
 * name. A response with no errors and a name is copied into Settings, iOS notification handlers
 * are subscribed, and the community home opens; every other outcome ends in an alert or error
 * message. LoadDetails separately fills the hidden country picker from the location list in the
 * same configuration call.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix.Views
{
    public partial class LoginPage : CustomContentPage
    {
        /// <summary>
        /// The picker starts hidden, and its items are set only by LoadDetails from the
        /// configuration locations.
        /// </summary>
        CustomListPicker CountryPicker = new CustomListPicker(CustomStrings.SelectCountry.ToUpper(), null, null, true, null, null, false, false, false, false, false) { IsVisible = false };
        /// <summary>
        /// Backing list for the country picker; it is cleared before each refill so repeated loads
        /// don't duplicate entries.
        /// </summary>
        List<ListData> CountryTypeData = new List<ListData>();

        public LoginPage()
        {
            InitializeComponent();
        }
        public async void LoginCalled(object sender, EventArgs e)
        {
            // Only the full internet state proceeds; any other access level falls through to the
            // connection error message at the end.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // The validator returns a string: only "Success" continues, and any other value is
                // passed unchanged to ErrorMessage as the text to show.
                var LoginValidation = new UserModel().IsValidUserLoginDetails(userName.Text, password.Text, Settings.SelectedCountry);
                if (LoginValidation == "Success")
                {
                    try
                    {
                        ReturnAppConfigResult res = await ApplicationServiceUrlService.GetServiceURL_V1();
                        // Branding is stored only when both the response and its Result exist and
                        // the server URL doesn't contain the 192.168.1. prefix, so a
                        // private-network server keeps the existing Settings values.
                        if (res != null && res.Result != null && !ServiceHelper.ServerUrl.Contains("192.168.1."))
                        {
                            Settings.MyCommunityBannerImageUrl = res.Result.BannerImage;
                            Settings.MyCommunityHeaderImageUrl = res.Result.CommunityHeaderImage;
                            Settings.MyCommunityTextColor = res.Result.BannerColor;

                            Settings.AppThemeColor1 = res.Result.ThemeColor1;
                            Settings.AppThemeColor2 = res.Result.ThemeColor2;
                        }
                    }
                    catch (Exception)
                    {
                        // Something wrong with config.. but should still continue, no message..
                    }

                    // A configuration failure above is swallowed, so login still runs with
                    // whatever branding Settings already held.
                    try
                    {
                        LoginModel item = new LoginModel();
                        item.UserName = userName.Text;
                        item.Password = password.Text;

                        // A null or empty stored token is replaced with the literal "No Device",
                        // so the request always carries some value.
                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                        {
                            item.DeviceToken = Settings.DeviceToken;
                        }
                        else
                        {
                            item.DeviceToken = "No Device";
                        }
                        item.DeviceUDID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;

                        // Maps the platform to the OS label sent with the login; any platform
                        // other than the three listed is sent as "Not Found".
                        if (Device.OS == TargetPlatform.Android)
                        {
                            item.DeviceOSType = "Android";
                        }
                        else if (Device.OS == TargetPlatform.iOS)
                        {
                            item.DeviceOSType = "iOS";
                        }
                        else if (Device.OS == TargetPlatform.WinPhone)
                        {
                            item.DeviceOSType = "WinPhone";
                        }
                        else
                        {
                            item.DeviceOSType = "Not Found";
                        }
                        item.ApplicationID = ServiceHelper.AppName;
                        UserServices objUserManger = new UserServices();
                        UserDetailsInput LoginResponse = new UserDetailsInput();
                        LoginResponse = await objUserManger.Login(item);
                        // An empty Errors list means the call succeeded, and a non-empty list goes
                        // to ErrorMessage. A null response or null Errors throws here and ends in
                        // the busy-server alert below.
                        if (LoginResponse.Errors.Count < 1)
                        {
                            // No errors but a missing Name is reported to the user as bad
                            // credentials.
                            if (LoginResponse.Name != null)
                            {
                                Settings.UserName = LoginResponse.Username;
                                Settings.FirstName = LoginResponse.Name;
                                // The password stored is the typed text, not a value from the
                                // response.
                                Settings.Password = password.Text;
                                Settings.UnReadNotification = LoginResponse.UnreadNotification;
                                Settings.HasLinkedAC = LoginResponse.HasLinkedAccounts;

                                // The photo is cleared explicitly when absent, so an earlier
                                // user's photo URL isn't kept.
                                if (LoginResponse.ProfilePhoto != null)
                                {
                                    Settings.ProfilePhoto = LoginResponse.ProfilePhoto.Url;
                                }
                                else
                                {
                                    Settings.ProfilePhoto = null;
                                }

                                // On iOS, after asking the device to register for notifications,
                                // both the "Noti" and "FailtoregisterNoti" messages trigger the
                                // same notification call, and only if a device token has been
                                // stored by the time the message arrives.
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    DependencyService.Get<IDevice>().RegisteredForNotifications();
                                    MessagingCenter.Subscribe<object>(this, "Noti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });
                                    MessagingCenter.Subscribe<object>(this, "FailtoregisterNoti", (sender1) =>
                                    {
                                        if (!string.IsNullOrEmpty(Settings.DeviceToken))
                                        {
                                            MethodExtensions.Notificationservice();
                                        }
                                    });
                                }

                                // Navigate to next page
                                MethodExtensions.OpenNetworkCommunityHome(LoginResponse.PrivacyOptin, LoginResponse.PrivacyPolicyUrl, LoginResponse.PrivacyPolicyMessage);
                            }
                            else
                            {
                                await this.DisplayAlert("Login", "Username or password does not matched", "Cancel");
                            }
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(LoginResponse.Errors, null);
                        }
                    }

                    catch (Exception)
                    {
                        // Any exception from building the request, from the login call or from
                        // handling its response ends here with a generic busy message.
                        await this.DisplayAlert("Login", "Sorry!! server is busy.", "Cancel");
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, LoginValidation);
                }
            }
            else
            {
                // Reached when the network check at the top fails.
                await MethodExtensions.ErrorMessage(null, "Please check your internet Connection!!");
        }
        }
        public void RegisterCalled(object sender, EventArgs ea)
        {
            try
            {
                // Errors while opening registration are swallowed, so the tap then simply does
                // nothing.
                MethodExtensions.OpenRegistrationScreen();
            }
            catch(Exception)
            {
            }
        }
        void ForgotPassword_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenForgotPasswordScreen();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The first-time flag is cleared every time this page appears.
            Settings.IsFirstTime = false;
        }

        public async void LoadDetails()
        {
            try
            {
                // Starts from a blank configuration so that a failed fetch leaves res non-null,
                // and its Locations then decide the outcome. If the fetch returns no Result, res
                // becomes null and the error alert shows.
                ApplicationConfiguration res = new ApplicationConfiguration();
                try
                {
                    res = (await ApplicationServiceUrlService.GetServiceURL_V1()).Result;
                }
                catch(Exception)
                {
                }
                // At least one location is required; a null configuration, a null list or an empty
                // list all show the generic error instead.
                if (res != null && res.Locations != null && res.Locations.Count > 0)
                {
                    CountryTypeData.Clear();
                    foreach (var item in res.Locations)
                    {
                        // Each location string serves as both title and value; for example, "X"
                        // becomes Title "X" and Value "X".
                        CountryTypeData.Add(new ListData() { Title = item, Value = item });
                    }
                    CountryPicker.ItemSource(CountryTypeData);

                }
                else
                {
                    await this.DisplayAlert("Error", "Something went wrong", "Cancel");
                }

            }
            catch (Exception)
            {
                // Catches failures while filling the list or the picker, which the inner catch
                // around the fetch does not cover.
                await this.DisplayAlert("Error", "Something went wrong", "Cancel");
            }
        }
    }
}
