/*
 * Builds a 40-unit-high, three-column header bar: a left image, a centred title that scrolls
 * sideways, and a right-hand dots icon that opens a popup menu. The public configuration methods
 * store page-context flags and then call BindUtility, which picks the menu items through a fixed
 * chain of checks on those flags and on global settings. Tapping the dots shows the popup on the
 * current NavigationPage's CustomContentPage. Choosing an item closes the popup and raises one of
 * the EventHandler<bool> properties, always with true, matched by the item's title string. The
 * flags persist between calls, and several are only ever set to true here, so configuration calls
 * add up rather than replace each other. Every title that BindUtility adds must match a literal in
 * the selection handler exactly, or choosing it does nothing.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenraRix
{
    public class HeaderWithLableView : ContentView
    {
        /// <summary>
        /// Menu opened from the dots icon; BindUtility replaces its DataBindings on every rebuild.
        /// </summary>
        public UtilityPopup Popup;

        #region commom
        /// <summary>
        /// These buttons are styled in the constructor but are not added to this view's grid. The
        /// popup handler only checks that five of them are non-null before raising the matching
        /// events.
        /// </summary>
        public MyButton EditFixture;
        public MyButton ImportFixture;
        public MyButton ClearFixture;
        public MyButton ArrangeGame;
        public MyButton btnRequest;
        public MyButton DeleteButton;
        public MyButton MessageButton;
        #endregion

        #region Admin View
        /// <summary>
        /// Holds the scroll view that wraps the title label; it sits in the middle grid column.
        /// </summary>
        private StackLayout HeaderlblStack;
        /// <summary>
        /// Public so callers can change the title later; the string constructor sets it once.
        /// </summary>
        public MyLabel HeaderlblText;
        /// <summary>
        /// Horizontal orientation lets a title wider than the star column scroll instead of forcing
        /// the column wider.
        /// </summary>
        private Controls.MyScrollView scrollview;
        #endregion

        #region Basic View
        /// <summary>
        /// Placed in grid column 0 (35 units wide). Leftimg is fixed at 20x20, and no Source is set
        /// here, so callers must supply one.
        /// </summary>
        public StackLayout LeftImageStack;
        public Image Leftimg;

        /// <summary>
        /// Dots icon. Its stack, not the image, carries the tap recognizer, so the padding around
        /// the icon can be tapped too.
        /// </summary>
        private Image UtilityImg;
        /// <summary>
        /// Starts hidden. Only Ispagecheck, IsFromPayment, both isFromTournament overloads,
        /// isFromTL, isFromMemberList and isPaymentSheet make it visible; the other configuration
        /// methods leave visibility as it was.
        /// </summary>
        public StackLayout UtilityImageStack;
        private bool IsAdmin { get; set; }
        /// <summary>
        /// When false, the fallback branch of BindUtility may add the Edit Session / Edit Fixture,
        /// Delete and Message items; true suppresses all three.
        /// </summary>
        private bool chkvisible { get; set; }
        private bool IsCourse { get; set; }
        /// <summary>
        /// Page key compared against string literals in BindUtility. "JustPlayInfo",
        /// "PaymentDetails", and "PaymentSheet" for administrators take precedence over every
        /// context flag.
        /// </summary>
        private string ispage { get; set; }
        /// <summary>
        /// The context flags below pick the BindUtility branch. Their precedence is IsFromLeague,
        /// then IsFromLeaderboardOrTournaments, IsFromladders, IsFromTournament, IsFromTL and
        /// IsFromMemberList, with the general fallback last.
        /// </summary>
        public bool IsFromLeague { get; set; }
        public bool IsFromladders { get; set; }
        public bool IsUserAdministrator { get; set; }
        public bool IsFromTournament { get; set; }
        public bool CommunityFollowEnable { get; set; }
        public bool IsMerchant { get; set; }
        public bool IsFromTL { get; set; }
        public bool IsFromMemberList { get; set; }
        public bool IsAdminMerchant { get; set; }
        public bool IsBecomeMerchant { get; set; }
        public bool MemberIsSignedUp { get; set; }
        public bool IsPlayOffLeague { get; set; }
        public bool IsAnyKnockoutsTournaments { get; set; }
        public bool IsLeagueTournaments { get; set; }
        public bool IsAnyKnockoutStage { get; set; }
        /// <summary>
        /// Public and read only by BindUtility. Setting it has no effect until a configuration
        /// method rebuilds the menu.
        /// </summary>
        public bool CanEditStatus { get; set; }
        public bool IsFromLeaderboardOrTournaments { get; set; }
        /// <summary>
        /// Read once in the constructor from settings. When true, it removes the Message item from
        /// the tournament, member-list and fallback menus.
        /// </summary>
        private bool IsDisablePrivateMessaging { get; set; }
        private TeamType LeagueType { get; set; }
        private GpType GroupPlayType { get; set; }
        #endregion

        #region custom event
        /// <summary>
        /// These are delegate-typed properties, so assigning with = replaces any existing handler,
        /// while += combines handlers. Each one is raised only from the popup selection handler,
        /// always with true.
        /// </summary>
        public EventHandler<bool> ManagerButtonClicked { get; set; }
        public EventHandler<bool> InviteButtonClicked { get; set; }
        public EventHandler<bool> AddNewButtonClicked { get; set; }
        public EventHandler<bool> EditFixtureButtonClicked { get; set; }
        public EventHandler<bool> ArrangeGameButtonClicked { get; set; }
        public EventHandler<bool> DeleteButtonClicked { get; set; }
        public EventHandler<bool> BecomeMerchantButtonClicked { get; set; }
        public EventHandler<bool> RequestButtonClicked { get; set; }
        public EventHandler<bool> InactiveButtonClicked { get; set; }
        public EventHandler<bool> MsgButtonClicked { get; set; }
        public EventHandler<bool> CreditButtonClicked { get; set; }
        public EventHandler<bool> ImportFixtureButtonClicked { get; set; }
        public EventHandler<bool> ClearFixtureButtonClicked { get; set; }
        public EventHandler<bool> JoinButtonClicked { get; set; }
        public EventHandler<bool> FollowButtonClicked { get; set; }
        public EventHandler<bool> LeaveButtonClicked { get; set; }
        public EventHandler<bool> UnfollowButtonClicked { get; set; }
        public EventHandler<bool> StartPlayOffsClicked { get; set; }
        public EventHandler<bool> PlayOffsKnockoutsClicked { get; set; }
        public EventHandler<bool> LeagueButtonClicked { get; set; }
        #endregion
        /// <summary>
        /// Builds all controls, wires the popup and tap handlers, lays out the grid and binds an
        /// initial menu using the default flag values.
        /// </summary>
        public HeaderWithLableView()
        {
            // Created first because the selection handler below subscribes to its ItemSlected
            // event.
            Popup = new UtilityPopup();
            #region Bind Button
            // The fixture and match buttons share the admin style and colours; the request,
            // message and delete buttons use their own styles.
            EditFixture = new MyButton()
            {
                Style = CustomStyles.AdminButtonStyle,
                Text = "EDIT FIXTURE",
                HorizontalOptions = LayoutOptions.End,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex,
            };
            ImportFixture = new MyButton()
            {
                Style = CustomStyles.AdminButtonStyle,
                Text = "IMPORT FIXTURES",
                HorizontalOptions = LayoutOptions.End,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex,
            };
            ClearFixture = new MyButton()
            {
                Style = CustomStyles.AdminButtonStyle,
                Text = "CLEAR FIXTURES",
                HorizontalOptions = LayoutOptions.End,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex,
            };
            ArrangeGame = new MyButton()
            {
                Style = CustomStyles.AdminButtonStyle,
                Text = "Arrange A Match",
                HorizontalOptions = LayoutOptions.End,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.CustomAdminButtonBGColorHex,
                BorderColor = CustomColors.CustomAdminButtonBGColorHex,
            };
            btnRequest = new MyButton()
            {
                Text = "REQUEST PAYMENT",
                Style = CustomStyles.AdminButtonStyleforRequest
            };
            DeleteButton = new MyButton()
            {
                Style = CustomStyles.RedButtonStyle,
                Text = "Delete"
            };
            MessageButton = new MyButton()
            {
                Text = "Message",
                Style = CustomStyles.AdminButtonStyleforRequest
            };
            #endregion

            #region Admin
            HeaderlblStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            HeaderlblText = new MyLabel()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = CustomStyles.MyLabelWhiteFontStyle
            };
            scrollview = new Controls.MyScrollView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = ScrollOrientation.Horizontal,
                Padding = 0,
                Margin = 0
            };
            #endregion

            #region Basic
            LeftImageStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 0
            };
            Leftimg = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20
            };
            UtilityImg = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = CustomImages.GrayDotsImageSource
            };
            UtilityImageStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0,
                IsVisible = false
            };
            // Convert.ToBoolean can throw on a value it cannot convert. The empty catch then
            // leaves the flag at false, which keeps the Message items available.
            try
            {
                // Read only here, so a settings change after construction does not reach this
                // header.
                IsDisablePrivateMessaging = Convert.ToBoolean(Helpers.Settings.CurrentCommunityIsDisablePrivateMessaging);
            }
            catch (Exception)
            {
            }
            #endregion

            #region Bind View
            // Nesting order is label, then scroll view, then stack; only the stack is placed in
            // the grid.
            scrollview.Content = HeaderlblText;
            HeaderlblStack.Children.Add(scrollview);
            LeftImageStack.Children.Add(Leftimg);
            // Closes the popup on the page currently shown, then compares the chosen title with
            // case-sensitive literals. A title with no match raises nothing. The handler is async
            // but awaits nothing, so everything runs synchronously on the raising thread.
            Popup.ItemSlected += async (object sender, string e) =>
            {
                try
                {
                    // MainPage must be a NavigationPage whose CurrentPage is a CustomContentPage;
                    // otherwise the cast or the dereference throws, and the catch below rethrows
                    // it.
                    var currentPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                    ((CustomContentPage)currentPage.CurrentPage).ClosePopup();
                    // Two titles lead to the same event: "Settings" (team play) and "Edit" (other
                    // pages) both mean the manager action.
                    if (e == "Edit" || e == "Settings")
                    {
                        ManagerButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Invite")
                    {
                        InviteButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Add New")
                    {
                        AddNewButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Edit Fixture" || e == "Edit Session")
                    {
                        // These guards test the public button fields. The constructor assigns all
                        // of them, so they only block the event if a caller has set the field to
                        // null.
                        if (EditFixture != null)
                        {
                            EditFixtureButtonClicked?.Invoke(this, true);
                        }
                    }
                    else if (e == "Import Fixtures")
                    {
                        if (ImportFixture != null)
                        {
                            ImportFixtureButtonClicked?.Invoke(this, true);
                        }
                    }
                    else if (e == "Clear Fixtures")
                    {
                        if (ClearFixture != null)
                        {
                            ClearFixtureButtonClicked?.Invoke(this, true);
                        }
                    }
                    else if (e == "Arrange A Match")
                    {
                        if (ArrangeGame != null)
                        {
                            ArrangeGameButtonClicked?.Invoke(this, true);
                        }
                    }
                    else if (e == "Delete")
                    {
                        if (DeleteButton != null)
                        {
                            DeleteButtonClicked?.Invoke(this, true);
                        }
                    }
                    else if (e == "Start receiving payments")
                    {
                        // Payment titles come only from the "PaymentDetails" branch of
                        // BindUtility.
                        BecomeMerchantButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Request Payment")
                    {
                        RequestButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "$ InActive")
                    {
                        InactiveButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Credit Payment")
                    {
                        CreditButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Message")
                    {
                        MsgButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Join")
                    {
                        JoinButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Follow")
                    {
                        FollowButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Leave")
                    {
                        LeaveButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Unfollow")
                    {
                        UnfollowButtonClicked?.Invoke(this, true);
                    }
                    else if (e == "Start Play-Offs")
                    {
                        StartPlayOffsClicked?.Invoke(this, true);
                    }
                    else if (e == "Play-Offs Knockouts")
                    {
                        PlayOffsKnockoutsClicked?.Invoke(this, true);
                    }
                    else if (e == "Knockout Stage")
                    {
                        // "Knockout Stage" reuses the same event as "Play-Offs Knockouts", so
                        // subscribers cannot tell the two items apart by event alone.
                        PlayOffsKnockoutsClicked?.Invoke(this, true);
                    }
                    else if (e == "League")
                    {
                        LeagueButtonClicked?.Invoke(this, true);
                    }
                }
                catch (Exception)
                {
                    // The bare throw rethrows without changing the stack trace, so errors go back
                    // to whatever raised ItemSlected.
                    throw;
                }
            };
            // Opens the popup on tap. It passes 0, 0, true and CubicIn easing to ShowPopup.
            TapGestureRecognizer TGR = new TapGestureRecognizer();
            TGR.Tapped += async (sender, e) =>
            {
                // Unlike the selection handler, this catch swallows every exception, so a tap
                // while the current page is not a CustomContentPage does nothing.
                try
                {
                    var currentPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                    ((CustomContentPage)currentPage.CurrentPage).ShowPopup(Popup, 0, 0, true, Easing.CubicIn);
                }
                catch (Exception)
                {

                }
            };
            // Attached to the stack, so hiding UtilityImageStack also disables opening the menu.
            UtilityImageStack.GestureRecognizers.Add(TGR);
            #endregion

            // The two fixed 35-unit side columns keep the title centred whatever the image sizes
            // are. The background comes from AppThemeColor1, with CustomBlueHex passed as the
            // fallback colour.
            Grid grid = new Grid
            {
                Padding = 0,
                BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                HeightRequest = 40,
                MinimumHeightRequest = 40,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
                }
            };

            // Bind View
            UtilityImageStack.Children.Add(UtilityImg);
            // Column indexes 0, 1 and 2 match the three ColumnDefinitions above.
            grid.Children.Add(LeftImageStack, 0, 0);
            grid.Children.Add(HeaderlblStack, 1, 0);
            grid.Children.Add(UtilityImageStack, 2, 0);
            #region bind popup
            // Every flag is at its default here, so BindUtility takes the fallback branch. An
            // administrator gets Edit (depending on GroupPlayType's default value), Invite, Delete
            // and Message; other users get at most Message. The icon stays hidden until a method
            // that shows it is called.
            BindUtility();
            #endregion
            // Only the grid becomes the view's content; the fixture and action buttons stay
            // outside it.
            Content = grid;
        }

        /// <summary>
        /// The same header with its title already set.
        /// </summary>
        public HeaderWithLableView(string headerText) : this()
        {
            // Runs after the parameterless constructor, so the label already exists.
            HeaderlblText.Text = headerText;
        }

        /// <summary>
        /// Every configuration method follows the same pattern: update state, clear the current
        /// bindings, and call BindUtility, which assigns a new list.
        /// </summary>
        public void visibilitychange(bool isbtnvisible)
        {
            chkvisible = isbtnvisible;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// Also stores the course flag and group-play type. The fallback branch uses these to hide
        /// Edit (Tour, QandA, TriRuler) and Delete / Message (course, Social, MerchOrder).
        /// </summary>
        public void visibilitychangeGP(bool isbtnvisible, bool _IsCourse, GpType _GroupPlayType)
        {
            IsCourse = _IsCourse;
            GroupPlayType = _GroupPlayType;
            chkvisible = isbtnvisible;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// Same as Ispagecheck except that it leaves the dots icon's visibility unchanged.
        /// </summary>
        public void pagecheck(string istrue)
        {
            ispage = istrue;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// The league branch is used only if ispage is not "JustPlayInfo", "PaymentDetails", or
        /// "PaymentSheet" for an administrator. Passing false for _isfromleague lets later branches
        /// apply again.
        /// </summary>
        public void FromLeague(bool _isfromleague, bool _IsUserAdministrator, bool _IsMerchant, TeamType Team, bool _IsPlayOffs, bool _IsAnyKnockouts, bool _IsAnyKnockoutStage, bool _CommunityFollowEnable)
        {
            IsFromLeague = _isfromleague;
            CommunityFollowEnable = _CommunityFollowEnable;
            IsUserAdministrator = _IsUserAdministrator;
            IsMerchant = _IsMerchant;
            LeagueType = Team;
            IsPlayOffLeague = _IsPlayOffs;
            IsAnyKnockoutsTournaments = _IsAnyKnockouts;
            IsAnyKnockoutStage = _IsAnyKnockoutStage;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// Sets the same flag as isFromTournament(bool). That branch comes after the league check,
        /// so a header already set up with FromLeague(true, …) keeps its league menu.
        /// </summary>
        public void FromLeaderboard(bool _CommunityFollowEnable)
        {
            IsFromLeaderboardOrTournaments = true;
            CommunityFollowEnable = _CommunityFollowEnable;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// The ladder menu can hold Invite (administrators only) and Arrange A Match (when
        /// IsVisibleQP is set).
        /// </summary>
        public void isFromladders(bool _isfromladders, bool _IsUserAdministrator)
        {
            IsFromladders = _isfromladders;
            IsUserAdministrator = _IsUserAdministrator;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
        }

        /// <summary>
        /// Sets the page key, rebuilds, and then shows the dots icon.
        /// </summary>
        public void Ispagecheck(string iftrue)
        {
            ispage = iftrue;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// The three payment flags are read only when ispage is "PaymentDetails"; with any other
        /// key they are stored but have no effect.
        /// </summary>
        public void IsFromPayment(string iftrue, bool _isadminmerchant, bool _MemberIsSignedUp, bool _IsBecomeMerchant)
        {
            ispage = iftrue;
            IsAdminMerchant = _isadminmerchant;
            IsBecomeMerchant = _IsBecomeMerchant;
            MemberIsSignedUp = _MemberIsSignedUp;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// Worked case: with IsUserAdministrator true, IsMerchant false, IsLeagueTournaments true
        /// and messaging enabled, the menu is Invite, Message, League. It falls back to the league
        /// or Follow menu if those flags were set earlier.
        /// </summary>
        public void isFromTournament(bool _IsUserAdministrator, bool _IsMerchant, bool _IsLeagueTournaments)
        {
            IsFromTournament = true;
            IsUserAdministrator = _IsUserAdministrator;
            IsMerchant = _IsMerchant;
            IsLeagueTournaments = _IsLeagueTournaments;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// This overload sets IsFromLeaderboardOrTournaments, not IsFromTournament. That branch is
        /// checked first, so after both overloads run the menu holds at most Follow.
        /// </summary>
        public void isFromTournament(bool _CommunityFollowEnable)
        {
            IsFromLeaderboardOrTournaments = true;
            CommunityFollowEnable = _CommunityFollowEnable;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// This branch adds Request Payment only for merchants. Otherwise the list is empty but the
        /// icon is still shown.
        /// </summary>
        public void isFromTL(bool _IsMerchant)
        {
            IsFromTL = true;
            IsMerchant = _IsMerchant;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// The branch adds only Message, and only while private messaging is enabled.
        /// </summary>
        public void isFromMemberList(bool _IsMerchant)
        {
            IsFromMemberList = true;
            IsMerchant = _IsMerchant;
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// Only administrators get an item (Edit). Because this branch comes before the context
        /// flags, a non-administrator gets an empty menu behind a visible icon.
        /// </summary>
        public void isPaymentSheet()
        {
            ispage = "PaymentSheet";
            Popup.DataBindings.Clear();
            #region bind popup
            BindUtility();
            #endregion
            UtilityImageStack.IsVisible = true;
        }

        /// <summary>
        /// Builds a fresh item list and hands it to the popup. The two banner checks apply on their
        /// own; after them, one if / else-if chain picks exactly one branch, with the page keys
        /// tested first, then the context flags, then the general fallback.
        /// </summary>
        public void BindUtility()
        {
            var Popopitemvm = new List<UtilityPopupViewModel>();
            Popopitemvm.Clear();

            // These two keys add a leading item and then continue into the chain, where neither
            // key matches, so the context flags or the fallback decide the rest.
            if (ispage == "FromSecondBanner")
            {
                Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
            }
            if (ispage == "FromActivityBanner")
            {
                Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Add New", ItemIcon = CustomImages.Squre_add_buttonImageSource });
            }
            // "JustPlayInfo" gives only Delete, whatever the other flags are.
            if (ispage == "JustPlayInfo")
            {
                Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Delete", ItemIcon = "trash1.png" });
            }
            else if (ispage == "PaymentSheet" && Helpers.Settings.IsAdministrator)
            {
                Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Edit", ItemIcon = CustomImages.EditButtonImageSource });
            }
            else if (ispage == "PaymentDetails")
            {
                // "Start receiving payments" appears only when the stored primary contact differs
                // from the current user name and the user is not already an admin merchant.
                if (Helpers.Settings.PrimaryContactID != Helpers.Settings.UserName && !IsAdminMerchant)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Start receiving payments", ItemIcon = "PaymentRequest.png" });
                }
                // When IsBecomeMerchant is set, the menu has at most the "Start receiving
                // payments" item.
                if (!IsBecomeMerchant)
                {
                    // Members who are signed up get "Request Payment"; others get "$ InActive".
                    // Both choices are followed by Credit Payment and Message.
                    if (MemberIsSignedUp)
                    {
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Request Payment", ItemIcon = "PaymentRequest.png" });
                    }
                    else
                    {
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "$ InActive", ItemIcon = "PaymentRequest.png" });
                    }
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Credit Payment", ItemIcon = "PaymentRequest.png" });
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Message", ItemIcon = CustomImages.AdminMessageImageSource });
                }
            }
            else if (IsFromLeague)
            {
                // SocialText leagues never offer Invite, even to administrators.
                if (IsUserAdministrator && LeagueType != TeamType.SocialText)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
                }
                if (IsMerchant)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Request Payment", ItemIcon = "PaymentRequest.png" });
                }
                // IsVisibleQP is a global setting, so it affects the league and ladder menus
                // alike.
                if (Helpers.Settings.IsVisibleQP)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Arrange A Match", ItemIcon = "arrange_game.png" });
                }
                if (IsPlayOffLeague)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Start Play-Offs", ItemIcon = CustomImages.StartPlayOffImageSource });
                }
                if (IsAnyKnockoutsTournaments)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Play-Offs Knockouts", ItemIcon = CustomImages.KnockoutImageSource });
                }

                //Showing Another option when user is on knockout stage 
                if (IsAnyKnockoutStage)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Knockout Stage", ItemIcon = CustomImages.KnockoutImageSource });
                }

                // Follow depends only on the community setting passed in, not on the user's role.
                if (CommunityFollowEnable)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Follow", ItemIcon = CustomImages.FollowLeagueImageSource });
                }
            }
            else if (IsFromLeaderboardOrTournaments)
            {
                if (CommunityFollowEnable)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Follow", ItemIcon = CustomImages.FollowLeagueImageSource });
                }
            }
            else if (IsFromladders)
            {
                if (IsUserAdministrator)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
                }
                if (Helpers.Settings.IsVisibleQP)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Arrange A Match", ItemIcon = "arrange_game.png" });
                }
            }
            else if (IsFromTournament)
            {
                if (IsUserAdministrator)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
                }
                if (IsMerchant)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Request Payment", ItemIcon = "PaymentRequest.png" });
                }
                if (!IsDisablePrivateMessaging)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Message", ItemIcon = CustomImages.AdminMessageImageSource });
                }
                if (IsLeagueTournaments)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "League", ItemIcon = CustomImages.LeagueImageSource });
                }
            }
            else if (IsFromTL)
            {
                if (IsMerchant)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Request Payment", ItemIcon = "PaymentRequest.png" });
                }
            }
            else if (IsFromMemberList)
            {
                if (!IsDisablePrivateMessaging)
                {
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Message", ItemIcon = CustomImages.AdminMessageImageSource });
                }
            }
            else
            {
                // General fallback, used when no page key or context flag matched earlier.
                if (Helpers.Settings.IsAdministrator)
                {
                    // Team play shows Settings in place of Edit. Other pages show Edit unless the
                    // group-play type is Tour, QandA or TriRuler, and every administrator gets
                    // Invite.
                    if (ispage == "TeamPlay")
                    {
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Settings", ItemIcon = CustomImages.EditButtonImageSource });
                    }
                    else if (GroupPlayType != GpType.Tour && GroupPlayType != GpType.QandA && GroupPlayType != GpType.TriRuler)
                    {
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Edit", ItemIcon = CustomImages.EditButtonImageSource });
                    }
                    Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
                }

                if (!chkvisible)
                {
                    if (Helpers.Settings.IsAdministrator)
                    {
                        // Course group play gets no Edit Session item; pages other than GroupPlay
                        // and TeamPlay get neither edit item.
                        if (ispage == "GroupPlay" && !IsCourse)
                        {
                            Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Edit Session", ItemIcon = "edit_fixture.png" });
                        }
                        else if (ispage == "TeamPlay")
                        {
                            Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Edit Fixture", ItemIcon = "edit_fixture.png" });
                        }

                        // Delete is withheld for courses and for the Social and MerchOrder types.
                        if (!IsCourse && GroupPlayType != GpType.Social && GroupPlayType != GpType.MerchOrder)
                        {
                            Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Delete", ItemIcon = "trash1.png" });
                        }
                    }
                    // Message does not require administrator rights; it follows the course and
                    // type rules and the messaging setting.
                    if (!IsCourse && GroupPlayType != GpType.Social && GroupPlayType != GpType.MerchOrder && !IsDisablePrivateMessaging)
                    {
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Message", ItemIcon = CustomImages.AdminMessageImageSource });
                    }
                }
                // This runs after every earlier add in the fallback, so for a non-administrator
                // with CanEditStatus set, the whole list becomes just Invite.
                if (!Helpers.Settings.IsAdministrator)
                {
                    if (CanEditStatus)
                    {
                        // Worked case: a non-administrator with chkvisible false, messaging
                        // enabled and type Tour first gets Message. This clear then drops it,
                        // along with any banner item, leaving [Invite].
                        Popopitemvm.Clear();
                        Popopitemvm.Add(new UtilityPopupViewModel() { ItemTitle = "Invite", ItemIcon = CustomImages.AddParticipantsImageSource });
                    }
                }
            }
            // The new list replaces the old one completely, so items never build up across
            // rebuilds.
            Popup.DataBindings = Popopitemvm;
            Popup.Bind();
        }

    }
}
