/*
 * Builds a forgot-password screen in code and sends a reset request for the entered email. The
 * screen is a header, a title, a "Sign in" link, one email entry and a Submit button, stacked
 * inside a scroll view. Submitting first refreshes app-wide branding and message values from the
 * service-URL call. It then passes the email to UserServices.ForgotPassword and either confirms
 * and opens the login screen or shows the server's reply. The same loading popup is shown around
 * each awaited call, and both the Sign in link and the hardware back button lead to the login
 * screen instead of the default back handling.
 */
using System;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Common;
using RenraRix.ViewModels;
using CarouselView.FormsPlugin.Abstractions;
using RenraRix.Helpers;
namespace RenraRix
{
    public class ForgotPasswordRALRINOR : CustomContentPage
    {
        /// <summary>
        /// A single loading popup instance, shown and closed around both awaited service calls in
        /// ForgotPasswordCalled.
        /// </summary>
        PopupLayoutModel.LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        StackLayout mainLayout;
        StackLayout InnerEntryStackLayout;
        StackLayout ForgotpwdStackLayout;
        StackLayout AcctxtStackLayout;
        StackLayout ForgotpwdBtnStackLayout;
        MyLabel HaveAccountTxtlbl;
        MyLabelWithUnderLine SignInTxtLabel;
        MyLabel forgotpwdLabel;
        public MyEntry Email;
        Button submitButton;
        public ForgotPasswordRALRINOR()
        {
            //Loading Screen
            ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");

            //Header
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");

            //Main Stack Layout
            mainLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(20),
                BackgroundColor = Color.White
            };

            //EntryStackLayout Layout with spacing of 10
            InnerEntryStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10,
                Padding = 0
            };

