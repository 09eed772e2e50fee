/*
 * Builds a bordered card, shown as a popup, that asks whether email notifications should be turned
 * on and then finishes registration with the details and photo passed to the constructor. The
 * constructor only stores those two values and lays out two labels, a checkbox and Cancel/Continue
 * buttons; any exception while building is handed to ExceptionHelper.CommanException. Cancel just
 * closes the popup on the current page. Continue closes it, fills notification, device and
 * application fields on the stored RegisterUserModel, and calls
 * UserServices.RegistrationWithProfilePhoto behind a loading popup. When a name comes back, it
 * saves the login details to Settings and opens either an invitation's activity page or the
 * community home.
 */
using System;
using Plugin.Media.Abstractions;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using CheckBox = RenraRix.Controls.CheckBox;
namespace RenraRix
{
    public class EmailNotificationRegisterSubView : ContentView
    {
        #region Private Properties

        /// <summary>
        /// Photo from the earlier registration step; it is only forwarded, unchanged, to
        /// RegistrationWithProfilePhoto.
        /// </summary>
        MediaFile SelectedMediaFile;
        /// <summary>
        /// Registration details gathered earlier; BtnContinue_Clicked sets notification, device,
        /// application and community fields on this object before sending it.
        /// </summary>
        RegisterUserModel RegisterUserDetail;
        /// <summary>
        /// Created once and reused as the busy indicator for both the registration call and the
        /// invitation lookup.
        /// </summary>
        LoadingView ProgressLoadingView;

        bool IsEnableEmailNotification;
        /// <summary>
        /// Its Checked value is read only when Continue is pressed and copied into
        /// MessagesRead.AppEmailNotifications; toggling it has no handler.
        /// </summary>
        CheckBox chkEnableEmailNotification;
        #endregion

        public EmailNotificationRegisterSubView(RegisterUserModel RegisterUserDetail, MediaFile SelectedMediaFile)
        {
            // Created before the try block, so the loading view exists even if building the layout
            // throws.
            this.ProgressLoadingView = new LoadingView("Loading");
            try
            {

                this.RegisterUserDetail = RegisterUserDetail;
                this.SelectedMediaFile = SelectedMediaFile;

                MyLabel lblMsg = new MyLabel()
                {
                    Margin = new Thickness(0, 15, 0, 5),
                    Style = CustomStyles.MyLabelStyle,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = "With the app you will receive community notifications via the app."
                };

                MyLabel lblMsg2 = new MyLabel()
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Style = CustomStyles.MyLabelStyle,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = "You can also receive these by email."
                };

                chkEnableEmailNotification = new CheckBox
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Style = CustomStyles.MyCheckBoxStyle,
                    DefaultText = "Enable email notifications",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                MyButton btnContinue = new MyButton
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Style = CustomStyles.SaveButtonStyle,
                    HorizontalOptions = LayoutOptions.Center,

                    HeightRequest = 30,
                    WidthRequest = 100,
                    Text = "Continue"
                };
                
                btnContinue.Clicked += BtnContinue_Clicked;


                MyButton btnCancel = new MyButton
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Style = CustomStyles.SaveButtonStyle,
                    HorizontalOptions = LayoutOptions.Center,

                    HeightRequest = 30,
                    WidthRequest = 100,
                    Text = "Cancel"
                };

                btnCancel.Clicked += BtnCancel_Clicked;

