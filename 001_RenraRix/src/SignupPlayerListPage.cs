/*
 * Shows the attendees of one session in a Xamarin.Forms page and lets an editor move selected
 * members between statuses. The constructor builds every control, picks the status tabs from the
 * session type and selects a first tab by calling the tab handler directly. Each tab tap runs
 * LoadStatusChange, which restyles the tabs and rebuilds the bottom action bar, and then
 * LoadMembersAsync, which fills the list from the shared model. LoadMembersAsync with refresh
 * first fetches fresh lists and counts from GroupPlayServices into that model; doubles sessions
 * are drawn as slot rows by SetAvailablePairPlayers instead of the list. Status buttons carry a
 * server action name in ClassId and go through ChangeMemberStatus, which posts the selected member
 * ids and reloads. Static MethodExtensions refresh flags link this page with other pages and
 * trigger a reload in OnAppearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using RenraRix.ViewModels.Pickers;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.Common.Models.Payments;
using RenraRix.Views.PaymentFlow;

namespace RenraRix
{
    /// <summary>
    /// Page object that owns all controls and keeps the current tab, the bound member list and the
    /// doubles-slot rows. It works on the DisplayGroupPlayManagerView it is given rather than on a
    /// copy of its own.
    /// </summary>
    public class SignupPlayerListPage : CustomContentPage
    {
        #region Globale Variables

        /// <summary>
        /// Decides whether checkboxes, the bottom status bar, the add-attendee row and the
        /// Interested tabs appear. It comes from model.CanEditStatus, or from model.CanSignupTeam
        /// for team sessions, and the constructor sets it before the tab switch and
        /// AddNewAttendeeUI read it.
        /// </summary>
        private bool CanEdit { get; set; }

        /// <summary>
        /// True only for recurring multiple-signup and recurring challenge sessions. On the Pending
        /// tab it changes the second button's text, sets the pay-from-balance StyleId and picks the
        /// action from the session date. ChangeMemberStatus also checks it before it marks a
        /// payment as paid from balance.
        /// </summary>
        public bool HasUnassigned
        {
            get { return model.SessionType == SessionType.RecurringMultipleSignup || model.SessionType == SessionType.RecurringChallenge;}
        }
        /// <summary>
        /// A single loading popup reused by every server call on this page; each ShowPopup of it is
        /// paired with a ClosePopup, including on the error paths.
        /// </summary>
        RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        private HeaderView MyHeader;
        private FooterView MyFooter;
        private bool IsFirstTime = true;
        /// <summary>
        /// Number of filled participant places across all doubles slots. SetAvailablePairPlayers
        /// resets it to zero and recounts it on each call, so three slots with two named members
        /// each give 6.
        /// </summary>
        int DoubleSUCount;
        //Member Status Tabs
        private MyLabel lblAttendedStatus, lblAttendingStatus, lblUnavailableStatus, lblSignedUpStatus, lblPassedStatus, lblPendingStatus, lblReserveStatus, lblInterestedStatus;
        private StackLayout statusTabSection;
        private Controls.MyScrollView statusTabScrollView;

        //Header Elements
        private MyLabel titleNameLabel, lblSUListHeader;
        private MyImage rightArrowIcon, memberMessageIcon;
        /// <summary>
        /// A single recognizer shared by every status tab; the handler tells the tabs apart by the
        /// StackLayout it receives as sender and by the ClassId of that tab's label.
        /// </summary>
        private TapGestureRecognizer tgrStatus = new TapGestureRecognizer();
        private TapGestureRecognizer tgrAddNewAttendee = new TapGestureRecognizer();
        private TapGestureRecognizer MemberSearchTGR = new TapGestureRecognizer();
        //Member List
        private CustomListView MemberListView;
        /// <summary>
        /// Bound as the ItemsSource of MemberListView, so LoadMembersAsync clears and refills it in
        /// place rather than replacing it. The Selected flags of its items are the member ids that
        /// ChangeMemberStatus sends.
        /// </summary>
        private ObservableCollection<CaptainWrappedSelectItem> MemberList = new ObservableCollection<CaptainWrappedSelectItem>();
        private StackLayout MemberListViewSL, DoubleSUMemberListViewSL;
        private StackLayout slEnterTeam;
        /// <summary>
        /// Opens the invite page for this session in sign-up mode. It passes the group, activity
        /// and session ids together with an input object that the invite page uses to add the
        /// chosen members.
        /// </summary>
        private void TgrAddNewAttendee_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Price override is offered only to an admin or organiser of a priced session:
                // Amount must be non-null and above 0.
                AddMembersInGroupInput addMembersInGroupInput = new AddMembersInGroupInput()
                {
                    GroupId = model.Group.Id,
                    ActivityId = model.GroupPlayManagerId,
                    GroupPlayId = model.GroupPlayInput.Id,
                    Username = Helpers.Settings.UserName,
                    CommunityId = Helpers.Settings.CurrentCommunityId,
                    GpType = model.GpType,
                    ActivityType = model.ActivityType,
                    SessionType = model.SessionType,
                    Bookable = model.Bookable,
                    CanOverrideUserPrices = model.IsAdminOrOrganiser && model.GroupPlayInput.Amount.IsNotNull() && model.GroupPlayInput.Amount > 0 ? true : false
                };
                // The push is started and not awaited. The session date is passed as a two-digit
                // day, two-digit month and four-digit year joined by dashes.
                Application.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(model.Group.Id,
                                                                                                true,
                                                                                                false,
                                                                                                model.JoinUpUrl,
                                                                                                model.GroupPlayManagerName,
                                                                                                AddMemberType.SignUp,
                                                                                                model.GroupPlayManagerId,
                                                                                                model.GpType,
                                                                                                model.GroupPlayInput.Id,
                                                                                                model.SessionSelectedDate.ToString("dd-MM-yyyy"),
                                                                                                addMembersInGroupInput,
                                                                                                model));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Asks the server to notify everyone who registered interest in this session and shows the
        /// server's reply text unchanged in an alert. LoadStatusChange attaches it to btnNotify
        /// only on the Interested tab and only when spaces remain.
        /// </summary>
        private async void TgrNotifyParticipants(object sender, EventArgs e)
        {
            try
            {
                SessionNotifyMeInput sessionNotifyMeInput = new SessionNotifyMeInput
                {
                    SessionId = model.GroupPlayManagerId,

                };
                // Only the session id is sent; the server works out who gets notified.
                var status = await groupplayServices.SendNotifyMeNotification(sessionNotifyMeInput);
                await Application.Current.MainPage.DisplayAlert("Information", status, "Ok");
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #region Member Status Buttons
        /// <summary>
        /// These buttons are shared by all tabs. Each time a tab is chosen, LoadStatusChange
        /// rewrites their Text, ClassId and visibility and places them in gridStatusButton again;
        /// the ClassId becomes the action name that ChangeMemberStatus sends.
        /// </summary>
        private MyButton btnAttended, btnAttending, btnUnavailable, btnRemove, btnSignedUp, btnPassed, AddSlotButton, btnPayment, btnNotify;
        private Grid gridStatusButton;
        #endregion Member Status Buttons

        #region Select Buttons
        /// <summary>
        /// Both buttons set every row's Selected flag and broadcast on "isCheckboxSelected" so the
        /// action bar follows the new selection.
        /// </summary>
        private MyButton btnSelectAll, btnDeselectAll;
        private Grid gridSUHeader;
        private Grid gridSelectButton;
        #endregion Select Buttons

        #region Search UI

        /// <summary>
        /// Two-column grid with the entry in the wider column; it is filled only for membership
        /// sessions.
        /// </summary>
        private Grid SearchView;
        private MyEntry memberSearchEntry;
        private MyImage SearchButton;

        #endregion Search UI

        /// <summary>
        /// Picker items for an empty slot row. It holds only "Add Participant" with Value "0", the
        /// marker that ActionPicker_ItemSelected treats as "open the add view".
        /// </summary>
        private List<ListData> actionsListForBlackSlot = new List<ListData>();
        /// <summary>
        /// Replaced by a new list for every slot in SetAvailablePairPlayers, so each slot's picker
        /// keeps its own items; afterwards the field holds the last slot's list.
        /// </summary>
        private List<ListData> actionsListForFillSlot = new List<ListData>();

        private StackLayout AddSlotDetailStack;

        /// <summary>
        /// Members already in the slot whose picker was used, handed to AddParticipantsSubView.
        /// Both are set back to null before each add, so members of an earlier slot never carry
        /// over.
        /// </summary>
        private ListData participantOneDetail = null;
        private ListData participantTwoDetail = null;

        /// <summary>
        /// The open add-participant popup; its SuccessAction reloads this page.
        /// </summary>
        private AddParticipantsSubView participantsSubView;

        /// <summary>
        /// Shared session state. LoadMembersAsync writes the fetched lists and counts into it, and
        /// other pages receive this same instance.
        /// </summary>
        private readonly DisplayGroupPlayManagerView model;
        /// <summary>
        /// The tab whose list is shown. LoadStatusChange sets it from the tab label's ClassId;
        /// LoadMembersAsync reads it to choose the list, and ChangeMemberStatus reads it to decide
        /// whether to ask about a refund.
        /// </summary>
        private TeamMemberFlag CurrentAcvtiveTab = TeamMemberFlag.Invited;
        /// <summary>
        /// Instance used for the member, notify and status-update calls; RemoveMemberFromSlot is
        /// called statically on the class instead.
        /// </summary>
        private readonly GroupPlayServices groupplayServices = new GroupPlayServices();

        private Sharpnado.MaterialFrame.MaterialFrame materialFrame = new Sharpnado.MaterialFrame.MaterialFrame
        {
            Padding = 5,
            CornerRadius = 10,
            MaterialTheme = Sharpnado.MaterialFrame.MaterialFrame.Theme.Acrylic
        };

        #endregion

        /// <summary>
        /// Builds every control first and stores the model after that; every step that reads model
        /// or CanEdit comes after the assignment further down.
        /// </summary>
        public SignupPlayerListPage(DisplayGroupPlayManagerView model)
        {
            // Each label's ClassId is a TeamMemberFlag name that LoadStatusChange parses to know
            // the active tab. The "Booked" label maps to Available, and the Attended label starts
            // with the active style.
            lblAttendedStatus = new MyLabel() { Text = "Attended", Style = CustomStyles.SignupActiveTabMyLabelStyle, ClassId = TeamMemberFlag.Attended.ToString() };
            lblAttendingStatus = new MyLabel() { Text = "Booked", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.Available.ToString() };
            lblUnavailableStatus = new MyLabel() { Text = "Unavailable", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.NotAvailable.ToString() };
            lblSignedUpStatus = new MyLabel() { Text = "Signed Up", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.SignedUp.ToString() };
            lblPassedStatus = new MyLabel() { Text = "Passed", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.Passed.ToString() };
            lblPendingStatus = new MyLabel() { Text = "Pending", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.Pending.ToString() };
            lblReserveStatus = new MyLabel() { Text = "Reserved", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.Reserved.ToString() };
            lblInterestedStatus = new MyLabel() { Text = "Interested", Style = CustomStyles.SignupTabMyLabelStyle, ClassId = TeamMemberFlag.Interested.ToString() };

            statusTabSection = new StackLayout { Padding = new Thickness(2.5, 0, 2.5, 0), Spacing = 0, BackgroundColor = CustomColors.IXVODEXLightSkinColor, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Start };
            statusTabScrollView = new Controls.MyScrollView { Orientation = ScrollOrientation.Horizontal, BackgroundColor = CustomColors.IXVODEXLightSkinColor, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = 0 };

            titleNameLabel = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 5, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                FontSize = CustomFonts.H4
            };

            lblSUListHeader = new MyLabel
            {
                Text = "Attendees",
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            rightArrowIcon = new MyImage { Source = CustomImages.UpImageSource, HeightRequest = 20, MinimumHeightRequest = 20, HorizontalOptions = LayoutOptions.CenterAndExpand, TintColor = CustomColors.IXVODEXLightGray };
            memberMessageIcon = new MyImage { Source = CustomImages.SquarEmailImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, HeightRequest = 35, MinimumHeightRequest = 35 };

            // Scrolling is turned off because the list sits inside the page's outer ScrollView.
            // LoadMembersAsync sets MemberListViewSL's height to the row count times the 40-unit
            // RowHeight so that all rows show.
            MemberListView = new CustomListView
            {
                ItemTemplate = new DataTemplate(typeof(RoleCellView)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = 40,
                Margin = new Thickness(20, 0, 20, 0),
                IsEnableScroll = false,
                IsEnableVerticalScrollIndicator = false
            };

            MemberListViewSL = new StackLayout { Padding = new Thickness(0), Spacing = 5, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Holds the doubles-slot rows. It replaces MemberListViewSL when the session is
            // DoublesSignUp.
            DoubleSUMemberListViewSL = new StackLayout { Padding = new Thickness(10, 0, 10, 10), Spacing = 0, IsVisible = false };
            // Holds the Enter Team button for team sessions; AddNewAttendeeUI fills it and makes
            // it visible.
            slEnterTeam = new StackLayout { Padding = new Thickness(20, 10, 20, 10), Spacing = 0, IsVisible = false };
            // Wraps the Add Slot button. SetAvailablePairPlayers puts it at the top of the doubles
            // list and shows it only to administrators.
            AddSlotDetailStack = new StackLayout { Padding = new Thickness(10, 0, 10, 10), Spacing = 0, IsVisible = false };

            // Bottom action bar. It stays hidden until LoadStatusChange makes it visible for
            // editors, and its columns are rebuilt for every tab.
            gridStatusButton = new Grid
            {
                Padding = 10,
                Margin = new Thickness(0, 0, 5, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition { Height= new GridLength(1, GridUnitType.Auto)},
                },
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };

            // Header row; only its first column is filled, with the "Attendees" title.
            gridSUHeader = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star)}
                },
                Padding = new Thickness(15, 15, 15, 10),
                ColumnSpacing = 5
            };


            // Starts hidden. LoadMembersAsync shows it only when the list has rows, and membership
            // sessions never get its buttons.
            gridSelectButton = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions= LayoutOptions.CenterAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                },
                IsVisible = false,
                Padding = new Thickness(15, 10, 15, 10)
            };
            // The ClassId set here is only a starting value; LoadStatusChange overwrites it with
            // the action name for the current tab.
            btnAttended = new MyButton
            {
                Text = "Attended",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXGreenColorHex,
                BorderColor = CustomColors.IXVODEXGreenColorHex,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                ClassId = TeamMemberFlag.Attended.ToString(),
                IsVisible = false
            };

            btnAttending = new MyButton
            {
                Text = "Attending",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXGreenColorHex,
                BorderColor = CustomColors.IXVODEXGreenColorHex,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.Available.ToString(),
                IsVisible = false
            };

            btnUnavailable = new MyButton
            {
                Text = "Unavailable",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                BorderColor = CustomColors.IXVODEXDarkRed,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.NotAvailable.ToString(),
                IsVisible = false
            };

            btnRemove = new MyButton
            {
                Text = "Remove",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXDarkGray,
                BorderColor = CustomColors.IXVODEXDarkGray,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions= LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.Removed.ToString(),
                IsVisible = false
            };

            btnSignedUp = new MyButton
            {
                Text = "Signed Up",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXGreenColorHex,
                BorderColor = CustomColors.IXVODEXGreenColorHex,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.SignedUp.ToString(),
                IsVisible = false
            };

            btnPassed = new MyButton
            {
                Text = "Passed",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                BorderColor = CustomColors.IXVODEXDarkRed,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.Passed.ToString(),
                IsVisible = false
            };

            // For team sessions the text becomes "Enter Team" and a click opens the team detail
            // page. For other sessions a click appends an empty doubles slot row.
            AddSlotButton = new MyButton
            {
                Text = "Add Slot",
                BackgroundColor = CustomColors.CustomAvailableBlueHex,
                BorderColor = CustomColors.CustomAvailableBlueHex,
                Style = CustomStyles.GroupPlayTeamPlayUnavailableButtonStyle,
                HorizontalOptions= LayoutOptions.StartAndExpand
            };

            // Offered in the action bar only on the Signed Up tab, and only for single-signup,
            // challenge and event-style sessions.
            btnPayment = new MyButton
            {
                Text = CustomStrings.Payments,
                BackgroundColor = CustomColors.CustomBlueHex,
                BorderColor = CustomColors.CustomBlueHex,
                Style = CustomStyles.SaveButtonStyle,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10
            };

            // Starts hidden. Only the Interested tab shows it, and it is coloured and attached to
            // TgrNotifyParticipants only when spaces remain.
            btnNotify = new MyButton
            {
                Text = "Notify interested participants",
                BackgroundColor = Color.Gray,
                HeightRequest = 30,
                FontSize = 14,
                Margin = new Thickness(10, 0, 10, 0),
                IsVisible = false,
                TextColor = Color.White,

                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(5, 5, 5, 5)
            };

            btnSelectAll = new MyButton
            {
                Text = "Select All",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.CustomAvailableBlueHex,
                BorderColor = CustomColors.CustomAvailableBlueHex,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.Available.ToString()
            };

            btnDeselectAll = new MyButton
            {
                Text = "Deselect All",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                BackgroundColor = CustomColors.CustomAvailableBlueHex,
                BorderColor = CustomColors.CustomAvailableBlueHex,
                HeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                MinimumHeightRequest = CustomStyles.GroupPlayTeamPlayChangeStatusSize,
                FontSize = CustomFonts.H6,
                Margin = 0,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ClassId = TeamMemberFlag.Available.ToString()
            };

            #region Search UI

            SearchView = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star)},
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeightV2,
                HeightRequest = CustomStyles.SearchViewHeightV2
            };

            // Android gets a 10-unit left margin; other platforms get none.
            memberSearchEntry = new MyEntry
            {
                Style = CustomStyles.SearchEntryStyle,
                Placeholder = CustomStrings.SearchForMember,
                TextColor = CustomColors.GrayLabelColor,
                Radius = 0,
                Margin = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android ? new Thickness (10,0,0,0) : 0,
                ReturnType = ReturnType.Search
            };

            // Sized 15 units smaller than the search view height on each side.
            SearchButton = new MyImage
            {
                Style = CustomStyles.SearchButtonStyle,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0)
            };

            #endregion Search UI

            // From here on every step reads model, so it must be stored before them.
            this.model = model;
            tgrAddNewAttendee.Tapped += TgrAddNewAttendee_Tapped;
            gridSUHeader.Children.Add(lblSUListHeader, 0, 0);

            #region Status Tabs
            // Each tab is a StackLayout whose first child is its label; LoadStatusChange relies on
            // Children[0] being that MyLabel.
            var slAttendedTab = new StackLayout { Children = { lblAttendedStatus }, ClassId = TeamMemberFlag.Attended.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slAttendingTab = new StackLayout { Children = { lblAttendingStatus }, ClassId = TeamMemberFlag.Available.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slUnavailableTab = new StackLayout { Children = { lblUnavailableStatus }, ClassId = TeamMemberFlag.NotAvailable.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slSignedUpTab = new StackLayout { Children = { lblSignedUpStatus }, ClassId = TeamMemberFlag.SignedUp.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slPassedTab = new StackLayout { Children = { lblPassedStatus }, ClassId = TeamMemberFlag.Passed.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slPendingTab = new StackLayout { Children = { lblPendingStatus }, ClassId = TeamMemberFlag.Pending.ToString(), Style = CustomStyles.SUPLayerHeaderStyle };
            var slReserveTab = new StackLayout { Children = { lblReserveStatus }, Style = CustomStyles.SUPLayerHeaderStyle, ClassId = TeamMemberFlag.Reserved.ToString() };
            var slInterestedTab = new StackLayout { Children = { lblInterestedStatus }, Style = CustomStyles.SUPLayerHeaderStyle, ClassId = TeamMemberFlag.Interested.ToString() };
            #endregion

            // The search grid sits inside a bordered frame. slSearch is only toggled for
            // visibility and is not added to the page body below.
            var searchFrame = new CustomFrameBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 8,
                BorderColor = Color.White,
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                Margin = 10,
                IsClippedToBounds = true
            };

            var slSearch = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { searchFrame }
            };

            // CanEdit has to be known before the tab switch (Interested and series Pending tabs)
            // and before AddNewAttendeeUI, which both read it.
            CanEdit = model.CanEditStatus;

            // Team sessions use the sign-up-team permission instead, and AddNewAttendeeUI moves
            // the button into slEnterTeam. Other sessions place it in AddSlotDetailStack, which
            // heads the doubles list.
            if(model.GpType == GpType.Team)
            {
                CanEdit = model.CanSignupTeam;
                AddSlotButton.Text = "Enter Team";
            }
            else
            {
                AddSlotDetailStack.Children.Add(AddSlotButton);
            }



            #region Status Tabs
            // The tab set is chosen by a string key: the GpType name for plain group play,
            // otherwise the SessionType name. For example, GpType Course with SessionType
            // GroupPlay gives "Course".
            var sessionType = model.GpType.ToString();

            if (model.SessionType != SessionType.GroupPlay)
                sessionType = model.SessionType.ToString();

            // Each case adds its tabs in display order and selects one by calling the tap handler
            // directly, which also loads that tab's list. A key that matches no case leaves no
            // tabs and nothing selected.
            switch (sessionType)
            {
                case "SingleSignup":
                case "Challenge":
                case "Volunteering":
                    statusTabSection.Children.Add(slSignedUpTab);
                    statusTabSection.Children.Add(slAttendedTab);
                    StatusTabTGR_Tapped(slSignedUpTab, null);
                    break;
                case "MultipleSignup":
                case "Camp":
                case "EventChallenge":
                    statusTabSection.Children.Add(slAttendedTab);
                    statusTabSection.Children.Add(slAttendingTab);
                    statusTabSection.Children.Add(slPendingTab);
                    statusTabSection.Children.Add(slUnavailableTab);
                    StatusTabTGR_Tapped(slAttendedTab, null);
                    break;
                case "Course":
                    statusTabSection.Children.Add(slSignedUpTab);
                    statusTabSection.Children.Add(slAttendedTab);
                    statusTabSection.Children.Add(slPassedTab);
                    StatusTabTGR_Tapped(slSignedUpTab, null);
                    break;
                // Team and doubles sessions have only the Signed Up tab.
                case "Team":
                case "DoublesSignUp":
                    statusTabSection.Children.Add(slSignedUpTab);
                    StatusTabTGR_Tapped(slSignedUpTab, null);
                    break;
                case "Membership":
                    statusTabSection.Children.Add(slSignedUpTab);
                    statusTabSection.Children.Add(slPendingTab);
                    StatusTabTGR_Tapped(slSignedUpTab, null);
                    break;
                case "physicalevents":
                case "onlineevents":
                case "ondemands":
                case "ActivityBlocks":
                    statusTabSection.Children.Add(slAttendingTab);
                    statusTabSection.Children.Add(slAttendedTab);
                    // The Interested tab is shown only to editors.
                    if (CanEdit)
                        statusTabSection.Children.Add(slInterestedTab);
                    StatusTabTGR_Tapped(slAttendingTab, null);
                    break;
                case "physicaleventseries":
                case "onlineeventseries":
                case "ActivityBlockSeries":
                    // Series sessions show Pending first, and only to editors.
                    if (CanEdit)
                        statusTabSection.Children.Add(slPendingTab);
                    statusTabSection.Children.Add(slAttendingTab);
                    statusTabSection.Children.Add(slAttendedTab);
                    if (CanEdit)
                        statusTabSection.Children.Add(slInterestedTab);
                    StatusTabTGR_Tapped(slAttendingTab, null);
                    break;
                default:
                    break;
            }

            // The Reserved tab is added last, for plain group-play sessions other than doubles and
            // membership.
            if ((model.GpType != GpType.DoublesSignUp) && (model.GpType != GpType.Membership) && model.SessionType == SessionType.GroupPlay)
                statusTabSection.Children.Add(slReserveTab);

            // The tabs scroll sideways when they don't fit the width.
            statusTabScrollView.Content = statusTabSection;
            #endregion

            #region add tapgesture to tabs
            // Every tab gets the shared recognizer, including tabs that were never added to the
            // page; only the added ones can be tapped.
            slAttendedTab.GestureRecognizers.Add(tgrStatus);
            slAttendingTab.GestureRecognizers.Add(tgrStatus);
            slUnavailableTab.GestureRecognizers.Add(tgrStatus);
            slSignedUpTab.GestureRecognizers.Add(tgrStatus);
            slPassedTab.GestureRecognizers.Add(tgrStatus);
            slPendingTab.GestureRecognizers.Add(tgrStatus);
            slReserveTab.GestureRecognizers.Add(tgrStatus);
            slInterestedTab.GestureRecognizers.Add(tgrStatus);

            #endregion

            #region Select/Deselect All
            // For non-membership sessions a third column of zero width is added, so Select All and
            // Deselect All split the width equally.
            gridSelectButton.IsVisible = false;
            if (model.GpType != GpType.Membership)
            {
                gridSelectButton.IsVisible = true;
                gridSelectButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star) });
                gridSelectButton.Children.Add(btnSelectAll, 0, 0);
                gridSelectButton.Children.Add(btnDeselectAll, 1, 0);
            }
            #endregion
 
            // Search exists only for membership sessions and is visible to admins, organisers or
            // editors. Typing and tapping the icon both filter the current tab locally with the
            // entry text and make no server call.
            if(model.GpType == GpType.Membership)
            {
                SearchView.Children.Add(memberSearchEntry, 0, 0);
                SearchView.Children.Add(SearchButton, 1, 0);
                slSearch.IsVisible = model.IsAdminOrOrganiser || model.CanEditStatus;
                SearchButton.GestureRecognizers.Add(MemberSearchTGR);
                memberSearchEntry.TextChanged += MemberSearchTGR_Tapped;
                MemberSearchTGR.Tapped += MemberSearchTGR_Tapped;
            }

            #region Page Binding
            MemberListView.ItemsSource = MemberList;
            // Row taps are cleared immediately (see MemberListView_ItemSelected), so selection is
            // kept only through the checkboxes.
            MemberListView.ItemSelected += MemberListView_ItemSelected;
            btnPayment.Clicked += PaymentButton_Clicked;
            MemberListViewSL.Children.Add(MemberListView);
            btnSelectAll.Clicked += BtnSelectAll_Clicked;
            btnDeselectAll.Clicked += BtnDeselectAll_Clicked;
            // All status buttons share BtnAttended_Clicked, which reads the action from the
            // clicked button's ClassId.
            btnAttended.Clicked += BtnAttended_Clicked;
            btnAttending.Clicked += BtnAttended_Clicked;
            btnUnavailable.Clicked += BtnAttended_Clicked;
            btnRemove.Clicked += BtnAttended_Clicked;
            btnSignedUp.Clicked += BtnAttended_Clicked;
            btnPassed.Clicked += BtnAttended_Clicked;
            AddSlotButton.Clicked += AddSlotButton_Clicked;
            // The empty-slot picker gets its single "Add Participant" item here, before any slot
            // row can be created.
            actionsListForBlackSlot.Add(new ListData() { Title = "Add Participant", Value = "0" });

            // The recognizer is attached after the initial selection above, so that first
            // selection came from a direct call and not from a tap.
            tgrStatus.Tapped += StatusTabTGR_Tapped;
            #endregion

            // The whole body scrolls as one. AddNewAttendeeUI is built here, after CanEdit and
            // model are set.
            ScrollView sv = new ScrollView
            {
                Content = new StackLayout
                {
                        Children = {
                            gridSUHeader,
                            statusTabScrollView,
                            AddNewAttendeeUI(),
                            btnNotify,
                            slEnterTeam,
                            gridSelectButton,
                            MemberListViewSL,
                            DoubleSUMemberListViewSL
                    },
                    Spacing = 5,
                    BackgroundColor = Color.White,
                },
                Padding = 0,
            };
            // Wraps the scroll view so it fills the space between the header and the bottom action
            // bar.
            ContentView CV = new ContentView
            {
                Content = sv,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            MyFooter = new FooterView();
            // gridStatusButton sits outside the scroll view, so the action bar stays fixed above
            // the footer.
            PageContent = new StackLayout
            {
                Children = {
                            MyHeader,
                            CV,
                            gridStatusButton,
                            MyFooter
                    },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                BackgroundColor = Color.White,
            };
            UpdateContent();
        }

        /// <summary>
        /// Clears every row's Selected flag and broadcasts false on "isCheckboxSelected"; the
        /// handler that LoadMembersAsync subscribed then rebuilds the buttons for the current tab.
        /// </summary>
        private void BtnDeselectAll_Clicked(object sender, EventArgs e)
        {
            foreach (var item in MemberList)
                item.Selected = false;
            MessagingCenter.Send<object, bool>(this, "isCheckboxSelected", false);
        }

        /// <summary>
        /// Sets every row's Selected flag and broadcasts true, so the handler can show the action
        /// buttons for the current tab.
        /// </summary>
        private void BtnSelectAll_Clicked(object sender, EventArgs e)
        {
            foreach (var item in MemberList)
                item.Selected = true;
            MessagingCenter.Send<object, bool>(this, "isCheckboxSelected", true);
        }

        /// <summary>
        /// Offers Refund only when the pay gate is on and always offers Request payment. The chosen
        /// option loads the user's payment transactions and then opens the payment request page in
        /// refund or request mode.
        /// </summary>
        private void PaymentButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                List<string> paymentOptions = new List<string>();
                if (model.GroupPlayInput.EnablePayGate)
                    paymentOptions.Add(CustomStrings.RefundPayment);
                paymentOptions.Add(CustomStrings.RequestPayment);

                var paymentOptionsList = new PaymentOptionsList(paymentOptions);
                paymentOptionsList.SetupForJoin();
                // Runs after an option is picked. If the transaction result is null it returns
                // quietly once the loading popup has closed.
                paymentOptionsList.ActionHandlers += async (s, option) =>
                {
                    // The community id is sent with the collection name stripped.
                    var transactionInput = new PaymentTransactionInput
                    {
                        UserName = Settings.UserName,
                        CommunityId = Settings.CurrentCommunityId.StripCollectionName()
                    };
                    ShowPopup(ProgressLoadingView, true);
                    var transactions = await TransactionMerchantService.MyPaymentsTransactions(transactionInput);
                    ClosePopup();
                    if (transactions.IsNull())
                        return;

                    if (option == CustomStrings.RefundPayment)
                    {
                        // A refund needs the pay gate; without it an information alert is shown
                        // instead.
                        if (!model.GroupPlayInput.EnablePayGate)
                        {
                            await Application.Current.MainPage.DisplayAlert("Information", "Merchant is not set.", "Ok");
                        }
                        else
                        {
                            // The payment page lists the members currently in the available list,
                            // by id and name.
                            transactions.TeamMember = model.AvailablePlayersWithProfilePic.Select(x => new MemberListItem { MemberId = x.Id, Name = x.Name }).ToList();
                            await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(transactions, true));
                        }
                    }
                    else if (option == CustomStrings.RequestPayment)
                    {
                        // Request mode passes false to the page; the member list is built the same
                        // way as for refunds.
                        transactions.TeamMember = model.AvailablePlayersWithProfilePic.Select(x => new MemberListItem { MemberId = x.Id, Name = x.Name }).ToList();
                        await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(transactions, false));
                    }
                };
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(paymentOptionsList, 0, 0, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// For team sessions it opens the team entry page with the session's payment settings.
        /// Otherwise it appends an empty two-place slot row whose picker offers only "Add
        /// Participant".
        /// </summary>
        private void AddSlotButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A null Amount is passed as 0.
                if(model.GpType == GpType.Team)
                    Application.Current.MainPage.Navigation.PushAsync(new TeamSignupEnterTeamDetail(model.GroupPlayManagerId, model.GroupPlayInput.Id, model.GroupPlayInput.EnablePayGate, model.GroupPlayInput.Amount ?? 0, model.GroupPlayInput.PaymentRecipient, model.GroupPlayInput.PaymentRecipientId, model.GroupPlayInput.MemberBalanceForMerchant, model.GroupPlayInput.StripePublishableKey, model.Category,model.GroupPlayManagerName, model.GroupPlayInput.GroupPlayDate, model.GroupPlayInput.EnableOfflinePayments));
                else
                {
                    // An empty slot has no members, so the add view must not receive any earlier
                    // participants.
                    participantOneDetail = null;
                    participantTwoDetail = null;

                    var grid = new Grid
                    {

                        Padding = new Thickness(10, 0, 10, 0),
                        RowSpacing = 10,
                        ColumnSpacing = 5,
                        ColumnDefinitions =
                        {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star)}
                        },
                        RowDefinitions =
                        {
                    new RowDefinition { Height= new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition { Height= new GridLength(1, GridUnitType.Auto)}
                    },
                        BackgroundColor = Color.White
                    };

                    // Both places of the new slot start as "--".
                    var lblT1Text = new MyLabel() { Text = "--", Style = CustomStyles.MyLabelStyle };
                    var lblT2Text = new MyLabel() { Text = "--", Style = CustomStyles.MyLabelStyle };



                    var actionsPickerForBlackSlot = new RenraRix.ViewModels.Pickers.CustomListPicker("Actions", null, null, true);
                    actionsPickerForBlackSlot.ItemSource(actionsListForBlackSlot);
                    actionsPickerForBlackSlot.Innerfrm.Padding = 5;
                    actionsPickerForBlackSlot.InnerCell.Style = CustomStyles.CaptainPickerDropdownLabelGridStyle;



                    grid.Children.Add(lblT1Text, 0, 0);
                    grid.Children.Add(lblT2Text, 0, 1);
                    grid.Children.Add(actionsPickerForBlackSlot, 1, 0);
                    // The picker spans both rows, so one control serves both participant places.
                    Grid.SetRowSpan(actionsPickerForBlackSlot, 2);


                    // The row is appended below the existing rows and wrapped in black separators
                    // like the slot rows.
                    DoubleSUMemberListViewSL.Children.Add(new ColoredSeparatorView(Color.Black));
                    DoubleSUMemberListViewSL.Children.Add(grid);
                    DoubleSUMemberListViewSL.Children.Add(new ColoredSeparatorView(Color.Black));

                    actionsPickerForBlackSlot.ItemSelected += ActionPicker_ItemSelected;
                }
            }
            catch (Exception ex)
            {


            }

        }

        /// <summary>
        /// Rebuilds the doubles list from scratch. It clears the stack, puts the admin-only
        /// add-slot stack first, then adds one two-row grid per slot and recounts the filled places
        /// into the Signed Up label. Null or empty Slots leave only the add-slot stack and show "0
        /// Signed Up".
        /// </summary>
        public void SetAvailablePairPlayers(List<DisplayPair> Slots)
        {

            try
            {
                // Only administrators see the Add Slot button.
                AddSlotDetailStack.IsVisible = Settings.IsAdministrator;
                DoubleSUMemberListViewSL.Children.Clear();
                DoubleSUMemberListViewSL.Children.Add(AddSlotDetailStack);
                // Reset before counting so that repeated calls don't add up.
                DoubleSUCount = 0;
                if(Slots.IsNotNullAndEmpty())
                {
                    foreach (var slot in Slots)
                    {
                        var grid = new Grid
                        {

                            Padding = new Thickness(10, 10, 10, 10),
                            RowSpacing = 5,
                            ColumnSpacing = 5,
                            ColumnDefinitions =
                            {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star)}
                            },
                            RowDefinitions =
                            {
                    new RowDefinition { Height= new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition { Height= new GridLength(1, GridUnitType.Auto)}
                            },
                            BackgroundColor = Color.White
                        };
                        // Display values of the first and second members; missing entries become
                        // empty. A one-member slot gives t1 = the name and t2 = empty.
                        var t1 = slot.Members.IsNotNullAndEmpty() ? slot.Members[0].Value : string.Empty;
                        var t2 = slot.Members.IsNotNullAndEmpty() && slot.Members.Count > 1 ? slot.Members[1].Value : string.Empty;
                        // Each non-empty place counts once, so a slot with one member adds 1 and a
                        // full slot adds 2.
                        if (t1.IsNotNullAndEmpty())
                            DoubleSUCount++;
                        if (t2.IsNotNullAndEmpty())
                            DoubleSUCount++;
                        // Empty places show as "--".
                        var lblT1Text = new MyLabel() { Text = t1.IsNotNullOrEmpty() ? t1 : "--", Style = CustomStyles.MyLabelStyle };
                        var lblT2Text = new MyLabel() { Text = t2.IsNotNullOrEmpty() ? t2 : "--", Style = CustomStyles.MyLabelStyle };

                        StackLayout slT1 = new StackLayout();
                        slT1.Children.Add(lblT1Text);

                        StackLayout slT2 = new StackLayout();
                        slT2.Children.Add(lblT2Text);

                        // Each filled place gets a "Remove <name>" item whose Value is the member
                        // key. ActionPicker_ItemSelected later strips the 7-character "Remove "
                        // prefix to get the name back.
                        actionsListForFillSlot = new List<ListData>();
                        if(t1.IsNotNullOrEmpty())
                            actionsListForFillSlot.Add(new ListData() { Title = "Remove " + t1, Value = slot.Members[0].Key });
                        if (t2.IsNotNullOrEmpty())
                            actionsListForFillSlot.Add(new ListData() { Title = "Remove " + t2, Value = slot.Members[1].Key });

                        // "Add Participant" is offered to editors, or when any member entry in the
                        // slot has an empty key.
                        if (CanEdit || (slot.Members?.Any(x=> x.Key.IsNullOrEmpty()) ?? false))
                            actionsListForFillSlot.Add(new ListData() { Title = "Add Participant", Value = "0" });

                        // The picker's ClassId carries the slot id, used as SlotId on removal and
                        // passed to the add view.
                        var actionsPickerForFillSlot = new RenraRix.ViewModels.Pickers.CustomListPicker("Actions", null, null, true) { ClassId =  slot.Id };
                        actionsPickerForFillSlot.ItemSource(actionsListForFillSlot);
                        actionsPickerForFillSlot.Innerfrm.Padding = 5;
                        actionsPickerForFillSlot.InnerCell.Style = CustomStyles.CaptainPickerDropdownLabelGridStyle;

                        grid.Children.Add(slT1, 0, 0);
                        grid.Children.Add(slT2, 0, 1);

                        // Non-editors see the picker only on slots they belong to, matched by
                        // member key against their current member id.
                        if(CanEdit || (slot.Members?.Any(x => x.Key == Settings.CurrentCommunityCurrentMemberId) ?? false))
                            grid.Children.Add(actionsPickerForFillSlot, 1, 0);

                        Grid.SetRowSpan(actionsPickerForFillSlot, 2);

                        DoubleSUMemberListViewSL.Children.Add(new ColoredSeparatorView(Color.Black));
                        DoubleSUMemberListViewSL.Children.Add(grid);
                        DoubleSUMemberListViewSL.Children.Add(new ColoredSeparatorView(Color.Black));

                        actionsPickerForFillSlot.ItemSelected += ActionPicker_ItemSelected;
                    }
                }
                // Shows the place count; the labels LoadMembersAsync sets afterwards overwrite
                // this text with the available-players count.
                lblSignedUpStatus.Text = $"{DoubleSUCount.ToString()} Signed Up";

            }
            catch (Exception ex)
            {


            }

        }

        /// <summary>
        /// Handles a choice from a slot's picker. Value "0" opens the add-participant popup, seeded
        /// with the slot's current members. Any other value is a member key to remove from the
        /// slot, after which the members are reloaded from the server.
        /// </summary>
        private async void ActionPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                var p = sender as RenraRix.ViewModels.Pickers.CustomListPicker;

                p.ClearSelection("Actions");
                if (e.Value == "0")
                {
                    participantOneDetail = null;
                    participantTwoDetail = null;

                    if (p.Items.IsNotNullAndEmpty())
                    {

                        // The item count shows how many people already fill the slot. Two items
                        // means one member plus "Add Participant"; three means two members plus
                        // it. Any other count leaves both participant details empty.
                        switch (p.Items.Count)
                        {
                            case 2:
                                // Substring(7) drops the "Remove " prefix, so "Remove Ann" becomes
                                // "Ann", and Value keeps that member's key.
                                participantOneDetail = new ListData
                                {
                                    Title = p.Items[0].Title.Substring(7),
                                    Value = p.Items[0].Value
                                };
                                break;
                            case 3:
                                participantOneDetail = new ListData
                                {
                                    Title = p.Items[0].Title.Substring(7),
                                    Value = p.Items[0].Value
                                };
                                // The second item is the second member, since "Add Participant" is
                                // always added last.
                                participantTwoDetail = new ListData
                                {
                                    Title = p.Items[1].Title.Substring(7),
                                    Value = p.Items[1].Value
                                };
                                break;
                            default:
                                break;
                        }
                    }



                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // The popup gets the slot id from the picker's ClassId; its SuccessAction
                    // reloads this page's members.
                    participantsSubView = new AddParticipantsSubView(model.MemberList, model, participantOneDetail, participantTwoDetail, p.ClassId);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(participantsSubView, 0, 0, true);
                    participantsSubView.SuccessAction += ParticipantsSubView_SuccessAction;

                }
                else
                {
                    // Value is the member key that SetAvailablePairPlayers put in, and the slot id
                    // comes from the picker's ClassId.
                    var input = new RemoveMemberFromSlotInput()
                    {
                        CommunityId = Settings.CurrentCommunityIdWithoutCollection,
                        MemberId = e.Value,
                        SlotId = p.ClassId,
                        GroupId = model.GroupPlayManagerId,
                    };
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    // The server's reply text is shown unchanged in the alert that follows.
                    var response = await GroupPlayServices.RemoveMemberFromSlot(input);
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    await ((NavigationPage)Application.Current.MainPage).CurrentPage.DisplayAlert("Information", response, "OK");
                    // Sets the shared flag so other pages reload their members too, then reloads
                    // this page from the server.
                    MethodExtensions.RefreshGroupPlayMembers = true;
                    await LoadMembersAsync(true);

                }
            }
            catch (Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ExceptionHelper.CommanException(ex);
            }

        }

        /// <summary>
        /// Runs after the add-participant popup succeeds: it flags the manager data for refresh and
        /// reloads the members from the server.
        /// </summary>
        private async void ParticipantsSubView_SuccessAction(object sender, bool e)
        {
            try
            {
                MethodExtensions.RefreshGroupPlayManager = true;
                await LoadMembersAsync(true);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Shared handler for every status button. ClassId gives the action name and StyleId the
        /// pay-from-balance flag. StyleId is set only on the Pending tab of unassigned sessions;
        /// otherwise it is null, which Convert.ToBoolean turns into false.
        /// </summary>
        private void BtnAttended_Clicked(object sender, EventArgs e)
        {
            try
            {
                var lbl = sender as MyButton;
                ChangeMemberStatus(lbl.ClassId,Convert.ToBoolean(lbl.StyleId));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Reloads from the server when another page has set either shared refresh flag; otherwise
        /// the list shown is kept.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (MethodExtensions.RefreshGroupPlayMembers || MethodExtensions.RefreshGroupPlayManager)
            {
                // Only the members flag is cleared here; the manager flag keeps its value.
                MethodExtensions.RefreshGroupPlayMembers = false;
                await LoadMembersAsync(true);
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page is hidden.
            GC.Collect();
        }

        /// <summary>
        /// Restyles the tabs and rebuilds the buttons for the tapped tab as if nothing were
        /// selected, then shows that tab's list from data already in the model. Passing the tab on
        /// lets later checkbox messages rebuild the buttons for the same tab.
        /// </summary>
        async void StatusTabTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                LoadStatusChange(sender, false);
                await LoadMembersAsync(false, sender);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fills the page from the model, first fetching fresh data when refresh is true.
        /// statusStkData is the active tab's StackLayout, needed for the checkbox handler to
        /// rebuild the buttons; MemberName filters the list by name. Counts on every tab label are
        /// refreshed on every call.
        /// </summary>
        public async Task LoadMembersAsync(bool refresh, object statusStkData = null, string MemberName = "")
        {
            try
            {
                if (refresh)
                {
                    ShowPopup(ProgressLoadingView, true);
                    // The selected date is sent as four-digit year, month and day followed by
                    // 24-hour hours and minutes.
                    var objGetSignupMemberStatusDetailsInput = new GetSignupMemberStatusDetailsInput()
                    {
                        Username = Settings.UserName,
                        GroupPlayManagerId = model.GroupPlayManagerId,
                        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                        GPTypeFilter = model.GpType,
                        SelectedDate = model.SessionSelectedDate.ToString("yyyy-MM-dd HH:mm")
                    };
                    var membersListDetails = await groupplayServices.GetSignupMembers(objGetSignupMemberStatusDetailsInput);
                    ClosePopup();
                    if (membersListDetails.IsNotNull())
                    {
                        // All lists and counts are copied into the shared model, so other pages
                        // holding the model see the new data.
                        model.AllPlayersWithProfilePic = membersListDetails.AllPlayersWithProfilePic;
                        model.TeamPlayersWithProfilePic = membersListDetails.TeamPlayersWithProfilePic;
                        model.AvailablePlayersWithProfilePic = membersListDetails.AvailablePlayersWithProfilePic;
                        model.ReservedPlayersWithProfilePic = membersListDetails.ReservedPlayersWithProfilePic;
                        model.NotAvailablePlayersWithProfilePic = membersListDetails.NotAvailablePlayersWithProfilePic;
                        model.AttendedPlayersWithProfilePic = membersListDetails.AttendedPlayersWithProfilePic;
                        model.PassedPlayersWithProfilePic = membersListDetails.PassedPlayersWithProfilePic;
                        model.AvailablePlayersPair = membersListDetails.AvailablePlayersPair;
                        model.MembersWithProfilePic = membersListDetails.MembersWithProfilePic;
                        model.NotifyParticipantWithPic = membersListDetails.NotifyParticipantWithPic;
                        // Membership sessions treat the not-available list as pending; other
                        // sessions use the full members list.
                        model.PendingParticipantsWithPic = model.GpType == GpType.Membership ? model.NotAvailablePlayersWithProfilePic : membersListDetails.MembersWithProfilePic;
                        //Member Count
                        model.TeamPlayersWithProfilePicCount = membersListDetails.TeamPlayersWithProfilePicCount;
                        model.AvailablePlayersWithProfilePicCount = membersListDetails.AvailablePlayersWithProfilePicCount;
                        model.NotAvailablePlayersWithProfilePicCount = membersListDetails.NotAvailablePlayersWithProfilePicCount;
                        model.AttendedPlayersWithProfilePicCount = membersListDetails.AttendedPlayersWithProfilePicCount;
                        model.PassedPlayersWithProfilePicCount = membersListDetails.PassedPlayersWithProfilePicCount;
                        model.ReservedPlayersWithProfilePicCount = membersListDetails.ReservedPlayersWithProfilePicCount;
                        model.NotifyParticipantWithPicCount = membersListDetails.NotifyParticipantWithPicCount;
                        // The pending count follows the same rule: the not-available count for
                        // membership sessions, the team count otherwise.
                        model.PendingParticipantsWithPicCount = model.GpType == GpType.Membership ? model.NotAvailablePlayersWithProfilePicCount : membersListDetails.TeamPlayersWithProfilePicCount;
                    }
                    else
                    {
                        // On a null result the model keeps its earlier data, and the rendering
                        // below still runs with it.
                        await this.ErrorMessage();
                    }
                }


                // Doubles sessions never use the member list; their rows are rebuilt from the pair
                // data instead.
                if(model.GpType == GpType.DoublesSignUp)
                {
                    MemberListViewSL.IsVisible = false;
                    DoubleSUMemberListViewSL.IsVisible = true;
                    SetAvailablePairPlayers(model.AvailablePlayersPair);

                }
                else
                {
                    List<MemberWithProfilePic> MemberList1 = new List<MemberWithProfilePic>();
                    // Several flags share one list: Member, Available and SignedUp all show the
                    // available players. A flag with no case leaves the list empty.
                    switch (CurrentAcvtiveTab)
                    {
                        case TeamMemberFlag.Pending:
                            MemberList1 = model.GpType == GpType.Membership ? model.NotAvailablePlayersWithProfilePic : model.PendingParticipantsWithPic;
                            break;
                        case TeamMemberFlag.Member:
                        case TeamMemberFlag.Available:
                        case TeamMemberFlag.SignedUp:
                            MemberList1 = model.AvailablePlayersWithProfilePic;
                            break;
                        case TeamMemberFlag.NotAvailable:
                            MemberList1 = model.NotAvailablePlayersWithProfilePic;
                            break;
                        case TeamMemberFlag.Attended:
                            MemberList1 = model.AttendedPlayersWithProfilePic;
                            break;
                        case TeamMemberFlag.Passed:
                            MemberList1 = model.PassedPlayersWithProfilePic;
                            break;
                        case TeamMemberFlag.Reserved:
                            MemberList1 = model.ReservedPlayersWithProfilePic;
                            break;
                        case TeamMemberFlag.Interested:
                            MemberList1 = model.NotifyParticipantWithPic;
                            break;
                        default:
                            break;
                    }
                    // Cleared before refilling so the bound list view never mixes rows from two
                    // tabs.
                    MemberList.Clear();
                    if (MemberList1.IsNotNullAndEmpty())
                    {
                        foreach (var m in MemberList1.Where(x => x.Name.IsNullOrEmpty()).ToList())
                        {
                            MemberList.Add(new CaptainWrappedSelectItem()
                            {
                                Text = m.Name,
                                Value = m.Id,
                                MemberDetailTapGesture = true,
                                GeneralTapGesture = true,
                                CanEdit = CanEdit,
                                ShowCheckBox = CanEdit,
                                ProfilePhoto = (m.ProfilePhoto.IsNotNull() && m.ProfilePhoto.Url.IsNotNullAndEmpty() ) ? m.ProfilePhoto.Url : "person.png"
                            });
                        }

                        // The name filter uses string.Contains, which is case-sensitive, and the
                        // default empty MemberName matches every named member. For example, "an"
                        // matches "Dana" but not "Ann".
                        MemberList1 = MemberList1.Where(x => x.Name.IsNotNullAndEmpty() && x.Name.Contains(MemberName)).ToList();
                        foreach (var m in MemberList1)
                        {
                            MemberList.Add(new CaptainWrappedSelectItem()
                            {
                                Text = m.Name,
                                Value = m.Id,
                                MemberDetailTapGesture = true,
                                GeneralTapGesture = true,
                                CanEdit = CanEdit,
                                ShowCheckBox = CanEdit,
                                ProfilePhoto = (m.ProfilePhoto.IsNotNull() && m.ProfilePhoto.Url.IsNotNullAndEmpty()) ? m.ProfilePhoto.Url : "person.png"
                            });
                        }

                    }
                    try
                    {
                        await Task.Delay(10);
                        // The Select All and Deselect All buttons appear only when there are rows
                        // to select.
                        gridSelectButton.IsVisible = MemberList.Count > 0;
                        // The height is the filtered count times 40, matching the list's
                        // RowHeight, so 6 members give 240; the inner list cannot scroll by
                        // itself.
                        MemberListViewSL.HeightRequest = MemberList1.Count * 40;
                        MemberListViewSL.MinimumHeightRequest = MemberList1.Count * 40;
                    }
                    catch (Exception ex)
                    { }
                }

                var pendingCount = model.GpType == GpType.Membership ? model.NotAvailablePlayersWithProfilePicCount : model.PendingParticipantsWithPicCount;
                // Recurring multiple-signup, challenge and volunteering sessions label the pending
                // count "Unassigned": a count of 3 shows "3 Unassigned", and any other session
                // shows "3 Pending".
                lblPendingStatus.Text = pendingCount.ToString() + ((model.SessionType == SessionType.RecurringMultipleSignup || model.SessionType == SessionType.RecurringChallenge || model.SessionType == SessionType.RecurringVolunteering) ? " Unassigned" : " Pending");
                // Signed Up and Attending both show the available-players count.
                lblSignedUpStatus.Text = model.AvailablePlayersWithProfilePicCount.ToString() + " Signed Up";
                lblAttendingStatus.Text = model.AvailablePlayersWithProfilePicCount.ToString() + " Attending";
                lblUnavailableStatus.Text = model.NotAvailablePlayersWithProfilePicCount.ToString() + " Unavailable";
                lblAttendedStatus.Text = model.AttendedPlayersWithProfilePicCount.ToString() + " Attended";
                lblPassedStatus.Text = model.PassedPlayersWithProfilePicCount.ToString() + " Passed";
                lblReserveStatus.Text = model.ReservedPlayersWithProfilePicCount.ToString() + " Reserved";
                lblInterestedStatus.Text = model.NotifyParticipantWithPicCount.ToString() + " Interested";

                // Unsubscribing first keeps a single handler per page even though every load
                // subscribes again. The new handler captures this call's statusStkData and a fresh
                // IsFirst.
                MessagingCenter.Unsubscribe<object, bool>(this, "isCheckboxSelected");
                bool IsFirst = true;
                MessagingCenter.Subscribe<object, bool>(this, "isCheckboxSelected", (sender, args) =>
                {
                    // Counts rows whose checkbox image shows them as selected.
                    var SelectedCount = new ObservableCollection<CaptainWrappedSelectItem>(MemberList.Where(x => x.SelectedImageSource == CustomImages.SelectedImageSource).ToList());
                    // When exactly one row is selected for the first time, or none are selected,
                    // the buttons are rebuilt with the broadcast value. IsFirst then records
                    // whether a single selection has been seen, so going from 0 to 1 selected
                    // rebuilds once and later selections take the branch below.
                    if (SelectedCount.Count == 1 & IsFirst || SelectedCount.Count == 0)
                    {
                        if (statusStkData != null)
                            LoadStatusChange(statusStkData, args);
                        if (SelectedCount.Count == 0)
                        {
                            IsFirst = true;
                        }
                        else
                        {
                            IsFirst = false;
                        }


                    }
                    else if (SelectedCount.Count > 0)
                    {
                        // With further selections the buttons follow whether any row's Selected
                        // flag is set. When this load had no tab, statusStkData is null and
                        // neither branch changes anything.
                        if (statusStkData != null)
                        {
                            var IsSelected = MemberList.Any(x => x.Selected);
                            LoadStatusChange(statusStkData, IsSelected);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Closes the popup on every path, including loads without refresh that never
                // opened one.
                ClosePopup();


            }

        }

        /// <summary>
        /// Makes the tab whose StackLayout is passed the active one and rebuilds the bottom action
        /// bar for it, with IsSelected deciding whether the buttons are visible. The sender must be
        /// a tab StackLayout whose first child is its MyLabel.
        /// </summary>
        private void LoadStatusChange(object sender, bool IsSelected)
        {
            var sl = sender as StackLayout;

            // Every tab label goes back to the inactive style before the chosen one is
            // highlighted.
            lblAttendedStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblAttendingStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblUnavailableStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblPassedStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblPendingStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblReserveStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblSignedUpStatus.Style = CustomStyles.SignupTabMyLabelStyle;
            lblInterestedStatus.Style = CustomStyles.SignupTabMyLabelStyle;

            var lbl = (MyLabel)sl.Children[0];
            lbl.Style = CustomStyles.SignupActiveTabMyLabelStyle;
            // The bar is rebuilt from two equal columns each time. Cases that need three add one
            // more, and a single button placed in column 1 of 3 sits in the middle.
            gridStatusButton.Children.Clear();
            gridStatusButton.ColumnDefinitions.Clear();
            gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Non-editors never see the bar, whatever the tab.
            gridStatusButton.IsVisible = CanEdit;
            // Case-insensitive parse of the label's flag name. If the parse fails, the current tab
            // becomes the enum's default value.
            System.Enum.TryParse(lbl.ClassId, true, out CurrentAcvtiveTab);

            // The same string key as in the constructor: the GpType name for group play, otherwise
            // the SessionType name.
            var sessionType = model.GpType.ToString();

            if (model.SessionType != SessionType.GroupPlay)
                sessionType = model.SessionType.ToString();

            if (lbl.ClassId == nameof(TeamMemberFlag.Attended))
            {
                switch (sessionType)
                {
                    case "SingleSignup":
                    case "Challenge":
                    case "physicalevents":
                    case "onlineevents":
                    case "ondemands":
                    case "ActivityBlocks":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnSignedUp.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnSignedUp.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        // ClassId is the action name that ChangeMemberStatus sends; both buttons
                        // here send the same action.
                        btnRemove.ClassId = "MakeAvailableFromAttended";
                        btnSignedUp.ClassId = "MakeAvailableFromAttended";
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnSignedUp, 1, 0);
                        break;
                    case "MultipleSignup":
                    case "Camp":
                    case "EventChallenge":
                    case "onlineeventseries":
                    case "physicaleventseries":
                    case "ActivityBlockSeries":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;                       
                        // Series and multiple-signup sessions offer only the move back from
                        // Attended, centred in the third column.
                        btnRemove.ClassId = "MakeAvailableFromAttended";
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnRemove, 1, 0);
                        break;
                    case "Course":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnPassed.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnPassed.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnRemove.ClassId = "MakeAvailableFromAttended";
                        // In a course, Attended members can also be moved to Passed; Remove goes
                        // in column 0 and Passed in column 1.
                        btnPassed.ClassId = "MoveToPassedFromAttended";                        
                        gridStatusButton.Children.Add(btnRemove, 0, 0);
                        gridStatusButton.Children.Add(btnPassed, 1, 0);
                        break;
                    default:
          
                        break;
                }
                   
            }

            else if (lbl.ClassId == nameof(TeamMemberFlag.Available))
            {
                switch (sessionType)
                {
                    case "SingleSignup":
                    case "Challenge":
                    case "physicalevents":
                    case "onlineevents":
                    case "ondemands":
                    case "ActivityBlocks":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnAttended.IsVisible = true;
                            btnAttended.Text = "Attended";
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnAttended.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        // From Available, Remove sends RemoveFromAvailable and Attended sends
                        // MoveToAttended.
                        btnRemove.ClassId = "RemoveFromAvailable";
                        btnAttended.ClassId = "MoveToAttended";
                        gridStatusButton.Children.Add(btnRemove, 0, 0);
                        gridStatusButton.Children.Add(btnAttended, 1, 0);
                        break;
                    case "MultipleSignup":
                    case "Camp":
                    case "EventChallenge":
                    case "onlineeventseries":
                    case "physicaleventseries":
                    case "ActivityBlockSeries":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnAttended.Text = "Attended";
                            btnAttended.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnAttended.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnRemove.ClassId = "RemoveFromAvailable";
                        btnAttended.ClassId = "MoveToAttended";
                        gridStatusButton.Children.Add(btnRemove, 0, 0);
                        gridStatusButton.Children.Add(btnAttended, 1, 0);
                        break;                    
                    default:
                        break;
                }
                

            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.SignedUp))
            {
                switch (sessionType)
                {
                    case "SingleSignup":
                    case "Challenge":
                    case "physicalevents":
                    case "onlineevents":
                    case "ondemands":
                    case "ActivityBlocks":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnAttended.Text = "Attended";
                            btnAttended.IsVisible = true;
                            btnPayment.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnAttended.IsVisible = false;
                            btnPayment.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnRemove.ClassId = "RemoveFromAvailable";
                        btnAttended.ClassId = "MoveToAttended";
                        // Three columns, left to right: Remove, Payments, Attended. Payments
                        // appears only on this tab.
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnRemove, 0, 0);
                        gridStatusButton.Children.Add(btnPayment, 1, 0);                        
                        gridStatusButton.Children.Add(btnAttended, 2, 0);
                        break;
                    // Team and membership sessions offer only Remove, in the middle column.
                    case "Team":
                    case "Membership":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnRemove.ClassId = "RemoveFromAvailable";
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnRemove, 1, 0);
                        break;
                    case "Course":
                        if (IsSelected)
                        {
                            btnRemove.IsVisible = true;
                            btnAttended.Text = "Attended";
                            btnAttended.IsVisible = true;
                            btnPassed.IsVisible = true;
                        }
                        else
                        {
                            btnRemove.IsVisible = false;
                            btnAttended.IsVisible = false;
                            btnPassed.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnRemove.ClassId = "RemoveFromAvailable";
                        // In a course, signed-up members can be marked attended, removed or moved
                        // straight to Passed, in that order from left to right.
                        btnPassed.ClassId = "MoveToPassed";
                        btnAttended.ClassId = "MoveToAttended";
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnAttended, 0, 0);
                        gridStatusButton.Children.Add(btnRemove, 1, 0);
                        gridStatusButton.Children.Add(btnPassed, 2, 0);
                        break;
                    default:
                        break;
                }
            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.Reserved))
            {
                // Reserved works the same for every session type: a single middle Remove button
                // sending RemoveFromReserve.
                if (IsSelected)
                {
                    btnRemove.IsVisible = true;
                }
                else
                {
                    btnRemove.IsVisible = false;
                }
                btnNotify.IsVisible = false;
                btnRemove.ClassId = "RemoveFromReserve";
                gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridStatusButton.Children.Add(btnRemove, 1, 0);

            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.Interested))
            {
                if (IsSelected)
                {
                    btnRemove.IsVisible = true;
                }
                else
                {
                    btnRemove.IsVisible = false;
                }

                // The notify button appears only when the session has a space limit, participant
                // notification is enabled and someone has registered interest. It stays grey
                // unless spaces remain.
                if(model.MaxSpaces > 0 && model.EnableParticipantNotifySafe && model.NotifyParticipantWithPic.Count > 0)
                {
                    btnNotify.BackgroundColor = Color.Gray;

                    // Removing the handler before adding it again keeps a single subscription
                    // however often the tab is chosen.
                    if(model.RemainingSport != 0)
                    {
                        btnNotify.BackgroundColor = Color.FromHex("#00b2d9");
                        btnNotify.Clicked -= TgrNotifyParticipants;
                        btnNotify.Clicked += TgrNotifyParticipants;
                    }

                    btnNotify.IsVisible = true;
                }
                else
                {
                    btnNotify.IsVisible = false;
                }

                btnRemove.ClassId = "RemoveFromInterested";
                gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridStatusButton.Children.Add(btnRemove, 1, 0);
            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.Pending))
            {
                switch (sessionType)
                {
                    case "MultipleSignup":
                    case "Camp":
                    case "EventChallenge":
                    case "onlineeventseries":
                    case "physicaleventseries":
                    case "ActivityBlockSeries":
                        if (IsSelected)
                        {
                            // In the Pending tab "Book on" moves members to Available, and the
                            // second button marks them attended or, for unassigned sessions, books
                            // them with payment from balance.
                            btnAttending.Text = "Book on";
                            btnAttending.IsVisible = true;
                            
                            btnAttended.Text = HasUnassigned ? "Book on and request payment" : "Attended";
                            btnAttended.IsVisible = true;

                            // Series sessions cannot be marked unavailable
                            if (sessionType != "physicaleventseries" && sessionType != "onlineeventseries" && sessionType != "ActivityBlockSeries")
                            { 
                                btnUnavailable.IsVisible = true;
                            }
                        }
                        else
                        {
                            btnAttending.IsVisible = false;
                            btnUnavailable.IsVisible = false;
                            btnAttended.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        btnAttending.ClassId = "MakeAvailable";
                        btnUnavailable.ClassId = "NotAvailableFromMember";
                        btnAttended.ClassId = "MovePendingToAttended";

                        // For unassigned sessions "Book on" pays normally (StyleId false) and the
                        // second button pays from balance (StyleId true). Both send MakeAvailable
                        // for a session in the future and MoveToAttended for one in the past; a
                        // time exactly equal to now keeps the values set just above.
                        if (HasUnassigned)
                        {
                            btnAttending.StyleId = "false";
                            btnAttended.StyleId = "true";
                           

                            if (model.SessionSelectedDate > DateTime.Now)
                            {
                                btnAttending.ClassId = "MakeAvailable";
                                btnAttended.ClassId = "MakeAvailable";
                            }

                            else if (model.SessionSelectedDate < DateTime.Now)
                            {
                                btnAttending.ClassId = "MoveToAttended";
                                btnAttended.ClassId = "MoveToAttended";
                            }
                      
                        }


                        // A visible Unavailable button means three columns. Otherwise a paid
                        // session puts "Book on" in column 0 and the second button across columns
                        // 1 and 2, and a free session shows only "Book on", in the middle.
                        if (btnUnavailable.IsVisible)
                        {
                            gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            gridStatusButton.Children.Add(btnAttending, 0, 0);
                            gridStatusButton.Children.Add(btnUnavailable, 1, 0);                           
                            gridStatusButton.Children.Add(btnAttended, 2, 0);
                        }
                        else
                        {
                            // A session counts as paid when the pay gate is on or the Amount is
                            // above 0.
                            if (model.GroupPlayInput.EnablePayGate || model.GroupPlayInput.Amount > 0)
                            {
                                Grid.SetColumn(btnAttending, 0);
                                Grid.SetColumn(btnAttended, 1);
                                Grid.SetColumnSpan(btnAttended, 2);
                                gridStatusButton.Children.Add(btnAttending);
                                gridStatusButton.Children.Add(btnAttended);
                            }
                            else
                            {
                                gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                gridStatusButton.Children.Add(btnAttending, 1, 0);
                            }

                        }
                        break;
                    case "Membership":
                        if (IsSelected)
                        {
                            btnAttending.IsVisible = true;
                            btnAttended.IsVisible = true;
                        }
                        else
                        {
                            btnAttending.IsVisible = false;
                            btnAttended.IsVisible = false;
                        }
                        // Membership sessions reuse the two buttons as Approve and Reject: Approve
                        // sends MakeAvailableFromUnavailable and Reject sends MoveToAttended.
                        btnAttending.Text = "Approve";
                        btnAttending.ClassId = "MakeAvailableFromUnavailable";
                        btnAttended.Text = "Reject";
                        btnAttended.ClassId = "MoveToAttended";
                        gridStatusButton.Children.Add(btnAttending, 0, 0);
                        gridStatusButton.Children.Add(btnAttended, 1, 0);
                        break;
                    default:
                        break;
                }
            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.NotAvailable))
            {
                switch (sessionType)
                {
                    case "MultipleSignup":
                    case "Camp":
                    case "EventChallenge":
                    case "onlineeventseries":
                    case "physicaleventseries":
                    case "ActivityBlockSeries":
                        if (IsSelected)
                        {
                            btnAttending.Text = "Attending";
                            btnAttending.IsVisible = true;
                        }
                        else
                        {
                            btnAttending.IsVisible = false;
                        }
                        btnNotify.IsVisible = false;
                        // Unavailable members can be moved back to Attending with a single middle
                        // button.
                        btnAttending.ClassId = "MakeAvailableFromUnavailable";
                        gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        gridStatusButton.Children.Add(btnAttending, 1, 0);
                        break;
                    default:
                        break;
                }
            }
            else if (lbl.ClassId == nameof(TeamMemberFlag.Passed) && model.GpType == GpType.Course)
            {
                if (IsSelected)
                {
                    btnRemove.IsVisible = true;
                }
                else
                {
                    btnRemove.IsVisible = false;
                }
                btnNotify.IsVisible = false;
                btnRemove.ClassId = "RemoveFromPassed";
                gridStatusButton.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridStatusButton.Children.Add(btnRemove, 1, 0);
            }


        }

        /// <summary>
        /// Clears the list's selection right after a tap so rows never stay highlighted; the null
        /// check skips the event that clearing the selection raises.
        /// </summary>
        private void MemberListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem == null)
                    return;
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Builds the "Add new attendee" row shown under the tabs. For team sessions it moves the
        /// Enter Team button into slEnterTeam; for other sessions it attaches the tap that opens
        /// the invite page.
        /// </summary>
        private StackLayout AddNewAttendeeUI()
        {

            var im_add = new MyImage
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                WidthRequest = 30,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                TintColor = CustomColors.IXVODEXLightGreenColorHex,
                Source = CustomImages.AddButtonImageSource,
                Margin = new Thickness( 5,0,0,0)
            };
            var im_ = new MyImage
            {
                Style = CustomStyles.SliderUserImageStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 15,
                WidthRequest = 15,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                TintColor = CustomColors.IXVODEXLightGray,
                Source = CustomImages.UpImageSource
            };            

            var lblAddNewAttendee = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Add new attendee",
                FontSize = CustomFonts.H7,
                TextColor = CustomColors.IXVODEXDarkGray,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };

            var slAddTextMessage = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Children =
                {
                     lblAddNewAttendee
                }
            };

            var tgrAddNewAttendee1 = new StackLayout
            {
                Padding = new Thickness(17, 0, 22, 0),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40,
                MinimumHeightRequest = 40,
                Children =
                {
                    im_add,
                    slAddTextMessage,
                    im_
                },
                IsVisible = (model.GpType != GpType.Membership && model.GpType != GpType.Team) && CanEdit
            };

            if(model.GpType == GpType.Team)
            {
                slEnterTeam.Children.Add(AddSlotButton);
                // Team sessions show Enter Team instead, again only to editors.
                slEnterTeam.IsVisible = CanEdit;
            }
            else
            {
                tgrAddNewAttendee1.GestureRecognizers.Add(tgrAddNewAttendee);
            }

            return tgrAddNewAttendee1;
        }
        #region ChangeStatus Method
        /// <summary>
        /// Sends one status change for every selected row. action is the server action name from a
        /// button's ClassId, and PayFromBal marks a pay-from-balance booking. With no rows selected
        /// it only shows a warning. On success it reloads from the server and flags other pages to
        /// reload.
        /// </summary>
        public async void ChangeMemberStatus(string action, bool PayFromBal = false)
        {
            try
            {

                // The member ids come from the Value of the rows whose Selected flag is set.
                List<string> selectedMembers = MemberList.Where(x => x.Selected).Select(y => y.Value).ToList();
                if (selectedMembers.Count > 0)
                {

                    var includeRefund = false;
                    // Any action whose name contains "remove", in any letter case, may trigger a
                    // refund prompt, but only with the pay gate on and only from the Signed Up,
                    // Available or Member lists.
                    if(model.GroupPlayInput.EnablePayGate && action.ToLower().Contains( "remove"))
                    {
                        if (CurrentAcvtiveTab == TeamMemberFlag.SignedUp || CurrentAcvtiveTab == TeamMemberFlag.Available || CurrentAcvtiveTab == TeamMemberFlag.Member)
                        {
                            // Only "Yes" requests a refund; "No", Cancel or dismissing the sheet
                            // send no refund.
                            var res = await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayActionSheet("Do you want to include a refund?", "Cancel", null, "Yes", "No");
                            includeRefund = (res == "Yes" && model.GroupPlayInput.EnablePayGate);

                        }
                    }

                    MovePlayers objmp = new MovePlayers();
                    objmp.ActionType = action;
                    // Sends the text after the first "/" of the community id, so "communities/abc"
                    // gives "abc". With no "/", IndexOf returns -1, +1 makes 0, and the whole id
                    // is sent.
                    objmp.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    // Actions from Passed or Attended send the ids in the list that matches their
                    // source status; every other action sends them as available players.
                    switch (action)
                    {
                        case "RemoveFromPassed":
                            objmp.PassedPlayers = selectedMembers;
                            break;
                        case "MoveToPassedFromAttended":
                            objmp.AttendedPlayers = selectedMembers;
                            break;
                        default:
                            objmp.AvailablePlayers = selectedMembers;
                            break;
                    }
                    objmp.GroupPlayId = model.GroupPlayInput.Id;
                    objmp.GroupPlayManagerId = model.GroupPlayManagerId;
                    objmp.Username = Settings.UserName;
                    // Date and time are combined in day/month/year hours:minutes form.
                    objmp.GroupPlayDateTime = model.GroupPlayInput.GroupPlayDate.GroupPlayDateTime(model.GroupPlayInput.GroupPlayTime, "dd/MM/yyyy HH:mm");
                    objmp.MakeRefundOnRemove = includeRefund;
                    objmp.IsLadderSignup = model.IsLadderSignup;
                    objmp.ActivityType = model.ActivityType;
                    // Pay-from-balance applies only to unassigned sessions; in every other case
                    // PaymentDetails is set to null.
                    if (HasUnassigned & PayFromBal)
                    {
                        objmp.PaymentDetails.PaysFromBalance = PayFromBal;
                    }
                    else
                        objmp.PaymentDetails = null;

                    var data1 = "";
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

                    data1 = await groupplayServices.UpdateGroupPlayPlayerAvailable(objmp);

                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // Only the exact reply "Success" counts as success; any other text is shown as
                    // the error message.
                    if (data1 == "Success")
                    {                        
                        DependencyService.Get<IToastNotification>().ShowMessage("Successfully updated");
                        selectedMembers.Clear();
                        await LoadMembersAsync(true);
                        // Set after this page's own reload, so other pages reload their members
                        // when they next appear.
                        MethodExtensions.RefreshGroupPlayMembers = true;
                    }
                    else
                    {
                        await this.ErrorMessage(errorMsg: data1);
                    }
                }
                else
                {
                    // Reached when no row is selected; nothing is sent to the server.
                    await this.ErrorMessage(header: "Warning", errorMsg: "Please select player(s)");
                }
            }
            catch(Exception ex)
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion
        #region Footer Events
        /// <summary>
        /// Filters the current tab's list with the search entry text without a server call; both
        /// typing in the entry and tapping the search icon run it.
        /// </summary>
        private async void MemberSearchTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                await LoadMembersAsync(false, null, memberSearchEntry.Text);
            }
            catch (Exception ex)
            { }
            finally
            {
                ClosePopup();
            }

        }

        /// <summary>
        /// Public entry point that runs the same local search as the entry and the search icon.
        /// </summary>
        public void Searched()
        {
            MemberSearchTGR_Tapped(null, null);
        }

        #endregion

    }


}
