/*
 * Lets a user request a password-reset email by entering an email address, and offers buttons to
 * go to the login or registration screens. The constructor lays out a header, one icon-and-entry
 * row and three buttons inside a scroll view, and passes it to the base page through PageContent.
 * On Submit, the handler first refreshes app configuration from ApplicationServiceUrlService into
 * Settings and MethodExtensions, ignoring any failure there. It then sends a
 * ForgotPasswordInputModel to UserServices.ForgotPassword, with each request wrapped in the shared
 * loading popup and the outcome reported by alert. The hardware back button is intercepted so it
 * leads to login instead of popping this page.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Helpers;

namespace RenraRix
{
    public class ForgotPassword : ViewModels.CustomContentPage
    {
        /// <summary>
        /// A single shared loading view, shown twice per submit: once around the configuration
        /// fetch and once around the reset request.
        /// </summary>
        LoadingView ProgressLoadingView = null;
        /// <summary>
        /// Kept as a field because the submit handler reads its Text after construction.
        /// </summary>
        MyEntry userName;

        HeaderView MyHeader;
        HeaderWithLableView LabelHeaderView;

        public ForgotPassword()
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.BeforeLogin, "");
            LabelHeaderView = new HeaderWithLableView();


            LabelHeaderView.HeaderlblText.Text = "Forgot Password";
            LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            LabelHeaderView.LeftImageStack.IsVisible = false;

            MyLabel userNameLabel = new MyLabel
            {
                Text = "EMAIL ID",
                Style = CustomStyles.MyLabelStyle
            };

            // Tinted with the second theme colour as it stands in Settings when the page is built.
            MyImage user_icon = new MyImage
            {
                TintColor =CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.Blue_MailImageSource,
                Margin=5
            };

            userName = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Keyboard = Keyboard.Email,
                Placeholder = "EMAIL ID"
            };
            // Button colours come from the first theme colour at construction time. A
            // configuration fetch in the submit handler may later change the stored theme colours,
            // but these already-built buttons keep the values they were created with.
            MyButton ForgotPasswordButton = new MyButton
            {
                Text = "Submit",
                Style = CustomStyles.LoginScreenButtonStyle,
                BackgroundColor= CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                BorderColor= CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            };
            ForgotPasswordButton.Clicked += ForgotPasswordCalled;


            MyButton LoginButoon = new MyButton
            {
                Text = "Login",
                Style = CustomStyles.LoginScreenButtonStyle,
                BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                BorderColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex)
            };
            LoginButoon.Clicked += LoginButton_Clicked;


            Grid forgotPasswordTitleGrid = new Grid
            {

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width=new GridLength(15, GridUnitType.Absolute)},
                    new ColumnDefinition { Width= new GridLength(10,GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0
            };


            BoxView forgotPasswordIcon = new BoxView
            {
                Style = CustomStyles.FormsTitleNameBlueIconViewStyle
            };


            MyLabel forgotPasswordLabel = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Text = "Forgot Password"
            };



            forgotPasswordTitleGrid.Children.Add(forgotPasswordIcon, 0, 0);
            forgotPasswordTitleGrid.Children.Add(forgotPasswordLabel, 2, 0);


            Grid userNameGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.PlayAvailabiliyCountEntryWidth, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Absolute) }
                },
                Style = CustomStyles.FormGridStyle
            };

            // Column 0 is a 5-unit margin, column 1 holds the mail icon at icon size plus 5,
            // column 2 stretches for the entry, and column 3 is a 5-unit right margin; only row 0
            // is used.
            Grid FormGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize+5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                Style = CustomStyles.FormGridStyle,
                Padding=new Thickness(0,10,0,0)
            };

            BoxView userNameIcon = new BoxView
            {
                Style = CustomStyles.FormsIconTransparentViewStyle,
                BackgroundColor = CustomColors.CustomDarkGrayBackgroundHex
            };


            // Children.Add takes the column, then the row, placing the icon in column 1 and the
            // entry in column 2 of row 0.
            FormGrid.Children.Add(user_icon, 1, 0);
            FormGrid.Children.Add(userName, 2, 0);



            MyButton RegistrationButton = new MyButton
            {
                Text = "Register",
                Style = CustomStyles.ResetScreenRegistrationButtonStyle,
            };
            RegistrationButton.Clicked += RegisterCalled;



            StackLayout buttonStack = new StackLayout
            {
                Children = { ForgotPasswordButton, LoginButoon, RegistrationButton },
                Spacing = 10,
                Padding = new Thickness(25, 10, 25, 25),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };


            // Unlike a fixed header, the page header is placed inside the scroll view here, so it
            // scrolls away with the form.
            ScrollView loginContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {MyHeader, LabelHeaderView,FormGrid, buttonStack },
                    Spacing=0,
                    BackgroundColor=Xamarin.Forms.Color.White
                },
            };

            PageContent = loginContent;
            UpdateContent();
        }


        private void LoginButton_Clicked(object sender, EventArgs e)
        {
            MethodExtensions.OpenLoginScreen(false);
        }

        public async void ForgotPasswordCalled(object sender, EventArgs e)
        {

            // Only null or empty text is rejected here. Text made of spaces, or not shaped like an
            // email, is still sent to the server.
            if (!string.IsNullOrEmpty(userName.Text))
            {
                try
                {

                    // The configuration refresh sits in its own try with an empty catch, so a
                    // failed or throwing fetch does not stop the reset request below.
                    try
                    {


                        ShowPopup(ProgressLoadingView, true);
                        ReturnAppConfigResult getConfigrationResult = await ApplicationServiceUrlService.GetServiceURL_V1();

                        // Settings and the static messages are overwritten only when both the
                        // response and its Result are non-null; otherwise the previous values
                        // stay.
                        if (getConfigrationResult != null && getConfigrationResult.Result != null)
                        {
                            Settings.MyCommunityBannerImageUrl = getConfigrationResult.Result.BannerImage;
                            Settings.MyCommunityHeaderImageUrl = getConfigrationResult.Result.CommunityHeaderImage;
                            Settings.MyCommunityTextColor = getConfigrationResult.Result.BannerColor;
                            Settings.AppThemeColor1 = getConfigrationResult.Result.ThemeColor1;
                            Settings.AppThemeColor2= getConfigrationResult.Result.ThemeColor2;
                            Settings.GoogleApiKey = getConfigrationResult.Result.GoogleLocationApiKey;
                            MethodExtensions.PayOfflineMessage = getConfigrationResult.Result.PayOfflineMessage;
                            MethodExtensions.AwaitingApprovalMessage = getConfigrationResult.Result.AwaitingApprovalMessage;
                            MethodExtensions.FCRRequestMessage = getConfigrationResult.Result.FCRRequestMessage;
                        }
                        // Closed before the reset request opens the same popup again.
                        ClosePopup();

                    }
                    catch (Exception)
                    {

                    }




                    ForgotPasswordInputModel inputModel = new ForgotPasswordInputModel();
                    inputModel.UserName = userName.Text;

                    UserServices service = new UserServices();
                    string result = "";
                    ShowPopup(ProgressLoadingView, true);
                    // ForgotPassword returns "Success" on success and otherwise a message that is
                    // shown as is.
                    result = await service.ForgotPassword(inputModel);
                    ClosePopup();
                    if (result == "Success")
                    {
                        await DisplayAlert("Forgot Password", "An email has been sent with instructions for resetting your password", "OK");
                        // After the alert is dismissed, the app goes to the login screen, the same
                        // target as the Login button and the back button.
                        MethodExtensions.OpenLoginScreen(false);
                    }
                    else
                    {
                        await DisplayAlert("Forgot Password", result, "Cancel");
                    }


                }
                catch (Exception)
                {
                    // A throw from the reset request skips the ClosePopup above, so the popup is
                    // closed here before the generic message is shown.
                    ClosePopup();
                    DisplayAlert("Forgot Password", "Sorry!! server is busy.", "Cancel");
                }
            }
            else
            {
                await DisplayAlert("Forgot Password", "Please insert email id", "Cancel");
            }
        }

        public void RegisterCalled(object sender, EventArgs ea)
        {
            MethodExtensions.OpenRegistrationScreen();
        }


        public void BackCalled(object sender, EventArgs ea)
        {
            MethodExtensions.OpenLoginScreen(false);
        }
        /// <summary>
        /// Returning true marks the back press as handled, so the default navigation never runs.
        /// While PopupIsActive is true the press does nothing at all; otherwise the login screen is
        /// opened.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!PopupIsActive)
            {
                MethodExtensions.OpenLoginScreen(false);
            }
            return true;
        }
    }
}