            // Title row; its 40-unit top padding separates the "FORGOT PASSWORD" title from the
            // header.
            ForgotpwdStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0, 40, 0, 0)
            };
            
            AcctxtStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0,10,0,0)
            };
            //BottomBtnStackLayoutAccount
            ForgotpwdBtnStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = 0
            };
            // Plain prompt text; it has no tap recognizer, so only the "Sign in" label next to it
            // reacts to taps.
            HaveAccountTxtlbl = new MyLabel
            {
                Text = "Already have a password? ",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
            };
            // The only tappable text on the page: the tap recognizer attached below sends the user
            // to the login screen.
            SignInTxtLabel = new MyLabelWithUnderLine
            {
                Text = "Sign in",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.RALRINORRegularLabelStyle,
                FontSize = CustomFonts.RALRINORFontSize14,
            };
            forgotpwdLabel = new MyLabel
            {
                Text = "FORGOT PASSWORD",
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = CustomColors.CustomMaroonRGB,
                FontSize = CustomFonts.RALRINORFontSize20,
                Style = CustomStyles.RALRINORBoldLabelStyle
            };
            // Public field; ForgotPasswordCalled reads its Text and sends it as the UserName of
            // the reset request.
            Email = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Email"
            };

            submitButton = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Text = "Submit",
                TextColor = Color.Black,
                BackgroundColor = CustomColors.CustomLimeHex,
                BorderColor= CustomColors.CustomLimeHex,
                Style = CustomStyles.RALRINORButtonStyle
            };

            // Hides the navigation bar, leaving MyHeader as the only bar at the top of the page.
            NavigationPage.SetHasNavigationBar(this, false);
            // Android gets (20,15,10,10). On any other platform the IDevice dependency service is
            // asked whether the device has a notch: (20,5,10,10) if it does, (20,20,10,5) if not.
            // The conditional operator only evaluates the DependencyService lookup when the
            // platform is not Android.
            MyHeader.Header.Padding = Device.RuntimePlatform == "Android"  ? new Thickness(20, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness (20,5,10,10) : new Thickness (20,20,10,5);
            MyHeader.Header.BackgroundColor= CustomColors.CustomLimeHex;
            var loginTapGesture = new TapGestureRecognizer();
            loginTapGesture.Tapped += LoginTxtTGR_Tapped;
            SignInTxtLabel.GestureRecognizers.Add(loginTapGesture);//Login
         
            ForgotpwdStackLayout.Children.Add(forgotpwdLabel);
            AcctxtStackLayout.Children.Add(HaveAccountTxtlbl);
            AcctxtStackLayout.Children.Add(SignInTxtLabel);
            InnerEntryStackLayout.Children.Add(Email);
            ForgotpwdBtnStackLayout.Children.Add(submitButton);
            // Each tap of Submit starts ForgotPasswordCalled, an async void handler, so the button
            // can fire again while a request is still running.
            submitButton.Clicked += ForgotPasswordCalled;
            mainLayout.Children.Add(ForgotpwdStackLayout);
            mainLayout.Children.Add(AcctxtStackLayout);
            mainLayout.Children.Add(InnerEntryStackLayout);
            // Added last; its EndAndExpand vertical option places the Submit button at the bottom
            // of mainLayout, below the centered email entry.
            mainLayout.Children.Add(ForgotpwdBtnStackLayout);
            PageContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                                MyHeader,
                                mainLayout,
                            },
                    Spacing = 0,
                    BackgroundColor = Color.White,
                }
            };
            // Runs once PageContent has been assigned, in the same way LinkedAccountPage calls it
            // after building its content.
            UpdateContent();
        }
        /// <summary>
        /// Any exception from opening the login screen is caught and ignored, so a failed
        /// navigation leaves the user on this page with no message.
        /// </summary>
        void LoginTxtTGR_Tapped(Object sender, EventArgs e)
        {
            try
            {
                // Passes false, whereas BackCalled, OnBackButtonPressed and the success path call
                // OpenLoginScreen with no argument.
                MethodExtensions.OpenLoginScreen(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Validates the entry, refreshes settings, sends the reset request, then reports the
        /// outcome through an alert.
        /// </summary>
        public async void ForgotPasswordCalled(object sender, EventArgs e)
        {
            // string.IsNullOrEmpty only rejects null or "", so a whitespace-only entry is still
            // sent to the server.
            if (!string.IsNullOrEmpty(Email.Text))
            {
                try
                {
                    // The settings refresh has its own catch, so a failure here is ignored and the
                    // reset request below still runs.
                    try
                    {
                        ShowPopup(ProgressLoadingView);
                        var result = await ApplicationServiceUrlService.GetServiceURL_V1();
                        // Both the response and its Result must be non-null; otherwise the stored
                        // branding and message values keep their previous values.
                        if (result != null && result.Result != null)
                        {
                            Settings.MyCommunityBannerImageUrl = result.Result.BannerImage;
                            Settings.MyCommunityHeaderImageUrl = result.Result.CommunityHeaderImage;
                            Settings.MyCommunityTextColor = result.Result.BannerColor;
                            Settings.AppThemeColor1 = result.Result.ThemeColor1;
                            Settings.AppThemeColor2 = result.Result.ThemeColor2;
                            // Copies server values into persisted Settings and static
                            // MethodExtensions fields, which other screens read after this
                            // request.
                            Settings.GoogleApiKey = result.Result.GoogleLocationApiKey;
                            MethodExtensions.PayOfflineMessage = result.Result.PayOfflineMessage;
                            MethodExtensions.AwaitingApprovalMessage = result.Result.AwaitingApprovalMessage;
                            MethodExtensions.FCRRequestMessage = result.Result.FCRRequestMessage;
                        }
                        ClosePopup();
                    }
                    catch (Exception) { }

                    // The email text is sent as the UserName of the request model.
                    var AccountInfo = new ForgotPasswordInputModel();
                    AccountInfo.UserName = Email.Text;
                    UserServices ser = new UserServices();
                    String resultstatus = "";
                    ShowPopup(ProgressLoadingView);
                    resultstatus = await ser.ForgotPassword(AccountInfo);
                    ClosePopup();
                    // Only the exact string "Success" counts as success; any other returned text
                    // is treated as an error message.
                    if (resultstatus == "Success")
                    {
                        await DisplayAlert("Forgot Password", "An email has been sent with instructions for resetting your password", "OK");
                        // On success the confirmation alert is awaited first, so the login screen
                        // opens only after the user taps OK.
                        MethodExtensions.OpenLoginScreen();
                    }
                    else
                    {
                        // The server's status text is shown unchanged as the alert message.
                        await DisplayAlert("Forgot Password", resultstatus, "Cancel");
                    }

                }
                catch (Exception)
                {

                    // Any exception from the reset request lands here; the popup is closed and a
                    // generic "server is busy" alert is shown.
                    ClosePopup();
                    DisplayAlert("Forgot Password", "Sorry!! server is busy.", "Cancel");
                }
            }
            else
            {
                // Empty-entry path: nothing is sent and no popup is shown.
                await DisplayAlert("Forgot Password", "Please insert email id", "Cancel");
            }

        }

        public void BackCalled(object sender, EventArgs ea)
        {
            MethodExtensions.OpenLoginScreen();
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so the default back navigation never
        /// runs from this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // While a popup such as the loading view is active, a back press is swallowed and
            // nothing happens.
            if (!this.PopupIsActive)
            {
                MethodExtensions.OpenLoginScreen();
            }

            return true;
        }

    }
}
