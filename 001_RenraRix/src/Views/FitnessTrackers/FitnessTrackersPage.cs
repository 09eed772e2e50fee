/*
 * Shows the signed-in user's fitness trackers as one card each and lets them connect or disconnect
 * each tracker, or, when opened from sign-up (IsFromSU), pick one tracker and continue.
 * LoadTrackerData fetches the list and rebuilds the cards. Connect taps go through
 * BtnConnect_Clicked to a per-tracker sign-in flow (Fitbit, Strava, Garmin, Google Fit, or
 * HealthKit on iOS); a successful flow saves the token, reloads the list and, in sign-up mode,
 * calls AutoSelectTracker. Selection state lives in SelectedTrackerName, the green card border and
 * btnContinue.IsEnabled, which the tap handler and the preselection step keep in step. The
 * Continue button sends the chosen tracker on to a challenge web page, a payment page or a
 * group-play update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.Common.Models.AppleHealthTracker;
using RenraRix.Common.Models.FitnessTrackers;
using RenraRix.Common.Services;
using RenraRix.FitnessTrackerServices;
using RenraRix.Helpers;
using RenraRix.Helpers.FitnessTrackers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.ActivityFinder;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace RenraRix.Views.FitnessTrackers
{
    public class FitnessTrackersPage : CustomContentPage
    {
        /// <summary>
        /// One loading popup is shared by every network call on the page, shown with ShowPopup and
        /// dismissed with ClosePopup.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        private HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack);
        private FooterView footerView = new FooterView();

        /// <summary>
        /// LoadTrackerData adds each fetched tracker list to this collection with AddRange.
        /// </summary>
        private List<Common.Models.FitnessTrackers.TrackerViewPageModel.TrackerDetails> Trackers = new List<Common.Models.FitnessTrackers.TrackerViewPageModel.TrackerDetails>();
        /// <summary>
        /// Holds one CustomFrameBorder card per tracker. In sign-up mode a heading StackLayout
        /// comes first, and the tap handler's loops cast every child to CustomFrameBorder, so that
        /// heading fails the cast and is skipped by the per-item catch.
        /// </summary>
        private StackLayout mainstk = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Margin = 0 };
        /// <summary>
        /// Starts hidden and disabled. LoadTrackerData shows it only in sign-up mode, and it is
        /// enabled only while one card carries the green selected border.
        /// </summary>
        private MyButton btnContinue = new MyButton
        {
            Style = CustomStyles.AdminButtonStyle,
            Text = "Continue",
            CornerRadius = 7,
            Margin = new Thickness(100, 5, 100, 5),
            IsEnabled = false,
            IsVisible = false,
        };
        private readonly GroupPlayServices groupplayServices = new GroupPlayServices();
        /// <summary>
        /// Holds the ClassId of the selected card, which is the tracker name; an empty value means
        /// no selection. Continue sends it on, either in the join URL or in
        /// MovePlayerModel.Tracker.
        /// </summary>
        private string SelectedTrackerName = string.Empty;
        /// <summary>
        /// Switches the page into selection mode: a heading, tappable cards, a green "Select"
        /// button in place of "Disconnect", a visible Continue button, and trackers looked up by
        /// ChallengeId.
        /// </summary>
        private bool IsFromSU;
        private string JoinURL = string.Empty;
        private bool isFromChallange;
        private MovePlayers MovePlayerModel;
        private MakePaymentModel MakePaymentModel;
        private bool IsPaymentSheet;
        private string Message;
        private string ChallengeId;
        private bool isFirst = true;
        /// <summary>
        /// Set only in sign-up mode when Connect is tapped. AutoSelectTracker uses it to select
        /// that card once the reload shows it, then clears it.
        /// </summary>
        private string connectingTracker = string.Empty;
        /// <summary>
        /// Computed only in sign-up mode and true only when exactly one tracker is connected; that
        /// card is then preselected during the load.
        /// </summary>
        private bool singleTrackerConnected;

        private static readonly StravaAuthenticatorHandler auth = CreateAuthenticator();

        /// <summary>
        /// Builds the OAuth2 client from StravaConfiguration and wraps it in the Strava handler,
        /// once for the type through the static field above.
        /// </summary>
        private static StravaAuthenticatorHandler CreateAuthenticator()
        {
            var authClient = StravaConfiguration.CreateOAuth2Cient();
            return new StravaAuthenticatorHandler(authClient);
        }

        /// <summary>
        /// Stores where the page was opened from, wires the shared tap recognizer and builds the
        /// fixed layout: header, scrolling card list, Continue, footer. No cards are built here;
        /// OnAppearing loads them.
        /// </summary>
        public FitnessTrackersPage(bool IsFromSU = false, MovePlayers MovePlayerModel = null, MakePaymentModel MakePaymentModel = null, bool IsPaymentSheet = false, string Message = "", string ChallengeId = "", string JoinURL = "", bool isFromChallange = false)
        {
            try
            {
                this.IsFromSU = IsFromSU;
                this.MovePlayerModel = MovePlayerModel;
                this.MakePaymentModel = MakePaymentModel;
                this.IsPaymentSheet = IsPaymentSheet;
                this.Message = Message;
                this.ChallengeId = ChallengeId;
                this.JoinURL = JoinURL;
                this.isFromChallange = isFromChallange;


                // One recognizer is shared by every card; the handler tells cards apart by the
                // sender frame.
                tgrTrackerSelection.Tapped += TgrTrackerSelection_Tapped;

                // btnContinue sits outside the ScrollView, so it stays fixed below the card list
                // however long the list grows.
                PageContent = new StackLayout
                {
                    Children = {
                        headerView, new ScrollView {
                            Content = new StackLayout { Children = {
                                mainstk,
                            }, Spacing=20, Padding =new Thickness(0,10,0,10),HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand },
                            VerticalOptions = LayoutOptions.FillAndExpand
                        },btnContinue, footerView
                    },
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                btnContinue.Clicked += BtnContinue_Clicked;
                UpdateContent();


            }
            catch (Exception ex)
            {

                // A construction error is passed to CommanException instead of being thrown, so
                // the page object is still created.
                ex.CommanException();
            }
        }

        /// <summary>
        /// Three branches are tried in order: the challenge join link, then the payment page, then
        /// a group-play availability update.
        /// </summary>
        private async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The challenge link is built by appending "?tracker=" and the name, so JoinURL
                // "…/join" with "Strava" selected becomes "…/join?tracker=Strava". JoinURL is
                // therefore expected to carry no query string of its own.
                if (isFromChallange)
                {

                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(JoinURL + "?tracker=" + SelectedTrackerName));

                    return;
                }
                // Outside the challenge path MovePlayerModel must be non-null, because the tracker
                // name is written into it before either branch below runs. Both the payment page
                // and the group-play update then carry the choice.
                MovePlayerModel.Tracker = SelectedTrackerName;
                if (MakePaymentModel.IsNotNull())
                {
                    // A payment model takes precedence over the availability update. The push is
                    // not awaited, so the handler returns as soon as navigation starts.
                    Application.Current.MainPage.Navigation.PushAsync(new MakePayment(MakePaymentModel, null, MovePlayerModel, false, null, IsPaymentSheet, Message));
                }
                else if (MovePlayerModel.IsNotNull())
                {
                    ShowPopup(ProgressLoadingView);
                    // The result is compared with "Success" exactly, so a different casing counts
                    // as failure, and the returned text becomes the alert message.
                    string result = await groupplayServices.UpdateGroupPlayPlayerAvailable(MovePlayerModel);
                    ClosePopup();
                    if (result == "Success")
                    {
                        // Sets the shared flag on MethodExtensions so the group-play manager
                        // refreshes, before any navigation.
                        MethodExtensions.RefreshGroupPlayManager = true;
                        if (MovePlayerModel.GpType == GpType.CHALLENGE_ADMIN || MovePlayerModel.GpType == GpType.CHALLENGE_PLAYER)
                        {
                            // Index count-2 is the page directly beneath this one. With the stack
                            // [Home, SignupDetail, LinkedDataTeamEligibilty, FitnessTrackers],
                            // count 4 gives index 2, the eligibility page, which is removed.
                            // Recounting gives 3 and index 1, SignupDetail, which is removed too,
                            // and PopAsync then returns to Home. The stack must hold at least two
                            // pages here.
                            int pagestackCount = Application.Current.MainPage.Navigation.NavigationStack.Count;
                            Page currentTop = Application.Current.MainPage.Navigation.NavigationStack[pagestackCount - 2];
                            // The check compares type names rather than types, so only a class
                            // with exactly this name matches.
                            if (currentTop.GetType().Name == typeof(LinkedDataTeamEligibiltyPage).Name)
                            {
                                Application.Current.MainPage.Navigation.RemovePage(currentTop);
                                pagestackCount = Application.Current.MainPage.Navigation.NavigationStack.Count;
                                currentTop = Application.Current.MainPage.Navigation.NavigationStack[pagestackCount - 2];
                            }
                            if (currentTop.GetType().Name == typeof(SignupDetailPage).Name)
                            {
                                Application.Current.MainPage.Navigation.RemovePage(currentTop);
                            }

                            // Setting both static flags in one chained assignment makes the
                            // leaderboard and the admin results pages reload their data.
                            ViewModels.Challenges.ChallengeLeaderboardPageViewModel.ResultSaveRefreshData =
                                ViewModels.Challenges.ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;

                            Application.Current.MainPage.Navigation.PopAsync();
                        }
                        else
                        {
                            // Group-play types other than the two challenge types stay on this
                            // page and only show a toast.
                            DependencyService.Get<IToastNotification>().ShowMessage("Success");
                        }


                    }
                    else
                    {
                        await this.DisplayAlert("Failed", result, "Cancel");
                    }

                }
            }
            catch (Exception ex)
            {

                ex.CommanException();
            }

        }

        /// <summary>
        /// The list is reloaded every time the page appears, including on return from the Garmin
        /// page or the browser sign-in. A pending auto-select is completed only after that reload,
        /// because it needs the rebuilt cards.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await LoadTrackerData();
            if (connectingTracker.IsNotNullAndEmpty())
                AutoSelectTracker();
        }

        /// <summary>
        /// Each card has a fixed shape: CustomFrameBorder (ClassId = tracker name, StyleId =
        /// "True"/"False" for connected) → mstk3 → Children[0] = horizontal row holding the image,
        /// the name, the hidden help stack (ClassId "helptext") and the Connect and connected
        /// buttons (ClassId "connectedButton"). ShowInfoLabel and the tap handler walk exactly this
        /// path, so a layout change must keep it.
        /// </summary>
        public async Task LoadTrackerData()
        {
            try
            {
                btnContinue.IsVisible = false;
                // Old cards are removed first so a reload fully replaces the list.
                mainstk.Children.Clear();
                FitnessTrackerService fta = new FitnessTrackerService();
                ShowPopup(ProgressLoadingView);
                // In sign-up mode trackers are fetched for the challenge; otherwise they are
                // fetched for the user alone.
                var trackerResult = IsFromSU ? await fta.GetTrackerDetailsByChallenge(Settings.UserName, ChallengeId) : await fta.GetTrackerDetails(Settings.UserName);
                // The popup is closed here so it does not cover the cards being built; the finally
                // block closes it again when the fetch throws.
                ClosePopup();
                // A null result or an empty tracker list leaves mainstk empty and Continue hidden.
                if (trackerResult.IsNotNull() && trackerResult.TrackerView.IsNotNull() && trackerResult.TrackerView.Trackers.IsNotNullAndEmpty())
                {
                    Trackers.AddRange(trackerResult.TrackerView.Trackers);
                    // Continue is disabled before the cards are built; only the preselection step
                    // in the loop can enable it.
                    btnContinue.IsEnabled = false;
                    if (IsFromSU)
                    {
                        MyLabel lbl = new MyLabel
                        {
                            Style = CustomStyles.AppNavBoldLabelStyle,
                            FontSize = 20,
                            Text = "Select your tracker",
                            LineBreakMode = LineBreakMode.WordWrap,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalTextAlignment = TextAlignment.Center,
                            TextColor = Color.Black,
                        };
                        StackLayout mstk = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 0,
                            Padding = new Thickness(0, 5, 0, 0),
                            Children = {
                            lbl
                            }
                        };

                        mainstk.Children.Add(mstk);
                        // Three trackers with one connected give true, and that card is
                        // preselected below; two connected give false, and the user must tap one.
                        singleTrackerConnected = trackerResult.TrackerView.Trackers.Where(x => x.IsConnected).ToList().Count == 1;
                    }
                        
                    // One card is built per tracker, in the order the service returned them.
                    foreach (var item in trackerResult.TrackerView.Trackers)
                    {
                        // Logo cached for one hour, retried 3 times 500 ms apart, with rounded
                        // corners applied to the placeholders as well.
                        CachedImage trackerImage = new CachedImage
                        {
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            DownsampleToViewSize = true,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFit,
                            CacheDuration = TimeSpan.FromHours(1),
                            RetryCount = 3,
                            RetryDelay = 500,
                            LoadingPlaceholder = "loadingSmall.png",
                            ErrorPlaceholder = "noimageSmall.png",
                            HeightRequest = 130,
                            WidthRequest = 130,
                            MinimumHeightRequest = 130,
                            MinimumWidthRequest = 130,
                            TransformPlaceholders = true,
                            Source = item.ImageUrl,
                            Transformations = new List<FFImageLoading.Work.ITransformation> {
                        new FFImageLoading.Transformations.RoundedTransformation(25),
                    }
                        };
                        MyLabel lblTrackerName = new MyLabel
                        {
                            Style = CustomStyles.AppNavBoldLabelStyle,
                            FontSize = CustomFonts.H1,
                            Text = item.DisplayName,
                            LineBreakMode = LineBreakMode.WordWrap,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalTextAlignment = TextAlignment.Center
                        };

                        StackLayout mstk1 = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 0,
                            Padding = 0,
                            Children = {
                            lblTrackerName
                            }
                        };

                        // Each of the three help labels is hidden when its text is empty, so only
                        // filled lines take space.
                        MyLabel lblTHelptext = new MyLabel
                        {
                            Style = CustomStyles.AppNavMyLabelStyle,
                            Text = item.Info,
                            IsVisible = item.Info.IsNotNullAndEmpty(),
                            LineBreakMode = LineBreakMode.WordWrap,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,

                        };

                        MyLabel lblExtra = new MyLabel
                        {
                            Style = CustomStyles.AppNavMyLabelStyle,
                            Text = item.ExtraInfo,
                            IsVisible = item.ExtraInfo.IsNotNullAndEmpty(),
                            LineBreakMode = LineBreakMode.WordWrap,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,

                        };

                        // Activity types are joined with a comma and space, so ["Run", "Ride"]
                        // shows as "Run, Ride"; a null or empty list leaves the label hidden.
                        string activityTypeString = string.Empty;
                        if (item.ActivityTypes.IsNotNullAndEmpty())
                            activityTypeString = string.Join(", ", new List<string>(item.ActivityTypes).ToArray());

                        MyLabel lblActivityType = new MyLabel
                        {
                            Style = CustomStyles.AppNavMyLabelStyle,
                            Text = activityTypeString,
                            IsVisible = activityTypeString.IsNotNullAndEmpty(),
                            LineBreakMode = LineBreakMode.WordWrap,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,

                        };

                        // The help stack starts hidden and is shown through ShowInfoLabel, which
                        // finds it by the "helptext" ClassId.
                        StackLayout mstk2 = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Fill,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Spacing = 5,
                            Padding = 0,
                            ClassId = "helptext",
                            IsVisible = false,
                            Children = {
                            lblTHelptext,lblExtra, lblActivityType
                            }
                        };

                        #region Connect and Disconnect button
                        // In sign-up mode this button is green and reads "Select", otherwise gray
                        // "Disconnect". Its "connectedButton" ClassId lets the tap handler relabel
                        // it "Select" or "Selected".
                        MyButton btnDisConnect = new MyButton
                        {
                            Style = CustomStyles.TrackerButtonStyle,
                            BackgroundColor = IsFromSU? CustomColors.CustomGreenColorHex: CustomColors.CustomDisconnectBtnGrayShade,
                            BorderColor = IsFromSU? CustomColors.CustomGreenColorHex: CustomColors.CustomDisconnectBtnGrayShade,
                            TextColor = Color.White,
                            Text = IsFromSU? "Select":"Disconnect",
                            IsVisible = false,
                            ClassId = "connectedButton",
                        };
                        MyButton btnConnect = new MyButton
                        {
                            Style = CustomStyles.TrackerButtonStyle,
                            BackgroundColor = CustomColors.LightBlue,
                            BorderColor = CustomColors.LightBlue,
                            Text = "Connect",
                            IsVisible = false
                        };
                         // Exactly one of the two buttons is visible. CommandParameter carries the
                         // tracker name, which the handlers compare with TrackerType names.
                         if (item.IsConnected == true)
                        {
                            btnDisConnect.IsVisible = true;
                            btnDisConnect.CommandParameter = item.TrackerName;
                        }
                        else
                        {
                            btnConnect.IsVisible = true;
                            btnConnect.CommandParameter = item.TrackerName;
                        }

                        // The disconnect lambda captures both buttons of this card, so after a
                        // successful disconnect it can swap which one is shown.
                        btnConnect.Clicked += BtnConnect_Clicked;
                        btnDisConnect.Clicked += async (sender, args) => {
                            try
                            {
                                // In sign-up mode confirmation is forced to false and the handler
                                // does nothing, because the button there only shows selection
                                // state.
                                var confirmation = IsFromSU ? false : await Application.Current.MainPage.DisplayAlert(null, ApplicationConfiguration.TrackerDisconnectMessageApp, "Disconnect", "Cancel");
                                if (confirmation)
                                {
                                    MyButton btn = sender as MyButton;

                                    // Fitbit first revokes the stored access token when one
                                    // exists, and Apple clears the local HealthKit flag. Every
                                    // tracker is then disconnected on the server by user name and
                                    // tracker name.
                                    if (btn.CommandParameter.ToString() == TrackerType.Fitbit.ToString())
                                    {
                                        if (Settings.FitBitData != null && Settings.FitBitData.access_token != null)
                                        {
                                            await new FitbitAPIService().RevokeTokenAPIAsync(Settings.FitBitData.access_token);
                                        }
                                    }
                                    else if(btn.CommandParameter.ToString() == TrackerType.Apple.ToString())
                                    {
                                        Settings.IsAppleHealthConnected = false;
                                    }
                                    FitnessTrackerService trackerService = new FitnessTrackerService();
                                    ShowPopup(ProgressLoadingView);
                                    string result = await trackerService.DisconnectTrackerDetails(Settings.UserName, btn.CommandParameter.ToString());
                                    ClosePopup();
                                    // On success the card flips to its Connect button, which takes
                                    // over the tracker name so the user can reconnect from the
                                    // same card.
                                    if (result == "Success")
                                    {
                                        btnConnect.IsVisible = true;
                                        btnConnect.CommandParameter = btn.CommandParameter.ToString();
                                        btnDisConnect.IsVisible = false;
                                    }
                                    else
                                    {
                                        await MethodExtensions.ErrorMessage(null);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // The popup is closed here because the exception may have come
                                // after ShowPopup and before ClosePopup.
                                ClosePopup();
                                e.CommanException();
                                await MethodExtensions.ErrorMessage(null);
                            }


                        };
                        #endregion

                        #region Final View
                        // The help stack and buttons are looked up by ClassId, so their order
                        // inside this row is free, but the row itself must stay the first child of
                        // mstk3.
                        StackLayout temp = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(15, 5, 15, 5),
                            Spacing = 10,
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                            trackerImage, mstk1,
                            mstk2, // Added help text
                            btnConnect, btnDisConnect
                        }
                        };

                        StackLayout mstk3 = new StackLayout
                        {
                            Children = {
                            temp
                        },
                            Orientation = StackOrientation.Vertical
                        };

                        // ClassId identifies the card by tracker name. StyleId stores IsConnected
                        // as "True" or "False", which the tap handler compares after lowercasing.
                        CustomFrameBorder fm = new CustomFrameBorder
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            BackgroundColor = CustomColors.CustomLightSkinColor,
                            CornerRadius = 10,
                            Radius = 10,
                            BorderColor = CustomColors.CustomDarkGrayShadeBackgroundHex,
                            BorderWidth = 2,
                            Content = mstk3,
                            Margin = new Thickness(35, 10, 35, 10),
                            Padding = 10,
                            ClassId = item.TrackerName,
                            StyleId = item.IsConnected.ToString()
                        };
                        mainstk.Children.Add(fm);
                        // Only sign-up mode gets the tap recognizer, so cards are not selectable
                        // elsewhere.
                        if (IsFromSU)
                            fm.GestureRecognizers.Add(tgrTrackerSelection);

                        // Preselection repeats the tap handler's select branch: a green border, 15
                        // wide on Android and 4 elsewhere, Continue enabled, help text shown, and
                        // the name stored.
                        if(singleTrackerConnected && item.IsConnected)
                        {
                            btnDisConnect.Text = "Selected";
                            fm.BorderColor = CustomColors.CustomGreenColorHex;
                            fm.BorderWidth = Device.RuntimePlatform == "Android" ? 15 : 4;
                            btnContinue.IsEnabled = true;
                            ShowInfoLabel(fm, true);
                            SelectedTrackerName = fm.ClassId;
                        }
                        #endregion
                    }

                    // Set after the loop, so Continue appears only once all cards exist, and only
                    // in sign-up mode.
                    btnContinue.IsVisible = IsFromSU;

                }
            }
            catch (Exception e)
            {

            }
            finally
            {
                // Closes the popup on every exit, including the early one when no trackers come
                // back.
                ClosePopup();
            }
        }

        private TapGestureRecognizer tgrTrackerSelection = new TapGestureRecognizer();
        /// <summary>
        /// Three outcomes. Tapping an unconnected card shows its help, resets every other card and
        /// clears the selection, but selects nothing, since only connected trackers can be chosen.
        /// Tapping the green card deselects it. Tapping another connected card selects it, turns
        /// the rest gray and relabels their connected buttons "Select".
        /// </summary>
        private void TgrTrackerSelection_Tapped(object sender, EventArgs e)
        {
            try
            {
                CustomFrameBorder frame = sender as CustomFrameBorder;

                Console.WriteLine(frame.ClassId);
                // StyleId "false" means the tracker was not connected when the cards were built.
                if (frame.StyleId.ToLower().Equals("false"))
                {
                    ShowInfoLabel(frame, true);
                    foreach (var item in mainstk.Children)
                    {
                        try
                        {
                            // The sign-up heading is not a CustomFrameBorder, so this cast throws
                            // for it; the inner catch keeps the loop going over the real cards.
                            CustomFrameBorder fm = (CustomFrameBorder)item;
                            if (fm.ClassId != frame.ClassId)
                            {
                                ShowInfoLabel(fm, false);
                                // Clearing the selection inside the loop means any other card in
                                // the list leaves no tracker selected and Continue disabled.
                                SelectedTrackerName = string.Empty;
                                fm.BorderColor = CustomColors.CustomDarkGrayShadeBackgroundHex;
                                fm.BorderWidth = 2;
                                btnContinue.IsEnabled = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.CommanException();
                        }
                    }
                    return;
                }

                SelectedTrackerName = frame.ClassId;
                // The green border is the only selection marker, so its colour decides whether
                // this tap selects or deselects.
                if (frame.BorderColor == CustomColors.CustomGreenColorHex)
                {
                    SelectedTrackerName = string.Empty;
                    frame.BorderColor = CustomColors.CustomDarkGrayShadeBackgroundHex;
                    frame.BorderWidth = 2;
                    btnContinue.IsEnabled = false;
                    // After deselection the card's help text stays visible.
                    ShowInfoLabel(frame, true);
                }
                else
                {
                    frame.BorderColor = CustomColors.CustomGreenColorHex;
                    frame.BorderWidth = Device.RuntimePlatform == "Android" ? 15 : 4;
                    btnContinue.IsEnabled = true;
                    ShowInfoLabel(frame, true);
                    (((((frame.Content as StackLayout).Children[0] as StackLayout).Children.Where(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == "connectedButton").FirstOrDefault()) as MyButton)).Text = "Selected";
                    foreach (var item in mainstk.Children)
                    {
                        try
                        {
                            CustomFrameBorder fm = (CustomFrameBorder)item;
                            if (fm.ClassId != frame.ClassId)
                            {
                                fm.BorderColor = CustomColors.CustomDarkGrayShadeBackgroundHex;
                                fm.BorderWidth = 2;
                                ShowInfoLabel(fm, false);
                                // Only connected cards show the connected button, so only their
                                // labels go back to "Select".
                                if (fm.StyleId.ToLower().Equals("true"))
                                {
                                    (((((fm.Content as StackLayout).Children[0] as StackLayout).Children.Where(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == "connectedButton").FirstOrDefault()) as MyButton)).Text = "Select";
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.CommanException();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows or hides the card's help stack, found by its "helptext" ClassId under the card's
        /// first row. Nothing happens if it is missing, and a card of a different shape is reported
        /// through CommanException.
        /// </summary>
        private void ShowInfoLabel(CustomFrameBorder frameBorder, bool IsVisible)
        {
            try
            {
                View layout = (((frameBorder.Content as StackLayout).Children[0] as StackLayout).Children).Where(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == "helptext").FirstOrDefault();
                if (layout.IsNotNull())
                {
                    layout.IsVisible = IsVisible;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

         #region HealthkitSync
        /// <summary>
        /// Sends the user name and today's date to the server, formatted day-first as dd/MM/yyyy
        /// with invariant digits. IsFromConnect is true when called right after HealthKit
        /// permission is granted.
        /// </summary>
        public async Task FetchHealthData(bool IsFromConnect = false)
        {
            try
            {

                var healthData = new AppleHealthUserTrackInput();
                var distaceDetails = new AppleHealthTrackerService();
                var FetchHealthKitData = DependencyService.Get<IHealthKitData>();
                healthData.UserId = Settings.UserName;
                healthData.CurrentDate = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                healthData.IsFromConnect = IsFromConnect;

                // The upload is queued on the main thread, so awaiting this method does not wait
                // for the server call or the reload that follows it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ShowPopup(ProgressLoadingView);
                    string result = await distaceDetails.AppleHealthUserTrackDetails(healthData);
                    ClosePopup();
                    if (result != "Success")
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Something Went Wrong!", "Ok");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "Ok");
                        await LoadTrackerData();
                        // As in the other connect flows, sign-up mode selects the newly connected
                        // card once the reload has rebuilt it.
                        if (IsFromSU)
                            AutoSelectTracker();
                    }
                });


            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reads ten HealthKit metrics one after another, each callback filling one property of the
        /// input. The metrics are then sent with the user name, and any non-empty server reply is
        /// shown as an alert.
        /// </summary>
        public async Task HealthManualSync()
        {
            try
            {
                var healthAppleData = new AppleHealthMultipleTracksInput();
                var FetchHealthKitData = DependencyService.Get<IHealthKitData>();
                ShowPopup(ProgressLoadingView);
                await FetchHealthKitData.FetchWalked((data) =>
                {
                    healthAppleData.DistanceWalkingRunning = data;
                });
                await FetchHealthKitData.FetchRunning((data) =>
                {
                    healthAppleData.DistanceRunning = data;
                });
                await FetchHealthKitData.FetchCycling((data) =>
                {
                    healthAppleData.DistanceCycling = data;
                });
                await FetchHealthKitData.FetchDistanceSwimming((data) =>
                {
                    healthAppleData.DistanceSwimming = data;
                });
                await FetchHealthKitData.FetchStepCount((data) =>
                {
                    healthAppleData.StepCount = data;
                });
                await FetchHealthKitData.FetchPushCount((data) =>
                {
                    healthAppleData.PushCount = data;
                });
                await FetchHealthKitData.FetchActiveEnergyBurned((data) =>
                {
                    healthAppleData.ActiveEnergyBurned = data;
                });
                await FetchHealthKitData.FetchFlightsStairs((data) =>
                {
                    healthAppleData.FlightsStairs = data;
                });
                await FetchHealthKitData.FetchWheelchairDistance((data) =>
                {
                    healthAppleData.DistanceWheelchair = data;
                });
                await FetchHealthKitData.FetchActivityTime((data) =>
                {
                    healthAppleData.ActivityTime = data;
                });
                healthAppleData.Username = Settings.UserName;
                // The send is queued on the main thread, and the popup is closed by the line after
                // this method's try block, before the reply arrives.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string result = await new AppleHealthTrackerService().AppleHealthUserhMultipleTracksDetails(healthAppleData);
                    if (result.IsNotNullAndEmpty())
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", result, "OK");
                    }
                });

            }
            catch (Exception ex)
            {
                ClosePopup();
            }
            ClosePopup();
        }
        #endregion
        #region Garmin Authenticiation

        /// <summary>
        /// OAuth 1 sign-in: get a request token, then open the authorization URL. The request token
        /// secret is passed along to the Garmin page to finish the exchange. Errors from getting
        /// the token are caught below together with navigation errors.
        /// </summary>
        private async Task GarminAuthenticationAsync()
        {
            try
            {
                var tinyOAuth = new TinyOAuth1.TinyOAuth(GarminConfiguration.GarminOAuthConfig());

                var requestTokenInfo = await tinyOAuth.GetRequestTokenAsync();

                var loginUrl = tinyOAuth.GetAuthorizationUrl(requestTokenInfo.RequestToken);

                // No success message is shown here; OnAppearing reloads the list when the user
                // comes back from the Garmin page.
                await Application.Current.MainPage.Navigation.PushAsync(new GarminAuthenticationPage(loginUrl, requestTokenInfo.RequestTokenSecret));
            }

            catch (Exception ex)
            {
                // The user canceled or something went wrong
            }
        }

        #endregion

        #region FitBit Authenticiation

        /// <summary>
        /// The Fitbit flow takes an authorization code, and an empty code is only logged. The code
        /// is exchanged for tokens, which are kept in FitBitConfiguration.TokenResponse for
        /// StoreTokenData and in Settings.FitBitData for the later revoke on disconnect.
        /// </summary>
        private async Task FitbitAthenticationAsync()
        {
            FitBitWebAuthenticatorHandler fitbitService = new FitBitWebAuthenticatorHandler();
            string IntegrationCode = await fitbitService.FetchFitbitCode();

            if (!string.IsNullOrEmpty(IntegrationCode))
            {

                FitBitResponseModel fbResult = await new FitbitAPIService().CallTokenAPIAsync(IntegrationCode);

                if (!string.IsNullOrEmpty(fbResult.access_token))
                {
                    Console.WriteLine("Fitbit access token received");
                    // TokenResponse must be set before StoreTokenData runs, since that method
                    // reads it to build the token.
                    FitBitConfiguration.TokenResponse = fbResult;
                    Settings.FitBitData = fbResult;
                    await StoreTokenData();

                }
                else
                {
                    Console.WriteLine("Error fetching token!!");

                }
            }
            else
            {
                Console.WriteLine("FitBit Authentication failed !!");

            }


        }



        #endregion

        #region Strava Authenicatiom
        /// <summary>
        /// Opens the Strava sign-in in the browser through WebAuthenticator, reads the returned
        /// "code" and exchanges it for tokens. The tokens are stored against the current community
        /// member id.
        /// </summary>
        private async Task StravaAthenticationAsync()
        {
            try
            {

                var url = new Uri(StravaConfiguration.BuildAuthenticationUrl());
                var callback = new Uri("synorex://synorex.com");
                // A canceled browser sign-in throws; the catch below swallows it and the popup is
                // still closed afterwards.
                var result = await WebAuthenticator.AuthenticateAsync(url, callback);
                var fitnessTracker = new FitnessTrackerService();
                var input = new StravaTokenExchangeInputModel
                {
                    client_id = Convert.ToInt32(ServiceHelper.StravaKey),
                    client_secret = ServiceHelper.StravaSecret,
                    code = result.Properties["code"],
                    grant_type = "authorization_code"
                };
                ShowPopup(ProgressLoadingView);
                var resultStrava = await fitnessTracker.GetStravaTokenDetail(input);

                // A null token reply ends the flow silently, with only the popup closed.
                if (resultStrava.IsNotNull())
                {

                    var detailsInput = new StoreTokenInput
                    {
                        UserId = Settings.CurrentCommunityCurrentMemberId,
                        TrackerType = TrackerType.Strava,
                        Token = new Token
                        {
                            AccessToken = resultStrava.access_token,
                            RefreshToken = resultStrava.refresh_token,
                            TokenType = resultStrava.token_type,
                            ExpiresIn = resultStrava.expires_in,
                            UserId = resultStrava.athlete?.id.ToString()
                        }
                    };
                    ShowPopup(ProgressLoadingView);
                    var resultDetails = await fitnessTracker.StoreTokenDetails(detailsInput);
                    ClosePopup();
                    // The reply is compared case-insensitively, unlike the exact "Success" checks
                    // elsewhere on this page.
                    if (resultDetails.ToLower() == "success")
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "OK");
                        await LoadTrackerData();
                        if (IsFromSU)
                            AutoSelectTracker();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null);
                    }
                }
            }
            catch (Exception)
            { 
            }
            // Runs after the try on every path, success, failure or cancel, so the popup never
            // stays open.
            ClosePopup();
        }
        #endregion

        #region Google Fit APi
        //Google Fit
        private async Task GoogleFitAthenticationAsync()
        {
            //Requesting Oauth2 Token via browser
            try
            {
                // Same steps as Strava, with the scope kept as well and redirect_uri sent, since
                // an OAuth2 code exchange must repeat the redirect used at authorization.
                var url = new Uri(GoogleFitConfiguration.BuildAuthenticationUrl());
                var callback = new Uri("synorex://synorex.com");
                var result = await WebAuthenticator.AuthenticateAsync(url, callback);
                var fitnessTracker = new FitnessTrackerService();
                var input = new GoogleFitTokenExchangeInputModel
                {
                    client_id = GoogleFitConfiguration.ClientId,
                    client_secret = GoogleFitConfiguration.ClientSecret,
                    code = result.Properties["code"],
                    grant_type = "authorization_code",
                    redirect_uri = GoogleFitConfiguration.CallbackEscaped
                };
                ShowPopup(ProgressLoadingView);
                var resultGoogleFit = await fitnessTracker.GetGoogleFitTokenDetail(input);

                if (resultGoogleFit.IsNotNull())
                {

                    var detailsInput = new StoreTokenInput
                    {
                        UserId = Settings.CurrentCommunityCurrentMemberId,
                        TrackerType = TrackerType.GoogleFit,
                        Token = new Token
                        {
                            AccessToken = resultGoogleFit.access_token,
                            RefreshToken = resultGoogleFit.refresh_token,
                            TokenType = resultGoogleFit.token_type,
                            ExpiresIn = resultGoogleFit.expires_in,
                            Scope = resultGoogleFit.Scope
                        }
                    };
                    ShowPopup(ProgressLoadingView);
                    var resultDetails = await fitnessTracker.StoreTokenDetails(detailsInput);
                    ClosePopup();
                    if (resultDetails.ToLower() == "success")
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "OK");
                        await LoadTrackerData();
                        if (IsFromSU)
                            AutoSelectTracker();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            ClosePopup();
        }


        /// <summary>
        /// Dispatches on the button's tracker name. In sign-up mode it first remembers that name so
        /// the card can be selected once connected. The Apple branch runs only on iOS, and an
        /// unmatched name does nothing.
        /// </summary>
        private async void BtnConnect_Clicked(object sender, EventArgs args)
        {
            MyButton fm = sender as MyButton;
            if (IsFromSU)
                connectingTracker = fm.CommandParameter.ToString();

            if (fm.CommandParameter.ToString() == TrackerType.Fitbit.ToString())
            {
                await FitbitAthenticationAsync();

            }
            else if (fm.CommandParameter.ToString() == TrackerType.Strava.ToString())
            {
                   await StravaAthenticationAsync();  
            }
            else if (fm.CommandParameter.ToString() == TrackerType.Garmin.ToString())
            {
                await GarminAuthenticationAsync();


            }
            else if (fm.CommandParameter.ToString() == TrackerType.GoogleFit.ToString())
            {
                await GoogleFitAthenticationAsync();
            }
            else if (fm.CommandParameter.ToString() == TrackerType.Apple.ToString() && Device.RuntimePlatform == Device.iOS)
            {
                // HealthKit reports the permission result through a callback. On grant, the local
                // flag is set and the first data upload runs with IsFromConnect true.
                DependencyService.Get<IHealthKitData>().GetHealthPermissionAsync(async (result) =>
                {
                    if (result)
                    {
                        Settings.IsAppleHealthConnected = true;
                        await FetchHealthData(true);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", "You can change permissions in Health App that comes pre-installed on your iOS mobile device.", "Ok");
                    }
                });

            }

        }



        #endregion

        #region Store Token Data
        /// <summary>
        /// Stores the Fitbit token for the current community member. When TokenResponse is null the
        /// request is still sent, without a Token.
        /// </summary>
        public async Task StoreTokenData()
        {
            var input = new StoreTokenInput();
            FitnessTrackerService ftbp = new FitnessTrackerService();
            input.UserId = Settings.CurrentCommunityCurrentMemberId;
            input.TrackerType = TrackerType.Fitbit;
            if (FitBitConfiguration.TokenResponse != null)
            {
                input.Token = new Token()
                {
                    AccessToken = FitBitConfiguration.TokenResponse.access_token,
                    RefreshToken = FitBitConfiguration.TokenResponse.refresh_token,
                    TokenType = FitBitConfiguration.TokenResponse.token_type,
                    Scope = FitBitConfiguration.TokenResponse.scope,
                    UserId = FitBitConfiguration.TokenResponse.user_id,
                    UtcExpirationDate = null
                };
            }
            ShowPopup(ProgressLoadingView);
            string result = await ftbp.StoreTokenDetails(input);
            ClosePopup();
            // Only an exact "Success" counts. On success the list is reloaded, and in sign-up mode
            // the new tracker is selected.
            if (result == "Success")
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "Ok");
                await LoadTrackerData();
                if (IsFromSU)
                    AutoSelectTracker();

            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Something Went Wrong!", "Ok");
            }
        }
        #endregion

        /// <summary>
        /// Selects the card named in connectingTracker by simulating a tap, so the whole tap logic
        /// applies. With connectingTracker "Strava", after a successful connect and reload, the
        /// Strava card turns green and Continue is enabled.
        /// </summary>
        private void AutoSelectTracker()
        {
            try
            {
                if (connectingTracker.IsNullOrEmpty())
                    return;

                var frame = mainstk.Children.FirstOrDefault(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == connectingTracker);
                // A card that is already green, for example one preselected as the only connected
                // tracker, is skipped, because tapping it again would deselect it.
                if (frame is CustomFrameBorder card && card.BorderColor != CustomColors.CustomGreenColorHex)
                    TgrTrackerSelection_Tapped(frame, null);

                // Cleared after one attempt, so whichever call reaches it first, OnAppearing or a
                // connect flow, uses it and the other returns early.
                connectingTracker = string.Empty;
            }catch (Exception ex) { ex.CommanException(); }
        }
    }
}
