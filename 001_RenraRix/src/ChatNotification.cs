/*
 * Shows a single chat post opened from a notification, for one of three activity kinds chosen by
 * the NotificationType string: group play, team play or just play. The constructor builds a fixed
 * layout once, with a header row for the manager name, a date row for the first two kinds, the
 * chat subview and two bottom buttons; data only arrives later. Each OnAppearing, and each
 * RefreshGPTP event from the chat subview, runs loadData, which picks one async loader per kind.
 * The loader calls a service, fills the chat subview's fields and then calls UpdateChatView. The
 * Go To Activity handler reuses CurrentSelectedDate, gpDate, IsAdmin and CommunityName left by the
 * loaders to set Helpers.Settings and open the activity page.
 */
namespace RenraRix
{
    #region Using Directives


    using RenraRix.Common;
    using RenraRix.ViewModels;
    using System;
    using System.Globalization;
    using Xamarin.Forms;
   


    #endregion

    /// <summary>
    /// The kind strings compared here are "GroupPlay_Chat", "TeamPlay_Chat" and "JustPlay_Chat".
    /// Any other value still gets the date row, but no loader runs for it, so the page keeps its
    /// empty layout.
    /// </summary>
    public class ChatNotification : CustomContentPage
    {
        #region Private Variable
        /// <summary>
        /// One loading popup instance is shared by all loaders; each shows it before its service
        /// call and closes it afterwards. The team play branch of the button handler shows it on
        /// the navigation stack's current page instead.
        /// </summary>
        PopupLayoutModel.LoadingView ProgressLoadingView;
        public string CommunityId { get; set; }
        public string ManagerId { get; set; }
        public string CurrentSelectedDate { get; set; }
        public string MemberId { get; set; }
        public string NotificationType { get; set; }
        public string CommunityName { get; set; }
        /// <summary>
        /// Stays false unless loadTeamPlayManagerData has received a result without errors;
        /// GoToActivities_Clicked copies it into Helpers.Settings.IsAdministrator for every kind.
        /// </summary>
        bool IsAdmin { get; set; }
        public string ChatId { get; set; }
        public string MatchId { get; set; }

