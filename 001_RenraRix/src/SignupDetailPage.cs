using System;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

using Xamarin.Forms;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using RenraRix.Common;
using RenraRix.Api;
using RenraRix.Common.Models;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Challenges;
using RenraRix.ViewModels.Pickers;
using Xamarin.Essentials;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.Views.Activities.GroupPlay.SubViews;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.FitnessTrackers;

namespace RenraRix
{
    /// <summary>
    /// Derives from CustomContentPage; this page relies on its PageContent for layout and on
    /// ShowPopup and ClosePopup for the loading overlay and the cancel confirmation.
    /// </summary>
    public class SignupDetailPage : CustomContentPage
    {
        #region properties
        /// <summary>
        /// Page of upcoming sessions to request next. It starts at 1 and only a real tap on Load
        /// more increases it, so the automatic load made by LoadData keeps asking for the same
        /// page.
        /// </summary>
        int sessionPageCount;
        /// <summary>
        /// Shared service used by most server calls on this page; a few methods create their own
        /// GroupPlayServices, and the static GetLowestSignupPrice and RemoveMemberFromSlot calls
        /// need no instance.
        /// </summary>
        readonly GroupPlayServices groupplayServices;
        /// <summary>
        /// The signup being shown. LoadDataFromServer swaps in a whole new object and LoadSession
        /// overwrites parts of it, so every property and method below reads whichever model is
        /// current at the moment it runs.
        /// </summary>
        DisplayGroupPlayManagerView model;
        /// <summary>
        /// isFirstTime lets the automatic session load (called with a null sender) fill the
        /// upcoming strip once; later LoadData runs call the loader again but add no tiles.
        /// isNotifyMe is true while the waiting-list notice takes the place of the book button and
        /// the status picker.
        /// </summary>
        bool isFirstTime, isNotifyMe;
        /// <summary>
        /// When true, OnAppearing leaves the finder web view page that sits beneath this page in
        /// the navigation stack.
        /// </summary>
        bool isFromMyPlay;
        /// <summary>
        /// The per-date detail last fetched by LoadSession; its values are copied into model
        /// straight after the fetch and it is not read afterwards.
        /// </summary>
        GetGroupPlayDetailsForDateResult sessionModel;

        /// <summary>
        /// One loading overlay, passed to ShowPopup before each server call and closed with
        /// ClosePopup once the call returns.
        /// </summary>
        LoadingView progressLoadingView;

        HeaderView myHeader;
        FooterView myFooter;

        /// <summary>
        /// A single cancel-confirmation view that is reused on every tap of Cancel booking.
        /// </summary>
        CancelSignupSubView cancelSignupSubView = new CancelSignupSubView();
        MembershipService membershipService;
        /// <summary>
        /// slMemberList holds the attendee row LoadProfilePic builds; tierPriceSL and
        /// SignupWithPartnerStack hold the tier price grid and the partner controls.
        /// </summary>
        StackLayout slMemberList, tierPriceSL, SignupWithPartnerStack;
        MyHyperLinkLabel lblAboutFullDetail;
        MyLabel lblAboutDetail;
        /// <summary>
        /// tgrPLayerList opens the full player list and is attached to the attendee row only for
        /// admins and organisers; CancelBookingClick opens the cancel confirmation popup.
        /// </summary>
        TapGestureRecognizer tgrPLayerList, CancelBookingClick;
        /// <summary>
        /// Chat panel for the signup; LoadChat hands it the player lists and posts from the model.
        /// </summary>
        GroupTeamChatView PlayChat;
        TapGestureRecognizer tgrReadMore, tgrAddToCalendar,
                             tgrShare, tgrMapDirection, tgrNotifyMe,
                             tgrBookingDownload, tgrCancelApplication;

        /// <summary>
        /// True until the first OnAppearing, which draws the map once; after a date change
        /// LoadSession redraws it instead.
        /// </summary>
        bool IsFirstTimeMapLoad { get; set; }

        /// <summary>
        /// grdPaymentDetails carries the "Price" heading, StandardPriceGrid the standard price row
        /// and grdTieredPricingPaymentDetails the tier rows; LoadPrice fills all three inside
        /// slTieredPricing.
        /// </summary>
        Grid grdTieredPricingPaymentDetails, grdPaymentDetails, StandardPriceGrid;
        MyImage PundIconImg;
        MyLabel lblPaymentAmount, StatusLabel;
        CustomListPicker StatusPicker;
        /// <summary>
        /// Options offered by StatusPicker. LoadUserStatus refills it and LoadSUWithPartner may
        /// clear it, and whether it holds any item decides whether the status row is shown at all.
        /// </summary>
        List<ListData> StatusPickerData;
        /// <summary>
        /// Member id of the chosen partner, set by CheckIsPartnerSignup once the server has
        /// resolved the partner, and sent inside the doubles pair on later bookings and status
        /// changes.
        /// </summary>
        private string PartnerMemberId { get; set; }
        /// <summary>
        /// Stays 0 while a cancel confirmation may still act.
        /// cancelSignupSubView_CancellationAction sets it to 1, and only a successful
        /// ChangeMemberStatus on a non-basic signup puts it back to 0.
        /// </summary>
        private int CancelBookingClickCount { get; set; }
        /// <summary>
        /// Price for a doubles signup, filled from GetLowestSignupPrice in
        /// MakePaymentForDoubleSignup and also handed to the eligibility page from
        /// CheckIsPartnerSignup.
        /// </summary>
        public double? MemberSignupAmount { get; set; }
        /// <summary>
        /// Category copied from the model at construction and sent with the partner booking
        /// request.
        /// </summary>
        private string Category { get; set; }
        /// <summary>
        /// Handed to the payment page only from the partner signup path
        /// (MakePaymentForDoubleSignup).
        /// </summary>
        public bool IsPaymentSheet { get; set; }

        #region Sign up Header
        AbsoluteLayout SignUpHeaderMain;
        CachedImage imgSignupBanner;
        MyLabel lblSignupTitle, lblSignupLocationHeader, lblSignupLocation, lblSignupLocationDist;
        MyLabel lblNextSignupTimeTitle, lblNextSignupTime, lblNextSignupRepeat, lblUpCominingTitle, lblPrice, lblRemainingSportDeadlineInScroll;
        MyLabel lblRemainingSport, lblRemainingSportDeadline, lblHeader, lblRemaining, lblSignupFullForCount, lblSignupFullForFooter, lblUserCurrentStatus, lblChatTitle, lblAddOnsTitle;
        StackLayout stkFooterInScroll, stkFooter, stkSessionDateTime, stkQualificationList, stkUpcoming, stkAbout, stkChat;
        StackLayout stkUpComingSession, stkDirections, stkShare, slTieredPricing, stkAddToCalendar, gridDCS, stkRemaining, stkSignupDetail, bannerSL;
        StackLayout stkAddOns;
        #endregion

        #region Sign up mail

        StackLayout SignUpWithParnerMainLayout;
        CustomListPicker MemberPicker;

        /// <summary>
        /// Whether the chosen partner is already signed up, as reported by the partner check; it
        /// changes the price query and whether the partner's id is added to the members the payment
        /// covers.
        /// </summary>
        bool IsPartnerSignedUp { get; set; }
        RenraRix.Controls.CheckBox chkPartner;

        Grid SignupPartnerCheckedGrid;

        MyButton AddNewButton;
        Grid SignupPartnerMemberCheckedGrid;
        MyEntry MemberNameEntry, MemberEmailEntry;

        #endregion
        /// <summary>
        /// Shadow line above the footer; LoadData hides it for signups that cannot be booked from
        /// this page.
        /// </summary>
        MyImage imgShadow;
        public EmailValidatorBehavior EmailBehav;
        MyLabel lblSUDateTime;
        MyLabel lblSUOrganiser;
        private const int listSpacing = 0;
        #region Session Buttons loadmore, map
        StackLayout StatusStack, stkMap;
        MyScrollView stkUpcomingScrollView;
        MyButton btnBook;
        MyButton btnGoToTool;
        CustomFrame customFrameontentChat;
        StackLayout slBookingDownload;
        StackLayout slNotifyMe;
        CustomFrame CancelBookingSL;
        MyButton btnLoadMore;
        MyImage NotifyIcon;
        MyLabel lblNotifyMe;
        Grid FooterGrid;
        MyLabel lblCancelled;
        Frame FooterDisableFrame;
        Frame AwaitingApprovalMainFrame;
        Frame AwaitingApprovalFrame;
        MyLabel lblAwaitingApplication;
        MyLabel lblCancelApplication;
        MyLabel lblApplyMessage;
        MyLabel lblClosingDate;
        MyButton btnManageMembers, btnCancelMembership;


        #endregion

        #region Functions

