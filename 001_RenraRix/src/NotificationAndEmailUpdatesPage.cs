/*
 * Lets the newest onboarding participant turn notifications and e-mail updates on or off, then
 * ends onboarding on AllDonePage. The constructor takes the last entry of
 * App.OnBoardingDetails.ParticipantList as SelectedParticipant and builds the layout with both
 * switch images off. The first OnAppearing turns on whichever images that participant already
 * allows. Each tap flips an image, mirrors it in IsAllowNotifications or IsAllowEmails, and writes
 * both flags back onto that participant. On iOS, "Let's go" requests push registration and waits
 * for a MessagingCenter reply before posting the device token; every other path replaces MainPage
 * directly.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class NotificationAndEmailUpdatesPage : CustomContentPage
    {
        /// <summary>
        /// Loading popup used by Notificationservice to cover its token request.
        /// </summary>
        LoadingView ProgressLoadingView;

        #region Properties
        /// <summary>
        /// Page-level copy of the notification choice; the tap handler keeps it in step with the
        /// switch image and copies it onto SelectedParticipant.
        /// </summary>
        private bool _isAllowNotifications;
        public bool IsAllowNotifications {
            get
            {
                return _isAllowNotifications;
            }
            set
            {
                _isAllowNotifications = value;
                // The string must match the property name exactly, or bound views will not
                // refresh.
                OnPropertyChanged("IsAllowNotifications");
            }
        }
        private bool _isAllowEmails;
        public bool IsAllowEmails
        {
            get
            {
                return _isAllowEmails;
            }
            set
            {
                _isAllowEmails = value;
                OnPropertyChanged("IsAllowEmails");
            }
        }
        ObservableCollection<ParticipantModel> _participantList { get; set; }
        public ObservableCollection<ParticipantModel> ParticipantList
        {
            get
            {
                return _participantList;
            }
            set
            {
                _participantList = value;
                OnPropertyChanged("ParticipantList");
            }
        }
        /// <summary>
        /// Null when the participant list is empty; OnAppearing guards against that, and the tap
        /// handler expects it to be set.
        /// </summary>
        ParticipantModel _selectedParticipant { get; set; }
        public ParticipantModel SelectedParticipant
        {
            get
            {
                return _selectedParticipant;
            }
            set
            {
                _selectedParticipant = value;
                OnPropertyChanged("SelectedParticipant");
            }
        }

        /// <summary>
        /// Set true by the constructor and cleared by the first OnAppearing, so the switch restore
        /// runs once per page instance rather than on every return to the page.
        /// </summary>
        private bool _IsLoaded;
        public bool IsLoaded
        {
            get
            {
                return _IsLoaded;
            }
            set
            {
                _IsLoaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }

        #endregion
        #region Life Cycle Methods
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!IsLoaded) { return; }
            IsLoaded = false;
            // The restore applies only to a participant with a positive ParticipantId. It can only
            // switch images on: they start off, so any flag other than true leaves them off.
            if (SelectedParticipant != null && SelectedParticipant.ParticipantId>0)
            {
                if (SelectedParticipant.IsAllowEmails == true)
                {
                    EmailSwitch.Source = CustomImages.SwicthOnImageSource;
                    IsAllowEmails = true;
                }
                if (SelectedParticipant.IsAllowNotifications == true)
                {
                    NotificationSwitch.Source = CustomImages.SwicthOnImageSource;
                    IsAllowNotifications = true;
                }
            }

        }

        #region Fields

        #region Controls
        Grid BackBtnGrid;
        StackLayout mainLayout;
        StackLayout innerStackLayout;
        Image BackButton;
        /// <summary>
        /// The two switch images are fields because OnAppearing and the tap handler change their
        /// Source after construction.
        /// </summary>
        Image NotificationSwitch;
        Image EmailSwitch;
        StackLayout btnLayout;
        #endregion
        #endregion
        #region Header Navigation

        private HeaderView MyHeader;
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Two switches, notifications and e-mails, for the participant being onboarded (the last
        /// of App.OnBoardingDetails.ParticipantList), then "Let's go" or "Maybe later".
        /// </summary>
        public NotificationAndEmailUpdatesPage()
        {
            ProgressLoadingView = new LoadingView("Loading");
            // Uses the collection held by App.OnBoardingDetails, and its last entry is treated as
            // the participant being set up. LastOrDefault yields null for an empty list.
            ParticipantList = App.OnBoardingDetails.ParticipantList;
            SelectedParticipant = ParticipantList.LastOrDefault();
            // Arms the one-time restore in OnAppearing.
            IsLoaded = true;

            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogo, "");
            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            var progressView = new RegistrationProgressView(6);

            var lblHeading = new MyLabel { Text = "STAY UP TO DATE", HorizontalOptions = LayoutOptions.Fill, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.CustomMaroonRGB, FontSize = CustomFonts.RALRINORFontSize16, Style = CustomStyles.RALRINORBoldLabelStyle };
            innerStackLayout = new StackLayout { Spacing = 10, Children = { lblHeading } };

            NotificationSwitch = new Image { Source = CustomImages.SwicthOffImageSource, HeightRequest = 30, HorizontalOptions = LayoutOptions.End };
            // CommandParameter tells the shared tap handler which switch was tapped. The handler
            // checks for exactly "notification" and treats any other non-empty value as the e-mail
            // switch.
            var notificationTGR = new TapGestureRecognizer { CommandParameter = "notification" };
            notificationTGR.Tapped += NotificationEmailTGR_Tapped;
            NotificationSwitch.GestureRecognizers.Add(notificationTGR);
            var notificationRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new MyLabel { Text = "Notifications", HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 }, NotificationSwitch } };

            EmailSwitch = new Image { Source = CustomImages.SwicthOffImageSource, HeightRequest = 30, HorizontalOptions = LayoutOptions.End };
            var emailTGR = new TapGestureRecognizer { CommandParameter = "email" };
            emailTGR.Tapped += NotificationEmailTGR_Tapped;
            EmailSwitch.GestureRecognizers.Add(emailTGR);
            var emailRow = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new MyLabel { Text = "E-mail updates", HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, Style = CustomStyles.RALRINORCondensedBoldLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 }, EmailSwitch } };

            var LetsgoBtn = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Let's go", TextColor = Color.Black, BackgroundColor = CustomColors.CustomLimeHex, BorderColor = CustomColors.CustomLimeHex, Style = CustomStyles.RALRINORButtonStyle };
            LetsgoBtn.Clicked += LetsgoBtn_Clicked;
            var lblMaybeLater = new MyLabel { Text = "Maybe later", HorizontalOptions = LayoutOptions.Center, Style = CustomStyles.RALRINORRegularLabelStyle, FontSize = CustomFonts.RALRINORFontSize14 };
            var maybelaterTxtTGR = new TapGestureRecognizer();
            maybelaterTxtTGR.Tapped += MaybelaterTxtTGR_Tapped;
            lblMaybeLater.GestureRecognizers.Add(maybelaterTxtTGR);
            // EndAndExpand pushes the two actions to the bottom of mainLayout when the content is
            // shorter than the screen.
            btnLayout = new StackLayout { Spacing = 15, VerticalOptions = LayoutOptions.EndAndExpand, Children = { LetsgoBtn, lblMaybeLater } };

            // Thickness order is left, top, right, bottom, so the top gap is 40 and the other
            // sides are 20.
            mainLayout = new StackLayout { Spacing = 30, Padding = new Thickness(20, 40, 20, 20), BackgroundColor = Color.White, VerticalOptions = LayoutOptions.FillAndExpand, Children = { innerStackLayout, notificationRow, emailRow, btnLayout } };

            PageContent = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { MyHeader, progressView, new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = mainLayout } }
            };
            UpdateContent();
        }
        #endregion
        #region Events
        /// <summary>
        /// Pops the top page of the current MainPage's stack. PopAsync is not awaited, so only
        /// exceptions thrown before it returns its task reach the catch.
        /// </summary>
        private void BackBtnTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// Leaves onboarding without any push registration. Replacing MainPage with a fresh
        /// NavigationPage drops the current stack, so the user cannot navigate back here. Switch
        /// choices already made were written onto SelectedParticipant by the tap handler.
        /// </summary>
        private async void MaybelaterTxtTGR_Tapped(object sender, EventArgs e)
        {

            try
            {
                Application.Current.MainPage = new NavigationPage(new AllDonePage());

            }
            catch (Exception)
            {


            }

        }
        private void NotificationEmailTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast expects TappedEventArgs from a TapGestureRecognizer; Parameter is the
                // CommandParameter set in the constructor.
                var parameter = ((TappedEventArgs)e).Parameter as string;
                if (!string.IsNullOrEmpty(parameter))
                {
                    if (parameter == "notification")
                    {
                        // The state is read from the image itself: a Source equal to
                        // SwicthOnImageSource counts as on, anything else as off, and the tap
                        // flips it. Example: on the first tap the image holds
                        // SwicthOffImageSource, so it becomes on and IsAllowNotifications becomes
                        // true.
                        if (NotificationSwitch.Source == CustomImages.SwicthOnImageSource)
                        {
                            NotificationSwitch.Source = CustomImages.SwicthOffImageSource;
                            IsAllowNotifications = false;
                        }
                        else
                        {
                            NotificationSwitch.Source = CustomImages.SwicthOnImageSource;
                            IsAllowNotifications = true;
                        }
                    }
                    else
                    {
                        if (EmailSwitch.Source == CustomImages.SwicthOnImageSource)
                        {
                            EmailSwitch.Source = CustomImages.SwicthOffImageSource;
                            IsAllowEmails = false;
                        }
                        else
                        {
                            EmailSwitch.Source = CustomImages.SwicthOnImageSource;
                            IsAllowEmails = true;
                        }
                    }
                    // Both flags are written on every tap, so the participant always holds the
                    // pair currently shown. SelectedParticipant must be non-null here; with an
                    // empty list these assignments throw into the catch below.
                    SelectedParticipant.IsAllowEmails = IsAllowEmails;
                    SelectedParticipant.IsAllowNotifications = IsAllowNotifications;
                }
            }
            catch (Exception)
            {


            }

        }
        /// <summary>
        /// Sends the stored device token, the user name and the device id to the onboarding
        /// service, then opens AllDonePage. Because it is async void, callers get control back at
        /// the first await and cannot observe its completion or exceptions.
        /// </summary>
        private async void Notificationservice()
        {
            UpdateDeviceTokenInput _updateDeviceTokenInput = new UpdateDeviceTokenInput();
            _updateDeviceTokenInput.Username = Settings.UserName;
            _updateDeviceTokenInput.UserId = null;
            _updateDeviceTokenInput.UserDevice = new UserMultipleDevices
            {
                DeviceOSType = "iOS",
                DeviceUDID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id,
                DeviceToken = Settings.DeviceToken,
                ApplicationId = ServiceHelper.AppName,
            };
            OnBoardingServices objOnBoardingServices = new OnBoardingServices();
            // The popup opens before the await and closes right after it, so it covers only the
            // network call.
            ShowPopup(ProgressLoadingView, true);
            var obj = await objOnBoardingServices.Updatedevicetoken(_updateDeviceTokenInput);
            ClosePopup();
            // Whatever the service returns, "success" or not, the page moves on to AllDonePage.
            if (obj == "success")
            {
                Application.Current.MainPage = new NavigationPage(new AllDonePage());
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(new AllDonePage());

            }

        }


        /// <summary>
        /// On iOS a click only starts registration; navigation waits for platform code to send
        /// "Noti" or "FailtoregisterNoti". Both handlers act alike: with a stored device token they
        /// call Notificationservice, otherwise they go straight to AllDonePage. Other platforms
        /// skip registration and finish at once.
        /// </summary>
        private async void LetsgoBtn_Clicked(object sender, EventArgs e)
        {
            {
                try
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        DependencyService.Get<IDevice>().RegisteredForNotifications();
                        MessagingCenter.Subscribe<object>(this, "Noti", (sender1) =>
                        {
                            // Settings.DeviceToken is read when the message arrives, so a token
                            // saved by the registration callback before sending it is seen here.
                            if (!string.IsNullOrEmpty(Settings.DeviceToken))
                            {
                                Notificationservice();
                            }
                            else
                            {
                                Application.Current.MainPage = new NavigationPage(new AllDonePage());
                            }
                        });

                        MessagingCenter.Subscribe<object>(this, "FailtoregisterNoti", (sender1) =>
                        {
                            // Even when registration reports failure, a previously stored token is
                            // still sent.
                            if (!string.IsNullOrEmpty(Settings.DeviceToken))
                            {
                                Notificationservice();
                            }
                            else
                            {
                                Application.Current.MainPage = new NavigationPage(new AllDonePage());
                            }
                        });
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new AllDonePage());
                    }
                }
                catch (Exception ex)
                {
                    ClosePopup();
                }
            }
        }
        #endregion
    }
}