        public string FixtureMatchId { get; set; }
        /// <summary>
        /// Date of the group play, set only by loadGroupPlayDetail when one of its formats parses;
        /// until then it holds default(DateTime). GoToActivities_Clicked passes it to
        /// OpenGroupPlayDetailPage.
        /// </summary>
        DateTime gpDate;
        #endregion
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
        /// <summary>
        /// Chat subview that the loaders configure through plain properties before calling
        /// UpdateChatView; its RefreshGPTP event reruns loadData.
        /// </summary>
        ChatNotificationSubView PlayChat = new ChatNotificationSubView() { VerticalOptions = LayoutOptions.FillAndExpand};
        MyLabel ManagerNameLabel = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle };
        /// <summary>
        /// Single-column message shown instead of the details when a load returns nothing or fails;
        /// hidden at start.
        /// </summary>
        private Grid NoDataView = new Grid() { ColumnDefinitions = new ColumnDefinitionCollection() {
                    new ColumnDefinition
                    {
                        Width=new GridLength(1,GridUnitType.Star)
                    }
                }, ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(10, 10, 10, 10), IsVisible = false, BackgroundColor = Color.White };
        /// <summary>
        /// Every loader sets this visibility opposite to NoDataView: true after a successful fill,
        /// false on failure.
        /// </summary>
        public StackLayout DetailView = new StackLayout() {IsVisible = false, Spacing = 0, Padding = 0, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Red};
        /// <summary>
        /// Holds the date row; starts hidden and is made visible in the constructor for every kind
        /// except just play.
        /// </summary>
        private Grid DateTimeGridView = new Grid() {ColumnDefinitions = new ColumnDefinitionCollection() {
                    new ColumnDefinition
                    {
                        Width=new GridLength(1,GridUnitType.Star)
                    }
                }, Padding = 0, BackgroundColor = Color.White, IsVisible = false };
        MyButton GoToActivityButton = new MyButton() { Text = "Go To Activity", Style = CustomStyles.SaveButtonStyle };
        /// <summary>
        /// Only stores the arguments and builds views; no service call happens here, so the page
        /// stays empty until OnAppearing runs loadData. _MatchId feeds the team play detail request
        /// and TeamManagerPlayerListPage, while _fixtureMatchId only narrows the fixture lookup in
        /// GoToActivities_Clicked.
        /// </summary>
        public ChatNotification(string _CommunityId, string _ManagerId,string _CurrentSelectedDate,string _MemberId,string _Notificationtype,string _communityName,string _chatId,string _MatchId,string _fixtureMatchId)
        {
            ProgressLoadingView = new PopupLayoutModel.LoadingView("Loading");
            CommunityId = _CommunityId;
            ManagerId = _ManagerId;
            CurrentSelectedDate = _CurrentSelectedDate;
            MemberId = _MemberId;
            NotificationType = _Notificationtype;
            ChatId = _chatId;
            MatchId = _MatchId;
            CommunityName = _communityName;
            FixtureMatchId = _fixtureMatchId;
            MyLabel NoInfoLabel = new MyLabel()
            {
                Text = "No infomation found",
                Style = CustomStyles.MyMessageLabelStyle
            };
            NoDataView.Children.Add(NoInfoLabel, 0, 0);
            // Header row with four columns: 5 and 15 units fixed, a star column for the name and 5
            // fixed at the end. The green bar sits in column 0 and the name label in column 2,
            // leaving columns 1 and 3 as gaps.
            var GridBlock1 = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition
                    {
                        Width=new GridLength(5,GridUnitType.Absolute)
                    },
                    new ColumnDefinition
                    {
                        Width=new GridLength(15,GridUnitType.Absolute)
                    },
                    new ColumnDefinition
                    {
                        Width=new GridLength(10,GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(5,GridUnitType.Absolute)
                    }
                },
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            BoxView GreenLine = new BoxView()
            {
                Style = CustomStyles.FormsIconFillTransparentViewStyle,
                BackgroundColor = CustomColors.CustomGreenColorHex,

            };
            GridBlock1.Children.Add(GreenLine, 0, 0);

            GridBlock1.Children.Add(ManagerNameLabel, 2, 0);

            #region Bottom Action Buttons
            // Two equal star columns split the bar between Go To Activity on the left and Close on
            // the right; the height is pinned to the save button height.
            var BottomGrid = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                     new ColumnDefinition
                    {
                        Width=new GridLength(1,GridUnitType.Star)
                    },new ColumnDefinition
                    {
                        Width=new GridLength(1,GridUnitType.Star)
                    }
                },
                Padding = 5,
                ColumnSpacing = 5,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = CustomStyles.SaveButtonHeight,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight
            };
            MyButton CancelButton = new MyButton()
            {
                Text = "Close",
                Style = CustomStyles.CancelButtonStyle
            };
            BottomGrid.Children.Add(GoToActivityButton, 0, 0);
            BottomGrid.Children.Add(CancelButton, 1, 0);
            // Close pops this page off the navigation stack.
            CancelButton.Clicked += (sender, e) =>
            {
                Navigation.PopAsync();
            };
            GoToActivityButton.Clicked += GoToActivities_Clicked;


            #endregion
            ScrollView DetailsScroll;
            // GP && TP
            if (NotificationType!="JustPlay_Chat")
            {
               
                // The label starts with the raw CurrentSelectedDate text; the parse below replaces
                // it only when the text matches "dd/MM/yyyy hh:mm", where hh is a 12-hour hour,
                // giving a "dd-MM-yyyy" date without time. Any other text keeps the raw value
                // because the exception is swallowed.
                MyLabel CurrentSelectedDateLabel = new MyLabel() { Style = CustomStyles.GroupPlayTeamPlayInnerDetailsLabelStyle, Text = CurrentSelectedDate };
                try
                {
                    CurrentSelectedDateLabel.Text = DateTime.ParseExact(CurrentSelectedDate, "dd/MM/yyyy hh:mm", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
                }
                catch (Exception)
                {   
                }
                var GPIconDateLocationGrid = new Grid()
                {
                    ColumnDefinitions = new ColumnDefinitionCollection() {
                    new ColumnDefinition
                    {
                        Width = CustomStyles.MyGridIconSize
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(1,GridUnitType.Star)
                    }
                },
                    Style = CustomStyles.MyGridWithIconStyle,
                    Padding = 10

                };
                MyImage DateIconImage = new MyImage() { TintColor=CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex), Source = CustomImages.CalenderBrownIconImageSource };
                GPIconDateLocationGrid.Children.Add(DateIconImage, 0, 0);
                GPIconDateLocationGrid.Children.Add(CurrentSelectedDateLabel, 1, 0);
                // Only this branch fills and shows the date row, so just play chats never show a
                // date.
                DateTimeGridView.Children.Add(GPIconDateLocationGrid, 0, 0);
                DateTimeGridView.IsVisible = true;
            }
           
            // A reload requested by the chat subview takes the same path as OnAppearing, including
            // the loading popup and fresh service calls.
            PlayChat.RefreshGPTP += (sender, e) =>
            {
                loadData();

            };

            // Group Play And Team Play Creator Details View

            DetailsScroll = new ScrollView()
            {
                Content = new StackLayout()
                {
                    Children = {
                        GridBlock1,
                        new DoubleSeparatorView(),
                        DateTimeGridView,
                        new DoubleSeparatorView(),
                        PlayChat
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Padding = 0,
                }
            };

            var ScrollContent = new ContentView()
            {
                Content = DetailsScroll,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Page stack: the scrolling details first, then the no-data message, then the bottom
            // buttons, which EndAndExpand pushes to the end.
            var PageLayout = new StackLayout()
            {
               Children = {
                        ScrollContent,
                        NoDataView,
                        BottomGrid
                    },
                BackgroundColor = Color.White,
                Spacing = 0
            };
            PageContent = PageLayout;
            UpdateContent();
            Content.SizeChanged += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Data is reloaded every time the page appears, not only the first time, so returning from
        /// the activity page refreshes the chat.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            loadData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection whenever the page leaves the screen.
            GC.Collect();
        }
        protected override bool OnBackButtonPressed()
        {
            // While the base page reports an active popup, returning true swallows the back press;
            // otherwise default handling applies.
            if (PopupIsActive)
                return true;
            else
                return base.OnBackButtonPressed();
        }
        /// <summary>
        /// Dispatches on NotificationType. For group and team play a missing date is replaced by
        /// today in "dd-MM-yyyy" form and written back to CurrentSelectedDate, so later reloads and
        /// the button handler see that value.
        /// </summary>
        private void loadData()
        {

            if (NotificationType == "GroupPlay_Chat")
            {
                if(string.IsNullOrEmpty(CurrentSelectedDate))
                {
                    CurrentSelectedDate = DateTime.Now.ToString("dd-MM-yyyy");
                }
                loadGroupPlayDetail(CurrentSelectedDate);
            }
            else if (NotificationType == "TeamPlay_Chat")
            {
                // loadTeamPlayManagerData is async void, so loadTeamPlayDetail starts before the
                // manager request finishes. Both open and close the same loading popup, and both
                // write to the page's views.
                loadTeamPlayManagerData();
                if (string.IsNullOrEmpty(CurrentSelectedDate))
                {
                    CurrentSelectedDate = DateTime.Now.ToString("dd-MM-yyyy");
                }
                loadTeamPlayDetail(CurrentSelectedDate);
            }
            else if (NotificationType == "JustPlay_Chat")
            {
                loadJustPlayDeatils();
            }
        }
        /// <summary>
        /// Acts on the kind. Group play opens the group play detail page for gpDate, team play
        /// looks up the fixture and opens its player list, and just play opens the just play page.
        /// A failure caught in any branch ends in the generic error message instead of an
        /// exception.
        /// </summary>
        async void GoToActivities_Clicked(object sender, EventArgs e)
        {
            var valueThatWeNeed = DateTime.Now.ToString("dd-MM-yyyy");
            // The admin flag is stored whether or not the date parses.
            Helpers.Settings.IsAdministrator = Convert.ToBoolean(IsAdmin.ToString());
            try
            {
                valueThatWeNeed = DateTime.ParseExact(CurrentSelectedDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("dd-MM-yyyy");
            }
            catch (Exception)
            {
            }
            if (NotificationType == "GroupPlay_Chat")
            {
                try
                {
                    // Group play stores CommunityId as received, while the team play branch stores
                    // it with the collection name added; both also store the stripped form.
                    Helpers.Settings.CurrentCommunityId = CommunityId;
                    Helpers.Settings.CurrentCommunityIdWithoutCollection = CommunityId.StripCollectionName();
                    Helpers.Settings.CurrentCommunityName = CommunityName;
                    // gpDate is whatever loadGroupPlayDetail last parsed; if no load has parsed a
                    // date, it is default(DateTime).
                    await ManagerId.OpenGroupPlayDetailPage(gpDate, CommunityId.StripCollectionName(), true,false,false, false);
                }
                catch (Exception)
                {
                    MethodExtensions.ErrorMessage(null, null);
                }
            }
            else if (NotificationType == "TeamPlay_Chat")
            {
                // Tracks whether the loader popup is open, so the catch block closes it only when
                // the failure happened between showing and closing it.
                var loaderShown = false;
                try
                {
                    Helpers.Settings.CurrentCommunityId = CommunityId.AddCollectionName();
                    Helpers.Settings.CurrentCommunityIdWithoutCollection = CommunityId.StripCollectionName();
                    Helpers.Settings.CurrentCommunityName = CommunityName;
                    // The fixture search is narrowed by the stripped community id, the current
                    // user name and FixtureMatchId.
                    var FixtureBodyInput = new FixtureFilterInputClass()
                    {
                        FixtureFilterInput = new FixtureFilterInput()
                        {
                            Id = CommunityId.StripCollectionName(),
                            Username = Helpers.Settings.UserName,
                            MatchId=FixtureMatchId
                        }
                    };
                    // The popup goes on the navigation stack's current page, reached through casts
                    // to NavigationPage and CustomContentPage. If MainPage is not shaped that way,
                    // the cast throws and the catch shows the error.
                    TeamServices FixtureListServices = new TeamServices();
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView);
                    loaderShown = true;
                    var modelList = await FixtureListServices.GetAllFixtures(FixtureBodyInput);
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    loaderShown = false;
                    // Only the first returned match is used; a null result or an empty list shows
                    // the error message and navigates nowhere.
                    if (modelList.IsNotNull() && modelList.Matches.IsNotNullAndEmpty())
                    {
                        var FixtureObject = modelList.Matches[0];
                        // A missing CurrentMember is replaced by a blank MemberView, so the admin
                        // flag and member id below come from a blank object instead of throwing.
                        var FixtureOwnerMemberInfo = FixtureObject.CurrentMember.IsNotNull() ? FixtureObject.CurrentMember : new MemberView();
                        // These settings overwrite the ones written before the request with the
                        // fixture's own community values.
                        Helpers.Settings.CurrentCommunityName = FixtureObject.CommunityName;
                        Helpers.Settings.CurrentCommunityId = FixtureObject.CommunityId.AddCollectionName();
                        Helpers.Settings.CurrentCommunitySlug = FixtureObject.CommunitySlug;
                        Helpers.Settings.CurrentCommunityIdWithoutCollection = Helpers.Settings.CurrentCommunityId.StripCollectionName();
                        Helpers.Settings.CurrentCommunityCode = FixtureObject.CommunityCode;
                        Helpers.Settings.IsAdministrator = FixtureOwnerMemberInfo.IsAdmin;
                        Helpers.Settings.CurrentCommunityCurrentMemberId = FixtureOwnerMemberInfo.Id;
                        // PlayedOn.Value throws when the fixture has no played date, which lands
                        // in the catch and shows the error. The push is not awaited.
                        Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TeamManagerPlayerListPage(FixtureObject, MatchId, ManagerId, FixtureObject.PlayedOn.Value.ToString("dd-MM-yyyy")));
                    }
                    else
                    {
                        MethodExtensions.ErrorMessage(null, null);
                    }
                }
                catch (Exception)
                {
                    if (loaderShown)
                        ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    MethodExtensions.ErrorMessage(null, null);
                }
            }
            else if (NotificationType == "JustPlay_Chat")
            {
                try
                {
                    // ManagerId carries the just play id here, the same value loadJustPlayDeatils
                    // sends as JustPlayId.
                    var SelectedJustPlay = new JustPlayInfo(ManagerId);
                    SelectedJustPlay.IsfromNotification = true;
                    SelectedJustPlay._CommunityId = this.CommunityId;
                    Navigation.PushAsync(SelectedJustPlay);
                }
                catch (Exception)
                {
                    MethodExtensions.ErrorMessage(null, null);
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Parses selectedMDate with six fixed formats in turn. Every format that matches
        /// overwrites SelectedMGPDates and gpDate, so the last match wins, and input with no match
        /// leaves SelectedMGPDates empty and gpDate unchanged. A "dd-MM-yyyy" value from loadData
        /// matches only the first pattern and becomes "yyyy-MM-dd 00:00". A value in "dd/MM/yyyy
        /// HH:mm" form fails the date-only patterns and is parsed by the fourth and fifth attempts,
        /// keeping its time.
        /// </summary>
        public async void loadGroupPlayDetail(string selectedMDate)
        {
            string SelectedMGPDates = "";

            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd/M/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd/M/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedMGPDates = DateTime.ParseExact(selectedMDate, "dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm");
                gpDate = DateTime.ParseExact(selectedMDate, "dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
            }
            // Keeps the text after the first "/". When there is none, IndexOf gives -1, the start
            // index becomes 0 and the whole id is kept, so "a/b" becomes "b" and "ab" stays "ab"
            // before the collection name is stripped.
            var COId = CommunityId.Substring(CommunityId.IndexOf("/") + 1);
            // Api Request
            GroupPlayServices GPServices = new GroupPlayServices();
            // Besides the ids and date, the request carries the user name and the stored Lat and
            // Lng from MethodExtensions.
            var getGPDetailBody = new GetGroupPlayDetailsForDateModel()
            {
                CommunityId = COId.StripCollectionName(),
                GroupPlayManagerId =  ManagerId,
                SelectedDateForApp = SelectedMGPDates,
                Username = Helpers.Settings.UserName,
                Lat = MethodExtensions.Lat,
                Lng=MethodExtensions.Lng
            };
            // Open Loader
            ShowPopup(ProgressLoadingView);
            // The popup opened just above stays up until ClosePopup at the end of the method,
            // which runs after both the filled and the empty branches.
            var ModelResult = await GPServices.GetGroupPlayDetailsForDate(getGPDetailBody);
            if (ModelResult != null)
            {
                try
                {
                    // Set Header 
                    ManagerNameLabel.Text = ModelResult.Name.IsNotNullAndEmpty() ? ModelResult.Name.ToUpper() : string.Empty;

                    // Play Chat Initiasation
                    PlayChat.ManagerId = ModelResult.groupPlayId;
                    // PlayId takes the result's Id while ManagerId takes its groupPlayId, so the
                    // subview receives two distinct ids from one result.
                    PlayChat.PlayId = ModelResult.Id;
                    PlayChat.ManagerName = ManagerNameLabel.Text;
                    try
                    {
                        // gpDate is formatted back with its time for the subview; a date-only
                        // input gives a time of 00:00.
                        PlayChat.SeletedDate = gpDate.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                    }
                    PlayChat.Action = "GP";
                    PlayChat.GPAllPlayers = ModelResult.allPlayers;
                    PlayChat.GPPendingPlayers = ModelResult.teamPlayers;
                    PlayChat.GPAttendingPlayers = ModelResult.availablePlayers;
                    PlayChat.GPReservePlayers = ModelResult.reservedPlayers;
                    PlayChat.GPUnavailablePlayers = ModelResult.notAvailablePlayers;
                    PlayChat.GPAttendedPlayers = ModelResult.attendedPlayers;
                    // Every kind starts the subview on the "All" list.
                    PlayChat.SelectedList = "All";
                    try
                    {
                        // Find returns null when no post carries this ChatId, leaving CurrentChat
                        // null; only a thrown exception, such as when chatPosts is null, yields an
                        // empty ChatItem.
                        PlayChat.CurrentChat = ModelResult.chatPosts.Find(mn => mn.ChatId == ChatId);
                    }
                    catch (Exception)
                    {
                        PlayChat.CurrentChat = new ChatItem();
                    }
                    // UpdateChatView runs last, so it sees every property set above.
                    PlayChat.UpdateChatView(CommunityId, CommunityName);
                    DetailView.IsVisible = true;
                    NoDataView.IsVisible = false;
                }
                catch (Exception)
                {
                    // Any exception while filling, including one from UpdateChatView, switches to
                    // the no-data view.
                    NoDataView.IsVisible = true;
                    DetailView.IsVisible = false;
                }
            }
            else
            {
                NoDataView.IsVisible = true;
                DetailView.IsVisible = false;
            }
            // Close Loader
            ClosePopup();
        }

      
        /// <summary>
        /// Fetches the team manager with today's date in "yyyy-M-d" form, without leading zeros,
        /// whatever CurrentSelectedDate holds. A result with no errors sets the upper-cased header
        /// name, CommunityName and IsAdmin; otherwise the header shows a fixed text and the no-data
        /// view appears.
        /// </summary>
        public async void loadTeamPlayManagerData()
        {
            TeamPlayServices TPServices = new TeamPlayServices();
            EditTeamManagerView model = new EditTeamManagerView();
            // Open Loader
            ShowPopup(ProgressLoadingView);
            model = await TPServices.GetEditTeamPlayManagerDetails(Helpers.Settings.UserName, CommunityId, ManagerId, DateTime.Now.ToString("yyyy-M-d"));
            // Close Loader
            ClosePopup();
            // An error count of zero counts as success.
            if (model.Errors.Count <= 0)
            {
                ManagerNameLabel.Text = model.Input.Name.ToUpper();
                // Set Values for Edit
                CommunityName = model.Name;
                IsAdmin = model.IsUserAdministrator;
            }
            else
            {
                ManagerNameLabel.Text = "Unavailable Team Manager";
                NoDataView.IsVisible = true;
                DetailView.IsVisible = false;
            }

        }
        /// <summary>
        /// Uses the same format cascade as loadGroupPlayDetail, but with five formats and a
        /// date-only "yyyy-MM-dd" result. The last matching format wins, and no match leaves
        /// SelectedDate empty. A "dd-MM-yyyy" value from loadData matches only the first pattern,
        /// because the invariant date separator is "/".
        /// </summary>
        public async void loadTeamPlayDetail(string selectedMDate)
        {
            string SelectedDate = "";

            try
            {
                SelectedDate = DateTime.ParseExact(selectedMDate, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedDate = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {

            }
            try
            {
                SelectedDate = DateTime.ParseExact(selectedMDate, "dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedDate = DateTime.ParseExact(selectedMDate, "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
            }
            try
            {
                SelectedDate = DateTime.ParseExact(selectedMDate, "dd/M/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
            }
            // This local shadows the CommunityName property. It first holds the text after the
            // first "/" of CommunityId and is sent to the service, then is replaced by the
            // property value before UpdateChatView.
            var CommunityName = CommunityId.Substring(CommunityId.IndexOf("/") + 1);
            // Api Request
            TeamPlayServices TPServices = new TeamPlayServices();
            GetTeamPlayDetailsForDateResult ModelResult = new GetTeamPlayDetailsForDateResult();
            // Open Loader
            ShowPopup(ProgressLoadingView);
            ModelResult = await TPServices.GetTeamPlayDetailsForDate_V1(MatchId,SelectedDate, CommunityName, ManagerId, Helpers.Settings.UserName);
            // Close Loader
            ClosePopup();
            if (ModelResult != null)
            {
                try
                {
                    CommunityName = this.CommunityName;
                   
                    // Failures inside this block are swallowed, and the details are still marked
                    // visible; only a failure outside it reaches the server busy message.
                    try
                    {
                        // Play Chat Initiasation
                        PlayChat.ManagerId = ModelResult.teamPlayId;
                        PlayChat.PlayId = ModelResult.Id;
                        PlayChat.ManagerName = ManagerNameLabel.Text;
                        try
                        {
                            // Converts the request date back to "dd/MM/yyyy" for the subview; with
                            // an empty SelectedDate the parse throws, and SeletedDate keeps its
                            // previous value.
                            PlayChat.SeletedDate = DateTime.ParseExact(SelectedDate, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                        }
                        catch (Exception)
                        {
                        }
                        PlayChat.Action = "TP";
                        PlayChat.TPTeamPlayers = ModelResult.MembersWithProfilePic;
                        PlayChat.TPAvailablePlayers = ModelResult.availableMembersWithProfilePic;
                        PlayChat.TPUnavailblePlayers = ModelResult.notAvailableMembersWithProfilePic;
                        PlayChat.TPSelectedPlayers = ModelResult.selectedMembersWithProfilePic;
                        PlayChat.TPReservePlayers = ModelResult.reservedMembersWithProfilePic;
                        PlayChat.SelectedList = "All";
                        try
                        {
                            // Same lookup rule as the group play loader: null when nothing
                            // matches, an empty ChatItem only when the lookup throws.
                            PlayChat.CurrentChat = ModelResult.chatPosts.Find(m => m.ChatId == ChatId);
                        }
                        catch (Exception)
                        {
                            PlayChat.CurrentChat = new ChatItem();
                        }
                        PlayChat.UpdateChatView(CommunityId, CommunityName);
                    }
                    catch (Exception)
                    {
                    }
                    DetailView.IsVisible = true;
                    NoDataView.IsVisible = false;
                }
                catch (Exception)
                {
                    MethodExtensions.ErrorMessage(null, "Sorry!! server is busy.");
                }
            }
            else
            {
                NoDataView.IsVisible = true;
                DetailView.IsVisible = false;
            }
        }
        /// <summary>
        /// Loads a just play by id, with ManagerId sent as JustPlayId. Unlike the other loaders, it
        /// rewrites CurrentSelectedDate from the arrangement date in "dd/MM/yyyy" form and fills
        /// the QP member lists. ManagerId serves as both ManagerId and PlayId for the subview.
        /// </summary>
        public async void loadJustPlayDeatils()
        {
            // Api Request
            GetJustPlayInput modelInput = new GetJustPlayInput();
            modelInput.CommunityId = CommunityId;
            modelInput.UserName = Helpers.Settings.UserName;
            modelInput.JustPlayId = ManagerId;
            JustPlayServices JPService = new JustPlayServices();
            DisplayJustPlayView model = new DisplayJustPlayView();
            // Open Loader
            ShowPopup(ProgressLoadingView);
            model = await JPService.GetJustPlayDetailsById(modelInput);
            // Close Loader
            ClosePopup();
            // An empty error list counts as success; any errors show the no-data view.
            if (model.Errors.Count < 1)
            {

                try
                {
                    // Set  QuickPlayString Value in Header
                    try
                    {
                        // Date.Value throws when the arrangement has no date. The empty catch
                        // below then skips the rest of the subview setup, while the header and
                        // visibility are still updated after it.
                        CurrentSelectedDate = string.IsNullOrEmpty(model.Arrangement.Date.Value.ToString()) ? "" : model.Arrangement.Date.Value.ToString("dd/MM/yyyy");
                        // Play Chat Initiasation

                        PlayChat.ManagerId = ManagerId;
                        PlayChat.PlayId =  ManagerId;
                        PlayChat.ManagerName = model.Name;
                        PlayChat.Action = "QP";
                        PlayChat.QPAllMembers = model.Arrangement.PreferenceList;
                        PlayChat.QPAcceptedMembers = model.Arrangement.InterestedMembers;
                        PlayChat.QPOverflowMembers = model.Arrangement.OverflowMembers;
                        PlayChat.SelectedList = "All";
                        try
                        {
                            PlayChat.CurrentChat = model.Arrangement.ChatPosts.Find(m => m.ChatId == ChatId);
                        }
                        catch (Exception)
                        {
                            PlayChat.CurrentChat = new ChatItem();
                        }
                        PlayChat.UpdateChatView(CommunityId, CommunityName);
                    }
                    catch
                    {
                    }
                    // The header shows QuickPlayString rather than a manager name, set after the
                    // subview so it replaces any earlier header text.
                    ManagerNameLabel.Text = model.QuickPlayString;
                    DetailView.IsVisible = true;
                    NoDataView.IsVisible = false;
                }
                catch (Exception)
                {
                    NoDataView.IsVisible = true;
                    DetailView.IsVisible = false;
                }
            }
            else
            {
                NoDataView.IsVisible = true;
                DetailView.IsVisible = false;
            }
        }
           

        #endregion
    }
}