        /// <summary>
        /// True when the current member is booked. Pairs signups keep their members inside each
        /// pair, so the test looks for the member id among every pair's member keys; other types
        /// search the flat available list by Id. A null or empty list gives false.
        /// </summary>
        public bool IsUserAvailable
        {
            get
            {
                if (model.GpType == GpType.Pairs)
                {
                    return model.AvailablePlayersPair.IsNotNullAndEmpty() && model.AvailablePlayersPair.Any(x => x.Members.IsNotNullAndEmpty() && x.Members.Any(z => z.Key == Settings.CurrentCommunityCurrentMemberId));
                }
                else
                {
                    return model.AvailablePlayersWithProfilePic.IsNotNullAndEmpty() && model.AvailablePlayersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId);
                }
            }
        }
        /// <summary>
        /// True when the member is on the reserve list; UserCurrentStatusString calls this the
        /// waiting list. The three properties below follow the same pattern for the attended,
        /// passed and unavailable lists.
        /// </summary>
        public bool IsUserReserve
        {
            get
            {
                return model.ReservedPlayersWithProfilePic.IsNotNullAndEmpty() && model.ReservedPlayersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId);
            }
        }
        public bool IsUserAttended
        {
            get
            {
                return model.AttendedPlayersWithProfilePic.IsNotNullAndEmpty() && model.AttendedPlayersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId);
            }
        }
        public bool IsUserPassed
        {
            get
            {
                return model.PassedPlayersWithProfilePic.IsNotNullAndEmpty() && model.PassedPlayersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId);
            }
        }
        public bool IsUserUnavailable
        {
            get
            {
                return model.NotAvailablePlayersWithProfilePic.IsNotNullAndEmpty() && model.NotAvailablePlayersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId);
            }
        }
        /// <summary>
        /// Pending exists only for the team-style types named in this test: the member is on the
        /// signup's member list but has not attended yet. The same set of GpType and SessionType
        /// values is tested again in LoadData, LoadUserStatus and LoadChat, so a new team-style
        /// type has to be added in each place.
        /// </summary>
        public bool IsUserPending
        {
            get
            {
                if (model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures || model.SessionType == Common.Models.GroupPlay.SessionType.Team || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment || model.SessionType == Common.Models.GroupPlay.SessionType.PayToIncludeYourTeam || model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership)
                {
                    if (model.MembersWithProfilePic.Any(X => X.Id == Settings.CurrentCommunityCurrentMemberId))
                    {
                        return !IsUserAttended;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Pending is left out, so a pending team member counts as not part of the signup;
        /// CheckMaxPlacesReached and SuccessfullySignupOrRemoved read this.
        /// </summary>
        public bool IsUserPartOfSignup => IsUserAvailable || IsUserAttended || IsUserPassed || IsUserReserve || IsUserUnavailable;


        /// <summary>
        /// Two rules. Non-individual session types follow the server's BookingWindowCompareVal,
        /// where 0 means the window is open, a negative value means it has not opened yet and a
        /// positive value means it has closed (see SignupButtonString). Individual sessions compare
        /// the closing date and time with the device clock.
        /// </summary>
        public bool IsSignupClosed
        {
            get
            {
                if (model.SessionType != Common.Models.GroupPlay.SessionType.Individual)
                {
                    return model.BookingWindowCompareVal != 0;
                }
                else
                {
                    // With no input or no closing date the string here is empty, and the signup
                    // counts as open.
                    if (!string.IsNullOrEmpty(model.GroupPlayInput?.GroupPlayClosingDate.ToString()))
                    {
                        // The default DateTime value (day one of year one) also counts as no
                        // closing date.
                        if (model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy").Contains("01-01-0001") == false)
                        {
                            var Date = model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy");
                            // Only hours and minutes are used: "18:30:00" becomes "18:30". A
                            // missing time becomes "00:00:00", so a closing date without a time
                            // closes at the very start of that day.
                            var Time = string.IsNullOrEmpty(model.GroupPlayInput.GroupPlayClosingTime_Mobile) ? "00:00:00" : model.GroupPlayInput.GroupPlayClosingTime_Mobile;
                            string fullDateTime = Date + " " + Time.Substring(0, 5);

                            // Closed once the closing minute is earlier than or equal to now. Both
                            // values are local, so the device clock decides; for example, a
                            // closing time of 18:30 reads as closed from 18:30:00 on.
                            if (DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) < 0 || DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) == 0)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// Text for btnBook, where an empty string means no button (LoadData hides it). The order
        /// of tests matters: a team that can still be entered gets "Enter Team" even when booking
        /// has closed, and a closed signup gets its closed text before the member's own status is
        /// looked at. Example: a non-individual session with BookingWindowCompareVal -1 and the
        /// member not booked gives "Booking hasn't opened yet".
        /// </summary>
        public string SignupButtonString
        {
            get
            {
                if (model.GpType == GpType.Team && model.CanSignupTeam)
                {
                    return "Enter Team";
                }
                else if (IsSignupClosed)
                {
                    if (model.SessionType != Common.Models.GroupPlay.SessionType.Individual)
                    {
                        if (model.BookingWindowCompareVal < 0)
                        {
                            return "Booking hasn't opened yet";
                        }
                        else if (IsUserAttended)
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return "Booking has closed";
                        }
                    }
                    else
                    {
                        return "Signup closed";
                    }
                }
                else if (IsUserReserve)
                {
                    return string.Empty;
                }
                else if (IsUserAvailable)
                {
                    return string.Empty;
                }
                else if (IsUserAttended)
                {
                    return string.Empty;
                }
                else if (IsUserPassed)
                {
                    return string.Empty;
                }
                else if (model.GpType == GpType.Membership)
                {
                    // For memberships an entry on the unavailable list is a pending application,
                    // which is why the text reads "Awaiting approval".
                    if (IsUserUnavailable)
                    {
                        return "Awaiting approval";
                    }
                    else
                    {
                        return "Sign up";
                    }
                }
                else if (model.GpType == GpType.BasicSignup)
                {
                    return "Join";
                }
                else
                {
                    return "Book";
                }
            }
        }
        /// <summary>
        /// Empty unless the signup has display text for its link; text "Online class" gives "Go to
        /// Online class".
        /// </summary>
        public string GotoButtonString
        {
            get
            {
                return model.GroupPlayInput.IsNotNull() && model.GroupPlayInput.UrlDisplayText.IsNotNullAndEmpty() ? $"Go to {model.GroupPlayInput.UrlDisplayText}" : string.Empty;
            }
        }
        /// <summary>
        /// The price line under the title. Memberships use the first product only. Otherwise,
        /// tiered pricing behind the pay gate shows the lowest eligible price and ignores Amount,
        /// so a missing or zero lowest price gives "Price: Free" even when Amount is positive.
        /// Examples: tiers on, pay gate on, lowest 8.5 gives "Price: £8.5"; no tiers and Amount 12
        /// gives "Price: £12".
        /// </summary>
        public string PriceString
        {
            get
            {
                if (model.GpType == GpType.Membership)
                {
                    if (model.MembershipProductList.IsNotNullAndEmpty() && model.MembershipProductList[0].IsNotNull())
                    {
                        if (model.MembershipProductList[0].Price > 0)
                        {
                            return $"Price: £{model.MembershipProductList[0].Price}";
                        }
                        else
                        {
                            return "Price: Free";
                        }
                    }
                    else
                    {
                        return "Price: Free";
                    }
                }
                else if (IsVirtualSignup && !IsVirtualSignupBookable)
                {
                    return string.Empty;
                }
                else
                {
                    if (model.GroupPlayInput.TieredPricingList.IsNotNullAndEmpty() && model.GroupPlayInput.EnablePayGate)
                    {
                        if (model.GroupPlayInput.LowestEligiblePrice.IsNotNull() && model.GroupPlayInput.LowestEligiblePrice > 0)
                        {
                            return $"Price: £{model.GroupPlayInput.LowestEligiblePrice}";
                        }
                    }
                    else
                    {
                        if (model.GroupPlayInput.Amount.HasValue && model.GroupPlayInput.Amount > 0)
                        {
                            return $"Price: £{model.GroupPlayInput.Amount}";
                        }
                    }

                    return "Price: Free";
                }
            }
        }
        public string ActionType
        {
            get
            {
                // "RemoveFromAvailable" is the action that takes a booked member off the attending
                // list; for anyone else this is empty.
                return IsUserAvailable == true ? "RemoveFromAvailable" : string.Empty;

            }
        }
        public string UserCurrentStatus
        {
            get
            {
                // The order sets priority when a member appears on several lists: pending first,
                // then attending, unavailable, attended, passed and reserved.
                // cancelSignupSubView_CancellationAction and StatusPicker_SelectedIndexChanged
                // pick their server action from this text, so the strings must stay as they are.
                return IsUserPending == true ? "Pending" :
                   IsUserAvailable == true ? "Attending" :
                   IsUserUnavailable == true ? "Unavailable" :
                   IsUserAttended == true ? "Attended" :
                   IsUserPassed == true ? "Passed" :
                   IsUserReserve == true ? "Reserved" : string.Empty;
            }
        }
        public string UserCurrentStatusString
        {
            get
            {
                // The line shown under the price; pending and unavailable members get no line.
                return IsUserAvailable == true ? "You have Signed Up" :
                   IsUserUnavailable == true ? string.Empty :
                   IsUserAttended == true ? "You have Attended" :
                   IsUserPassed == true ? "You have Passed" :
                   IsUserReserve == true ? "You are on the waiting list" : string.Empty;
            }
        }

        /// <summary>
        /// Decides whether the page offers the normal booking flow. Online and external-type
        /// signups count as virtual only while the model is not bookable, whereas
        /// JoinFromMembership and PayToPlayFixtureTeam sessions count as virtual whatever Bookable
        /// says. Together with IsVirtualSignupBookable this decides whether price, attendee row,
        /// places and book button appear.
        /// </summary>
        public bool IsVirtualSignup
        {
            get
            {
                if ((model.OnlineStatus == OnlineStatus.OnlineOnly || model.OnlineStatus == OnlineStatus.OnlineandInPerson || model.SessionType == Common.Models.GroupPlay.SessionType.BasicSignup || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment || model.SessionType == Common.Models.GroupPlay.SessionType.ExternalBooking)
                && !model.Bookable)
                {
                    return true;
                }

                return model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership || model.SessionType == Common.Models.GroupPlay.SessionType.PayToPlayFixtureTeam;

            }
        }
        public bool IsVirtualSignupBookable => model.Bookable;

        #endregion

        #region Constructor
        /// <summary>
        /// Shows one signup (session, course, membership ...) from the detail the caller loaded
        /// for a date. makeAvailableFromFeed books or marks the member attending at once, as the
        /// feed's shortcut asks; isFromMyPlay keeps the pages underneath when it comes back from
        /// the finder.
        /// </summary>
        public SignupDetailPage(DisplayGroupPlayManagerView model, bool makeAvailableFromFeed = false, bool isFromMyPlay = false)
        {
            // State is set first, then the views are built, then PageContent, and LoadData comes
            // last because it reads nearly every view and field created here.
            try
            {
                this.model = model;
                this.isFromMyPlay = isFromMyPlay;
                Category = model.Category;
                groupplayServices = new GroupPlayServices();
                membershipService = new MembershipService();
                // Lets the first automatic session load append tiles; sessionPageCount starts at
                // page 1.
                isFirstTime = true;
                sessionPageCount = 1;
                // Makes the first OnAppearing draw the map.
                IsFirstTimeMapLoad = true;
                StatusPickerData = new List<ListData>();
                EmailBehav = new EmailValidatorBehavior();

                progressLoadingView = new LoadingView("Loading");
                myHeader = new HeaderView();
                myFooter = new FooterView();

                #region Banner and shortcuts
                // The banner shows the current community's large banner image, taken from Settings
                // rather than from the signup.
                imgSignupBanner = new CachedImage { Aspect = Aspect.AspectFill, HeightRequest = 150, Source = Settings.CurrentCommunityBigBannerImageUrl };
                // The Directions shortcut carries the location known at construction as its tap
                // parameter; TgrDirection_Tapped turns that string into a maps query.
                tgrMapDirection = new TapGestureRecognizer { CommandParameter = model.GroupPlayInput?.Location };
                tgrMapDirection.Tapped += TgrDirection_Tapped;
                tgrAddToCalendar = new TapGestureRecognizer();
                tgrAddToCalendar.Tapped += TgrAddToCalendar_Tapped;
                tgrShare = new TapGestureRecognizer();
                tgrShare.Tapped += TgrShare_Tapped;
                stkDirections = ShortcutLayout(CustomImages.directionsImgSource, "Directions", tgrMapDirection);
                stkAddToCalendar = ShortcutLayout(CustomImages.CalenderBlueIconImageSource, "Add to calendar", tgrAddToCalendar);
                stkShare = ShortcutLayout(CustomImages.ShareLinkIconImageSource, "Share", tgrShare);
                gridDCS = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, BackgroundColor = Color.White, Children = { stkDirections, stkAddToCalendar, stkShare } };
                // The shortcut row sits over the bottom of the banner; UpdateBannerShortcut sizes
                // it and pads the banner for it.
                SignUpHeaderMain = new AbsoluteLayout { Padding = 0 };
                // The banner fills the whole absolute layout, while the shortcut row is pinned to
                // its bottom edge (proportional y of 1) at full width and natural height.
                AbsoluteLayout.SetLayoutFlags(imgSignupBanner, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(imgSignupBanner, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(gridDCS, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                AbsoluteLayout.SetLayoutBounds(gridDCS, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
                SignUpHeaderMain.Children.Add(imgSignupBanner);
                SignUpHeaderMain.Children.Add(gridDCS);
                bannerSL = new StackLayout { Padding = 0, Spacing = 0, Children = { SignUpHeaderMain } };
                #endregion

                #region Title, dates, price and places
                lblSignupTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, FontSize = CustomFonts.H0 };
                lblSUDateTime = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblSUOrganiser = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblSignupLocationHeader = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, FontAttributes = FontAttributes.Bold, IsVisible = false };
                lblSignupLocation = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblSignupLocationDist = new MyLabel { Style = CustomStyles.MyLabelStyle, IsVisible = false };
                // For signups with several instances LoadDate clears this stack and refills it
                // with a dated list of venues.
                stkSignupDetail = new StackLayout { Spacing = 2, Children = { lblSUDateTime, lblSUOrganiser, lblSignupLocationHeader, lblSignupLocation, lblSignupLocationDist } };

                lblNextSignupTimeTitle = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblNextSignupTime = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblNextSignupRepeat = new MyLabel { Style = CustomStyles.MyLabelStyle, IsVisible = false };
                stkSessionDateTime = new StackLayout { Spacing = 2, Children = { lblNextSignupTimeTitle, lblNextSignupTime, lblNextSignupRepeat } };

                lblPrice = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, FontAttributes = FontAttributes.Bold, IsVisible = false };
                PundIconImg = new MyImage { Source = CustomImages.DollerImageSource, HeightRequest = 20, WidthRequest = 20 };
                lblPaymentAmount = new MyLabel { Style = CustomStyles.MyLabelBlackStyle };
                // Auto-width icon column beside a star column, so the "Price" text takes whatever
                // width the icon leaves.
                grdPaymentDetails = new Grid
                {
                    ColumnSpacing = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                // A 2:3 column split indented by 30, the same layout LoadPrice gives the tier
                // grid, so the standard price row lines up with the tier rows under it.
                StandardPriceGrid = new Grid
                {
                    Padding = new Thickness(30, 0, 0, 0),
                    ColumnSpacing = 5,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                    }
                };
                tierPriceSL = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
                grdTieredPricingPaymentDetails = new Grid { Padding = 0 };
                slTieredPricing = new StackLayout { Spacing = 5, IsVisible = false, Children = { grdPaymentDetails, StandardPriceGrid, grdTieredPricingPaymentDetails } };

                lblRemainingSport = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, IsVisible = false };
                lblRemainingSportDeadline = new MyLabel { Style = CustomStyles.MyLabelStyle, IsVisible = false };
                stkRemaining = new StackLayout { Spacing = 2, Children = { lblRemainingSport, lblRemainingSportDeadline } };
                // Status line under the price; it shows UserCurrentStatusString or a message from
                // LoadNoSessionFound or SuccessfullySignupOrRemoved.
                lblUserCurrentStatus = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, TextColor = CustomColors.IXVODEXGreenColorHex, IsVisible = false };

                // LoadProfilePic places these three in the attendee row it builds.
                lblHeader = new MyLabel { Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand };
                lblRemaining = new MyLabel { Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                lblSignupFullForCount = new MyLabel { Style = CustomStyles.MyLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                tgrPLayerList = new TapGestureRecognizer();
                tgrPLayerList.Tapped += TgrPLayerList_Tapped;
                slMemberList = new StackLayout { Padding = 0, Spacing = 0 };
                #endregion

                #region Sign up with a partner
                // Partner controls start hidden; only Pairs signups show them, through
                // LoadSUWithPartner.
                chkPartner = new RenraRix.Controls.CheckBox { DefaultText = "Sign up with partner", IsVisible = false };
                // Typing a search in this picker raises ItemSearched, which fetches matching
                // community members from the server.
                MemberPicker = new CustomListPicker("Select partner", displaySearch: true);
                MemberPicker.ItemSearched += MemberPicker_ItemSearched;
                AddNewButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = "New" };
                MemberNameEntry = new MyEntry { Placeholder = "Name" };
                MemberEmailEntry = new MyEntry { Placeholder = "Email", Keyboard = Keyboard.Email };
                // BtnBook_Clicked reads EmailBehav.IsValid before a typed partner's email is used.
                MemberEmailEntry.Behaviors.Add(EmailBehav);
                // Holds the existing-member picker and the New button; the grid below holds the
                // name and email entries and an Existing button, and those two buttons switch
                // between the grids.
                SignupPartnerCheckedGrid = new Grid
                {
                    ColumnSpacing = 5,
                    IsVisible = false,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                SignupPartnerMemberCheckedGrid = new Grid
                {
                    ColumnSpacing = 5,
                    IsVisible = false,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                // The partner controls are added to this inner stack by LoadSUWithPartner and
                // chkPartnerChanged.
                SignUpWithParnerMainLayout = new StackLayout { Spacing = 5, IsVisible = false };
                SignupWithPartnerStack = new StackLayout { Spacing = 0, IsVisible = false, Children = { SignUpWithParnerMainLayout } };
                #endregion

                #region Membership application
                lblAwaitingApplication = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "Awaiting approval", TextColor = Color.White };
                AwaitingApprovalFrame = new Frame { BackgroundColor = CustomColors.PrimaryColor, HasShadow = false, CornerRadius = 5, Padding = new Thickness(10, 5, 10, 5), HorizontalOptions = LayoutOptions.Center };
                lblCancelApplication = new MyLabel { Style = CustomStyles.MyLabelStyle };
                tgrCancelApplication = new TapGestureRecognizer();
                tgrCancelApplication.Tapped += CancelApplication_Tapped;
                // Shown only when the application was made in another sub-community.
                lblApplyMessage = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "You can only apply for one membership at a time.", HorizontalTextAlignment = TextAlignment.Center, IsVisible = false };
                lblClosingDate = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalTextAlignment = TextAlignment.Center };
                // Content is assembled by LoadData when a membership application is awaiting
                // approval.
                AwaitingApprovalMainFrame = new Frame { HasShadow = false, Padding = 0, BackgroundColor = Color.Transparent, IsVisible = false };
                #endregion

                #region About, add-ons, sessions, map and chat
                // One recognizer on both the short and the full description, so a tap on either
                // toggles between them.
                tgrReadMore = new TapGestureRecognizer();
                tgrReadMore.Tapped += TgrReadMore_Tapped;
                lblAboutDetail = new MyLabel { Style = CustomStyles.MyLabelStyle };
                lblAboutDetail.GestureRecognizers.Add(tgrReadMore);
                lblAboutFullDetail = new MyHyperLinkLabel { TextColor = Color.Gray, IsVisible = false };
                lblAboutFullDetail.GestureRecognizers.Add(tgrReadMore);
                stkAbout = new StackLayout { Spacing = 5, Children = { new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "About" }, lblAboutDetail, lblAboutFullDetail } };

                lblAddOnsTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Add-ons" };
                stkAddOns = new StackLayout { Spacing = 5, IsVisible = false };

                lblUpCominingTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Upcoming sessions", IsVisible = false };
                // Added at the end of the session strip only when a page returned at least 10
                // items.
                btnLoadMore = new MyButton { Text = "Load more", Style = CustomStyles.DarkBlueLabelStyle, VerticalOptions = LayoutOptions.CenterAndExpand };
                btnLoadMore.Clicked += SessionBtnLoadMore_Clicked;
                stkUpcoming = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Padding = 0 };
                // Hidden until LoadSessions adds at least one tile.
                stkUpcomingScrollView = new MyScrollView { Orientation = ScrollOrientation.Horizontal, Content = stkUpcoming, IsVisible = false };

                stkMap = new StackLayout { Spacing = 5 };

                PlayChat = new GroupTeamChatView();
                // A refresh request from the chat reloads the whole signup; a subscription request
                // shows the upgrade view.
                PlayChat.RefreshGPTP += PlayChat_RefreshGPTP;
                PlayChat.ShowSubscriptionUpgradePopup += (sender, e) => ShowSubscriptionUpgradeView();
                lblChatTitle = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle, Text = "Chat", IsVisible = false };
                // LoadChat sets the frame's height from whether posts exist.
                customFrameontentChat = new CustomFrame { HasShadow = false, Padding = 0, CornerRadius = 10, Radius = 10, Content = PlayChat, IsVisible = false };
                stkChat = new StackLayout { Spacing = 5, IsVisible = false, Children = { lblChatTitle, customFrameontentChat } };

                tgrBookingDownload = new TapGestureRecognizer();
                tgrBookingDownload.Tapped += BookingDownload_Clicked;
                // Visibility of the booking confirmation row is decided in LoadData.
                slBookingDownload = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, IsVisible = false, Children = { new MyImage { Source = CustomImages.DescriptionImageSource, HeightRequest = 20, WidthRequest = 20 }, new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Download booking confirmation" } } };
                slBookingDownload.GestureRecognizers.Add(tgrBookingDownload);
                imgShadow = new MyImage { Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, Source = CustomImages.HorizontalShadowImgImageSource, HeightRequest = 7, MinimumHeightRequest = 7 };
                #endregion

                #region Footer: status, book, notify me, cancel
                StatusLabel = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Status", VerticalOptions = LayoutOptions.CenterAndExpand };
                StatusPicker = new CustomListPicker("Status") { HorizontalOptions = LayoutOptions.FillAndExpand };
                StatusPicker.ItemSelected += StatusPicker_SelectedIndexChanged;
                StatusStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { StatusLabel, StatusPicker } };
                // Text and visibility of btnBook are written by several methods; during LoadData
                // the last writer wins.
                btnBook = new MyButton { Style = CustomStyles.SignUpButtonStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                btnBook.Clicked += BtnBook_Clicked;
                btnGoToTool = new MyButton { Style = CustomStyles.SignUpButtonStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
                btnGoToTool.Clicked += BtnGoToTool_Clicked;
                NotifyIcon = new MyImage { Source = CustomImages.SoundIconImageSource, HeightRequest = 20, WidthRequest = 20 };
                lblNotifyMe = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Notify me when a place comes free", VerticalOptions = LayoutOptions.CenterAndExpand };
                slNotifyMe = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, IsVisible = false, HorizontalOptions = LayoutOptions.CenterAndExpand, Children = { NotifyIcon, lblNotifyMe } };
                CancelBookingClick = new TapGestureRecognizer();
                CancelBookingClick.Tapped += CancelBookingClick_Tapped;
                // Tapping the cancel frame opens the confirmation popup handled by
                // cancelSignupSubView_CancellationAction.
                CancelBookingSL = new CustomFrame { HasShadow = false, Padding = new Thickness(10, 5, 10, 5), CornerRadius = 5, Radius = 5, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false, Content = new MyLabel { Style = CustomStyles.MyLabelBlackStyle, Text = "Cancel booking" } };
                CancelBookingSL.GestureRecognizers.Add(CancelBookingClick);
                lblSignupFullForFooter = new MyLabel { Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand };
                // The footer sits outside the scroll view, so booking controls stay on screen
                // while the details scroll.
                stkFooter = new StackLayout { Padding = new Thickness(15, 5, 15, 5), Spacing = 5, Children = { lblSignupFullForFooter, StatusStack, btnBook, btnGoToTool, slNotifyMe, CancelBookingSL } };
                lblCancelled = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = "This session has been cancelled", TextColor = Color.White, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                // A cancelled session covers the footer with this frame (LoadData).
                FooterDisableFrame = new Frame { HasShadow = false, Padding = 10, BackgroundColor = CustomColors.DarkRedColor, IsVisible = false };
                // A single-cell grid, so the cancelled frame can later be placed in the same cell
                // over stkFooter.
                FooterGrid = new Grid { Padding = 0, BackgroundColor = Color.White };
                FooterGrid.Children.Add(stkFooter, 0, 0);
                #endregion

                PageContent = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.White,
                    Children =
                    {
                        myHeader,
                        new ContentView
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Content = new ScrollView
                            {
                                Padding = 0,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Content = new StackLayout
                                {
                                    Spacing = 0,
                                    Children =
                                    {
                                        bannerSL,
                                        new StackLayout
                                        {
                                            Padding = new Thickness(15, 10, 15, 10),
                                            Spacing = 10,
                                            Children =
                                            {
                                                lblSignupTitle, stkSignupDetail, stkSessionDateTime, lblPrice, slTieredPricing, stkRemaining,
                                                lblUserCurrentStatus, slMemberList, SignupWithPartnerStack, AwaitingApprovalMainFrame, stkAbout,
                                                stkAddOns, lblUpCominingTitle, stkUpcomingScrollView, stkMap, stkChat, slBookingDownload
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        imgShadow,
                        FooterGrid,
                        myFooter
                    }
                };
                UpdateContent();

                // Passing true lets team-style signups fetch the first page of upcoming sessions
                // during this first load.
                LoadData(true, makeAvailableFromFeed);
            }
            catch (Exception ex)
            {
                // Any failure here is passed to CommanException and the page is still created,
                // possibly only partly filled.
                ex.CommanException();
            }
        }

        /// <summary>
        /// One banner shortcut: icon over its name, opened by the given tap.
        /// </summary>
        StackLayout ShortcutLayout(ImageSource icon, string text, TapGestureRecognizer tap)
        {
            var layout = new StackLayout
            {
                Padding = 5,
                Spacing = 2,
                Children =
                {
                    new MyImage { Source = icon, HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.CenterAndExpand },
                    new MyLabel { Style = CustomStyles.MyLabelStyle, Text = text, HorizontalOptions = LayoutOptions.CenterAndExpand }
                }
            };
            // The tap is attached to the whole stack, so the icon, the label and the padding
            // around them all respond.
            layout.GestureRecognizers.Add(tap);
            return layout;
        }
        #endregion

        /// <summary>
        /// Opens the cancel confirmation as a popup on the top page of the main NavigationPage; the
        /// casts expect that page to be a CustomContentPage.
        /// </summary>
        private void CancelBookingClick_Tapped(object sender, EventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(cancelSignupSubView);
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).PopupIsActive = true;
            // The handler is subscribed again on every tap, so CancellationAction can reach the
            // handler more than once; its CancelBookingClickCount check lets only the first call
            // act.
            cancelSignupSubView.CancellationAction += cancelSignupSubView_CancellationAction;
        }
        /// <summary>
        /// The chat asks for a refresh, and the whole signup is fetched again from the server.
        /// </summary>
        void PlayChat_RefreshGPTP(object sender, bool e)
        {
            try
            {
                LoadDataFromServer(true);
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        /// <summary>
        /// Checking shows the existing-member picker with its New button; unchecking hides both
        /// partner grids but keeps the outer stack visible, so the checkbox itself stays on screen.
        /// </summary>
        private void chkPartnerChanged(object sender, EventArgs e)
        {
            if (chkPartner.Checked)
            {
                SignupPartnerCheckedGrid.IsVisible = true;
                SignupPartnerCheckedGrid.Children.Add(MemberPicker, 0, 0);
                SignupPartnerCheckedGrid.Children.Add(AddNewButton, 1, 0);
                SignupWithPartnerStack.IsVisible = true;
                SignUpWithParnerMainLayout.Children.Add(chkPartner);
                SignUpWithParnerMainLayout.Children.Add(SignupPartnerCheckedGrid);
                SignUpWithParnerMainLayout.Children.Add(SignupPartnerMemberCheckedGrid);
            }
            else
            {
                SignupWithPartnerStack.IsVisible = true;
                SignUpWithParnerMainLayout.Children.Add(chkPartner);
                SignUpWithParnerMainLayout.Children.Add(SignupPartnerCheckedGrid);
                SignUpWithParnerMainLayout.Children.Add(SignupPartnerMemberCheckedGrid);
                SignupPartnerCheckedGrid.IsVisible = false;
                SignupPartnerMemberCheckedGrid.IsVisible = false;
            }
        }
        #endregion

        #region Activity Click
        /// <summary>
        /// Partner signup path for doubles. The server first resolves and checks the partner, then
        /// eligibility is checked for the partner and, for Pairs, for the signed-in member; the
        /// first check with linked-data requirements hands over to the eligibility page and ends
        /// this method, otherwise MakePaymentForDoubleSignup books the pair.
        /// </summary>
        public async void CheckIsPartnerSignup()
        {
            // The partner can be given as a picked member or as a typed name and email; whichever
            // fields are filled are sent and the server resolves them to a member.
            var props = new CheckIsMemberSignedUpInput();
            if (!string.IsNullOrEmpty(MemberNameEntry.Text))
            {
                props.MemberName = MemberNameEntry.Text;
            }
            if (!string.IsNullOrEmpty(MemberEmailEntry.Text))
            {
                props.MemberEmail = MemberEmailEntry.Text;
            }
            if (MemberPicker.SelectedItem != null)
            {
                props.MemberId = MemberPicker.SelectedItem.Value;
            }
            props.CommunityId = Settings.CurrentCommunityIdWithoutCollection;
            props.ActivityId = model.GroupPlayManagerId;
            props.Username = Settings.UserName;

            GroupPlayServices _groupplayServices = new GroupPlayServices();
            ShowPopup(progressLoadingView);
            // Check is partner already otther signup
            var checkMmbersignupResult = await _groupplayServices.CheckIsPartnerSignedup(props);
            ClosePopup();
            // "Success" means the partner was resolved; the three cases below are the signed-in
            // member chosen as their own partner, a partner already paired with someone else, and
            // a valid partner.
            if (checkMmbersignupResult != null && checkMmbersignupResult.Status == "Success")
            {
                if (checkMmbersignupResult.MemberId == model.LoggedOnUserId)
                {
                    await DisplayAlert("Warning", "You can not choose yourself as a partner.", "Cancel");
                }
                else if (checkMmbersignupResult.IsMemberPaired)
                {
                    await DisplayAlert("Warning", checkMmbersignupResult.Error, "Cancel");
                }
                else
                {

                    // Kept for MakePaymentForDoubleSignup, which sends it to the price query and
                    // uses it to decide whether the partner's share is charged.
                    IsPartnerSignedUp = checkMmbersignupResult.IsMemberSignedUp;
                    // The first eligibility pass is for the partner, using the member id and
                    // username the partner check returned.
                    var input = new BaseCommunityInput
                    {
                        Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                        RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                        InnerId = model.GroupPlayManagerId,
                        MemberId = checkMmbersignupResult.MemberId,
                        ActivityType = ActivityType.GroupPlay,
                        Username = checkMmbersignupResult.Username
                    };

                    if (checkMmbersignupResult.MemberId != null)
                        PartnerMemberId = checkMmbersignupResult.MemberId;

                    GroupPlayServices _1groupplayServices = new GroupPlayServices();
                    ShowPopup(progressLoadingView);
                    var linkedResult = await _1groupplayServices.CheckEligibility_V2(input);
                    ClosePopup();
                    if (linkedResult != null)
                    {
                        // A non-null member data list or any AND/OR groups means extra conditions
                        // apply. An inactive partner stops with a toast; otherwise the eligibility
                        // page opens for the partner when there is data to show. The method
                        // returns here in every case, including a non-null but empty list with no
                        // groups.
                        if (linkedResult.UserDataToDisplayForMobile != null || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                        {
                            if (linkedResult.UserNotActive)
                            {
                                DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team");
                                return;
                            }

                            if ((linkedResult.UserDataToDisplayForMobile != null && linkedResult.UserDataToDisplayForMobile.Count > 0) || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(model.GroupPlayManagerId, linkedResult.MemberId, checkMmbersignupResult.Username, linkedResult, checkMmbersignupResult.Membername, "", true, input.Id, "", null, false, "", "", model.IsAdminOrOrganiser, model.GpType, MemberSignupAmount, false, null, "", false));
                            }
                            return;
                        }
                    }
                    // For Pairs the signed-in member is checked next in the same way; this time
                    // the eligibility page also receives PartnerMemberId and IsPartnerSignedUp so
                    // it can carry the pair booking on.
                    if (model.GpType == GpType.Pairs)
                    {
                        var input1 = new BaseCommunityInput
                        {
                            Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                            RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                            InnerId = model.GroupPlayManagerId,
                            MemberId = model.LoggedOnUserId,
                            ActivityType = ActivityType.GroupPlay,
                            Username = RenraRix.Helpers.Settings.UserName
                        };

                        GroupPlayServices _2groupplayServices = new GroupPlayServices();
                        ShowPopup(progressLoadingView);
                        var linkedResult1 = await _2groupplayServices.CheckEligibility_V2(input1);
                        ClosePopup();
                        if (linkedResult1 != null)
                        {
                            if (linkedResult1.UserDataToDisplayForMobile != null || linkedResult1.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                            {
                                if (linkedResult1.UserNotActive)
                                {
                                    DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team");
                                    return;
                                }

                                if ((linkedResult1.UserDataToDisplayForMobile != null && linkedResult1.UserDataToDisplayForMobile.Count > 0) || linkedResult1.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(model.GroupPlayManagerId, linkedResult1.MemberId, RenraRix.Helpers.Settings.UserName, linkedResult1, RenraRix.Helpers.Settings.FirstName, "", true, input.Id, "", null, false, "", "", model.IsAdminOrOrganiser, model.GpType, MemberSignupAmount, false, null, PartnerMemberId, IsPartnerSignedUp));
                                }
                                return;
                            }
                        }

                        // Neither check raised conditions, so the pair is booked through
                        // MakePaymentForDoubleSignup.
                        MakePaymentForDoubleSignup();
                    }
                    else
                    {
                        MakePaymentForDoubleSignup();
                    }
                }

            }
            else if (checkMmbersignupResult != null && checkMmbersignupResult.Status == "error")
            {
                if (checkMmbersignupResult.Error.IsNotNullOrEmpty())
                    await DisplayAlert("Warning", checkMmbersignupResult.Error, "Cancel");
                else
                    await DisplayAlert("Failed", "Sorry! data not found", "Cancel");
            }
            else
            {
                await DisplayAlert("Failed", "Sorry! data not found", "Cancel");
            }

        }
        /// <summary>
        /// Runs on each search in the partner picker. Any open popup is closed before the loading
        /// overlay is shown, the search is scoped to doubles ("double") and to this signup's
        /// GroupID, the results become Title/Value items and the picker gets focus back. An empty
        /// result leaves the picker's previous items in place.
        /// </summary>
        private async void MemberPicker_ItemSearched(object sender, string e)
        {
            try
            {
                ClosePopup();
                searchInput Input = new searchInput();
                Input.CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId.StripCollectionName();
                Input.SearchTerm = e;
                Input.SearchIn = "double";
                Input.GroupID = model.GroupPlayManagerId;
                ShowPopup(progressLoadingView);
                var item = await CommunityServices.SearchMemberInCommunity(Input);
                ClosePopup();
                if (item.IsNotNullAndEmpty())
                {
                    var data = new List<ListData>();
                    data = item.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                    MemberPicker.ItemSource(data);

                }
                MemberPicker.ForceFoucas();
            }
            catch (Exception exe)
            {
                exe.CommanException();
            }
        }
        /// <summary>
        /// Books the signed-in member, and for Pairs the partner as a pair. A Pairs signup first
        /// asks the server for the pair's price; with the pay gate on and a positive price the
        /// booking moves to the payment page, otherwise it is posted directly.
        /// </summary>
        public async void MakePaymentForDoubleSignup()
        {
            if (!string.IsNullOrEmpty(model.GroupPlayManagerId))
            {
                // Id is the part of the community id after its first "/": "communities/123" gives
                // "123". With no slash, IndexOf returns -1 and the whole id is kept.
                var data = new MovePlayers
                {
                    ActionType = "MakeAvailable",
                    Category = Category,
                    Id = RenraRix.Helpers.Settings.CurrentCommunityId.Substring(RenraRix.Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1),
                };

                data.AvailablePlayers.Add(RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId);
                data.GroupPlayId = model.GroupPlayInput.Id;
                data.GroupPlayManagerId = model.GroupPlayManagerId;
                data.Username = RenraRix.Helpers.Settings.UserName;
                data.GroupPlayDateTime = model.GroupPlayInput.GroupPlayDate.GroupPlayDateTime(model.GroupPlayInput.GroupPlayTime);
                data.GpType = model.GpType;
                data.MakeRefundOnRemove = true;
                data.IsLadderSignup = model.IsLadderSignup;
                data.ActivityType = model.ActivityType;

                // The pair holds the signed-in member and the partner; PartnerMemberId comes from
                // the partner check that ran just before this call.
                if (model.GpType == GpType.Pairs)
                {
                    var members = new List<string>();
                    members.Add(RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId);
                    members.Add(PartnerMemberId);
                    if (members.IsNotNullAndEmpty())
                    {
                        var pair = new Pair();
                        pair.Members = members;
                        data.DoublesPair = pair;
                    }

                    try
                    {
                        GetLowestSignupPriceInput Input = new GetLowestSignupPriceInput();
                        Input.CommunityId = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection;
                        Input.ActivityId = model.GroupPlayManagerId;
                        Input.MembersId = model.LoggedOnUserId;
                        if (PartnerMemberId != null)
                        {
                            Input.PartnerId = PartnerMemberId;
                        }

                        // The signed-in member is always reported as not yet signed up; only the
                        // partner's flag varies.
                        Input.IsMemberSignedup = false;

                        if (IsPartnerSignedUp)
                            Input.IsPartnerSignedup = true;
                        else
                            Input.IsPartnerSignedup = false;
                        GroupPlayServices groupplayServices1 = new GroupPlayServices();
                        ShowPopup(progressLoadingView);
                        var result = await GroupPlayServices.GetLowestSignupPrice(Input);
                        ClosePopup();
                        if (result != null)
                        {
                            MemberSignupAmount = Convert.ToDouble(result);
                        }
                        else
                        {
                            await DisplayAlert("Failed", result, "Cancel");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        ClosePopup();
                        ex.CommanException();
                        return;
                    }
                }
                // Payment needs the pay gate on and a positive price. For types other than Pairs,
                // MemberSignupAmount holds whatever was set earlier and may be null, in which case
                // no payment is taken.
                if (model.GroupPlayInput.EnablePayGate && MemberSignupAmount.IsNotNull() && MemberSignupAmount.Value > 0)
                {
                    data.GroupPlayManagerName = model.GroupPlayManagerName;
                    data.EnablePayGate = model.GroupPlayInput.EnablePayGate;
                    // SignupAmount carries the signup's standard Amount, while ChargeAmount below
                    // carries the pair price.
                    data.SignupAmount = model.GroupPlayInput.Amount;

                    var thisMakePayment = new MakePaymentModel
                    {
                        RoutInfo = "GroupPlay",
                        MerchantId = model.GroupPlayInput.PaymentRecipientId,
                        MerchantName = model.GroupPlayInput.PaymentRecipient,
                        StripeKey = model.GroupPlayInput.StripePublishableKey,
                        ChargeAmount = MemberSignupAmount.Value,
                        CurrentBalance = model.GroupPlayInput.MemberBalanceForMerchant,
                        EventName = model.GroupPlayManagerName,
                        EventDate = model.GroupPlayInput.GroupPlayDate.GetValueOrDefault(),
                        EnableOfflinePayments = model.GroupPlayInput.EnableOfflinePayments
                    };

                    // Comma-separated ids of the members the payment covers: the signed-in member
                    // alone when the partner is already signed up, otherwise "member,partner".
                    data.PaymentMembersCount = RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId;
                    if (!IsPartnerSignedUp)
                        data.PaymentMembersCount += "," + PartnerMemberId;

                    await Application.Current.MainPage.Navigation.PushAsync(new MakePayment(thisMakePayment, null, data, false, null, IsPaymentSheet));
                    return;
                }

                // No payment is due, so the booking is posted at once; on success the page reloads
                // and shows a toast.
                GroupPlayServices groupplayServices = new GroupPlayServices();
                string resultupdate = "";
                ShowPopup(progressLoadingView);
                resultupdate = await groupplayServices.UpdateGroupPlayPlayerAvailable(data);
                ClosePopup();
                if (resultupdate == "Success")
                {
                    SuccessfullySignupOrRemoved(false, true, true);
                }
                else
                {
                    await DisplayAlert("Failed", resultupdate, "Cancel");
                }

            }
            else
            {
                await DisplayAlert("Failed", "Sorry! data not found", "Cancel");
            }

        }

        #endregion

        #region Session Clicked
        /// <summary>
        /// Loads one page of upcoming sessions into the horizontal strip. A null sender marks the
        /// automatic call from LoadData, which keeps the current page number; a real tap moves on
        /// to the next page first.
        /// </summary>
        private async void SessionBtnLoadMore_Clicked(object sender, EventArgs e)
        {
            try
            {
                // if custom clicked
                if (sender != null)
                    sessionPageCount++;

                var input = new GetGroupPlaySessionListInput()
                {
                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    Username = RenraRix.Helpers.Settings.UserName,
                    GroupPlayManagerId = model.GroupPlayManagerId,
                    PageNumber = sessionPageCount,
                };
                ShowPopup(progressLoadingView);
                var result = await groupplayServices.GetSessionList(input);
                ClosePopup();
                // No usable sessions means a null result, an empty list or no active item. On page
                // 1 the page switches to its "no future signups" state; on any page the Load more
                // button is taken away.
                if (result.IsNull() || result.SignupItems.IsNullOrEmpty() || !result.SignupItems.Any(x => x.IsActive))
                {
                    if (sessionPageCount == 1)
                    {
                        LoadNoSessionFound(true);
                    }

                    // Remove the button if nor session found
                    if (stkUpcoming.Children.Contains(btnLoadMore))
                    {
                        stkUpcoming.Children.Remove(btnLoadMore);
                    }
                }
                // Tiles are appended only on the first automatic load or on a real tap, so the
                // automatic call made by every later LoadData run adds nothing. A page whose items
                // are all inactive passes both tests: the no-session state is set and its tiles
                // are still added.
                if (result.SignupItems.IsNotNullAndEmpty())
                {
                    if (isFirstTime || sender != null)
                    {
                        LoadSessions(result);
                        isFirstTime = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Opens the signup's link in the system's preferred browser; a URL that Uri cannot parse
        /// throws and is caught.
        /// </summary>
        private async void BtnGoToTool_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (model.GroupPlayInput.Url.IsNotNull())
                {
                    await Browser.OpenAsync(new Uri(model.GroupPlayInput.Url), BrowserLaunchMode.SystemPreferred);
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }



        /// <summary>
        /// Rebuilds the page from the current model. Each helper writes part of the page, and later
        /// steps override earlier ones for btnBook, StatusStack and slNotifyMe, so the order below
        /// matters. LoadSession passes loadSession false so a date change does not fetch the
        /// session strip again; makeAvailableFromFeed books straight away at the end.
        /// </summary>
        private void LoadData(bool loadSession = true, bool makeAvailableFromFeed = false)
        {
            try
            {
                // With refreshData false this only sets the go-to button and the book button's
                // visibility from current state, without a reload or a toast.
                SuccessfullySignupOrRemoved(false, false, false);
                CheckMaxPlacesReached();
                LoadDescription();
                // Memberships skip the session strip, chat and status picker. Other signups get
                // them when they are bookable here, not virtual, or team-style.
                if (model.GpType != GpType.Membership)
                {
                    if (!IsVirtualSignup
                    || model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures || model.SessionType == Common.Models.GroupPlay.SessionType.Team || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment || model.SessionType == Common.Models.GroupPlay.SessionType.PayToIncludeYourTeam || model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership
                    || IsVirtualSignupBookable)
                    {
                        // Team-style signups list their dates as upcoming session tiles, fetched
                        // only when loadSession is true.
                        if ((model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures
                            || model.SessionType == Common.Models.GroupPlay.SessionType.Team
                            || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment
                            || model.SessionType == Common.Models.GroupPlay.SessionType.PayToIncludeYourTeam
                            || model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership) && loadSession)
                        {
                            SessionBtnLoadMore_Clicked(null, null);
                        }
                        if (!IsVirtualSignup || IsVirtualSignupBookable)
                        {
                            if (model.SessionType == Common.Models.GroupPlay.SessionType.Individual)
                            {
                                // Chat is loaded only for Individual session types.
                                LoadChat();
                            }
                            LoadUserStatus();
                            slMemberList.IsVisible = true;
                            slMemberList.Children.Clear();
                            // BasicSignup shows no attendee row; the container stays visible but
                            // empty.
                            if (model.SessionType != SessionType.BasicSignup)
                            {
                                slMemberList.Children.Add(LoadProfilePic());
                            }
                        }
                    }
                }
                else
                {
                    // For memberships only administrators see the attendee row.
                    if (Settings.IsAdministrator)
                    {
                        slMemberList.Children.Clear();
                        slMemberList.Children.Add(LoadProfilePic());
                    }
                    else
                    {
                        slMemberList.IsVisible = false;
                    }

                    btnBook.Text = SignupButtonString;
                    btnBook.IsVisible = btnBook.Text.IsNotNullAndEmpty();
                }

                LoadPrice();
                LoadSUWithPartner();
                LoadDate();
                LoadAddons();
                // Share opens the invite page, so it is offered only to members who can edit
                // status.
                stkShare.IsVisible = model.CanEditStatus;
                // The booking confirmation is offered after attending, or while booked on a type
                // other than Membership or BasicSignup.
                slBookingDownload.IsVisible = IsUserAttended || (IsUserAvailable && !(model.GpType == GpType.Membership || model.SessionType == Common.Models.GroupPlay.SessionType.BasicSignup));
                // The waiting-list notice applies when places are capped, notices are enabled, no
                // place is left, the member is not booked and signup is still open. Example:
                // MaxSpaces 20 and RemainingSport 0 for a member not yet booked shows the notice
                // row in place of the book button.
                if (model.MaxSpaces > 0 && model.EnableParticipantNotifySafe && model.RemainingSport == 0 && !IsUserAvailable && !IsSignupClosed)
                {
                    // A member already on the notice list, matched by first name against the
                    // list's names, is shown the cancel option instead of the notice row.
                    if (model.NotifyParticipantWithPic.Any(x => x.Name == Settings.FirstName))
                    {
                        btnBook.IsVisible = StatusStack.IsVisible = isNotifyMe = false;
                        slNotifyMe.IsVisible = isNotifyMe;
                        CancelBookingSL.IsVisible = true;
                    }
                    else
                    {
                        isNotifyMe = true;
                        slNotifyMe.IsVisible = isNotifyMe;
                        btnBook.IsVisible = false;
                        StatusStack.IsVisible = false;
                    }
                }
                else
                {
                    isNotifyMe = false;
                    slNotifyMe.IsVisible = isNotifyMe;


                    // Outside the notice case the button text is recomputed here, replacing text
                    // set earlier by CheckMaxPlacesReached or LoadUserStatus, and the button shows
                    // only for members not yet booked.
                    btnBook.Text = SignupButtonString;
                    btnBook.IsVisible = btnBook.Text.IsNotNullAndEmpty() && !IsUserAvailable;
                    // The status row needs options in StatusPickerData, an open signup and a role
                    // id other than "63".
                    StatusStack.IsVisible = RenraRix.Helpers.Settings.RolerId != "63" && StatusPickerData.IsNotNullAndEmpty() && !IsSignupClosed;
                }

                #region Early Access of not Bookable but Applicable 
                // Signups that cannot be booked here keep only their details: attendee row, book
                // button, places and footer shadow are hidden, whatever the steps above set.
                if (IsVirtualSignup && !IsVirtualSignupBookable)
                {
                    slMemberList.IsVisible = false;
                    btnBook.IsVisible = false;
                    stkRemaining.IsVisible = false;
                    imgShadow.IsVisible = false;
                }
                #endregion 
                #region
                // Reset first, so the application frame appears only while a membership
                // application is pending.
                AwaitingApprovalMainFrame.IsVisible = false;
                if (model.GpType == GpType.Membership)
                {
                    // For memberships IsUserUnavailable marks an application awaiting approval,
                    // the same case in which SignupButtonString gives "Awaiting approval".
                    if (IsUserUnavailable)
                    {
                        #region  ConformationOfMembership
                        var colorCancelApplication = Color.FromHex("#f43e5c");
                        var frameCancelApplication = new Frame()
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            BackgroundColor = colorCancelApplication,
                            HasShadow = false,
                            CornerRadius = 5,
                            Margin = new Thickness(0, 0, 0, 0),
                            Padding = new Thickness(10, 5, 10, 5),
                            IsClippedToBounds = true,
                            Content = lblCancelApplication
                        };
                        var AwaitingApprovalMainLayout = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                AwaitingApprovalFrame,
                                frameCancelApplication,

                                lblApplyMessage,
                                lblClosingDate
                            },
                            Spacing = 15,
                            Margin = new Thickness(0, 30, 0, 30)
                        };

                        AwaitingApprovalFrame.Content = lblAwaitingApplication;
                        AwaitingApprovalMainFrame.Content = AwaitingApprovalMainLayout;

                        btnBook.IsVisible = false;

                        // An application made in another sub-community cannot be cancelled here:
                        // its frame turns transparent and names where it was made. Otherwise the
                        // frame becomes a Cancel application button wired to
                        // CancelApplication_Tapped.
                        if (model.OtherSubCommunityName.IsNotNullAndEmpty())
                        {
                            frameCancelApplication.BackgroundColor = Color.Transparent;
                            lblCancelApplication.Text = $"You have applied for this membership in {model.OtherSubCommunityName}";
                            lblApplyMessage.IsVisible = true;
                        }
                        else
                        {
                            lblCancelApplication.Text = "Cancel application";
                            lblCancelApplication.TextColor = Color.White;
                            lblApplyMessage.IsVisible = false;
                            lblCancelApplication.GestureRecognizers.Add(tgrCancelApplication);
                        }

                        // The closing line takes its date from the member's membership expiry and
                        // its time from the signup's closing time in 12-hour form, so "18:30"
                        // prints as "06:30 PM".
                        if (model.GroupPlayInput.GroupPlayClosingTime_Mobile.IsNotNullAndEmpty())
                        {
                            lblClosingDate.Text = $"Closing on {model.SharedUserMembership.ExpiryDate.ToString("dd MMM yyyy ")}{Convert.ToDateTime(model.GroupPlayInput.GroupPlayClosingTime_Mobile).ToString("hh:mm tt")}";
                        }

                        AwaitingApprovalMainFrame.IsVisible = true;
                        #endregion
                    }
                }
                #endregion
                // Title and the places texts are set from the model on every run, including after
                // a reload.
                lblSignupTitle.Text = model.GroupPlayManagerName;

                lblRemainingSport.Text = model.RemainingSportString;
                lblRemainingSport.IsVisible = model.RemainingSportString.IsNotNullAndEmpty();
                lblRemainingSportDeadline.Text = model.GroupPlayInput?.Deadline;
                lblRemainingSportDeadline.IsVisible = model.GroupPlayInput.Deadline.IsNotNullAndEmpty();
                // lblHeader is the count inside the pill at the top of the attendee row built by
                // LoadProfilePic.
                lblHeader.Text = model.AttendingCountString;

                lblRemaining.Text = model.RemainingSportString;
                lblRemaining.IsVisible = model.RemainingSportString.IsNotNullAndEmpty();

                //Full for 
                lblSignupFullForFooter.Text = lblSignupFullForCount.Text = model.PlacesFullString;
                // The full-places text always goes to the footer label; its copy in the attendee
                // row shows only for a role id other than "63".
                lblSignupFullForCount.IsVisible = lblSignupFullForFooter.Text.IsNotNullAndEmpty() && RenraRix.Helpers.Settings.RolerId != "63";

                //User status
                lblUserCurrentStatus.Text = UserCurrentStatusString;
                lblUserCurrentStatus.IsVisible = UserCurrentStatusString.IsNotNullAndEmpty();

                // SessionSelectedDate is rebuilt from the signup date plus its start time,
                // midnight when no time is set. LoadDataFromServer and LoadSession send it as
                // "yyyy-MM-dd HH:mm" and match it against the session tiles' ClassId in that same
                // format.
                if (model.GroupPlayInput.GroupPlayDate.IsNotNull())
                {
                    if (model.GroupPlayInput.GroupPlayTime.IsNull())
                        model.GroupPlayInput.GroupPlayTime = new TimeSpan();

                    model.SessionSelectedDate = new DateTime(
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Year,
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Month,
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Day,
                                model.GroupPlayInput.GroupPlayTime.Value.Hours,
                                model.GroupPlayInput.GroupPlayTime.Value.Minutes,
                                model.GroupPlayInput.GroupPlayTime.Value.Seconds);
                }
                // The detail block shows when any of its labels is visible, and for external
                // booking and external fixture sessions in any case.
                stkSignupDetail.IsVisible = lblSUDateTime.IsVisible || lblSUOrganiser.IsVisible || lblSignupLocationHeader.IsVisible || lblSignupLocation.IsVisible || lblSignupLocationDist.IsVisible || model.SessionType == Common.Models.GroupPlay.SessionType.ExternalBooking || model.SessionType == Common.Models.GroupPlay.SessionType.ExternalFixture;
                // Shortcut from the feed: the feed is flagged for refresh and the booking starts
                // at once. Single-signup types go through the book button handler; the rest go
                // through the status handler as if "Attending" were picked, where the null sender
                // is what the team path reads as a first booking.
                if (makeAvailableFromFeed)
                {
                    MethodExtensions.RefreshFeedList = true;
                    if (model.GpType == GpType.Individual || model.GpType == GpType.Grid || model.GpType == GpType.Daily || model.SessionType == Common.Models.GroupPlay.SessionType.BasicSignup || model.SessionType == Common.Models.GroupPlay.SessionType.Venue || model.SessionType == Common.Models.GroupPlay.SessionType.PayOnlineToMemberTeam || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment)
                    {
                        BtnBook_Clicked(btnBook, null);
                    }
                    else
                    {
                        ListData data = new ListData();
                        data.Value = "Attending";
                        StatusPicker_SelectedIndexChanged(null, data);
                    }
                }
                // A cancelled session covers the footer with a red frame in the same grid cell, so
                // no booking control can be reached.
                FooterDisableFrame.IsVisible = model.StateSafe == ActivityState.Cancelled;
                if (model.StateSafe == ActivityState.Cancelled)
                {
                    FooterDisableFrame.Content = lblCancelled;
                    FooterGrid.Children.Add(FooterDisableFrame, 0, 0);
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// load Details by web server
        /// </summary>
        public async void LoadDataFromServer(bool refreshChat = false)
        {
            try
            {
                // The challenge results views are flagged for refresh before the fetch, so even a
                // failed fetch leaves them flagged.
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;

                GroupPlayServices groupplayServices = new GroupPlayServices();
                // Asks for the full signup at the selected date, with the device location and
                // sub-community, the date written as "yyyy-MM-dd HH:mm".
                var input = new GetGroupPlayDetailsForDateModel()
                {
                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    GroupPlayManagerId = model.GroupPlayManagerId,
                    SelectedDateForApp = model.SessionSelectedDate.ToString("yyyy-MM-dd HH:mm"),
                    Username = RenraRix.Helpers.Settings.UserName,
                    Lat = MethodExtensions.Lat,
                    Lng = MethodExtensions.Lng,
                    SubCommunityId = MethodExtensions.SubCommunityId,
                };
                ShowPopup(progressLoadingView);
                var modelMain = await groupplayServices.getGroupPlayAllDetail_V2(input);
                // The whole model is replaced, so anything LoadSession merged earlier is dropped
                // and the page now reflects the date in SessionSelectedDate.
                model = modelMain;
                ClosePopup();
                // No errors: the page is rebuilt; otherwise the server's errors are shown and the
                // views keep their previous state.
                if (model.Errors.Count <= 0)
                {
                    LoadData();

                    // The tile for the selected date is found by its ClassId and updated in place,
                    // without fetching the session strip again.
                    View v = stkUpcoming.Children.FirstOrDefault(x => x.ClassId == model.SessionSelectedDate.ToString("yyyy-MM-dd HH:mm"));
                    if (v.IsNotNull())
                    {
                        SignupUpcomingSession upcomingSession = (SignupUpcomingSession)v;
                        SignupItem temp = upcomingSession.signupItemModel;

                        //Attending
                        var arrAttend = temp.AttendingCount?.Split(' ');
                        // The tile's attending text keeps the word after the first space and swaps
                        // the number: "4 attending" with 5 available players becomes "5
                        // attending".
                        temp.AttendingCount = model.AvailablePlayersWithProfilePicCount.ToString() + " " + arrAttend[1];

                        //remaining Sport
                        if (model.GroupPlayInput == null || model.GroupPlayInput.MaxPlayers == 0)
                            temp.RemainingSpot = "";
                        else if (model.GroupPlayInput.MaxPlayers - model.AvailablePlayersWithProfilePic.Count - model.AttendedPlayersWithProfilePic.Count == 1)
                            temp.RemainingSpot = $"{(model.GroupPlayInput.MaxPlayers - model.AvailablePlayersWithProfilePic.Count - model.AttendedPlayersWithProfilePic.Count)} space remaining";
                        else
                            temp.RemainingSpot = $"{(model.GroupPlayInput.MaxPlayers - model.AvailablePlayersWithProfilePic.Count - model.AttendedPlayersWithProfilePic.Count)} spaces remaining";

                        // RemainingSpot above is MaxPlayers minus available minus attended: 10 − 6
                        // − 3 = 1 gives "1 space remaining", 10 − 4 − 2 = 4 gives "4 spaces
                        // remaining", and MaxPlayers 0 means no cap and an empty text.
                        upcomingSession.LoadData(temp);
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(model.Errors);
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Called after a status change, and at the start of LoadData with all three flags off; it
        /// sets the go-to button and the book button's visibility from the current state.
        /// </summary>
        private void SuccessfullySignupOrRemoved(bool justJoin = false, bool refreshData = true, bool showMsg = false)
        {
            try
            {
                if (showMsg)
                {
                    DependencyService.Get<IToastNotification>().ShowMessage("Successfully updated", true);
                }
                // LoadDataFromServer is async void and is not awaited, so the code below runs on
                // the current model while the reload is still in flight; the reload's own LoadData
                // run then rewrites these views.
                if (refreshData)
                    LoadDataFromServer();
                if (IsUserPartOfSignup)
                {
                    if (justJoin)
                    {
                        lblUserCurrentStatus.Text = "You have successsfully registered!";
                        lblUserCurrentStatus.IsVisible = true;
                    }
                }
                // Virtual signups show the go-to button whenever there is link text; others show
                // it only to booked members or to those who can edit status.
                btnGoToTool.Text = GotoButtonString;
                if (IsVirtualSignup)
                {
                    btnGoToTool.IsVisible = GotoButtonString.IsNotNullAndEmpty();

                    // Individual virtual signups that are not flexible-date, assessment or
                    // enhanced-fixture types hide the places section.
                    if (model.GpType != GpType.AssessmentAsATeam
                        && model.GpType != GpType.FlexibleDates
                        && model.GpType != GpType.EnhancedFixtures
                        && model.SessionType == Common.Models.GroupPlay.SessionType.Individual)
                    {
                        stkRemaining.IsVisible = false;
                    }
                }
                else if (IsUserAvailable || model.CanEditStatus)
                {
                    btnGoToTool.IsVisible = GotoButtonString.IsNotNullAndEmpty();
                }
                else
                {
                    btnGoToTool.IsVisible = false;
                }
                // The book button stays hidden while the waiting-list notice is on, or when it has
                // no text.
                btnBook.IsVisible = !isNotifyMe && btnBook.Text.IsNotNullAndEmpty();

                // This is the case in which SignupButtonString gives "Booking hasn't opened yet"
                // (unless a team entry comes first), and the button is widened to 190 for that
                // text.
                if (IsSignupClosed && model.SessionType != Common.Models.GroupPlay.SessionType.Individual && model.BookingWindowCompareVal < 0)
                {
                    btnBook.WidthRequest = 190;
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Cheeck if session is full
        /// </summary>
        private void CheckMaxPlacesReached()
        {
            try
            {

                // The footer always shows the full-places text in the primary colour; the text is
                // empty when places are not full.
                lblSignupFullForFooter.Text = model.PlacesFullString;
                lblSignupFullForFooter.TextColor = CustomColors.PrimaryColor;


                // Full places and a member on no list turn the button into a green Join waiting
                // list button, width ContentWidth / 2.5 (400 gives 160). LoadData later rewrites
                // the text outside the notice case, while colour and width stay.
                if (!IsUserPartOfSignup && model.PlacesFullString.IsNotNullAndEmpty())
                {
                    btnBook.Text = "Join waiting list";
                    btnBook.BackgroundColor = CustomColors.GreenColor;
                    btnBook.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2.5;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Sets status picker options, the cancel option and the book button for the member's
        /// current list. Team-style types offer "Remove" or "Attending", which
        /// StatusPicker_SelectedIndexChanged maps to a server action through UserCurrentStatus;
        /// other types store the server action itself ("RemoveFromReserve", "RemoveFromPassed") as
        /// the option value, which ChangeMemberStatusForSingleSignup sends as it is.
        /// </summary>
        private void LoadUserStatus()
        {
            try
            {
                // Starts from a clean state: no cancel option and no picker options.
                CancelBookingSL.IsVisible = false;
                StatusPickerData.Clear();
                if (model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures || model.SessionType == Common.Models.GroupPlay.SessionType.Team || model.SessionType == SessionType.AsaTeamBookingForFirstAssessment || model.SessionType == SessionType.PayToIncludeYourTeam || model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership)
                {
                    // A pending team member only needs the book button, which leads to
                    // ChangeMemberStatus with Ispending set.
                    if (IsUserPending)
                    {
                        btnBook.IsVisible = true;
                    }
                    else if (IsUserReserve)
                    {
                        StatusPickerData.Add(new ListData { Title = "Remove", Value = "Remove" });
                        StatusPicker.ItemSource(StatusPickerData);
                        // The picker shows the current status as its value and offers the one
                        // possible change as its only option.
                        StatusPicker.SetItemValue(new ListData { Title = "Reserved", Value = "Reserved" });
                    }
                    else if (IsUserUnavailable)
                    {
                        StatusPickerData.Add(new ListData { Title = "Attending", Value = "Attending" });
                        StatusPicker.ItemSource(StatusPickerData);
                        StatusPicker.SetItemValue(new ListData { Title = "Unavailable", Value = "Unavailable" });
                    }
                    else if (IsUserAvailable)
                    {
                        // A booked member gets the cancel option instead of a picker, and the
                        // notice row is turned off.
                        isNotifyMe = false;
                        slNotifyMe.IsVisible = isNotifyMe;
                        StatusStack.IsVisible = false;
                        CancelBookingSL.IsVisible = true;
                    }
                    else if (IsUserAttended)
                    {
                        btnBook.IsVisible = false;
                    }
                    else
                    {
                        btnBook.Text = SignupButtonString;
                    }
                }
                else
                {
                    if (IsUserReserve)
                    {
                        StatusPickerData.Add(new ListData { Title = "Remove", Value = "RemoveFromReserve" });
                        StatusPicker.ItemSource(StatusPickerData);
                        StatusPicker.SetItemValue(new ListData { Title = "Reserved", Value = "Reserved" });
                    }
                    else if (IsUserAvailable)
                    {
                        isNotifyMe = false;
                        slNotifyMe.IsVisible = isNotifyMe;
                        StatusStack.IsVisible = false;
                        CancelBookingSL.IsVisible = true;
                    }
                    else if (IsUserAttended)
                    {
                        btnBook.IsVisible = false;
                    }
                    else if (IsUserPassed)
                    {
                        StatusPickerData.Add(new ListData { Title = "Remove", Value = "RemoveFromPassed" });
                        StatusPicker.ItemSource(StatusPickerData);
                        StatusPicker.SetItemValue(new ListData { Title = "Passed", Value = "Passed" });
                    }
                    else
                    {
                        StatusStack.IsVisible = false;
                        btnBook.Text = SignupButtonString;
                        CancelBookingSL.IsVisible = false;
                    }
                }

                // Final rules: the status row shows only with options and no notice, the book
                // button only when the status row is hidden and no notice is on, and a visible
                // cancel option hides the book button.
                StatusStack.IsVisible = !isNotifyMe && StatusPickerData.IsNotNullAndEmpty();
                btnBook.IsVisible = !isNotifyMe && !StatusStack.IsVisible;

                if (CancelBookingSL.IsVisible)
                    btnBook.IsVisible = false;

                #region Book another
                // A booked member of a perpetual signup may book again: "Book Another" shows next
                // to the cancel option, and BtnBook_Clicked lets that text through even when
                // signup is closed.
                if (model.SessionType == SessionType.Perpetual && IsUserAvailable)
                {
                    btnBook.Text = "Book Another";
                    btnBook.IsVisible = true;
                }
                #endregion
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        #region Update and load views

        /// <summary>
        /// Sizes the shortcut row over the banner. ContentWidth is a numeric string; without it
        /// nothing changes.
        /// </summary>
        private void UpdateBannerShortcut()
        {
            try
            {
                if (RenraRix.Helpers.Settings.ContentWidth.IsNullOrEmpty())
                    return;

                // Memberships get no directions, calendar or share shortcuts.
                if (model.GpType == GpType.Membership)
                {
                    stkAddToCalendar.IsVisible = stkShare.IsVisible = stkDirections.IsVisible = false;
                }

                var count = 0;
                if (stkDirections.IsVisible)
                    count = 1;

                if (stkAddToCalendar.IsVisible)
                    count = count + 1;

                if (stkShare.IsVisible)
                    count = count + 1;

                // Widths by number of visible shortcuts, with ContentWidth 380: one gives 380; two
                // give 190 each; three give Directions and Share 380 / 2.65 ≈ 143.4 and Add to
                // calendar 380 / 3.8 = 100. With none visible no width is set and the row is
                // hidden below.
                switch (count)
                {
                    case 1:
                        if (stkDirections.IsVisible)
                            stkDirections.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth);
                        if (stkAddToCalendar.IsVisible)
                            stkAddToCalendar.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth);
                        if (stkShare.IsVisible)
                            stkShare.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth);
                        break;
                    case 2:
                        if (stkDirections.IsVisible)
                            stkDirections.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2;
                        if (stkAddToCalendar.IsVisible)
                            stkAddToCalendar.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2;
                        if (stkShare.IsVisible)
                            stkShare.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2;
                        break;
                    case 3:
                        stkDirections.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2.65;
                        stkAddToCalendar.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 3.8;
                        stkShare.WidthRequest = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 2.65;
                        break;
                }

                gridDCS.IsVisible = stkDirections.IsVisible || stkAddToCalendar.IsVisible || stkShare.IsVisible;

                // The banner holder gets 45 of bottom padding while the row is showing and none
                // otherwise.
                if (gridDCS.IsVisible == false)
                {
                    bannerSL.Padding = 0;
                }
                else
                {
                    bannerSL.Padding = new Thickness(0, 0, 0, 45);
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Rebuilds the map section: one map for a signup without instance details, or one block
        /// per distinct venue when there are several instances. It also fills the venue labels and
        /// sets Directions' visibility, and the finally block resizes the banner shortcuts even
        /// after the early return.
        /// </summary>
        void UpdateMap()
        {
            try
            {
                stkMap.Children.Clear();
                if (model.InstanceDetailsForApp.IsNullOrEmpty())
                {
                    #region if no instances we will show one map
                    TapGestureRecognizer tgrDirection1 = new TapGestureRecognizer();
                    tgrDirection1.Tapped += TgrDirection_Tapped;
                    // The map is disabled so it takes no gestures of its own; taps fall to the
                    // frame's recognizer and open the directions choice.
                    GroupTeamPlayMapView mapView = new GroupTeamPlayMapView
                    {
                        HeightRequest = 150,
                        MinimumHeightRequest = 150,
                        IsEnabled = false
                    };

                    CustomFrame frameMap = new CustomFrame
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HasShadow = false,
                        Padding = new Thickness(0, 0, 0, 0),
                        CornerRadius = 10,
                        Radius = 10,
                        Content = mapView
                    };

                    // Without a location the map and the Directions shortcut are hidden; the
                    // finally block still runs and resizes the remaining shortcuts.
                    if (model.GroupPlayInput.IsNull() || model.GroupPlayInput.Location.IsNullOrEmpty())
                    {
                        stkMap.IsVisible = stkDirections.IsVisible = false;
                        return;
                    }

                    if (model.GPVenue.IsNotNull() && model.GPVenue.Name.IsNotNullAndEmpty())
                    {
                        lblSignupLocationHeader.Text = model.GPVenue.Name;
                    }
                    // The venue name shows only when a venue with a non-empty name exists.
                    lblSignupLocationHeader.IsVisible = model.GPVenue.IsNotNull() && model.GPVenue.Name.IsNotNullAndEmpty();

                    lblSignupLocationDist.Text = model.Distance;
                    lblSignupLocationDist.IsVisible = model.Distance.IsNotNullAndEmpty();

                    lblSignupLocation.Text = model.GroupPlayInput.Location;
                    lblSignupLocation.IsVisible = lblSignupLocation.Text.IsNotNullAndEmpty();

                    mapView.Address = model.GroupPlayInput.Location;

                    // The pin uses coordinates only when the venue has both latitude and
                    // longitude; otherwise the map has only the address.
                    if (model.GPVenue.IsNotNull() && model.GPVenue.Lat.IsNotNull() && model.GPVenue.Lng.IsNotNull())
                    {
                        mapView.Latitude = model.GPVenue.Lat.Value;
                        mapView.Longitude = model.GPVenue.Lng.Value;
                    }

                    stkMap.IsVisible = stkDirections.IsVisible = model.GroupPlayInput.Location.IsNotNullAndEmpty();
                    mapView.UpdateMapView();
                    tgrDirection1.CommandParameter = mapView.Address;
                    frameMap.GestureRecognizers.Add(tgrDirection1);

                    stkMap.Children.Add(frameMap);
                    #endregion
                }
                else
                {
                    #region show all the instance in different maps
                    // Instances are grouped by venue location, so dates at the same venue share
                    // one block: three instances at two venues give two blocks, one of them with
                    // two dates.
                    foreach (var item in model.InstanceDetailsForApp.GroupBy(x => x.Venue.Location))
                    {
                        TapGestureRecognizer tgrDirection1 = new TapGestureRecognizer();
                        tgrDirection1.Tapped += TgrDirection_Tapped;
                        MyLabel lblActivityDate = new MyLabel
                        {
                            Style = CustomStyles.MyLabelBlackStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H3,
                        };
                        MyLabel lblAddress = new MyLabel
                        {
                            Style = CustomStyles.MyLabelBlackStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H4,
                            Text = item.Key
                        };
                        GroupTeamPlayMapView mapView1 = new GroupTeamPlayMapView
                        {
                            HeightRequest = 150,
                            MinimumHeightRequest = 150,
                            IsEnabled = false
                        };

                        CustomFrame frameMap1 = new CustomFrame
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HasShadow = false,
                            Padding = new Thickness(0, 0, 0, 0),
                            CornerRadius = 10,
                            Radius = 10,
                            Content = mapView1
                        };

                        // Collects the group's dates, each followed by ", ", so two dates leave a
                        // trailing ", ".
                        var dateString = string.Empty;

                        foreach (var item1 in item)
                        {
                            // Dates print as day/month/year.
                            dateString += item1.ActivityDate.ToString("dd/MM/yyyy, ");
                            lblActivityDate.Text = dateString;
                            // Address and coordinates are set for every item, so the last item in
                            // the group decides them; all items share the same location key.
                            mapView1.Address = item1.Venue.Location;



                            if (item.Key.IsNotNull() && item1.Venue.Lat.IsNotNull() && item1.Venue.Lng.IsNotNull())
                            {
                                mapView1.Latitude = item1.Venue.Lat.Value;
                                mapView1.Longitude = item1.Venue.Lng.Value;
                            }

                            // Visibility of the map section and the Directions shortcut ends up
                            // following the last instance processed.
                            stkMap.IsVisible = stkDirections.IsVisible = item1.Venue.Location.IsNotNullAndEmpty();
                            mapView1.UpdateMapView();
                            tgrDirection1.CommandParameter = mapView1.Address;
                            frameMap1.GestureRecognizers.Add(tgrDirection1);

                        }
                        stkMap.Children.Add(lblActivityDate);
                        stkMap.Children.Add(lblAddress);
                        stkMap.Children.Add(frameMap1);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
            finally
            {
                // Runs on every exit, so shortcut widths always follow the Directions visibility
                // set above.
                UpdateBannerShortcut();
            }
        }

        /// <summary>
        /// Builds the tiered price list when tiers exist and the pay gate is on, then always sets
        /// the one-line price from PriceString.
        /// </summary>
        private void LoadPrice()
        {
            try
            {
                if (model.GroupPlayInput.IsNotNull() && model.GroupPlayInput.TieredPricingList.IsNotNullAndEmpty() && model.GroupPlayInput.EnablePayGate)
                {
                    slTieredPricing.IsVisible = true;
                    lblPaymentAmount.Text = "Price";
                    grdPaymentDetails.Children.Add(PundIconImg, 0, 0);
                    grdPaymentDetails.Children.Add(lblPaymentAmount, 1, 0);
                    if (model.GroupPlayInput.Amount.HasValue)
                    {
                        // A row equal to the lowest eligible price is drawn in the tier header
                        // style; with standard 12, tiers 10 and 8 and lowest 8, only the 8 row is
                        // highlighted.
                        var StandardPriceLeft = new MyLabel
                        {
                            Style = model.GroupPlayInput.Amount == model.GroupPlayInput.LowestEligiblePrice ? CustomStyles.MyTieredPricingHeaderLabelStyle : CustomStyles.MyLabelStyle,
                            Text = "Standard price :",
                            HorizontalTextAlignment = TextAlignment.Start
                        };
                        var StandardPriceRight = new MyLabel
                        {
                            Style = model.GroupPlayInput.Amount == model.GroupPlayInput.LowestEligiblePrice ? CustomStyles.MyTieredPricingHeaderLabelStyle : CustomStyles.MyLabelStyle,
                            Text = "£" + model.GroupPlayInput.Amount,
                            HorizontalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };
                        StandardPriceGrid.Children.Add(StandardPriceLeft, 0, 0);
                        StandardPriceGrid.Children.Add(StandardPriceRight, 1, 0);
                    }

                    // A new tier grid is made on each call, with the same 2:3 indented layout as
                    // StandardPriceGrid; the outer holders are cleared before it is added.
                    Grid grd = new Grid
                    {
                        ColumnDefinitions =
                                                                        {
                                                                            new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
                                                                            new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)}
                                                                        },
                        Padding = new Thickness(30, 0, 0, 0),
                        RowSpacing = 5,
                        ColumnSpacing = 5
                    };
                    int rowCount = 0;
                    grdTieredPricingPaymentDetails.Children.Clear();
                    grd.Children.Clear();
                    tierPriceSL.Children.Clear();
                    foreach (TieredPricing item in model.GroupPlayInput.TieredPricingList)
                    {
                        MyLabel lblLeft = new MyLabel
                        {
                            Style = model.GroupPlayInput.LowestEligiblePrice == item.Price ? CustomStyles.MyTieredPricingHeaderLabelStyle : CustomStyles.MyLabelStyle,
                            Text = item.PriceTag + " :",
                            HorizontalTextAlignment = TextAlignment.Start
                        };
                        MyLabel lblRight = new MyLabel
                        {
                            Style = model.GroupPlayInput.LowestEligiblePrice == item.Price ? CustomStyles.MyTieredPricingHeaderLabelStyle : CustomStyles.MyLabelStyle,
                            Text = "£" + item.Price,
                            HorizontalTextAlignment = TextAlignment.Start
                        };
                        // One auto-height row per tier; the post-increment on the second add moves
                        // the next tier to the next row.
                        grd.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                        grd.Children.Add(lblLeft, 0, rowCount);
                        grd.Children.Add(lblRight, 1, rowCount++);
                    }
                    tierPriceSL.IsVisible = true;
                    tierPriceSL.Children.Add(grd);
                    grdTieredPricingPaymentDetails.Children.Add(tierPriceSL, 0, 0);
                }

                lblPrice.Text = PriceString;
                // PriceString may be empty for signups that cannot be booked here, which hides the
                // line.
                lblPrice.IsVisible = lblPrice.Text.IsNotNullAndEmpty();
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Pairs only. Members already booked and community followers get neither the partner
        /// controls nor the book button. Otherwise the controls appear while signup is open and
        /// hide once the closing date and time have passed, to the minute.
        /// </summary>
        private void LoadSUWithPartner()
        {
            try
            {
                if (model.GpType == GpType.Pairs)
                {
                    if (IsUserAvailable == true || Settings.IsCommunityFollower)
                    {
                        btnBook.IsVisible = false;
                        chkPartner.IsVisible = false;
                        SignUpWithParnerMainLayout.IsVisible = false;
                        SignupWithPartnerStack.IsVisible = false;
                        try
                        {
                            // In the booked or follower branch everything is already hidden, and
                            // the date check hides the same views again.
                            if (!string.IsNullOrEmpty(model.GroupPlayInput.GroupPlayClosingDate.ToString()))
                            {
                                if (model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy").Contains("01-01-0001") == false)
                                {
                                    var Date = model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy");
                                    // GroupPlayClosingTime is turned into text and cut to "HH:mm":
                                    // "18:30:00" gives "18:30", and no time gives "00:00:00",
                                    // meaning midnight.
                                    var Time = model.GroupPlayInput.GroupPlayClosingTime.ToString() == "" ? "00:00:00" : model.GroupPlayInput.GroupPlayClosingTime.ToString();

                                    string fullDateTime = Date + " " + Time.Substring(0, 5);
                                    if (DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) < 0 || DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) == 0)
                                    {
                                        btnBook.IsVisible = false;
                                        chkPartner.IsVisible = false;
                                        SignUpWithParnerMainLayout.IsVisible = false;
                                        SignupWithPartnerStack.IsVisible = false;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.CommanException();
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(model.GroupPlayInput.GroupPlayClosingDate.ToString()))
                        {
                            // A closing date equal to the default DateTime changes no visibility
                            // in this branch.
                            if (model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy").Contains("01-01-0001") == false)
                            {
                                var Date = model.GroupPlayInput.GroupPlayClosingDate.Value.ToString("dd-MM-yyyy");
                                var Time = model.GroupPlayInput.GroupPlayClosingTime.ToString() == "" ? "00:00:00" : model.GroupPlayInput.GroupPlayClosingTime.ToString();

                                string fullDateTime = Date + " " + Time.Substring(0, 5);
                                if (DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) < 0 || DateTime.Compare(DateTime.ParseExact(fullDateTime, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture), DateTime.Now) == 0)
                                {
                                    btnBook.IsVisible = false;
                                    chkPartner.IsVisible = false;
                                    SignUpWithParnerMainLayout.IsVisible = false;
                                    SignupWithPartnerStack.IsVisible = false;
                                }
                                else
                                {
                                    btnBook.IsVisible = true;
                                    // Clearing the picker options makes LoadData hide the status
                                    // row for open pairs signups.
                                    StatusPickerData.Clear();
                                    chkPartner.IsVisible = true;
                                    SignUpWithParnerMainLayout.IsVisible = true;
                                    SignupWithPartnerStack.IsVisible = true;
                                }
                            }
                        }
                        else
                        {
                            btnBook.IsVisible = true;
                            StatusPickerData.Clear();
                            chkPartner.IsVisible = true;
                            SignUpWithParnerMainLayout.IsVisible = true;
                            SignupWithPartnerStack.IsVisible = true;
                        }
                    }
                    // A fresh Existing button is made on every call and placed in the
                    // typed-partner grid.
                    MyButton AddExisting = new MyButton
                    {
                        Style = CustomStyles.SaveButtonStyle,
                        Text = "Existing"
                    };
                    SignupPartnerMemberCheckedGrid.Children.Add(MemberNameEntry, 0, 0);
                    SignupPartnerMemberCheckedGrid.Children.Add(MemberEmailEntry, 1, 0);
                    SignupPartnerMemberCheckedGrid.Children.Add(AddExisting, 2, 0);
                    // New empties the name and email and switches to the typed-partner grid;
                    // Existing switches back to the picker. BtnBook_Clicked checks which grid is
                    // visible to decide which input to validate.
                    AddNewButton.Clicked += ((sender, e) =>
                    {
                        MemberNameEntry.Text = "";
                        MemberEmailEntry.Text = "";
                        SignupPartnerMemberCheckedGrid.IsVisible = true;
                        SignupPartnerCheckedGrid.IsVisible = false;
                    });

                    AddExisting.Clicked += ((sender, e) =>
                    {
                        SignupPartnerMemberCheckedGrid.IsVisible = false;
                        SignupPartnerCheckedGrid.IsVisible = true;
                    });

                    SignUpWithParnerMainLayout.Children.Add(chkPartner);
                    SignUpWithParnerMainLayout.Children.Add(SignupPartnerCheckedGrid);
                    SignUpWithParnerMainLayout.Children.Add(SignupPartnerMemberCheckedGrid);

                    // Unsubscribing first leaves exactly one CheckedChanged handler however often
                    // this runs.
                    chkPartner.CheckedChanged -= chkPartnerChanged;
                    chkPartner.CheckedChanged += chkPartnerChanged;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Fills the date, organiser, repeat and next-session labels; for signups with instance
        /// details it replaces the detail block with a list of dates and venues.
        /// </summary>
        private void LoadDate()
        {
            try
            {
                // Parsing CurrentGroupPlay first means an unparsable value sends control to the
                // catch before any label is set.
                var dt = DateTime.Parse(model.CurrentGroupPlay);
                // Start and finish times are cut to "HH:mm", so the label reads the long date,
                // then "18:30 - 20:00" on the next line.
                var startTime = model.GroupPlayInput?.GroupPlayTime?.ToString().Substring(0, 5);
                var finishTime = model.GroupPlayInput.GroupPlayFinishTime?.ToString().Substring(0, 5);
                lblSUDateTime.Text = model.GroupPlayInput.GroupPlayDate?.ToString("dddd, dd MMMM yyyy") + "\n" + startTime + " - " + finishTime;
                // Add to calendar is offered only when a start or finish time exists.
                stkAddToCalendar.IsVisible = lblSUDateTime.IsVisible = startTime.IsNotNullAndEmpty() || finishTime.IsNotNullAndEmpty();
                if (model.GroupPlayInput.IsNotNull() && model.GroupPlayInput.AssignedCoach.IsNotNullOrEmpty())
                {
                    lblSUOrganiser.Text = "Organiser: " + model.GroupPlayInput.AssignedCoach;
                    lblSUOrganiser.IsVisible = lblSUOrganiser.Text.IsNotNullAndEmpty();
                }
                //Single Date
                if (model.InstanceDetailsForApp.IsNullOrEmpty())
                {
                    // "None" means no repeat; a repeat with an end reads "<schedule> until dd MMMM
                    // yyyy", an indefinite one just the schedule.
                    if (model.GPRepeatSchedule.IsNotNullAndEmpty() && model.GPRepeatSchedule != "None")
                    {
                        try
                        {
                            lblNextSignupRepeat.Text = model.GPRepeatSchedule;
                            if (model.GroupPlayInput.Indefinite == false && model.GroupPlayInput.RepeatUntilDate.IsNotNull())
                            {
                                lblNextSignupRepeat.Text = string.Format("{0} until {1}"
                                    , model.GPRepeatSchedule
                                    , model.GroupPlayInput.RepeatUntilDate.Value.ToString("dd MMMM yyyy"));
                            }
                        }
                        catch (Exception ex)
                        {
                            ex.CommanException();
                        }
                    }
                    lblNextSignupRepeat.IsVisible = lblNextSignupRepeat.Text.IsNotNullAndEmpty();


                    if (model.NextSessionDate.IsNotNullAndEmpty())
                    {
                        lblNextSignupTimeTitle.Text = model.NextSessionDate;
                        lblNextSignupTimeTitle.IsVisible = true;
                    }
                    else
                    {
                        lblNextSignupTimeTitle.IsVisible = false;
                    }

                    if (model.NextSessionTime.IsNotNullAndEmpty())
                    {
                        lblNextSignupTime.Text = model.NextSessionTime;
                        lblNextSignupTime.IsVisible = true;
                    }
                    else
                    {
                        lblNextSignupTime.IsVisible = false;
                    }
                }
                //Multi Date
                else
                {
                    lblNextSignupTime.Text = model.NextSessionTime;
                    lblNextSignupTime.IsVisible = true;
                    var dates = new MyLabel
                    {
                        Style = CustomStyles.CreateCommunityLabelStyle,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = CustomFonts.H3,
                        Text = "Dates"
                    };
                    // Clearing takes the date, organiser and location labels out of the block; the
                    // instance list takes their place.
                    stkSignupDetail.Children.Clear();
                    stkSignupDetail.Children.Add(dates);
                    foreach (var item in model.InstanceDetailsForApp)
                    {
                        MyLabel lblDateTime = new MyLabel
                        {
                            Style = CustomStyles.MyLabelBlackStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H3,
                            Text = item?.DateTime,
                            Margin = new Thickness(15, 1, 0, 0)
                        };

                        MyLabel lblLocation = new MyLabel
                        {
                            Style = CustomStyles.MyLabelBlackStyle,
                            VerticalTextAlignment = TextAlignment.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = CustomFonts.H3,
                        };
                        lblLocation.Text = item?.Venue?.Location;
                        lblLocation.FontFamily = "Nunito-Bold";
                        lblLocation.Margin = new Thickness(15, 0, 0, 1);
                        StackLayout grdLoc = new StackLayout
                        {
                            Padding = 0,
                            Spacing = 0,
                            Children =
                            {
                                lblDateTime,
                                lblLocation
                            }
                        };
                        stkSignupDetail.Children.Add(grdLoc);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }

        }

        /// <summary>
        /// The short label holds the first 150 characters plus a bold "...Read More" when the text
        /// is longer; the full text sits in lblAboutFullDetail, and a tap toggles between them. A
        /// 400-character description shows 150 characters and the link; a 90-character one shows
        /// all 90 and an empty bold span.
        /// </summary>
        private void LoadDescription()
        {
            try
            {
                string text = string.Empty;
                if (model.Description.IsNotNullAndEmpty())
                {

                    text = lblAboutFullDetail.Text = model.Description;
                }
                else
                {
                    // With no description the About section is hidden; text stays empty, so the
                    // short label gets two empty spans.
                    stkAbout.IsVisible = false;
                }
                var charecterValue = "";
                if (text.Length > 150)
                {
                    text = text.Substring(0, 150);
                    charecterValue = "...Read More";
                }

                var str = new FormattedString();
                str.Spans.Add(new Span { Text = text, ForegroundColor = Color.Gray, FontAttributes = FontAttributes.None });
                str.Spans.Add(new Span { Text = charecterValue, ForegroundColor = Color.Gray, FontAttributes = FontAttributes.Bold });

                lblAboutDetail.FormattedText = str;

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// One line per add-on. Owned ones read "&lt;name&gt; - booked"; others read "&lt;name&gt;:
        /// &lt;price&gt; - &lt;spaces&gt;", with a blank price when there is no BestPrice and
        /// "unlimited" when there is no space limit, for example "&lt;name&gt;: Free - unlimited"
        /// or "&lt;name&gt;: &lt;symbol&gt;5 - 3 remaining".
        /// </summary>
        void LoadAddons()
        {
            stkAddOns.Children.Clear();
            if (this.model.GroupPlayInput != null && this.model.GroupPlayInput.Addons.IsNotNullAndEmpty())
            {
                stkAddOns.IsVisible = true;
                stkAddOns.Children.Add(lblAddOnsTitle);
                foreach (var addon in this.model.GroupPlayInput.Addons)
                {
                    string title = addon.Name;
                    if (addon.Owned)
                    {
                        title += " - booked";
                    }
                    else
                    {
                        var price = addon.BestPrice == null ? "" : ToPriceString(addon.BestPrice);
                        var spaces = addon.SpacesLeft.Value == null ? "unlimited" : $"{addon.SpacesLeft.Value} remaining";
                        title += $": {price} - {spaces}";
                    }
                    MyLabel lblTitle = new MyLabel
                    {
                        Style = CustomStyles.MyLabelBlackStyle,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.Gray,
                        FontSize = CustomFonts.H6,
                        Text = title
                    };

                    var grd = new StackLayout
                    {
                        Children = { lblTitle }
                    };
                    stkAddOns.Children.Add(grd);
                }
            }
        }

        /// <summary>
        /// Zero prints "Free"; any other amount prints the currency symbol and two decimals with
        /// ".00" removed, so 12 gives "12" and 7.5 gives "7.50".
        /// </summary>
        public static string ToPriceString(RenraRix.Common.Pricing source)
        {
            if (source.Amount == 0)
            {
                return "Free";
            }
            return source.GetCurrencySymbol() + source.Amount.ToString("0.00").Replace(".00", string.Empty);
        }


        /// <summary>
        /// Appends one tile per item of a session page to the horizontal strip, keeps Load more at
        /// its end, and scrolls to the tile that matches the selected date.
        /// </summary>
        private void LoadSessions(SignupList signupList)
        {
            try
            {
                // Taken off first so the new tiles go before it; it is added back below when the
                // page was full.
                stkUpcoming.Children.Remove(btnLoadMore);
                SignupItem nearestSignup = null;
                // The selected date is parsed invariantly, adjusted to universal time and written
                // as "dd MMM yyyy, HH:mm", the same form as each tile's GroupPlayDate text.
                var selectedDt = DateTime.Parse(model.SelectedDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                var selectedDt1 = selectedDt.ToString("dd MMM yyyy, HH:mm");

                foreach (SignupItem item in signupList.SignupItems)
                {
                    // The server labels today's item with "Today"; it is rewritten as the full
                    // date plus time, for example "dd MMM yyyy, 18:30", so it can match the
                    // selected date.
                    if (item.GroupPlayDate.Contains("Today"))
                    {
                        var tmp1 = DateTime.Parse(item.Date);
                        item.GroupPlayDate = tmp1.ToString("dd MMM yyyy, ") + item.Time;
                    }
                    if (item.GroupPlayDate == selectedDt1)
                    {
                        nearestSignup = item;
                    }
                    DateTime tmp = DateTime.Now;
                    if (item.Time.IsNotNullAndEmpty())
                    {
                        tmp = DateTime.ParseExact(item.Date + " " + item.Time, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        tmp = DateTime.ParseExact(item.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    // ClassId is "yyyy-MM-dd HH:mm", midnight when the item has no time;
                    // LoadDataFromServer finds a tile by comparing this with SessionSelectedDate
                    // in the same format.
                    var classId = tmp.ToString("yyyy-MM-dd HH:mm");

                    var signupUpcomingSession = new SignupUpcomingSession
                    {
                        ClassId = classId,
                    };

                    signupUpcomingSession.LoadData(item);
                    signupUpcomingSession.SessionClicked += SignupSubViewNew_SessionClicked;
                    stkUpcoming.Children.Add(signupUpcomingSession);
                }
                lblUpCominingTitle.IsVisible = stkUpcomingScrollView.IsVisible = stkUpcoming.Children.Count > 0;
                // Load more comes back only when this page had at least 10 items; a shorter page
                // is treated as the last.
                if (signupList.SignupItems.IsNotNullAndEmpty() && signupList.SignupItems.Count >= 10)
                {
                    stkUpcoming.Children.Add(btnLoadMore);
                }

                //Scroll to nearest signup instance
                if (nearestSignup.IsNotNull())
                {
                    // The offset is worked out from a tile step of ContentWidth / 3 + 31: width
                    // 360 gives 151, and index 4 scrolls to 604. The index is within this page
                    // only, and the first item causes no scroll.
                    double spacing = 0.0;

                    if (RenraRix.Helpers.Settings.ContentWidth.IsNotNullOrEmpty())
                    {
                        spacing = Convert.ToDouble(RenraRix.Helpers.Settings.ContentWidth) / 3 + 31;
                    }
                    var index = signupList.SignupItems.IndexOf(nearestSignup);
                    if (index > 0 && spacing > 0)
                    {
                        var offset = index * spacing;
                        stkUpcomingScrollView.ScrollToAsync(offset, 0, true);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Switches the page to its empty state: the status line shows "No future Signups have been
        /// found" when isFuture is true and "No session on this date" otherwise, most sections are
        /// hidden, and the shortcuts are resized because Directions and Add to calendar are now
        /// hidden.
        /// </summary>
        private void LoadNoSessionFound(bool isFuture = false)
        {
            try
            {
                if (isFuture)
                {
                    lblUserCurrentStatus.Text = "No future Signups have been found";
                }
                else
                {
                    lblUserCurrentStatus.Text = "No session on this date";
                }
                lblUserCurrentStatus.IsVisible = true;

                StatusStack.IsVisible = stkMap.IsVisible = stkDirections.IsVisible = stkAddToCalendar.IsVisible = stkChat.IsVisible = slMemberList.IsVisible = slTieredPricing.IsVisible = stkSignupDetail.IsVisible = stkSessionDateTime.IsVisible = lblPrice.IsVisible = false;
                UpdateBannerShortcut();


            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Fetches the details for SessionSelectedDate and copies them into the model, leaving
        /// fields not copied here as they were, then redraws the map and runs LoadData with
        /// loadSession false so the session strip is not fetched again.
        /// </summary>
        private async Task LoadSession()
        {
            try
            {
                var input = new GetGroupPlayDetailsForDateModel()
                {
                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId.StripCollectionName(),
                    GroupPlayManagerId = model.GroupPlayManagerId,
                    SelectedDateForApp = model.SessionSelectedDate.ToString("yyyy-MM-dd HH:mm"),
                    Username = RenraRix.Helpers.Settings.UserName,
                    Lat = MethodExtensions.Lat,
                    Lng = MethodExtensions.Lng
                };
                ShowPopup(progressLoadingView);
                sessionModel = await groupplayServices.GetGroupPlayDetailsForDate(input);
                ClosePopup();
                // With no details for the date the model is left untouched and the empty state is
                // shown.
                if (sessionModel.IsNull())
                {
                    LoadNoSessionFound();
                    return;
                }

                model.AllPlayersWithProfilePic = sessionModel.AllPlayersWithProfilePic;
                model.TeamPlayersWithProfilePic = sessionModel.TeamPlayersWithProfilePic;
                model.AvailablePlayersWithProfilePic = sessionModel.AvailablePlayersWithProfilePic;
                model.ReservedPlayersWithProfilePic = sessionModel.ReservedPlayersWithProfilePic;
                model.NotAvailablePlayersWithProfilePic = sessionModel.NotAvailablePlayersWithProfilePic;
                model.AttendedPlayersWithProfilePic = sessionModel.AttendedPlayersWithProfilePic;
                model.MembersWithProfilePic = sessionModel.MembersWithProfilePic;
                model.CanEditStatus = sessionModel.CanEditStatus;

                model.GroupPlayInput.Id = sessionModel.Id;
                //some other updated
                model.GroupPlayInput.TieredPricingList = sessionModel.TieredPricingList;
                model.GPDateForApp = sessionModel.GPDateForApp;
                model.GroupPlayInput.Location = sessionModel.Location;
                model.GPVenue = sessionModel.Venue;
                model.Distance = sessionModel.Distance;
                model.ChatPosts = sessionModel.chatPosts;
                model.GroupPlayInput.Amount = sessionModel.Amount;
                model.GroupPlayInput.LowestEligiblePrice = sessionModel.LowestEligiblePrice;
                model.GroupPlayInput.EnablePayGate = sessionModel.EnablePayGate;
                // The pay gate stays on only when the effective price is positive: the lowest
                // eligible price when present, otherwise Amount. Lowest 0 with Amount 15 gives 0
                // and switches the pay gate off.
                if (model.GroupPlayInput.EnablePayGate)
                {
                    double amt = sessionModel.LowestEligiblePrice.HasValue ? sessionModel.LowestEligiblePrice.Value : sessionModel.Amount;
                    model.GroupPlayInput.EnablePayGate = amt.IsNotNull() && amt > 0;
                }

                // for getting payment info
                model.GroupPlayInput.Description = sessionModel.Description;
                model.GroupPlayInput.PaymentRecipientId = sessionModel.PaymentRecipientId;
                model.GroupPlayInput.PaymentRecipient = sessionModel.PaymentRecipient;
                model.GroupPlayInput.StripePublishableKey = sessionModel.StripePublishableKey;
                model.GroupPlayInput.MemberBalanceForMerchant = sessionModel.MemberBalanceForMerchant;
                model.GroupPlayInput.EnableOfflinePayments = sessionModel.EnableOfflinePayments;
                model.GroupPlayInput.UrlDisplayText = sessionModel.UrlDisplayText;
                model.GroupPlayInput.Url = sessionModel.Url;

                model.NextSessionDate = sessionModel.nextSessionDate;
                model.NextSessionTime = sessionModel.nextSessionTime;

                model.TeamPlayersWithProfilePicCount = sessionModel.TeamPlayersWithProfilePicCount;
                model.AvailablePlayersWithProfilePicCount = sessionModel.AvailablePlayersWithProfilePicCount;
                model.NotAvailablePlayersWithProfilePicCount = sessionModel.NotAvailablePlayersWithProfilePicCount;
                model.AttendedPlayersWithProfilePicCount = sessionModel.AttendedPlayersWithProfilePicCount;
                model.ReservedPlayersWithProfilePicCount = sessionModel.ReservedPlayersWithProfilePicCount;

                model.GroupPlayInput.MaxPlayers = sessionModel.MaxPlayers;
                model.BookingUrl = sessionModel.BookingUrl;
                model.Group.Id = sessionModel.GroupId;
                model.BookingWindowCompareVal = sessionModel.BookingWindowCompareVal;
                model.GroupPlayInput.Deadline = sessionModel.Deadline;
                model.InstanceDetailsForApp = sessionModel.InstanceDetails;
                model.NotifyParticipantWithPic = sessionModel.NotifyParticipantWithPic;
                model.NotifyParticipantWithPicCount = sessionModel.NotifyParticipantWithPicCount;
                model.StateSafe = sessionModel.StateSafe;
                // The map goes first, which also resizes the shortcuts, then the rest of the page.
                UpdateMap();
                LoadData(false);
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        private async void SignupSubViewNew_SessionClicked(object sender, DateTime e)
        {
            try
            {
                // The tapped date becomes both the signup date and the selected date before
                // LoadSession sends it.
                model.GroupPlayInput.GroupPlayDate = model.SessionSelectedDate = e;
                await LoadSession();
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Feeds the chat view from the current model and redraws it; BasicSignup and
        /// EnhancedFixtures signups get no chat.
        /// </summary>
        private void LoadChat()
        {
            try
            {
                lblChatTitle.IsVisible = customFrameontentChat.IsVisible = stkChat.IsVisible = true;
                if (model.GpType == GpType.BasicSignup || model.GpType == GpType.EnhancedFixtures)
                {
                    stkChat.IsVisible = false;
                    return;
                }

                PlayChat.ManagerName = model.GroupPlayManagerName;
                PlayChat.GPAllPlayers = model.AllPlayersWithProfilePic;
                PlayChat.GPPendingPlayers = model.TeamPlayersWithProfilePic;
                PlayChat.GPAttendingPlayers = model.AvailablePlayersWithProfilePic;
                PlayChat.GPReservePlayers = model.ReservedPlayersWithProfilePic;
                PlayChat.GPUnavailablePlayers = model.NotAvailablePlayersWithProfilePic;
                PlayChat.GPAttendedPlayers = model.AttendedPlayersWithProfilePic;

                PlayChat.ManagerId = model.GroupPlayManagerId;
                PlayChat.AllCommunityMember = model.AllPlayersWithState;
                PlayChat.Action = "GP";
                PlayChat.PlayId = model.GroupPlayInput?.Id;

                // The chat frame is 240 high with posts and 120 without.
                if (model.ChatPosts.IsNotNullAndEmpty() && model.ChatPosts.Count > 0)
                {
                    customFrameontentChat.HeightRequest = 240;
                }
                else
                {
                    customFrameontentChat.HeightRequest = 120;
                }
                PlayChat.Chats = model.ChatPosts;
                try
                {
                    if (model.GroupPlayInput.GroupPlayDate.IsNotNull())
                    {
                        if (model.GroupPlayInput.GroupPlayTime.IsNull())
                            model.GroupPlayInput.GroupPlayTime = new TimeSpan();

                        // The chat receives the session date and start time as "dd/MM/yyyy HH:mm",
                        // written invariantly.
                        PlayChat.SeletedDate = new DateTime(
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Year,
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Month,
                                model.GroupPlayInput.GroupPlayDate.Value.Date.Day,
                                model.GroupPlayInput.GroupPlayTime.Value.Hours,
                                model.GroupPlayInput.GroupPlayTime.Value.Minutes,
                                model.GroupPlayInput.GroupPlayTime.Value.Seconds).ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

                    }
                }
                catch (Exception ex)
                {
                    ex.CommanException();
                }

                // Team-style signups post to "All". Other types build status options only when
                // members are added automatically (AutoAvailable), Grid adding "Passed", and the
                // first option is preselected.
                if (model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures || model.SessionType == Common.Models.GroupPlay.SessionType.Team || model.SessionType == Common.Models.GroupPlay.SessionType.AsaTeamBookingForFirstAssessment || model.SessionType == Common.Models.GroupPlay.SessionType.PayToIncludeYourTeam || model.SessionType == Common.Models.GroupPlay.SessionType.JoinFromMembership)
                {
                    try
                    {
                        PlayChat.SelectedList = "All";
                    }
                    catch (Exception ex)
                    {
                        ex.CommanException();
                    }

                }
                else
                {
                    if (model.GpType == GpType.Grid)
                    {
                        PlayChat.GPPassedPlayers = model.PassedPlayersWithProfilePic;
                    }

                    PlayChat.Options.Clear();
                    if (model.GroupPlayInput.AutoAvailable)
                    {
                        PlayChat.Options.Add(new ListData { Title = "All", Value = "All" });
                        PlayChat.Options.Add(new ListData { Title = "Signed Up", Value = "Attending" });
                        PlayChat.Options.Add(new ListData { Title = "Reserve", Value = "Reserve" });
                        PlayChat.Options.Add(new ListData { Title = "Attended", Value = "Attended" });
                        if (model.GpType == GpType.Grid)
                        {
                            PlayChat.Options.Add(new ListData { Title = "Passed", Value = "Passed" });
                        }
                        PlayChat.selectedTeam = "All";
                    }

                    PlayChat.PostOptionPicker.ItemSource(PlayChat.Options);
                    if (PlayChat.Options.Count > 0)
                    {
                        PlayChat.PostOptionPicker.SetItemValue(PlayChat.Options[0]);
                        PlayChat.PostCommentOptionGrid.IsVisible = true;
                    }
                    else
                    {
                        // Without options the option row is hidden and posts go out without a
                        // choice.
                        PlayChat.PostCommentOptionGrid.IsVisible = false;
                    }
                }

                PlayChat.UpdateChatView(RenraRix.Helpers.Settings.CurrentCommunityId, RenraRix.Helpers.Settings.CurrentCommunityName, null);
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        #endregion

        #region Share  and Locatin
        /// <summary>
        /// Opens the invite page for this signup at the selected date ("dd-MM-yyyy"). Admins and
        /// organisers of a paid signup may override prices for the members they invite.
        /// </summary>
        private void TgrShare_Tapped(object sender, EventArgs e)
        {
            try
            {
                AddMembersInGroupInput addMemberArg = new AddMembersInGroupInput
                {
                    GroupId = model.Group.Id,
                    ActivityId = model.GroupPlayManagerId,
                    GroupPlayId = model.GroupPlayInput.Id,
                    Username = RenraRix.Helpers.Settings.UserName,
                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId,
                    GpType = model.GpType,
                    ActivityType = model.ActivityType,
                    SessionType = model.SessionType,
                    Bookable = model.Bookable,
                    CanOverrideUserPrices = model.IsAdminOrOrganiser && model.GroupPlayInput.Amount.IsNotNull() && model.GroupPlayInput.Amount > 0
                };

                // The push is not awaited, so a failure after navigation starts does not reach
                // this catch.
                Application.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(model.Group.Id, true, false, model.JoinUpUrl, model.GroupPlayManagerName, AddMemberType.SignUp, model.GroupPlayManagerId, model.GpType, model.GroupPlayInput.Id, model.SessionSelectedDate.ToString("dd-MM-yyyy"), addMemberArg, model));
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Asks first, then builds the event. Start is the selected date's day plus the start time;
        /// end is start plus 5 seconds, or that day plus the end time. Start 18:30 with end 20:00
        /// gives 18:30–20:00; with no end time it gives 18:30:00–18:30:05.
        /// </summary>
        private async void TgrAddToCalendar_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (await DisplayAlert("Confirmation", "Do you want to upload this event to your calendar?", "Yes", "No"))
                {
                    CalendarEventInput calEvent = new CalendarEventInput();
                    calEvent.Title = $"{ServiceHelper.AppNameForMessage} signup: {model.GroupPlayManagerName}";
                    calEvent.CalendarId = 1;
                    calEvent.Description = lblAboutFullDetail.Text;
                    calEvent.StartDate = model.SessionSelectedDate;
                    if (model.GroupPlayInput.GroupPlayTime.IsNotNull())
                    {
                        calEvent.StartDate = calEvent.StartDate.Date + model.GroupPlayInput.GroupPlayTime.Value;
                    }
                    calEvent.EndDate = calEvent.StartDate.AddSeconds(5);
                    if (model.GroupPlayInput.GroupPlayEndTime.IsNotNull())
                    {
                        calEvent.EndDate = calEvent.EndDate.Date + (model.GroupPlayInput.GroupPlayEndTime.Value);
                    }
                    calEvent.AddTocalendar();
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Offers a choice of maps app; only iOS with Google Maps installed gets the second option.
        /// The location comes from the tap's parameter with spaces turned into '+', so "Main Hall"
        /// becomes "Main+Hall". Cancel or dismissing the sheet does nothing.
        /// </summary>
        private async void TgrDirection_Tapped(object sender, EventArgs e)
        {
            try
            {
                var result = string.Empty;
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS
                    && DependencyService.Get<IDevice>().GoogleMapInstalled())
                {
                    result = await DisplayActionSheet("Get Venue Location", "Cancel", null
                        , "Open in Maps", "Open in Google Maps");
                }
                else
                {
                    result = await DisplayActionSheet("Get Venue Location", "Cancel", null
                        , "Open in Maps");
                }
                if (result == "Open in Maps")
                {
                    // "Open in Maps" uses a Google Maps web query on Android and Apple Maps on
                    // iOS; other platforms do nothing.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            var uriBase = $"http://maps.google.com/maps?q={((TappedEventArgs)e).Parameter.ToString().Replace(' ', '+')}";
                            Device.OpenUri(new Uri(uriBase));

                            break;
                        case Device.iOS:
                            var url = @"http://maps.apple.com/maps?q={0}";
                            Device.OpenUri(new Uri(String.Format(url, (((TappedEventArgs)e).Parameter.ToString()).Replace(' ', '+'))));
                            break;
                        default:
                            break;
                    }
                }

                else if (result == "Open in Google Maps")
                {
                    // Uses the Google Maps app's own URL scheme, offered only on iOS where that
                    // app is installed.
                    var url = @"comgooglemaps://?q={0}";
                    Device.OpenUri(new Uri(string.Format(url, (((TappedEventArgs)e).Parameter.ToString()).Replace(' ', '+'))));
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from the payment,
        /// eligibility, invite and membership pages.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The map is drawn only on the first appearance; a date change redraws it through
            // LoadSession.
            if (IsFirstTimeMapLoad)
            {
                IsFirstTimeMapLoad = false;

                UpdateMap();
            }

            #region Update Notification for ..
            // The notice flag is recomputed here without the booked and closed conditions LoadData
            // uses; LoadUserStatus below reads it.
            if (model.MaxSpaces > 0 && model.EnableParticipantNotifySafe && model.RemainingSport == 0)
            {
                isNotifyMe = true;
            }
            else
            {
                isNotifyMe = false;
            }
            #endregion

            // Other pages set these flags after changing the signup. They are cleared before the
            // reload so the next appearance does not reload again, and the ladder and challenge
            // results are flagged too.
            if (MethodExtensions.RefreshGroupPlayManager || MethodExtensions.RefreshGroupPlayMembers || MethodExtensions.RefreshGroupPlaySession)
            {
                ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                MethodExtensions.RefreshLadderList = true;
                MethodExtensions.RefreshGroupPlayManager = false;
                MethodExtensions.RefreshGroupPlayMembers = false;
                MethodExtensions.RefreshGroupPlaySession = false;
                LoadDataFromServer();
            }
            else if (!IsVirtualSignup)
            {
                // Without a reload, status controls are refreshed only for flexible-date signups
                // and non-individual sessions that are not virtual.
                if (model.GpType == GpType.FlexibleDates || model.SessionType != Common.Models.GroupPlay.SessionType.Individual)
                {
                    LoadUserStatus();
                }
            }

            // for Go back from finder link to sign up page.
            try
            {
                // Unless the page came from My Play or the finder flag is set, a finder web view
                // page directly beneath this one is removed so Back skips it. Count − 2 is the
                // page below; with a single page the index is −1 and the catch absorbs the
                // exception.
                if (!isFromMyPlay && !SynorexFinderAutoLoginWebViewPage.IsFromFinder)
                {
                    var navigationStack = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack;
                    int previndex = navigationStack.Count;
                    Page currentPage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[previndex - 2];
                    if (currentPage.GetType().Name == typeof(SynorexFinderAutoLoginWebViewPage).Name)
                    {
                        (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(currentPage);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// Toggles between the 150-character summary and the full description.
        /// </summary>
        private void TgrReadMore_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (lblAboutDetail.IsVisible)
                {
                    lblAboutDetail.IsVisible = false;
                    lblAboutFullDetail.IsVisible = true;
                }
                else
                {
                    lblAboutDetail.IsVisible = true;
                    lblAboutFullDetail.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        #endregion

        #region Book
        /// <summary>
        /// Main booking handler. The order is: closed and awaiting checks, types that book through
        /// the finder web view, partner signup, eligibility, membership pay gate, then price,
        /// reserve prompt and either payment or a direct booking.
        /// </summary>
        private async void BtnBook_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A closed signup ignores the tap unless the button reads "Book Another"; a
                // pending membership application also ignores it.
                if ((IsSignupClosed && btnBook.Text != "Book Another") || (IsUserUnavailable && model.GpType == GpType.Membership))
                {
                    return;
                }

                // Members not yet in the group on these types go to
                // ChangeMemberStatus("MakeAvailable", true). There, FlexibleDates, Daily, Grid,
                // Membership and any non-individual session open the finder web view with
                // BookingUrl, while AssessmentAsATeam or EnhancedFixtures with an Individual
                // session continue to eligibility and booking.
                if (!model.IsAlreadyMember)
                {
                    if (model.GpType == GpType.AssessmentAsATeam || model.GpType == GpType.FlexibleDates || model.GpType == GpType.EnhancedFixtures || model.GpType == GpType.Grid || model.GpType == GpType.Daily || model.GpType == GpType.Membership || model.SessionType != Common.Models.GroupPlay.SessionType.Individual)
                    {
                        ChangeMemberStatus("MakeAvailable", true);
                        return;
                    }
                }

                // Individual and Team types always book through the finder web view.
                if (model.GpType == GpType.Individual || model.GpType == GpType.Team)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(model.BookingUrl));
                    return;
                }

                // With the partner box ticked the booking goes through CheckIsPartnerSignup.
                // Picker mode needs a picked member; typed mode needs a name and an email that
                // passes EmailBehav. Missing details give a message suggesting to untick the box.
                if (chkPartner.Checked)
                {
                    var partnerMissingMessage = "You have selected to sign up with a partner but have not specified your partner. You can do this later if you don’t know who your partner is yet. Just unselect ‘Sign up with partner’ and click Sign up";
                    if (SignupPartnerCheckedGrid.IsVisible)
                    {
                        if (MemberPicker.SelectedItem == null)
                        {
                            await DisplayAlert("Failed", partnerMissingMessage, "Cancel");
                            return;
                        }
                        CheckIsPartnerSignup();
                        return;
                    }
                    if (string.IsNullOrEmpty(MemberNameEntry.Text) || string.IsNullOrEmpty(MemberEmailEntry.Text))
                    {
                        await DisplayAlert("Failed", partnerMissingMessage, "Cancel");
                        return;
                    }
                    if (!string.IsNullOrEmpty(MemberEmailEntry.Text) && !EmailBehav.IsValid)
                    {
                        await DisplayAlert("Failed", "Please insert correct email", "Cancel");
                        return;
                    }
                    CheckIsPartnerSignup();
                    return;
                }

                var input = new BaseCommunityInput
                {
                    Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                    InnerId = model.GroupPlayManagerId,
                    MemberId = RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId,
                    ActivityType = ActivityType.GroupPlay,
                    Username = RenraRix.Helpers.Settings.UserName
                };

                ShowPopup(progressLoadingView);
                // Eligibility is checked for the signed-in member; a null result counts as no
                // extra conditions.
                var linkedResult = await groupplayServices.CheckEligibility_V2(input);
                ClosePopup();
                if (linkedResult != null)
                {
                    if (linkedResult.UserDataToDisplayForMobile != null || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                    {
                        if (linkedResult.UserNotActive)
                        {
                            DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team");
                            return;
                        }

                        if ((linkedResult.UserDataToDisplayForMobile != null && linkedResult.UserDataToDisplayForMobile.Count > 0) || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                        {
                            // A membership with conditions hands the eligibility page the product
                            // ids and pay-gate details so it can continue into the membership
                            // checkout.
                            if (model.GpType == GpType.Membership)
                            {
                                // Product ids are joined with commas: "p1,p2".
                                var productIds = model.MembershipProductList.IsNotNullAndEmpty() ? model.MembershipProductList.Select(x => x.Id).ToList() : null;
                                var payGateDetails = new MembershipPayGateDetails();
                                if (productIds.IsNotNullAndEmpty())
                                {
                                    payGateDetails.ProductIdList = string.Join(",", productIds);
                                }
                                payGateDetails.SUGroupId = model.Group.Id;
                                payGateDetails.InnerId = model.GroupPlayInput.Id;

                                var productInput = new MembershipProductInputForMobile
                                {
                                    ProductList = productIds,
                                    CommunityId = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                                    Username = RenraRix.Helpers.Settings.UserName,
                                    GpId = model.GroupPlayInput.Id,
                                    GpmId = model.GroupPlayManagerId,
                                    SubCommunityId = MethodExtensions.SubCommunityId
                                };
                                var membershipData = new MembershipData
                                {
                                    MembershipPayGateDetails = payGateDetails,
                                    MembershipProductInputForMobile = productInput
                                };

                                await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(model.GroupPlayManagerId, linkedResult.MemberId, RenraRix.Helpers.Settings.UserName, linkedResult, RenraRix.Helpers.Settings.FirstName, "", true, input.Id, "", membershipData, false, "", "", true, default(GpType), 0d, false, null, "", false));
                                return;
                            }

                            // The eligibility page is given the lowest eligible price when
                            // present, otherwise Amount.
                            var eligibleAmount = model.GroupPlayInput.LowestEligiblePrice.HasValue ? model.GroupPlayInput.LowestEligiblePrice : model.GroupPlayInput.Amount;
                            await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(model.GroupPlayManagerId, linkedResult.MemberId, RenraRix.Helpers.Settings.UserName, linkedResult, RenraRix.Helpers.Settings.FirstName, "", true, input.Id, "", null, false, "", "", true, model.GpType, eligibleAmount, false, null, "", false));
                        }
                        return;
                    }
                }

                // A membership without extra conditions asks the server for its pay gate.
                if (model.GpType == GpType.Membership)
                {
                    ShowPopup(progressLoadingView);
                    var membershipInput = new MembershipProductInputForMobile
                    {
                        ProductList = model.MembershipProductList.IsNotNullAndEmpty() ? model.MembershipProductList.Select(x => x.Id).ToList() : null,
                        CommunityId = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                        Username = RenraRix.Helpers.Settings.UserName,
                        GpId = model.GroupPlayInput.Id,
                        GpmId = model.GroupPlayManagerId,
                        SubCommunityId = MethodExtensions.SubCommunityId
                    };
                    MethodExtensions.AppMembershipLog("Call Membership Sign Up Service", null);
                    var payGate = await membershipService.GetMembershipSUPayGate(membershipInput);
                    ClosePopup();
                    if (payGate != null)
                    {
                        if (payGate.Errors != null && payGate.Errors.Count > 0)
                        {
                            await MethodExtensions.ErrorMessage(null, payGate.Errors[0]);
                            return;
                        }

                        // The page beneath decides what follows: coming from the membership list
                        // returns there, otherwise a new list page is pushed.
                        var navigationStack = ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack;
                        Page previousPage = navigationStack[navigationStack.Count - 2];
                        bool isFromMembershipList = previousPage.IsNotNull() && previousPage.GetType().Name == typeof(MembershipListPage).Name;

                        // A free product needs no payment; memberships are flagged for refresh and
                        // the flow goes back to, or on to, the membership list.
                        if (payGate.IsFreeProduct)
                        {
                            MethodExtensions.AppMembershipLog("Free membership sign up process is done.", null);
                            MethodExtensions.RefreshMembership = true;
                            if (isFromMembershipList)
                            {
                                _ = Application.Current.MainPage.Navigation.PopAsync();
                                return;
                            }
                            MethodExtensions.RefreshGroupPlayManager = true;
                            _ = Application.Current.MainPage.Navigation.PushAsync(new MembershipListPage(null, true));
                            return;
                        }

                        MethodExtensions.AppMembershipLog("Paid membership sign up process is start.", null);
                        var productIds = model.MembershipProductList.IsNotNullAndEmpty() ? model.MembershipProductList.Select(x => x.Id).ToList() : null;
                        if (productIds.IsNotNullAndEmpty())
                        {
                            payGate.ProductIdList = string.Join(",", productIds);
                        }
                        payGate.SUGroupId = model.Group.Id;
                        payGate.InnerId = model.GroupPlayInput.Id;

                        // For a paid product the pay-gate details are handed to the existing list
                        // page before popping back, or to a new list page that is pushed.
                        if (isFromMembershipList)
                        {
                            ((MembershipListPage)previousPage).membershipPayGateDetails = payGate;
                            _ = Application.Current.MainPage.Navigation.PopAsync();
                            return;
                        }
                        MethodExtensions.RefreshGroupPlayManager = true;
                        var membershipListPage = new MembershipListPage(null, true);
                        membershipListPage.membershipPayGateDetails = payGate;
                        _ = Application.Current.MainPage.Navigation.PushAsync(membershipListPage);
                        return;
                    }
                    await MethodExtensions.ErrorMessage(null, null);
                    return;
                }

                // Booking request for the signed-in member; Id is the community id after its first
                // "/".
                var data = new MovePlayers
                {
                    ActionType = "MakeAvailable",
                    Category = model.Category,
                    Id = RenraRix.Helpers.Settings.CurrentCommunityId.Substring(RenraRix.Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1),
                };
                data.AvailablePlayers.Add(RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId);
                data.GroupPlayId = model.GroupPlayInput.Id;
                data.GroupPlayManagerId = model.GroupPlayManagerId;
                data.Username = RenraRix.Helpers.Settings.UserName;
                data.GroupPlayDateTime = model.GroupPlayInput.GroupPlayDate.GroupPlayDateTime(model.GroupPlayInput.GroupPlayTime);
                data.MakeRefundOnRemove = true;
                data.GpType = model.GpType;
                data.IsLadderSignup = model.IsLadderSignup;
                data.ActivityType = model.ActivityType;

                double? amount = null;
                // Pairs ask the server for the price of the member alone, with no partner given.
                if (model.GpType == GpType.Pairs)
                {
                    try
                    {
                        GetLowestSignupPriceInput priceInput = new GetLowestSignupPriceInput();
                        priceInput.CommunityId = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection;
                        priceInput.ActivityId = model.GroupPlayManagerId;
                        priceInput.MembersId = model.LoggedOnUserId;
                        priceInput.IsMemberSignedup = false;
                        ShowPopup(progressLoadingView);
                        var priceResult = await GroupPlayServices.GetLowestSignupPrice(priceInput);
                        ClosePopup();
                        if (priceResult != null)
                        {
                            amount = Convert.ToDouble(priceResult);
                        }
                        else
                        {
                            await DisplayAlert("Failed", priceResult, "Cancel");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        ClosePopup();
                        ex.CommanException();
                        return;
                    }
                }
                else
                {
                    // Other types pay the lowest eligible price when present, otherwise Amount.
                    amount = model.GroupPlayInput.LowestEligiblePrice.HasValue ? model.GroupPlayInput.LowestEligiblePrice : model.GroupPlayInput.Amount;
                }

                bool makeReserve = false;
                // A full paid signup (pay gate on, price above 0, a cap set and the available
                // count at or above it) asks for confirmation: with a cap of 12 and 12 booked,
                // Continue books onto the reserve without paying now, and Cancel restores the
                // controls and stops.
                if (model.GroupPlayInput.EnablePayGate && amount.IsNotNull() && amount > 0 && model.GroupPlayInput.MaxPlayers != 0 && model.AvailablePlayersWithProfilePicCount >= model.GroupPlayInput.MaxPlayers)
                {
                    if (await DisplayAlert("", RenraRix.Common.ApplicationConfiguration.ReserveConfirmationMessageApp, "Continue", "Cancel"))
                    {
                        makeReserve = true;
                    }
                    else
                    {
                        LoadUserStatus();
                        return;
                    }
                }

                // Paid bookings that are not going to the reserve move to the payment page.
                if (!makeReserve && model.GroupPlayInput.EnablePayGate && amount.IsNotNull() && amount > 0)
                {
                    data.GroupPlayManagerName = model.GroupPlayManagerName;
                    data.EnablePayGate = model.GroupPlayInput.EnablePayGate;
                    data.SignupAmount = model.GroupPlayInput.Amount;

                    var thisMakePayment = new MakePaymentModel
                    {
                        RoutInfo = "GroupPlay",
                        MerchantId = model.GroupPlayInput.PaymentRecipientId,
                        MerchantName = model.GroupPlayInput.PaymentRecipient,
                        StripeKey = model.GroupPlayInput.StripePublishableKey,
                        ChargeAmount = amount.Value,
                        CurrentBalance = model.GroupPlayInput.MemberBalanceForMerchant,
                        EventName = model.GroupPlayManagerName,
                        EventDate = model.GroupPlayInput.GroupPlayDate.GetValueOrDefault(),
                        EnableOfflinePayments = model.GroupPlayInput.EnableOfflinePayments
                    };
                    // Pairs list only the signed-in member among the members the payment covers on
                    // this path.
                    if (model.GpType == GpType.Pairs)
                    {
                        data.PaymentMembersCount = RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId;
                    }

                    // A fitness challenge joined by a non-member goes through the fitness trackers
                    // page first, carrying the booking and the payment.
                    if (model.ChallengeType == ChallengeType.Fitness && !model.AlreadyGroupMember)
                    {
                        _ = Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, thisMakePayment, false, string.Empty, model.ChallengeId));
                        return;
                    }
                    _ = Application.Current.MainPage.Navigation.PushAsync(new MakePayment(thisMakePayment, null, data));
                    return;
                }

                if (model.ChallengeType == ChallengeType.Fitness && !model.AlreadyGroupMember)
                {
                    _ = Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, null, false, string.Empty, model.ChallengeId));
                    return;
                }

                // No payment is due, so the booking is posted directly.
                string resultupdate = "";
                ShowPopup(progressLoadingView);
                resultupdate = await groupplayServices.UpdateGroupPlayPlayerAvailable(data);
                ClosePopup();
                if (resultupdate == "Success")
                {
                    SuccessfullySignupOrRemoved(false, true, false);
                    MethodExtensions.RefreshLadderList = true;
                    // A basic signup leaves the page once joined; other types stay and show a
                    // toast.
                    if (data.GpType == GpType.BasicSignup)
                    {
                        _ = Application.Current.MainPage.Navigation.PopAsync();
                        return;
                    }
                    DependencyService.Get<IToastNotification>().ShowMessage("Success");
                    return;
                }
                await DisplayAlert("Failed", resultupdate, "Cancel");
            }
            catch (Exception ex)
            {
                // Any exception in this handler is logged under the membership sign-up label
                // before being passed on.
                MethodExtensions.AppMembershipLog("Call Membership Sign Up Service", ex);
                ex.CommanException();
            }
        }
        #endregion

        #region LoadProfilePictrure
        /// <summary>
        /// Builds the attendee row: a count pill with the remaining and full labels on top, and
        /// below it overlapping avatars of booked members beside an arrow. On failure it returns a
        /// hidden empty stack.
        /// </summary>
        private StackLayout LoadProfilePic()
        {
            try
            {

                // x_Margin is each avatar's left offset; count runs one ahead of the avatars
                // added.
                double x_Margin = 1;
                int count = 1;

                AbsoluteLayout memberImageMainLayout = new AbsoluteLayout
                {
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Fill,
                };

                MyImage imgDropDown = new MyImage
                {
                    Style = CustomStyles.SliderUserImageStyle,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFit,
                    TintColor = CustomColors.IXVODEXLightGray,
                    Source = CustomImages.UpImageSource,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 15,
                    WidthRequest = 15
                };

                StackLayout arrowLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                arrowLayout.Children.Add(memberImageMainLayout);
                arrowLayout.Children.Add(imgDropDown);

                CustomFrameBorder lblRemainingTemp = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.End,
                    Padding = new Thickness(10, 0, 10, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 7,
                    Radius = 7,
                    BackgroundColor = Color.Transparent,
                    HasShadow = false,
                    BorderColor = CustomColors.LightBlue,
                    BorderWidth = Device.RuntimePlatform == Device.iOS ? 1.5 : 2.0,
                    HeightRequest = 30,
                    MinimumHeightRequest = 30,
                    Margin = 0,
                    Content = lblHeader
                };
                StackLayout internalLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { lblRemainingTemp, lblRemaining, lblSignupFullForCount }
                };

                StackLayout sl = new StackLayout()
                {
                    Padding = 0,
                    Spacing = 7,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { internalLayout, arrowLayout }
                };

                if (model.AvailablePlayersWithProfilePic.IsNotNullAndEmpty())
                {
                    foreach (MemberWithProfilePic item in model.AvailablePlayersWithProfilePic)
                    {
                        // count starts at 1 and goes up before each avatar, so the loop stops
                        // after 11 avatars.
                        if (count == 12)
                            break;

                        count++;

                        // Members without a photo get a placeholder photo written into the model's
                        // own item.
                        if (item.ProfilePhoto.IsNull() || item.ProfilePhoto.Url.IsNullOrEmpty())
                            item.ProfilePhoto = new Photo { Url = "personfill.png" };

                        CachedImage cachedImage = new CachedImage
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 35,
                            MinimumHeightRequest = 35,
                            WidthRequest = 35,
                            MinimumWidthRequest = 35,
                            DownsampleToViewSize = true,
                            Aspect = Aspect.AspectFit,
                            CacheDuration = TimeSpan.FromHours(1),
                            RetryCount = 3,
                            RetryDelay = 500,
                            TransformPlaceholders = true,
                            LoadingPlaceholder = CustomImages.PersonIconSource,
                            ErrorPlaceholder = CustomImages.PersonIconSource,
                            Source = item.ProfilePhoto?.Url,
                            Transformations = {
                            new CircleTransformation ((Device.RuntimePlatform == Device.iOS ? 10 : 10), "#ffffff")
                            }
                        };
                        StackLayout cachedImageStack = new StackLayout
                        {
                            HeightRequest = 35,
                            MinimumHeightRequest = 35,
                            WidthRequest = 35,
                            MinimumWidthRequest = 35,
                            Children =
                        {
                           cachedImage

                        },
                            Margin = new Thickness(x_Margin, 0, 0, 0)
                        };

                        AbsoluteLayout.SetLayoutFlags(cachedImageStack, AbsoluteLayoutFlags.PositionProportional);
                        AbsoluteLayout.SetLayoutBounds(cachedImageStack, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                        memberImageMainLayout.Children.Add(cachedImageStack);
                        // Avatars are 35 wide and placed 25 apart, overlapping by 10: offsets 1,
                        // 26, 51 and so on up to 251 for eleven avatars.
                        x_Margin += 25;
                    }
                }


                // for make availave
                if (model.IsAdminOrOrganiser || model.IsUserOrganiser || model.IsUserNetworkAdmin)
                {
                    // Only admins, organisers or network admins can tap through to the player
                    // list.
                    sl.GestureRecognizers.Add(tgrPLayerList);
                }

                return sl;

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
            return new StackLayout { IsVisible = false };
        }
        #endregion

        #region Update layouts after post back

        //For Status as Attending, Reserved, Passed, Attened
        public async void ChangeMemberStatusForSingleSignup(string action)
        {
            // Sends one status change for single-signup types, with the server action taken
            // straight from the picked value, for example "RemoveFromReserve".
            try
            {
                var refund = false;
                // Paid signups ask about a refund; only "Yes" refunds, and Cancel or No both go
                // ahead without one.
                if (model.GroupPlayInput.EnablePayGate)
                {
                    var refundOption = await (((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage)).DisplayActionSheet("Do you want to include a refund?", "Cancel", null, "Yes", "No");
                    refund = refundOption == "Yes" && model.GroupPlayInput.EnablePayGate;
                }

                var data = new MovePlayers
                {
                    ActionType = action,
                    GpType = model.GpType,
                    Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    AvailablePlayers = new List<string> { RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId },
                    GroupPlayId = model.GroupPlayInput.Id,
                    GroupPlayManagerId = model.GroupPlayManagerId,
                    Username = RenraRix.Helpers.Settings.UserName,
                    GroupPlayDateTime = model.GroupPlayInput.GroupPlayDate.GroupPlayDateTime(model.GroupPlayInput.GroupPlayTime),
                    MakeRefundOnRemove = refund,
                    IsLadderSignup = model.IsLadderSignup,
                    ActivityType = model.ActivityType,
                };

                // Removing from passed also lists the member in PassedPlayers.
                if (action == "RemoveFromPassed")
                {
                    data.PassedPlayers = new List<string> { RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId };
                }

                // Pairs send the logged-on user with PartnerMemberId, which is set only after a
                // partner check has run on this page.
                if (model.GpType == GpType.Pairs)
                {
                    var members = new List<string>();
                    members.Add(model.LoggedOnUserId);
                    members.Add(PartnerMemberId);
                    if (members != null)
                    {
                        var pair = new Pair();
                        pair.Members = members;
                        data.DoublesPair = pair;
                    }
                }

                string resultupdate = "";
                ShowPopup(progressLoadingView);
                resultupdate = await groupplayServices.UpdateGroupPlayPlayerAvailable(data);
                ClosePopup();
                if (resultupdate == "Success")
                {
                    SuccessfullySignupOrRemoved(false, true, true);
                    MethodExtensions.RefreshLadderList = true;
                    // After leaving the attending list the button text becomes lowercase "book"
                    // until LoadData rewrites it.
                    if (action == "RemoveFromAvailable")
                        btnBook.Text = "book";

                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        //For Availables 
        public async void ChangeMemberStatus(string Action, bool Ispending = false)
        {
            // Status change for booking and team-style paths. Some first bookings open the finder
            // web view; others check eligibility, may ask to join the reserve, may move to payment
            // or the fitness trackers page, and otherwise post the change and refresh.
            try
            {
                // A first booking (Ispending) of FlexibleDates, Daily, Grid, Membership or any
                // non-individual session goes to the finder web view with BookingUrl instead.
                if (((model.GpType == GpType.FlexibleDates || model.GpType == GpType.Daily || model.GpType == GpType.Grid || model.GpType == GpType.Membership || model.SessionType != Common.Models.GroupPlay.SessionType.Individual) && Action == "MakeAvailable") && Ispending)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SynorexFinderAutoLoginWebViewPage(model.BookingUrl));
                    return;
                }

                var input = new BaseCommunityInput
                {
                    Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    RavenId = RenraRix.Helpers.Settings.CurrentCommunityId,
                    InnerId = model.GroupPlayManagerId,
                    MemberId = RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId,
                    ActivityType = ActivityType.GroupPlay,
                    Username = RenraRix.Helpers.Settings.UserName
                };

                // Closes any open popup, such as the cancel confirmation, before the loading
                // overlay is shown.
                ClosePopup();
                ShowPopup(progressLoadingView);
                // Eligibility is checked for every action, removals included; when conditions
                // apply, the eligibility page receives the action and the selected date.
                var linkedResult = await groupplayServices.CheckEligibility_V2(input);
                ClosePopup();
                if (linkedResult != null)
                {
                    if (linkedResult.UserDataToDisplayForMobile != null || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                    {
                        if (linkedResult.UserNotActive)
                        {
                            DependencyService.Get<IToastNotification>().ShowMessage("This user is not yet active in your community and may not join this team");
                            return;
                        }

                        if ((linkedResult.UserDataToDisplayForMobile != null && linkedResult.UserDataToDisplayForMobile.Count > 0) || linkedResult.AndGroupsAndOrGroups.IsNotNullAndEmpty())
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataTeamEligibiltyPage(input.InnerId, linkedResult.MemberId, Settings.UserName, linkedResult, Settings.FirstName, "", true, input.Id, Action, null, false, "", "", true, default(GpType), null, false, model.SessionSelectedDate, "", false));
                        }
                        return;
                    }
                }

                // GroupPlayDateTime is the selected date written invariantly as "dd/MM/yyyy
                // HH:mm".
                var data = new MovePlayers
                {
                    ActionType = Action,
                    Id = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    AvailablePlayers = new List<string> { RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId },
                    GroupPlayId = model.GroupPlayInput.Id,
                    GroupPlayManagerId = model.GroupPlayManagerId,
                    Username = RenraRix.Helpers.Settings.UserName,
                    GroupPlayDateTime = model.SessionSelectedDate.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                    MakeRefundOnRemove = true,
                    GpType = model.GpType,
                    IsLadderSignup = model.IsLadderSignup,
                    ActivityType = model.ActivityType,
                };

                if (model.GpType == GpType.Pairs)
                {
                    var members = new List<string>();
                    members.Add(model.LoggedOnUserId);
                    members.Add(PartnerMemberId);
                    if (members != null)
                    {
                        var pair = new Pair();
                        pair.Members = members;
                        data.DoublesPair = pair;
                    }
                }
                // Price is the lowest eligible price when present, otherwise Amount.
                var amount = model.GroupPlayInput.LowestEligiblePrice.HasValue ? model.GroupPlayInput.LowestEligiblePrice : model.GroupPlayInput.Amount;
                bool makeReserve = false;
                // The reserve prompt is shown only to members not already booked, on the same
                // full-and-paid test as BtnBook_Clicked.
                if (model.GroupPlayInput.EnablePayGate && amount.IsNotNull() && amount.Value > 0 && IsUserAvailable == false && model.GroupPlayInput.MaxPlayers != 0 && model.AvailablePlayersWithProfilePicCount >= model.GroupPlayInput.MaxPlayers)
                {
                    bool result = await DisplayAlert("", RenraRix.Common.ApplicationConfiguration.ReserveConfirmationMessageApp, "Continue", "Cancel");
                    if (result)
                    {
                        makeReserve = true;
                    }
                    else
                    {
                        LoadUserStatus();
                        return;
                    }
                }

                // Payment is taken only for a first booking (Ispending) on a paid signup that does
                // not add members automatically and is not going onto the reserve.
                if (!makeReserve && !model.AutoAvailable && model.GroupPlayInput.EnablePayGate && Ispending && amount.IsNotNull() && amount.Value > 0)
                {
                    data.GroupPlayManagerName = model.GroupPlayManagerName;
                    data.EnablePayGate = model.GroupPlayInput.EnablePayGate;
                    var thisMakePayment = new MakePaymentModel
                    {
                        RoutInfo = "GroupPlay",
                        MerchantId = model.GroupPlayInput.PaymentRecipientId,
                        MerchantName = model.GroupPlayInput.PaymentRecipient,
                        StripeKey = model.GroupPlayInput.StripePublishableKey,
                        ChargeAmount = amount.Value,
                        CurrentBalance = model.GroupPlayInput.MemberBalanceForMerchant,
                        EventName = model.GroupPlayManagerName,
                        EventDate = model.SessionSelectedDate,
                        EnableOfflinePayments = model.GroupPlayInput.EnableOfflinePayments

                    };
                    if (model.ChallengeType == ChallengeType.Fitness && !model.AlreadyGroupMember)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, thisMakePayment, false, string.Empty, model.ChallengeId));
                        return;
                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new MakePayment(thisMakePayment, null, data));
                    return;
                }

                // A free first booking on a fitness challenge by a non-member still goes through
                // the fitness trackers page.
                if (Ispending && model.ChallengeType == ChallengeType.Fitness && !model.AlreadyGroupMember)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new Views.FitnessTrackers.FitnessTrackersPage(true, data, null, false, string.Empty, model.ChallengeId));
                    return;
                }

                string result1 = "";
                ShowPopup(progressLoadingView);
                result1 = await groupplayServices.UpdateGroupPlayPlayerAvailable(data);
                ClosePopup();
                if (result1 == "Success")
                {
                    // Basic signups and enhanced fixtures leave the page after success, with the
                    // challenge results flagged for refresh.
                    if (data.GpType == GpType.BasicSignup || data.GpType == GpType.EnhancedFixtures)
                    {
                        ChallengeLeaderboardPageViewModel.ResultSaveRefreshData = ChallengeAdminResultsPageViewModel.ResultSaveRefreshData = true;
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        // The popup on the top page is closed, the page reloads with a toast, and
                        // the cancel counter goes back to 0 so a later cancel can act again.
                        SuccessfullySignupOrRemoved(false, true, true);
                        CancelBookingClickCount = 0;
                    }



                }
                else
                {
                    await DisplayAlert("Failed", result1, "Cancel");
                }

            }
            catch (Exception ex)
            {
                // Any failure shows a generic alert after CommanException.
                ex.CommanException();
                await DisplayAlert("Failed", "Something went wrong!", "Cancel");
            }



        }


        private void cancelSignupSubView_CancellationAction(object sender, bool e)
        {
            // The first call sets the counter to 1, so repeat calls do nothing until a successful
            // ChangeMemberStatus resets it. Attending leads to RemoveFromAvailable and Reserved to
            // RemoveFromReserve; other statuses send nothing but still set the counter.
            if (CancelBookingClickCount == 0)
            {
                CancelBookingClickCount = 1;
                if (UserCurrentStatus == "Attending")
                {
                    ChangeMemberStatus("RemoveFromAvailable");
                }
                else if (UserCurrentStatus == "Reserved")
                {
                    ChangeMemberStatus("RemoveFromReserve");
                }
            }
        }
        #endregion

        #region Status Change
        private async void StatusPicker_SelectedIndexChanged(object sender, ListData e)
        {
            try
            {
                string action = e.Value;
                // Single-signup types need a user or community subscription and pass the picked
                // value straight through as the server action; without one the upgrade view is
                // shown.
                if (model.GpType == GpType.Individual || model.GpType == GpType.Grid || model.GpType == GpType.Daily || model.SessionType == Common.Models.GroupPlay.SessionType.ExternalBooking || model.SessionType == Common.Models.GroupPlay.SessionType.BasicSignup || model.SessionType == Common.Models.GroupPlay.SessionType.Venue || model.SessionType == Common.Models.GroupPlay.SessionType.Perpetual)
                {
                    if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                    {
                        ChangeMemberStatusForSingleSignup(action);
                    }
                    else
                    {
                        ShowSubscriptionUpgradeView();
                    }
                }
                else if (model.GpType == GpType.Pairs)
                {
                    // Pairs: any picked value removes the member from their slot; the server's
                    // reply is shown as it is and the signup reloads.
                    string result;
                    var input = new RemoveMemberFromSlotInput
                    {
                        CommunityId = RenraRix.Helpers.Settings.CurrentCommunityIdWithoutCollection,
                        MemberId = RenraRix.Helpers.Settings.CurrentCommunityCurrentMemberId,
                        GroupId = model.GroupPlayManagerId
                    };
                    ShowPopup(progressLoadingView);
                    result = await GroupPlayServices.RemoveMemberFromSlot(input);
                    ClosePopup();
                    await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Information", result, "OK");

                    LoadDataFromServer();
                }
                else
                {
                    #region Attending
                    if (action == "Attending")
                    {
                        // Attending from Pending, or from the feed shortcut (null sender), is a
                        // first booking with Ispending set; from Unavailable or Attended it uses
                        // the matching move action. This path has no subscription check, unlike
                        // the actions below.
                        if (UserCurrentStatus == "Pending" || sender.IsNull())
                        {
                            ChangeMemberStatus("MakeAvailable", true);

                        }
                        else if (UserCurrentStatus == "Unavailable")
                        {
                            ChangeMemberStatus("MakeAvailableFromUnavailable");

                        }
                        else if (UserCurrentStatus == "Attended")
                        {
                            ChangeMemberStatus("MakeAvailableFromAttended");

                        }
                    }
                    #endregion

                    #region Unavailable
                    // Each remaining value needs a subscription and acts only from one status:
                    // Unavailable from Pending, Remove from Attending or Reserved, Attended from
                    // Attending; any other pairing does nothing.
                    if (action == "Unavailable")
                    {
                        if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                        {
                            if (UserCurrentStatus == "Pending")
                            {
                                ChangeMemberStatus("NotAvailableFromMember", false);
                            }
                        }
                        else
                        {
                            ShowSubscriptionUpgradeView();
                        }
                    }
                    #endregion

                    #region Remove
                    if (action == "Remove")
                    {
                        if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                        {
                            if (UserCurrentStatus == "Attending")
                            {
                                ChangeMemberStatus("RemoveFromAvailable", false);
                            }
                            else if (UserCurrentStatus == "Reserved")
                            {
                                ChangeMemberStatus("RemoveFromReserve", false);
                            }
                        }
                        else
                        {
                            ShowSubscriptionUpgradeView();
                        }
                    }
                    #endregion

                    #region Attened
                    if (action == "Attended")
                    {
                        if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                        {
                            if (UserCurrentStatus == "Attending")
                            {
                                ChangeMemberStatus("MoveToAttended", false);
                            }
                        }
                        else
                        {
                            ShowSubscriptionUpgradeView();
                        }
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        #endregion

        #region Navigation funcs
        private void TgrPLayerList_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Opens the full player list for this signup; the push is not awaited.
                Application.Current.MainPage.Navigation.PushAsync(new SignupPlayerListPage(model));
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        private async void BookingDownload_Clicked(object sender, EventArgs e)
        {
            // Opens the booking confirmation PDF from the server in the browser, passing this
            // signup's id and the member id as query values.
            await Browser.OpenAsync(ServiceHelper.ServerUrl + "session/DownloadBookingConfirmationPdf?signupId=" + model.GroupPlayInput.Id + "&userId=" + model.GroupPlayInput.CurrentMemberId);
        }
        private async void CancelApplication_Tapped(object sender, EventArgs e)
        {
            // Withdraws the pending membership application, using the sub-community stored on the
            // member's membership when set and the current one otherwise.
            var props = new CancelUserMembership()
            {
                CommunityId = RenraRix.Helpers.Settings.CurrentCommunityId,
                Username = RenraRix.Helpers.Settings.UserName,
                GroupPlayId = model.GroupPlayInput.Id,
                UserId = model.UserId,
                GroupPlayManager = model.GroupPlayManagerId,
                SubcommunityId = model.SharedUserMembership.SubCommunityId.IsNotNullAndEmpty() ? model.SharedUserMembership.SubCommunityId : MethodExtensions.SubCommunityId,
            };
            var result = await membershipService.CancelMembership(props);
            // The reply is compared case-insensitively with "success", which reloads the page; any
            // other reply leaves the page as it is with no message.
            if (result.ToLower() == "success")
            {
                LoadDataFromServer();
            }
        }
        #endregion
        #endregion
    }
}