                // Children of a horizontal stack are placed in order, so Cancel sits to the left
                // of Continue.
                StackLayout horizaltalstack = new StackLayout
                {
                    Spacing = 3,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        btnCancel,
                        btnContinue
                    }
                };

                StackLayout stackContent = new StackLayout
                {
                    Padding = new Thickness(10, 5, 5, 5),
                    Spacing = 3,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Children = {
                        lblMsg,
                        lblMsg2,
                        chkEnableEmailNotification,
                        horizaltalstack
                    }
                };

                CustomFrameBorder FrameBorder = new CustomFrameBorder()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    Padding = 0,
                    Margin = 0,
                    CornerRadius = 10F,
                    BackgroundColor = CustomColors.CustomHomeSquareDividerHex,
                    IsClippedToBounds = true
                };


                CustomFrame FrameMainWhiteBGWithBorder = new CustomFrame()
                {
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = CustomColors.CustomHomeSquareDividerHex,
                    CornerRadius = 10F,
                    Radius = 10,
                    HasShadow = false,
                    IsClippedToBounds = true,
                };
                // The text stack goes into the inner border frame, which goes into the outer
                // rounded frame; both clip to bounds, so their 10-unit corner radius also trims
                // the children.
                FrameBorder.Content = stackContent;
                FrameMainWhiteBGWithBorder.Content = FrameBorder;

                StackLayout stackLayout = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Children = {
                        FrameMainWhiteBGWithBorder
                    }
                };


                StackLayout _Stackcontent = new StackLayout()
                {
                    Padding = new Thickness(10, 0, 10, 0),

                    Spacing = 5,
                    Children = {
                        stackLayout,

                    },
                    BackgroundColor = Color.White
                };

                // Outermost wrapper: 10 units of padding on every side around a frame with a
                // 1-wide black border, which gives the popup its outline.
                ContentView contentView = new ContentView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 10, 10, 10),
                    Content = new CustomFrame
                    {
                        Content = _Stackcontent,
                        OutlineColor = Color.White,
                        BackgroundColor = Color.Transparent,
                        BorderWidth = 1,
                        BorderColor = Color.Black,
                        CornerRadius = 10f,
                        Radius = 10,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HasShadow = false,
                        Padding = 0
                    }
                };

                Content = contentView;
            }
            catch (Exception ex)
            {

                // A failure while building leaves Content unset, so the view shows nothing.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Only closes the popup; RegisterUserDetail is left untouched and nothing is sent.
        /// </summary>
        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Finds the page that hosts the popup. When MainPage's type is exactly NavigationPage, it
        /// uses that page's CurrentPage; otherwise it uses MainPage itself. The exact type check
        /// means a NavigationPage subclass takes the else branch. Either way the page must be a
        /// CustomContentPage, or the cast throws and the exception is only logged.
        /// </summary>
        void ClosePopup()
        {
            try
            {
                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                }
                else
                {
                    ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                }
            }
            catch (Exception ex)
            {

                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Completes registration. The nested try lets the inner catch log, close the popup and
        /// show a generic error, while the outer catch only logs anything thrown from that
        /// recovery.
        /// </summary>
        async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // The question card is closed first, so the loading popup shown further down
                    // replaces it instead of stacking on top of it.
                    ClosePopup();

                    RegisterUserDetail.MessagesRead.AppEmailNotifications = chkEnableEmailNotification.Checked;
                    // Without a stored push token, the literal "No Device" is sent instead.
                    if (!string.IsNullOrEmpty(Settings.DeviceToken))
                    {
                        RegisterUserDetail.DeviceToken = Settings.DeviceToken;
                    }
                    else
                    {
                        RegisterUserDetail.DeviceToken = "No Device";
                    }

                    RegisterUserDetail.DeviceUDID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                    // Maps the running platform to the OS name string the service receives; any
                    // platform other than the three listed is sent as "Not Found".
                    if (Device.OS == TargetPlatform.Android)
                    {
                        RegisterUserDetail.DeviceOSType = "Android";
                    }
                    else if (Device.OS == TargetPlatform.iOS)
                    {
                        RegisterUserDetail.DeviceOSType = "iOS";
                    }
                    else if (Device.OS == TargetPlatform.WinPhone)
                    {
                        RegisterUserDetail.DeviceOSType = "WinPhone";
                    }
                    else
                    {
                        RegisterUserDetail.DeviceOSType = "Not Found";
                    }

                    RegisterUserDetail.ApplicationID = ServiceHelper.AppName;
                    // Registration is always sent without a community code from this view.
                    RegisterUserDetail.CommunityCode = null;

                    RegisterUserDetailClass RegisterUserDetailinput = new RegisterUserDetailClass();
                    RegisterUserDetailinput.RegisterUserDetail = RegisterUserDetail;

                    UserServices userServices = new UserServices();
                    // This empty instance is replaced by the awaited result of the service call.
                    UserDetailsInput ResponseLoginDetail = new UserDetailsInput();

                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);


                    // Unlike ClosePopup, the casts around this call assume MainPage is a
                    // NavigationPage; if it is not, the cast throws and the inner catch handles
                    // it.
                    ResponseLoginDetail = await userServices.RegistrationWithProfilePhoto(RegisterUserDetailinput, SelectedMediaFile);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // The success path needs an empty Errors list and a non-null Name. With no
                    // errors but a null Name, the empty Errors list is passed to ErrorMessage.
                    if (ResponseLoginDetail.Errors.Count < 1)
                    {
                        if (ResponseLoginDetail.Name != null)
                        {
                            if (!string.IsNullOrEmpty(RegisterUserDetail.CommunityCode))
                            {
                                await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", "Your community code was submitted. Please wait for a community administrator to approve your request.", "OK");
                            }

                            // Username, password and returned first name are stored in Settings
                            // for later use by the app.
                            Settings.UserName = RegisterUserDetail.UserName;
                            Settings.FirstName = ResponseLoginDetail.Name;
                            Settings.Password = RegisterUserDetail.Password;
                            // Falls back to "DefaultUser.png" when the photo object is null or its
                            // Url is null or empty.
                            if (ResponseLoginDetail.ProfilePhoto != null)
                            {
                                if (!string.IsNullOrEmpty(ResponseLoginDetail.ProfilePhoto.Url))
                                {
                                    Settings.ProfilePhoto = ResponseLoginDetail.ProfilePhoto.Url;
                                }
                                else
                                {
                                    Settings.ProfilePhoto = "DefaultUser.png";
                                }
                            }
                            else
                            {
                                Settings.ProfilePhoto = "DefaultUser.png";
                            }

                            // iOS only: asks the platform IDevice service to register for
                            // notifications. On either the "Noti" or the "FailtoregisterNoti"
                            // message, it calls Notificationservice, but only if a device token
                            // exists by then. This view is the subscriber, and the subscriptions
                            // are not removed here.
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

                            // A pending invitation URL sends the user to that invitation's
                            // activity instead of the community home; its details are fetched
                            // behind the loading popup.
                            if (MethodExtensions.IsNotNullOrEmpty(App.ConfirmInvitationUrl))
                            {
                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                                var objInvitationDetail = await MethodExtensions.getConfirmInvitation(false);
                                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                                if (MethodExtensions.IsNotNullOrEmpty(objInvitationDetail.ActivityId))
                                {
                                    // The activity date defaults to now. App.GPDate, if present,
                                    // must be day-month-four-digit-year with dashes; a parse
                                    // failure is logged and the current date is kept.
                                    DateTime CurrentDate = DateTime.Now;
                                    if (MethodExtensions.IsNotNullAndEmpty(App.GPDate))
                                    {
                                        try
                                        {
                                            CurrentDate = DateTime.ParseExact(App.GPDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionHelper.CommanException(ex);
                                        }
                                    }
                                    await MethodExtensions.OpenGroupPlayDetailPage(objInvitationDetail.ActivityId, CurrentDate);
                                }
                                else
                                {
                                    // An invitation with no activity id shows the generic error,
                                    // and no page is opened.
                                    MethodExtensions.ErrorMessage();
                                }
                            }
                            else
                            {
                                // Without an invitation, registration ends on the community home
                                // page.
                                MethodExtensions.OpenNetworkCommunityHome(true);
                            }
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(ResponseLoginDetail.Errors);
                        }
                    }
                    else
                    {
                        // Errors came back but so did a Name. The errors are shown first, then the
                        // login details are stored and the community home opens anyway, without
                        // the photo fallbacks used on the success path.
                        if (ResponseLoginDetail.Name != null)
                        {
                            await MethodExtensions.ErrorMessage(ResponseLoginDetail.Errors);
                            Settings.UserName = RegisterUserDetail.UserName;
                            Settings.FirstName = ResponseLoginDetail.Name;
                            Settings.Password = RegisterUserDetail.Password;
                            Settings.ProfilePhoto = ResponseLoginDetail.ProfilePhoto.Url;
                            MethodExtensions.OpenNetworkCommunityHome(true);
                        }
                        else
                        {
                            await MethodExtensions.ErrorMessage(ResponseLoginDetail.Errors);
                        }

                    }

                }
                catch (Exception ex)
                {
                    // Logs the exception, closes whatever popup the current page shows and
                    // displays the generic error message.
                    ExceptionHelper.CommanException(ex);
                    ClosePopup();
                    MethodExtensions.ErrorMessage();
                }
            }
            catch (Exception ex)
            {
                // Reached only if the recovery steps in the inner catch themselves throw.
                ExceptionHelper.CommanException(ex);
            }
        }

    }
}
