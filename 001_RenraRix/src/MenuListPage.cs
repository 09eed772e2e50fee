/*
 * Builds a full-screen account menu page: a fixed header with a close image sits above a scrolling
 * list of tappable rows. Most rows push another page onto the current main page's navigation
 * stack. "Back to finder" replaces the whole main page, and logout clears the stored user state.
 * The constructor builds the whole layout once. OnAppearing then re-reads Settings so the name,
 * photo, account-switch icon and health-sync row stay current after other pages change them. The
 * manual health-sync row reads the selected activities from Settings, gathers their data one at a
 * time, sends it in a single request, and shows a loading popup for the duration.
 */
using System;
using RenraRix.Common;
using RenraRix.Common.Models.AppleHealthTracker;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.FitnessTrackers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    /// <summary>
    /// Menu page whose rows are plain StackLayouts wrapped around labels, each made tappable by its
    /// own TapGestureRecognizer; the visual order of rows is set only by the Children list of the
    /// scroll view's inner layout.
    /// </summary>
    public class MenuListPage : CustomContentPage
    {
        /// <summary>
        /// Single loading popup reused by every manual sync; it is shown at the start of the sync
        /// handler and closed either after the server reply or in its catch block.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        
        /// <summary>
        /// Snapshot of Settings.ProfilePhoto taken in the constructor; OnAppearing compares against
        /// it to detect a photo changed elsewhere while this page existed.
        /// </summary>
        private string profileUrl;

        /// <summary>
        /// Starting header margin: (30, 12, 30, 10) on a device with a notch, otherwise (30, 20,
        /// 30, 10); the constructor may override it for dynamic-island devices and ignores it on
        /// Android.
        /// </summary>
        Thickness HeaderPadding = DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(30, 12, 30, 10) : new Thickness(30, 20, 30, 10);
        /// <summary>
        /// Close image sized from the search view height minus 20, so a height of 50 gives a 30 by
        /// 30 image; tapping it pops this page.
        /// </summary>
        private MyImage crossImage = new MyImage()
        {
            Source = CustomImages.BlackCrossImageSource,
            HeightRequest = (CustomStyles.SearchViewHeight - 20),
            WidthRequest = (CustomStyles.SearchViewHeight - 20),
            HorizontalOptions = LayoutOptions.End
        };

       
        /// <summary>
        /// Horizontal header row fixed above the scroll view, so it stays in place while the menu
        /// list scrolls.
        /// </summary>
        StackLayout headerSL = new StackLayout
        {
            Spacing = 10, 
            HeightRequest = CustomStyles.SearchViewHeight, 
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };

        /// <summary>
        /// Public so other code can reach the avatar; its source and tint are set in the
        /// constructor and may be replaced in OnAppearing.
        /// </summary>
        public CircleImage ProfileImage = new CircleImage
        {
            Style = CustomStyles.MemberImageStyle,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        
        /// <summary>
        /// Account-switch icon, hidden at start and only made visible in OnAppearing when
        /// Settings.HasLinkedAC is true.
        /// </summary>
        MyImage SwitchImage = new MyImage()
        { 
            Margin = new Thickness(10, 0, 0, 0),
            Source = "change_user.png",
            HorizontalOptions = LayoutOptions.End, 
            VerticalOptions = LayoutOptions.Start, 
            WidthRequest = 30, 
            HeightRequest = 30,
            IsVisible = false
        };

        /// <summary>
        /// Initial text comes from Settings at construction time; OnAppearing rewrites it on every
        /// appearance, so a name edited on another page shows on return.
        /// </summary>
        MyLabel lblUsername = new MyLabel
        {
            Style = CustomStyles.AppNavBoldLabelStyle,
            Text = Settings.FirstName,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            Padding = new Thickness(15, 0, 15, 0)
        };

        MyLabel lblHome = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.HomeTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyLabel lblBackToFinder = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.backtoFindertxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        
        MyLabel lblMyCommunities = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.MyCommunitiesTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        BoxView seperator1 = new BoxView { Style = CustomStyles.AppNavSeperatorBoxViewStyle };

        MyLabel lblMyActivities = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.MyActivitiesTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyLabel lblMyTeams = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.MyTeamsTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        BoxView seperator2 = new BoxView { Style = CustomStyles.AppNavSeperatorBoxViewStyle };

        MyLabel lblMyDetails = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.MyDetailsTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyLabel lblChangePwd = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.ChangePwdTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyLabel lblHelpSupport = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.HelpSupportTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        
        MyLabel lblLogout = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.LogoutTxt,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        
        MyLabel lblFitnessTracker = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.FitnessTrackerTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        /// <summary>
        /// Unlike the other rows, this label's text is a literal rather than a CustomStrings entry.
        /// </summary>
        MyLabel lblHealthManualSync = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = "Sync Apple Health Data", 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        
        MyLabel lblBookingHistory = new MyLabel
        {
            Style = CustomStyles.AppNavSamiBoldMyLabelStyle,
            Text = CustomStrings.BookingHistoryTxt, 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        /// <summary>
        /// Kept as a field rather than a local because OnAppearing must recompute its visibility
        /// after the constructor has run.
        /// </summary>
        StackLayout lblHealthManualContainer;
        
        /// <summary>
        /// Field-level recognizer whose Tapped event is wired in the constructor to the manual sync
        /// handler, instead of using a Command like the other rows.
        /// </summary>
        TapGestureRecognizer HealthManualSyncTapGestureRecognizer = new TapGestureRecognizer();
         
        public MenuListPage(){

            // Only iOS devices with a notch get an extra 15 units of top page padding; Android and
            // notchless iOS keep the default.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                if (DependencyService.Get<IDevice>().deviceHasNotch())
                {
                    Padding = new Thickness(0, 15, 0, 0);
                }
            }

            // Pops the top page of the main page's navigation stack, which closes this menu when
            // it was pushed there.
            TapGestureRecognizer crossTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () => 
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }), NumberOfTapsRequired = 1
            };

            HealthManualSyncTapGestureRecognizer.Tapped += HealthManualSyncTapGestureRecognizer_Tapped;
            
            crossImage.GestureRecognizers.Add(crossTapGesture);
            
            // Dynamic-island devices override the notch-based padding with a 30-unit top margin;
            // other devices keep the value chosen at field initialisation.
            HeaderPadding = DependencyService.Get<IDevice>().deviceHasDynamicIsland() ? new Thickness(30, 30, 30, 10) : HeaderPadding;
            // Android ignores both device checks and always uses (30, 10, 30, 10); the comparison
            // is against the literal runtime platform string.
            headerSL.Margin = Device.RuntimePlatform =="Android"? new Thickness(30, 10, 30, 10): HeaderPadding;

            headerSL.Children.Add(crossImage);

            // Must be taken before any Settings change so OnAppearing can tell whether the photo
            // was replaced.
            profileUrl = Settings.ProfilePhoto;

            // With no stored photo, the bundled default image is shown with a tint; OnAppearing
            // clears the tint to transparent only when a different photo later appears.
            if(Settings.ProfilePhoto.IsNullOrEmpty())
            {
                ProfileImage.Source = "DefaultUser.png";
                ProfileImage.TintColor = CustomColors.FooterTintTextColor;
            }
            else
            {
                ProfileImage.Source = Settings.ProfilePhoto;
            }
            
            var profileLayout = new StackLayout
            {
                Padding = new Thickness(30, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Children = { ProfileImage}
            };
            
            // The empty label is 30 wide and 0 high, so the container keeps its width and
            // right-side balance even while SwitchImage is collapsed by IsVisible = false.
            var SwitchImageContainer = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Children = { SwitchImage, new Label { WidthRequest = 30, MinimumWidthRequest = 30, HeightRequest = 0 , MinimumHeightRequest = 0, Padding = new Thickness(10, 0, 0, 0) } }
            };

            var profileInNameStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { profileLayout, SwitchImageContainer}
            };
            
            // The tap is attached to the container rather than the image, so the touch area covers
            // both the icon and the filler label.
            var switchAcTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LinkedAccountPage(false));
                }), NumberOfTapsRequired = 1
            };
            
            SwitchImageContainer.GestureRecognizers.Add(switchAcTapGesture);

            var nameStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { lblUsername}
            };
            
            StackLayout homeStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblHome}
            };

            // Home does not push a page here; it hands off to a shared helper with fixed
            // arguments.
            var homeTapGesture = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    MethodExtensions.OpenNetworkCommunityHome(true, "", null);
                }), NumberOfTapsRequired = 1
            };

            homeStackLayout.GestureRecognizers.Add(homeTapGesture);

            StackLayout backToFinderStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblBackToFinder }
            };
            
            // Instead of pushing, this builds a new NavigationPage around the finder home page and
            // makes it the application's main page, discarding the current navigation stack
            // including this menu.
            var backToFinderTapGesture = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var navPage = new NavigationPage(new BEActivityFinderHomePage())
                    {
                        BarTextColor = MethodExtensions.StatusBarTextColor
                    };

                    Application.Current.MainPage = navPage;
                    
                    // The status bar call runs only on iOS and only after the new main page is
                    // set.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<IDevice>().TransparentStatusBarColor();
                    }
                    
                }), NumberOfTapsRequired = 1
            };

            // This recognizer is attached to the label itself, not its wrapping StackLayout, so
            // only the text area responds to taps.
            lblBackToFinder.GestureRecognizers.Add(backToFinderTapGesture);


            StackLayout myCommunitiesStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblMyCommunities }
            };
            
            var myCommunityTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MyCommunitiesPage());
                }), NumberOfTapsRequired = 1
            };

            myCommunitiesStackLayout.GestureRecognizers.Add(myCommunityTapGesture);

            StackLayout myActivitiesStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblMyActivities }
            };
            
            var myActivitiesTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MyActivityPage());
                }), NumberOfTapsRequired = 1
            };

            myActivitiesStackLayout.GestureRecognizers.Add(myActivitiesTapGesture);

            StackLayout myTeamsStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblMyTeams }
            };
            
            var myTeamsTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NewTeamListPage(true));
                }), NumberOfTapsRequired = 1
            };

            myTeamsStackLayout.GestureRecognizers.Add(myTeamsTapGesture);

            StackLayout myDetailsStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblMyDetails }
            };
            
            var myDetailsTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NewUserDetail());
                }), NumberOfTapsRequired = 1
            };

            myDetailsStackLayout.GestureRecognizers.Add(myDetailsTapGesture);

            StackLayout bookingHistoryStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblBookingHistory }
            };
            
            var bookingHistoryTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // The booking history address is built at tap time by inserting
                    // ServiceHelper.AppName as the host prefix, so each app name points the web
                    // view at its own site.
                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage("https://" + ServiceHelper.AppName + ".sportsplatform.example/account/bookinghistorypartial", ""));
                }), NumberOfTapsRequired = 1
            };

            bookingHistoryStackLayout.GestureRecognizers.Add(bookingHistoryTapGesture);

            StackLayout changePasswordStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblChangePwd }
            };
            
            var changePwdTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ChangePassword());
                }), NumberOfTapsRequired = 1
            };

            changePasswordStackLayout.GestureRecognizers.Add(changePwdTapGesture);

            // Starts hidden; it is shown only when a help URL is configured, and the check runs
            // once here rather than on each appearance.
            StackLayout helpSupportStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                IsVisible = false,
                Children = { lblHelpSupport }
            };
            
            var helpSupportTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(ServiceHelper.HelpUrl, false, false, false));
                }), NumberOfTapsRequired = 1
            };

            helpSupportStackLayout.GestureRecognizers.Add(helpSupportTapGesture);

            if (ServiceHelper.HelpUrl.IsNotNullOrEmpty())
            {
                helpSupportStackLayout.IsVisible = true;
            }
            
            StackLayout logoutStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblLogout }
            };
           
            // Logout first tries to remove this device's registration from the server, then clears
            // local state, then opens the login screen.
            var logoutTapGesture = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The device-removal attempt is wrapped so that any exception it raises is
                    // discarded and the local sign-out below still runs.
                    try
                    {
                        UserServices userServices = new UserServices();
                        UserDeviceEntryInput userDeviceEntryInput = new UserDeviceEntryInput();
                        userDeviceEntryInput.DeviceInput.ApplicationId = ServiceHelper.AppName;

                        // Any platform other than Android is reported as iOS.
                        userDeviceEntryInput.DeviceInput.DeviceOSType = DeviceInfo.Platform == DevicePlatform.Android ? "Android" : "iOS";
                        userDeviceEntryInput.DeviceInput.DeviceToken = Settings.DeviceToken;
                        userDeviceEntryInput.DeviceInput.DeviceUDID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                        userDeviceEntryInput.Username = Settings.UserName;
                        userServices.RemoveDeviceEntry(userDeviceEntryInput);
                    }
                    catch (Exception){}
                    
                    // Every stored user, community, notification and fitness-tracker value is
                    // reset, so the next user starts from empty settings. Lists and objects are
                    // set to null, the sync date strings to empty, and the flags to false or 0.
                    Settings.UserName= null;
                    Settings.FirstName = null;
                    Settings.SelectedCountry = null;
                    Settings.CurrentCommunityId= null;
                    Settings.CurrentCommunityName = null;
                    Settings.CurrentCommunitySlug= null;
                    Settings.ProfilePhoto= null;
                    Settings.HasLinkedAC = false;
                    Settings.UnReadNotification= 0;
                    Settings.FitBitData = null;
                    Settings.StepList= null;
                    Settings.DistanceWalkingRunningList= null;
                    Settings.DistanceRunningList = null;
                    Settings.DistanceCyclingList = null;
                    Settings.PushList = null;
                    Settings.TrackerActivityData = null;
                    Settings.DistanceSwimmingList = null;
                    Settings.ActiveEnergyBurnedList = null;
                    Settings.FlightsStairsList = null;
                    Settings.WheelchairDistanceList = null;
                    Settings.AppleHelathServiceDateWalkingRunning = string.Empty;
                    Settings.AppleHelathServiceDateSwimming = string.Empty;
                    Settings.AppleHelathServiceDateCycling = string.Empty;
                    Settings.AppleHelathServiceDateRunning = string.Empty;
                    Settings.AppleHealthDataImported = false;
                    Settings.AppleHealthLastSync = null;
                    Settings.AppleHelathServiceDateWorkout = string.Empty;

                    // Shared static flags in MethodExtensions are reset to false so that nothing
                    // carries a running state into the next session.
                    MethodExtensions.WorkoutQueryRunning = false;
                    MethodExtensions.StepCountQueryRunning = false;
                    MethodExtensions.PushCountQueryRunning = false;
                    MethodExtensions.ActiveEnergyBurnedQueryRunning = false;
                    MethodExtensions.FlightsStairs = false;
                    MethodExtensions.WheelchairDistance = false;
                    MethodExtensions.ActiveTimeQueryRunning = false;
                    
                    App.ConfirmInvitationUrl = null;
                    
                    // The community theme is reset before the login screen opens, so the login
                    // screen is shown without the signed-out user's community styling.
                    CommunityUtility.SetCommunityTheme(null);
                    MethodExtensions.OpenLoginScreen(true);
                    
                }), NumberOfTapsRequired = 1
            };

            logoutStackLayout.GestureRecognizers.Add(logoutTapGesture);

            StackLayout fitnessTrackerStackLayout = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblFitnessTracker }
            };
            
            // The tracker page is opened with fixed default arguments, all false, null or empty
            // strings.
            var fitnessTrackerTapGesture = new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new FitnessTrackersPage(false, null, null, false, "", "", "", false));
                }), NumberOfTapsRequired = 1
            };

            fitnessTrackerStackLayout.GestureRecognizers.Add(fitnessTrackerTapGesture);

            // Visible only when health data is connected and the app configuration allows manual
            // sync; both conditions are re-evaluated in OnAppearing.
            lblHealthManualContainer = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = { lblHealthManualSync },
                IsVisible = Settings.IsAppleHealthConnected && ApplicationConfiguration.ShowHealthManualSyncApp
            };
            
            lblHealthManualContainer.GestureRecognizers.Add(HealthManualSyncTapGestureRecognizer);
            
            StackLayout seperatorStackLayout1 = new StackLayout
            {
                Padding = new Thickness(130, 0, 130, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = { seperator1 }
            };

            StackLayout seperatorStackLayout2 = new StackLayout
            {
                Padding = new Thickness(130, 0, 130, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = { seperator2 }
            };
            
            // This Children order is the on-screen order of the menu; Spacing of 30 separates
            // every row, including the separators and any visible optional rows.
            var scrollViewLayout = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        profileInNameStackLayout,
                        nameStackLayout,
                        homeStackLayout,
                        backToFinderStackLayout,
                        myCommunitiesStackLayout,
                        seperatorStackLayout1,
                        myActivitiesStackLayout,
                        myTeamsStackLayout,
                        bookingHistoryStackLayout,
                        seperatorStackLayout2,
                        myDetailsStackLayout,
                        fitnessTrackerStackLayout,
                        lblHealthManualContainer,
                        changePasswordStackLayout,
                        helpSupportStackLayout,
                        logoutStackLayout,
                    },
                    Spacing = 30,
                    Padding = new Thickness(0,30,0,30),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                }
            };
            
            // The header and scroll view are stacked with no spacing, so the list begins directly
            // under the header on the page background colour.
            PageContent = new StackLayout
            {
                Children = { headerSL, scrollViewLayout},
                Spacing = 0, 
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

           

            UpdateContent();
        }

        /// <summary>
        /// Runs on tap as an async void handler, so its own try/catch is the only place its
        /// failures are handled. It fills one input object from the health data service, activity
        /// by activity, then posts it.
        /// </summary>
        async void HealthManualSyncTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A single input object gathers every selected measurement, so the server receives
                // one combined request instead of one per activity.
                var appleHealthUserTrackInput = new AppleHealthMultipleTracksInput();

                IHealthKitData FetchHealthKitData = DependencyService.Get<IHealthKitData>();
                
                // The loading popup is shown before any fetch starts and stays up until the server
                // reply has been handled or an exception reaches the catch.
                ShowPopup(ProgressLoadingView, true);

                // Each fetch runs only if its activity is in Settings.TrackerActivityData, and
                // each is awaited in turn. For example, a list holding Walking and StepCount
                // triggers only FetchWalked and FetchStepCount, and the other fields of the input
                // keep their defaults.
                if (Settings.TrackerActivityData.Contains(TrackerActivity.Walking))
                {
                    // The result arrives through a callback that writes it into the matching field
                    // of the shared input object.
                    await FetchHealthKitData.FetchWalked((data) =>
                    {
                        appleHealthUserTrackInput.DistanceWalkingRunning = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.Running))
                {
                    await FetchHealthKitData.FetchRunning((data) =>
                    {
                        appleHealthUserTrackInput.DistanceRunning = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.Cycling))
                {
                    await FetchHealthKitData.FetchCycling((data) =>
                    {
                        appleHealthUserTrackInput.DistanceCycling = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.Swimming))
                {
                    await FetchHealthKitData.FetchDistanceSwimming((data) =>
                    {
                        appleHealthUserTrackInput.DistanceSwimming = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.StepCount))
                {
                    await FetchHealthKitData.FetchStepCount((data) =>
                    {
                        appleHealthUserTrackInput.StepCount = data;
                    });
                }
                        
                if (Settings.TrackerActivityData.Contains(TrackerActivity.ActiveEnergyBurned))
                {
                    await FetchHealthKitData.FetchActiveEnergyBurned((data) =>
                    {
                        appleHealthUserTrackInput.ActiveEnergyBurned = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.FlightsStairs))
                {
                    await FetchHealthKitData.FetchFlightsStairs((data) =>
                    {
                        appleHealthUserTrackInput.FlightsStairs = data;
                    });
                }

                if (Settings.TrackerActivityData.Contains(TrackerActivity.ActiveTime))
                {
                    await FetchHealthKitData.FetchActivityTime((data) =>
                    {
                        appleHealthUserTrackInput.ActivityTime = data;
                    });
                }
                
                // The username is attached after all fetches, just before sending.
                appleHealthUserTrackInput.Username = Settings.UserName;
                
                // The request, alert and popup close are queued to the main thread because they
                // touch the UI after the background-capable fetches.
                Device.BeginInvokeOnMainThread(async () =>
                { 
                    var syncResult = await new Common.Services.AppleHealthTrackerService().AppleHealthUserhMultipleTracksDetails(appleHealthUserTrackInput);

                    // An alert is shown only when the service returns non-empty text, whose
                    // content is shown unchanged; the popup closes afterwards in either case.
                    if (syncResult.IsNotNullAndEmpty())
                    {
                        await Application.Current.MainPage.DisplayAlert(null, syncResult, "OK");
                    }
                    
                    ClosePopup();
                });
            }
            catch (Exception )
            {
               // Closes the loading popup if a fetch or setup step throws, so the page is not left
               // blocked.
               ClosePopup();
            }
           
        }

        /// <summary>
        /// Re-syncs the parts of the page that depend on Settings each time the page becomes
        /// visible, since other pages may have changed them.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            lblUsername.Text = Settings.FirstName;

            // profileUrl is not updated here, so once the stored photo differs from the
            // constructor's snapshot it is reassigned on every appearance. The tint is cleared
            // because only the default image was tinted.
            if(Settings.ProfilePhoto != profileUrl)
            {
                ProfileImage.Source = Settings.ProfilePhoto;
                ProfileImage.TintColor = Color.Transparent;
            }

            // The icon is only ever switched on here; nothing on this page hides it again if the
            // flag later turns false.
            if (Settings.HasLinkedAC)
            {
                SwitchImage.IsVisible = true;
            }

            // Uses the same two-condition rule as the constructor, so connecting or disconnecting
            // health data elsewhere shows or hides the sync row on return.
            if (lblHealthManualContainer.IsNotNull())
            {
                lblHealthManualContainer.IsVisible = Settings.IsAppleHealthConnected && ApplicationConfiguration.ShowHealthManualSyncApp;
            }
        }

        

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection every time this page leaves the screen.
            GC.Collect();
        }
    }
}
