/*
 * Shows one membership product and the signed-in user's relation to it, and lets the user
 * subscribe, cancel, manage members or update payment details. The constructor builds the whole
 * control tree in code, with every data-driven control starting empty or hidden, then starts
 * LoadData without awaiting it. LoadData calls the membership service, keeps the result in the
 * model field and decides from it which labels, buttons, frames and history rows appear. The click
 * handlers read that same model field, so they rely on a load having finished; cancelling calls
 * the service and then runs LoadData again. OnAppearing reloads when a shared static flag asks for
 * it and trims finder web-view pages left below this page on the navigation stack.
 */
using FFImageLoading.Forms;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.Views.Activities.Membership.SubViews;
using RenraRix.Views.Community.SubView;
using RenraRix.ViewModels;
using System;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using static RenraRix.Helpers.Settings;
using RenraRix.Common.Models.Finder;

namespace RenraRix.Views.Activities.Membership
{
    public class MembershipDetailPage : CustomContentPage
    {
        /// <summary>
        /// Header, footer and favourite overlay are created first in the constructor because the
        /// layout code further down places them in the page.
        /// </summary>
        HeaderView myHeader;
        FooterView myFooter;
        FavoriteSubView favoriteSubView;
        /// <summary>
        /// A single input object is kept for the page's lifetime; LoadData overwrites its fields on
        /// every load and then passes it to the favourite overlay.
        /// </summary>
        ManuallyFavoriteInput manuallyFavoriteInput = new ManuallyFavoriteInput();
        string UserId;
        /// <summary>
        /// Used as the membership product id both in the display request and in the favourite
        /// input.
        /// </summary>
        string MembershipId;
        string NetworkId;
        /// <summary>
        /// When true, OnAppearing leaves the navigation stack untouched.
        /// </summary>
        bool isFromMyPlay;
        /// <summary>
        /// Result of the most recent MembershipDisplay call. It stays null until the first load
        /// returns a model, and every click handler reads it.
        /// </summary>
        DisplayMembershipProduct model;
        /// <summary>
        /// One service instance serves the display, cancel and payment-link calls.
        /// </summary>
        MembershipService membershipService = new MembershipService();

        /// <summary>
        /// stkRenewalList holds the history table, stkMembershipDetail the scrolling body, and
        /// stkRemaining and stkFooter the fixed footer below the scroll view.
        /// </summary>
        StackLayout bannerSL, stkRenewalList, stkMembershipDetail, stkRemaining, stkFooter;
        /// <summary>
        /// These labels sit in the footer's left-hand column; only lblPrice starts visible, and
        /// LoadData turns the others on as the data requires.
        /// </summary>
        MyLabel lblSignupFullForFooter, lblPrice, lblUserCurrentStatus, lblRenewalLeft, lblNextPayment, lblSetToCancel;
        MyButton btnBook;
        MyImage imgShadow;
        CachedImage imgSignupBanner;
        MyLabel lblSignupTitle, lblRecurring, lblRenewalDate, lblAvailableDate, lblAcquisitionDeadline, lblExpiryDate;
        /// <summary>
        /// A single auto-height row that holds stkFooter.
        /// </summary>
        Grid FooterGrid;
        /// <summary>
        /// All three start hidden. LoadData shows Manage Members for administrators, and the switch
        /// on membership status shows Cancel and Recover.
        /// </summary>
        MyButton btnManageMembers, btnCancelMembership, btnRecoverMembership;
        MyLabel lblDescription;
        MyLabel lblYourMembership;
        /// <summary>
        /// Three equal star columns hold the date, the action text and the amount of each history
        /// log. LoadData adds the rows and makes the grid visible.
        /// </summary>
        Grid MembershipTableDataGrid;
        StackLayout stkRenewalLabels;

        /// <summary>
        /// The outer frame sits at the end of the detail stack. LoadData gives it new content when
        /// the membership is held in another sub-community; the inner frame holds the "Awaiting
        /// approval" banner.
        /// </summary>
        Frame AwaitingApprovalMainFrame, AwaitingApprovalFrame;
        MyLabel lblAwaitingApplication, lblApplyMessage;
        MyButton btnUpdatePaymentDetails;
        /// <summary>
        /// Shared by LoadData and the cancellation handler, so both show the same loading popup.
        /// </summary>
        RenraRix.ViewModels.PopupLayoutModel.LoadingView progressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");

        /// <summary>
        /// NetworkId and FromMyPlay are optional; FromMyPlay switches off the stack trimming in
        /// OnAppearing.
        /// </summary>
        public MembershipDetailPage(string MembershipId, string NetworkId = null, bool FromMyPlay = false)
        {
            myHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack);
            myFooter = new FooterView();
            favoriteSubView = new FavoriteSubView();

            // Both ids are given their real values from the parameters further down, after the
            // controls are created, so an omitted NetworkId ends up null rather than empty.
            this.MembershipId = string.Empty;
            this.NetworkId = string.Empty;

            //banner and shadow
            imgShadow = new MyImage
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = CustomImages.HorizontalShadowImgImageSource,
                HeightRequest = 7,
                MinimumHeightRequest = 7,
                BackgroundColor = Color.White,
                Rotation = 180
            };
            // Shows the "noimage" placeholder until LoadData sets a product image URL; a
            // downloaded image is cached for one hour, and a failed download is retried three
            // times 500 ms apart.
            imgSignupBanner = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                Source = "noimage",
                LoadingPlaceholder = "noimage"
            };

            // Title text comes from the product name in LoadData.
            lblSignupTitle = new MyLabel
            {
                FontFamily = "Nunito-Bold",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 22,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0, 15, 0, 10)
            };

            // This label and the four date labels below share one style. Each gets FormattedText
            // only when LoadData finds the matching product value.
            lblRecurring = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = 0,
                Padding = 0
            };
            lblRenewalDate = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = 0,
                Padding = 0
            };
            lblAvailableDate = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = 0,
                Padding = 0
            };
            lblAcquisitionDeadline = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = 0,
                Padding = 0
            };
            lblExpiryDate = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = 0,
                Padding = 0
            };

            // Keeps the footer outside the scroll view, so the price and buttons stay on screen
            // while the content scrolls.
            FooterGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };

            // Bound to the administrator flag of the loaded model; clicking it opens
            // ManageMembershipPage for this product.
            btnManageMembers = new MyButton
            {
                Text = "Manage Members",
                BackgroundColor = CustomColors.BellBlueColor,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 0, 0, 10),
                IsVisible = false
            };

            // Its click goes to CancelApplication_Clicked. Visibility is reset to hidden at the
            // start of each load and set again by the status switch.
            btnCancelMembership = new MyButton
            {
                Text = "Cancel",
                BackgroundColor = CustomColors.CalenderLightRed,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 10, 0, 10),
                HeightRequest = 30,
                WidthRequest = 150,
                IsVisible = false
            };

            btnRecoverMembership = new MyButton
            {
                Text = "Recover",
                BackgroundColor = CustomColors.CalenderLightRed,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 10, 0, 10),
                HeightRequest = 30,
                WidthRequest = 150,
                IsVisible = false
            };

            // Its first span is an "About" heading; LoadData hides the label when the product
            // description is empty.
            lblDescription = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 10),
                Padding = 0
            };

            // Heading of the history section; it is only seen once stkRenewalList is made visible.
            lblYourMembership = new MyLabel
            {
                Text = "Your Membership",
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold
            };

            // Rows are not defined up front; adding a child at a row index past the end makes the
            // grid create auto rows.
            MembershipTableDataGrid = new Grid
            {
                ColumnSpacing = 5,
                RowSpacing = 5,
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = new Thickness(0, 5),
                IsVisible = false
            };

            // Stacks the recurring label above the renewal-date label so both sit together in the
            // detail column.
            stkRenewalLabels = new StackLayout
            {
                Spacing = 10,
                Padding = 0,
                Orientation = StackOrientation.Vertical
            };

            // Hidden until LoadData finds the user's membership in a different sub-community; its
            // content stack is rebuilt on each such load.
            AwaitingApprovalMainFrame = new Frame
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = CustomColors.CustomNewSearchBarColorHex,
                HasShadow = false,
                CornerRadius = 10,
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(10, 0, 10, 0),
                IsClippedToBounds = true,
                IsVisible = false
            };

            // Added to the message stack only when the status is PendingApproval, so the banner
            // appears just for pending applications.
            AwaitingApprovalFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = CustomColors.CustomDarkGrayShadeBackgroundHex,
                HeightRequest = 30,
                HasShadow = false,
                CornerRadius = 10,
                Margin = 0,
                Padding = 0,
                IsClippedToBounds = true
            };

            lblAwaitingApplication = new MyLabel
            {
                FontSize = 20,
                Text = "Awaiting approval",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Nunito-Bold",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                CharacterSpacing = 1,
                Margin = 0,
                Padding = 0
            };

            // Text is set from the sub-community branches of LoadData.
            lblApplyMessage = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H7,
                TextColor = Color.Gray,
                FontFamily = "Nunito-Regular",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Shown only for recurring products whose membership belongs to this community;
            // clicking it asks the service for a subscription link and opens it in a modal web
            // view.
            btnUpdatePaymentDetails = new MyButton
            {
                Text = "Manage Payments",
                BackgroundColor = CustomColors.BellBlueColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 10, 0, 10),
                Padding = new Thickness(10, 0, 10, 0),
                HeightRequest = 30,
                IsVisible = false
            };

            #region "Object Instantiation - end"

            // Only now are the constructor arguments stored; LoadData, called at the end of the
            // constructor, reads MembershipId.
            this.MembershipId = MembershipId;
            this.NetworkId = NetworkId;
            this.isFromMyPlay = FromMyPlay;

            // ContentWidth is a string setting. When it is set, the banner gets a fixed 200-unit
            // height and a width of that value parsed as a double; otherwise the image sizes
            // itself from the layout.
            if (Settings.ContentWidth.IsNotNullOrEmpty())
            {
                imgSignupBanner.HeightRequest = 200;
                imgSignupBanner.WidthRequest = Convert.ToDouble(Settings.ContentWidth);
            }

            #endregion

            #region "COMPOSE VIEWS"

            // Groups the heading, the history grid and the payments button. The whole group stays
            // hidden unless the user's membership has at least one action log.
            stkRenewalList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 10,
                Padding = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                    lblYourMembership,
                    MembershipTableDataGrid,
                    btnUpdatePaymentDetails
                },
                IsVisible = false
            };

            #endregion

            // Only this button is wired here; Book, Cancel and Update Payment Details are wired
            // after the footer controls are built.
            btnManageMembers.Clicked += ManageMembers_Clicked;

            stkRenewalLabels.Children.Add(lblRecurring);
            stkRenewalLabels.Children.Add(lblRenewalDate);

            // Top-to-bottom order of the scrolling body: title, admin button, recurring labels,
            // dates, description, history, then the other-community notice.
            stkMembershipDetail = new StackLayout
            {
                Padding = new Thickness(10, 10, 10, 10),
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    lblSignupTitle,
                    btnManageMembers,
                    stkRenewalLabels,
                    lblAvailableDate,
                    lblAcquisitionDeadline,
                    lblExpiryDate,
                    lblDescription,
                    stkRenewalList,
                    AwaitingApprovalMainFrame
                }
            };

            // Red footer message used for not-yet-available, expired, discontinued, set-to-cancel
            // and sub-community notices; LoadData overwrites its text each time it shows it.
            lblSignupFullForFooter = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H4,
                TextColor = Color.Red,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                IsVisible = false
            };

            // Gets FormattedText for a paid product, or plain "Price : Free" text when there is no
            // pricing or the first price is zero.
            lblPrice = new MyLabel
            {
                Style = CustomStyles.CreateCommunityLabelStyle,
                TextColor = CustomColors.IXVODEXLightDarkBlack,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H4,
                FontAttributes = FontAttributes.Bold
            };

            // Shows "N places left", and only when the product sets a positive maximum number of
            // spaces.
            lblRenewalLeft = new MyLabel
            {
                Style = CustomStyles.MyLabelBlackStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H9,
                IsVisible = false
            };

            // Shows the days until the next payment or until the membership ends. Hidden at the
            // start of each load and shown again for active recurring memberships.
            lblNextPayment = new MyLabel
            {
                Style = CustomStyles.MyLabelBlackStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H9,
                IsVisible = false
            };

            // Text and colour come from the two status helper methods at the bottom of the class.
            lblUserCurrentStatus = new MyLabel
            {
                FontFamily = "Nunito-Bold",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H5,
                IsVisible = false
            };

            lblSetToCancel = new MyLabel
            {
                FontFamily = "Nunito-Bold",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H5,
                IsVisible = false
            };

            // The footer's left-hand column, in display order: notice, price, set-to-cancel, next
            // payment, places left, status.
            stkRemaining = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(20, 0, 20, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    lblSignupFullForFooter,
                    lblPrice,
                    lblSetToCancel,
                    lblNextPayment,
                    lblRenewalLeft,
                    lblUserCurrentStatus
                },
                BackgroundColor = Color.White
            };

            // Starts as "Book", but every path in LoadData that shows it renames it "Subscribe".
            // Clicking it opens the model's booking URL.
            btnBook = new MyButton
            {
                Text = "Book",
                BackgroundColor = CustomColors.GreenColor,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                FontSize = CustomFonts.H2,
                Margin = new Thickness(0, 10, 0, 10),
                HeightRequest = 30,
                WidthRequest = 150,
                IsVisible = false
            };

            // These handlers all read the model field, so they act on whatever the last load
            // returned.
            btnBook.Clicked += BtnBook_Clicked;
            btnCancelMembership.Clicked += CancelApplication_Clicked;
            btnUpdatePaymentDetails.Clicked += UpdatePaymentDetails_Clicked;

            // Right-hand footer column; the buttons stack vertically and are pushed to the end of
            // the footer row.
            StackLayout CommunityBtnsSL = new StackLayout
            {
                Spacing = 10,
                Padding = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    btnBook,
                    btnCancelMembership,
                    btnRecoverMembership
                }
            };

            // Wraps the banner so it scrolls along with the detail stack.
            bannerSL = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                    imgSignupBanner
                }
            };

            //Content Section
            var layoutContent = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Content = new StackLayout
                {
                    Children =
                    {
                        bannerSL,
                        stkMembershipDetail
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    BackgroundColor = Color.White
                }
            };

            //Footer Section
            stkFooter = new StackLayout
            {
                Spacing = 10,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10, 5, 10, 5),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                Children =
                {
                    stkRemaining,
                    CommunityBtnsSL
                }
            };

            // The footer stack goes in column 0, row 0, the grid's only cell.
            FooterGrid.Children.Add(stkFooter, 0, 0);

            // Holds the scroll view so it can be laid out as a single child of the absolute
            // layout.
            ContentView layoutContentWithDimBackGround = new ContentView
            {
                Padding = 0,
                Content = layoutContent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            #region "Container Layout"

            // The absolute layout lets the favourite overlay float above the scrolling content
            // instead of taking space in the stack.
            AbsoluteLayout LayoutContainer = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0
            };

            // With the All flag, the bounds below are proportions of the container, not device
            // units.
            AbsoluteLayout.SetLayoutFlags(layoutContentWithDimBackGround,
                AbsoluteLayoutFlags.All);

            // Position (0, 0) with size (1, 1) makes the content fill the whole container.
            AbsoluteLayout.SetLayoutBounds(layoutContentWithDimBackGround,
                                                        new Rectangle(0, 0, 1, 1));

            LayoutContainer.Children.Add(layoutContentWithDimBackGround);

            // Only the position is proportional, so the overlay keeps its own measured size.
            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            // An x of .98 and a y of 1 put the overlay against the bottom edge and just short of
            // the right edge, over the scrolling content.
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(.98, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            LayoutContainer.Children.Add(favoriteSubView);

            #endregion

            #region "Content and Footer Layout"

            // Vertical order of the page: header, scrolling area with overlay, shadow, fixed
            // footer grid, footer.
            PageContent = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    myHeader,
                    LayoutContainer,
                    imgShadow,
                    FooterGrid,
                    myFooter
                }
            };

            #endregion

            UpdateContent();
            // LoadData is async void and is not awaited, so the constructor returns at its first
            // await and the page can be pushed while the data is still loading.
            LoadData();
        }

        /// <summary>
        /// Runs on every appearance, including the first one and a return from a page pushed on
        /// top.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The flag is a shared static value that other code sets. It is cleared before
                // reloading, so a single request causes a single reload.
                if (MethodExtensions.RefreshGroupPlayMembers)
                {
                    MethodExtensions.RefreshGroupPlayMembers = false;
                    LoadData();
                }
                // IsFromFinder is a static flag on the finder web-view page. The stack is left
                // alone when either it or isFromMyPlay is set.
                if (!isFromMyPlay && !ActivityFinder.SynorexFinderAutoLoginWebViewPage.IsFromFinder)
                {
                    // Index count - 2 is the page directly below this one, since this page is on
                    // top when it appears.
                    int count = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                    Page lastValue = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[count - 2];

                    // Types are compared by simple name only, without namespace.
                    if (lastValue.GetType().Name == typeof(ActivityFinder.SynorexFinderAutoLoginWebViewPage).Name)
                    {
                        (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(lastValue);

                        // After a removal the stack is one shorter, so count and the page below
                        // are read again before the second check.
                        count = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                        lastValue = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[count - 2];

                        // An older detail page below the removed web view is removed too, so going
                        // back skips both pages and returns to whatever was before them.
                        if (lastValue.GetType().Name == typeof(MembershipDetailPage).Name)
                        {
                            (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(lastValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a main page that is not a NavigationPage, is logged
                // and the page stays as it is.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Fetches the membership and fills every label, button and the history table from it.
        /// LoadData is called again after a cancellation and on refresh, yet apart from the Cancel
        /// button and the next-payment label it only turns controls on and adds grid rows. Anything
        /// else shown by an earlier load stays visible, and history rows are added again at the
        /// same row indexes.
        /// </summary>
        async void LoadData()
        {
            try
            {
                // The loading popup is closed at the end of the try block, or in the catch block
                // if an exception is thrown.
                ShowPopup(progressLoadingView, true);

                // The community id is sent with its collection name stripped, while the same id is
                // later stored unstripped on the model.
                DisplayMembershipInput input = new DisplayMembershipInput
                {
                    CommunityId = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId),
                    MembershipProductId = MembershipId,
                    UserId = Settings.CurrentCommunityCurrentMemberId
                };
                // A null result skips every update below, so the previous content stays on screen
                // and only the popup is closed.
                model = await membershipService.MembershipDisplay(input);
                if (model != null)
                {
                    // Storing the full community id lets the sub-community checks further down
                    // compare it directly with UserMembership.SubCommunityId.
                    model.CommunityId = Settings.CurrentCommunityId;

                    // These two are reset on each load because the status and payment logic below
                    // only ever turns them on; after a cancellation they would otherwise stay
                    // visible.
                    btnCancelMembership.IsVisible = false;
                    lblNextPayment.IsVisible = false;

                    // The favourite overlay is refreshed from the same load, with IsFav taken from
                    // the model, so its heart matches the server state.
                    manuallyFavoriteInput.CommunityId = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId);
                    manuallyFavoriteInput.ActivityId = MembershipId;
                    manuallyFavoriteInput.UserName = Settings.UserName;
                    manuallyFavoriteInput.ActivityType = ActivityType.Membership;
                    manuallyFavoriteInput.IsFav = model.IsFavourite;
                    favoriteSubView.LoadData(manuallyFavoriteInput);
                    favoriteSubView.UpdateImageWithFrame();

                    // With no image URL the banner keeps its current source, which is the
                    // "noimage" placeholder on the first load.
                    if (model.MembershipProduct.ImageUrl.IsNotNullAndEmpty())
                    {
                        imgSignupBanner.Source = model.MembershipProduct.ImageUrl;
                    }

                    lblSignupTitle.Text = model.MembershipProduct.Name;

                    // Only administrators see Manage Members.
                    btnManageMembers.IsVisible = model.IsUserAdministrator;

                    // For a non-recurring product the recurring and renewal-date labels are not
                    // given text.
                    if (model.MembershipProduct.IsRecurring)
                    {
                        FormattedString UserRenwalText_FS = new FormattedString();
                        UserRenwalText_FS.Spans.Add(new Span
                        {
                            Text = "Recurring : ",
                            FontFamily = "Nunito-Bold",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = CustomFonts.H3
                        });
                        UserRenwalText_FS.Spans.Add(new Span
                        {
                            Text = model.MembershipProduct.RenewalType.ToString(),
                            FontFamily = "Nunito-Regular",
                            FontSize = CustomFonts.H3
                        });
                        lblRecurring.FormattedText = UserRenwalText_FS;

                        // The renewal date is shown only for products that recur on a fixed date
                        // and only when the server sends a real value; "N/A" counts as no value.
                        if (model.MembershipProduct.RecursOnFixedDate
                            && model.RenewalDate != null
                            && model.RenewalDate != "N/A")
                        {
                            // Any renewal type other than Monthly reads as "year"; for example, a
                            // Monthly product with a RenewalDate of "1st" shows "1st of every
                            // month".
                            string every = (model.MembershipProduct.RenewalType == RenewalType.Monthly) ? "month" : "year";

                            FormattedString dateFS = new FormattedString();
                            dateFS.Spans.Add(new Span
                            {
                                Text = "Renewal Date : ",
                                FontFamily = "Nunito-Bold",
                                FontAttributes = FontAttributes.Bold,
                                FontSize = CustomFonts.H3
                            });
                            dateFS.Spans.Add(new Span
                            {
                                Text = $"{model.RenewalDate} of every {every}",
                                FontFamily = "Nunito-Regular",
                                FontSize = CustomFonts.H3
                            });
                            lblRenewalDate.FormattedText = dateFS;
                        }
                    }

                    if (model.MembershipProduct.StartDate != null)
                    {
                        FormattedString availableFS = new FormattedString();
                        availableFS.Spans.Add(new Span
                        {
                            Text = "Available From : ",
                            FontFamily = "Nunito-Bold",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = CustomFonts.H3,
                        });
                        // The "dddd, dd MMMM yyyy" pattern produces the weekday name, a two-digit
                        // day, the full month name and a four-digit year in the current culture.
                        availableFS.Spans.Add(new Span
                        {
                            Text = $"{((DateTime)model.MembershipProduct.StartDate).ToString("dddd, dd MMMM yyyy")}",
                            FontFamily = "Nunito-Regular",
                            FontSize = CustomFonts.H3
                        });
                        lblAvailableDate.FormattedText = availableFS;
                    }

                    // The deadline is shown only when AcquisitionDeadline has a value that is not
                    // DateTime.MinValue; the text itself is formatted from
                    // AcquisitionDeadlineSafe.
                    if (model.MembershipProduct.AcquisitionDeadline.IsNotNull() 
                        && model.MembershipProduct.AcquisitionDeadline != null
                        && ((DateTime)model.MembershipProduct.AcquisitionDeadline).IsNotNull()
                        && (DateTime)model.MembershipProduct.AcquisitionDeadline != DateTime.MinValue)
                    {
                        FormattedString deadlineFS = new FormattedString();
                        deadlineFS.Spans.Add(new Span
                        {
                            Text = "Deadline : ",
                            FontFamily = "Nunito-Bold",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = CustomFonts.H3,
                        });
                        deadlineFS.Spans.Add(new Span
                        {
                            Text = $"{((DateTime)model.MembershipProduct.AcquisitionDeadlineSafe).ToString("dddd, dd MMMM yyyy")}",
                            FontFamily = "Nunito-Regular",
                            FontSize = CustomFonts.H3
                        });
                        lblAcquisitionDeadline.FormattedText = deadlineFS;
                    }

                    // Expiry is shown whenever the product has an expiry date, past or future; the
                    // footer logic below handles an expiry that has already passed.
                    if (model.MembershipProduct.ExpiryDate != null)
                    {
                        FormattedString expiryFS = new FormattedString();
                        expiryFS.Spans.Add(new Span
                        {
                            Text = "Expires : ",
                            FontFamily = "Nunito-Bold",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = CustomFonts.H3,
                        });
                        expiryFS.Spans.Add(new Span
                        {
                            Text = $"{((DateTime)model.MembershipProduct.ExpiryDate).ToString("dddd, dd MMMM yyyy")}",
                            FontFamily = "Nunito-Regular",
                            FontSize = CustomFonts.H3
                        });
                        lblExpiryDate.FormattedText = expiryFS;
                    }

                    // The "About" heading and the description are always built; the next line
                    // decides whether the label is visible.
                    FormattedString aboutFS = new FormattedString();
                    aboutFS.Spans.Add(new Span
                    {
                        Text = "About\n",
                        FontFamily = "Nunito-Bold",
                        FontAttributes = FontAttributes.Bold,
                        FontSize = CustomFonts.H3,
                    });
                    aboutFS.Spans.Add(new Span
                    {
                        Text = $"{model.MembershipProduct.Description}",
                        FontFamily = "Nunito-Regular",
                        FontSize = CustomFonts.H3,
                        TextColor = CustomColors.IXVODEXDarkGrayV3
                    });
                    lblDescription.FormattedText = aboutFS;

                    lblDescription.IsVisible = model.MembershipProduct.Description.IsNotNullAndEmpty();

                    // With no status, the status label keeps whatever state an earlier load gave
                    // it.
                    if (model.UserMembershipStatusSafe != null)
                    {
                        lblUserCurrentStatus.Text = convertMembershipStatusSafeString(model.UserMembershipStatusSafe);
                        lblUserCurrentStatus.TextColor = convertMembershipStatusSafeColor(model.UserMembershipStatusSafe);
                        lblUserCurrentStatus.IsVisible = true;
                    }

                    // Only the first pricing entry is used for the amount.
                    if (model.MembershipProduct.MembershipPricings != null)
                    {
                        // An amount of exactly zero reads as free, the same as a missing pricing
                        // list.
                        if (model.MembershipProduct.MembershipPricings[0].Amount != 0)
                        {
                            FormattedString priceFS = new FormattedString();
                            // A pro-rata product viewed by someone without a user membership shows
                            // the server's estimated pro-rata price first, followed by the regular
                            // price.
                            if (model.MembershipProduct.IsProRata && model.UserMembership.IsNull())
                            {
                                priceFS.Spans.Add(new Span
                                {
                                    Text = $"Price: £{model.EstimatedProRataPrice} ",
                                    FontFamily = "Nunito-Bold",
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = CustomFonts.H3,
                                    TextColor = CustomColors.IXVODEXLightDarkBlack
                                });
                                if (model.MembershipProduct.IsRecurring)
                                {
                                    // For recurring pro-rata products the regular price goes on a
                                    // new line, for example "then £12.50 per month".
                                    priceFS.Spans.Add(new Span
                                    {
                                        Text = $"\nthen",
                                        FontFamily = "Nunito-Regular",
                                        FontSize = CustomFonts.H7,
                                    });
                                    // The "{0:0.00}" format always gives two decimals, so an
                                    // amount of 12.5 reads £12.50.
                                    priceFS.Spans.Add(new Span
                                    {
                                        Text = $" £{string.Format("{0:0.00}", model.MembershipProduct.MembershipPricings[0].Amount)} ",
                                        FontFamily = "Nunito-Bold",
                                        FontAttributes = FontAttributes.Bold,
                                        FontSize = CustomFonts.H7,
                                        TextColor = CustomColors.IXVODEXLightDarkBlack
                                    });
                                    priceFS.Spans.Add(new Span
                                    {
                                        Text = $"{(model.MembershipProduct.RenewalType == RenewalType.Monthly ? "per month" : "per annum")}",
                                        FontFamily = "Nunito-Regular",
                                        FontSize = CustomFonts.H7,
                                    });
                                }
                                else
                                {
                                    // A one-off pro-rata product gets a strikethrough over the
                                    // whole price label instead of the follow-on price line.
                                    lblPrice.TextDecorations = TextDecorations.Strikethrough;
                                }
                            }
                            else
                            {
                                // The usual price text, for example "Price: £30.00 " followed by
                                // "per annum" for a recurring product with a non-monthly renewal
                                // type.
                                priceFS.Spans.Add(new Span
                                {
                                    Text = $"Price: £{string.Format("{0:0.00}", model.MembershipProduct.MembershipPricings[0].Amount)} ",
                                    FontFamily = "Nunito-Bold",
                                    FontAttributes = FontAttributes.Bold,
                                    FontSize = CustomFonts.H3,
                                    TextColor = CustomColors.IXVODEXLightDarkBlack
                                });
                                if (model.MembershipProduct.IsRecurring)
                                {
                                    priceFS.Spans.Add(new Span
                                    {
                                        Text = $"{(model.MembershipProduct.RenewalType == RenewalType.Monthly ? "per month" : "per annum")}",
                                        FontFamily = "Nunito-Regular",
                                        FontSize = CustomFonts.H7,
                                    });
                                }
                            }
                            lblPrice.FormattedText = priceFS;
                        }
                        else
                        {
                            // Setting Text rather than FormattedText is used for both free cases.
                            lblPrice.Text = "Price : Free";
                        }
                    }
                    else
                    {
                        lblPrice.Text = "Price : Free";
                    }

                    // Places left is the maximum minus the active membership count; for example,
                    // MaxSpaces 20 with 5 active memberships shows "15 places left". A MaxSpaces
                    // of null or 0 hides nothing but leaves the label unchanged.
                    if (model.MembershipProduct.MaxSpaces != null && model.MembershipProduct.MaxSpaces > 0)
                    {
                        //calculate from membership product active count 
                        lblRenewalLeft.Text = $"{model.MembershipProduct.MaxSpaces - model.ActiveUserMembershipCount} places left";
                        lblRenewalLeft.IsVisible = true;
                    }

                    // The product checks below run in a fixed order: not yet started, expired,
                    // discontinued, and only then the status-based buttons, so an unavailable
                    // product never offers Cancel.
                    if (model.UserMembership.IsNotNull()
                        && model.UserMembershipStatusSafe != MembershipStatusSafe.Inactive
                        && model.UserMembershipStatusSafe != MembershipStatusSafe.Rejected
                        && model.UserMembershipStatusSafe != MembershipStatusSafe.Cancelled)//the user holds a membership that is not inactive, rejected or cancelled
                    {
                        // A start date later than the current time means the membership has not
                        // opened yet.
                        if (model.MembershipProduct.StartDate != null
                        && ((DateTime)model.MembershipProduct.StartDate) > DateTime.Now)
                        {
                            lblSignupFullForFooter.Text = $"This membership isn't available yet";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else if (model.MembershipProduct.ExpiryDate != null
                            && ((DateTime)model.MembershipProduct.ExpiryDate) < DateTime.Now)
                        {
                            lblSignupFullForFooter.Text = $"This membership has expired and is no longer available";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else if (model.MembershipProduct.IsDeleted)
                        {
                            lblSignupFullForFooter.Text = $"This membership has been discontinued and is no longer available";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else
                        {
                            // A shared product held by this user in a different sub-community,
                            // with a status of Active, Failed or PendingApproval, gets an
                            // information frame instead of action buttons.
                            if (model.MembershipProduct.IsShared && model.UserMembership != null
                                && model.UserMembership.SubCommunityId != model.CommunityId
                                && (model.UserMembershipStatusSafe == MembershipStatusSafe.Active
                                    || model.UserMembershipStatusSafe == MembershipStatusSafe.Failed
                                    || model.UserMembershipStatusSafe == MembershipStatusSafe.PendingApproval))
                            {
                                FormattedString applyMessage_FS = new FormattedString();

                                // A new message stack is built on every such load; the shared
                                // message label and banner frame are placed inside it.
                                StackLayout awaitingApprovalBackgroundSL = new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Spacing = 15,
                                    Margin = new Thickness(0, 10, 0, 0)
                                };

                                // A non-null awaiting-approval count takes the applied-for message
                                // path; a null count takes the "acquired" message path below.
                                if (model.AwaitingApprovalUserMembershipCount != null)
                                {
                                    // The sub-community test is repeated here; with an empty
                                    // SubCommunityId this branch leaves the frame hidden.
                                    if (model.UserMembership.SubCommunityId.IsNotNullOrEmpty()
                                        && model.UserMembership.SubCommunityId != model.CommunityId)
                                    {
                                        // When the product's stripped community id differs from
                                        // the model's Id, a second span explains that the
                                        // application in the other community must be cancelled
                                        // first.
                                        if (MethodExtensions.StripCollectionName(model.MembershipProduct.CommunityId) != model.Id)
                                        {
                                            //Setting this message because the membership is of a different (sub)community
                                            applyMessage_FS.Spans.Add(new Span
                                            {
                                                Text = $"You have " +
                                                    $"{((model.UserMembershipStatusSafe == MembershipStatusSafe.PendingApproval) ? "applied for" : "")}" +
                                                    $" this membership in " +
                                                    $"{model.SubCommunityName}. \n",
                                                FontFamily = "Nunito-Bold",
                                                FontSize = CustomFonts.H4,
                                                TextColor = CustomColors.CustomDarkGrayShadeBackgroundHex
                                            });
                                            applyMessage_FS.Spans.Add(new Span
                                            {
                                                Text = $"To apply for the membership in this community, you must cancel your application in the other community first.",
                                                FontFamily = "Nunito-Regular",
                                                FontSize = CustomFonts.H5,
                                                TextColor = Color.DarkGray,
                                            });
                                        }
                                        else
                                        {
                                            applyMessage_FS.Spans.Add(new Span
                                            {
                                                Text = $"You have " +
                                                    $"{((model.UserMembershipStatusSafe == MembershipStatusSafe.PendingApproval) ? "applied for" : "")}" +
                                                    $" this membership in " +
                                                    $"{model.SubCommunityName}. \n",
                                                FontFamily = "Nunito-Bold",
                                                FontSize = CustomFonts.H4,
                                                TextColor = CustomColors.CustomDarkGrayShadeBackgroundHex
                                            });
                                        }

                                        lblApplyMessage.FormattedText = applyMessage_FS;

                                        // The "Awaiting approval" banner is added above the
                                        // message only for pending applications.
                                        if (model.UserMembershipStatusSafe == MembershipStatusSafe.PendingApproval)
                                        {
                                            awaitingApprovalBackgroundSL.Children.Add(AwaitingApprovalFrame);
                                        }
                                        awaitingApprovalBackgroundSL.Children.Add(lblApplyMessage);
                                        // The banner label is placed in its frame on each load,
                                        // even when the frame itself is not added to the stack.
                                        AwaitingApprovalFrame.Content = lblAwaitingApplication;
                                        AwaitingApprovalMainFrame.Content = awaitingApprovalBackgroundSL;
                                        AwaitingApprovalMainFrame.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    // Reached when the awaiting-approval count is null; this
                                    // message does not depend on the status and no banner is
                                    // added.
                                    applyMessage_FS.Spans.Add(new Span
                                    {
                                        Text = $"You have acquired this membership in " +
                                            $"{model.SubCommunityName}. \n",
                                        FontFamily = "Nunito-Bold",
                                        FontSize = CustomFonts.H4,
                                        TextColor = CustomColors.CustomDarkGrayShadeBackgroundHex
                                    });
                                    lblApplyMessage.FormattedText = applyMessage_FS;

                                    awaitingApprovalBackgroundSL.Children.Add(lblApplyMessage);
                                    AwaitingApprovalFrame.Content = lblAwaitingApplication;
                                    AwaitingApprovalMainFrame.Content = awaitingApprovalBackgroundSL;
                                    AwaitingApprovalMainFrame.IsVisible = true;
                                }
                            }
                            else if (!model.MembershipProduct.IsShared
                                || MethodExtensions.StripCollectionName(model.UserMembership.SubCommunityId) == model.Id)
                            {
                                // A recurring membership set to end at the period end shows a
                                // notice and "Set to cancel" instead of a Cancel button.
                                if (model.UserMembershipStatusSafe != MembershipStatusSafe.Cancelled
                                        && model.UserMembership.IsRecurring
                                        && model.UserMembership.CancelAtPeriodEnd)
                                {
                                    lblSignupFullForFooter.Text = $"You have cancelled your recurring payments for this "
                                        + $"membership. It will be removed from your account at the end of the current period.";
                                    lblSetToCancel.Text = $"Set to cancel";
                                    lblSignupFullForFooter.IsVisible = lblSetToCancel.IsVisible = true;
                                    btnCancelMembership.IsVisible = false;
                                }
                                else
                                {
                                    // IsExpired is true only when the acquisition deadline exists
                                    // and is earlier than the current time; it disables, but does
                                    // not hide, the Subscribe button.
                                    bool IsExpired = (model.MembershipProduct.AcquisitionDeadlineSafe != null
                                    && ((DateTime)model.MembershipProduct.AcquisitionDeadlineSafe) < DateTime.Now)
                                    ? true : false;

                                    // Active offers Cancel; Failed offers Cancel and Recover;
                                    // PendingApproval offers Cancel; any other status, such as
                                    // Expired or Incomplete, offers Subscribe instead.
                                    switch (model.UserMembershipStatusSafe)
                                    {
                                        case MembershipStatusSafe.Active:
                                            btnCancelMembership.IsVisible = true;
                                            break;
                                        case MembershipStatusSafe.Failed:
                                            btnCancelMembership.IsVisible = true;
                                            btnRecoverMembership.IsVisible = true;
                                            break;
                                        case MembershipStatusSafe.PendingApproval:
                                            btnCancelMembership.IsVisible = true;
                                            // The text is set back to "Cancel" here; no other line
                                            // changes it.
                                            btnCancelMembership.Text = "Cancel";
                                            break;
                                        default:
                                            btnCancelMembership.IsVisible = false;
                                            btnBook.IsEnabled = !IsExpired;
                                            btnBook.IsVisible = true;
                                            btnBook.Text = "Subscribe";
                                            break;
                                    }
                                }
                            }
                        }

                        //Setting next payment
                        if (model.UserMembership.IsNotNull() && model.UserMembership.IsRecurring
                            && model.UserMembershipStatusSafe == MembershipStatusSafe.Active)
                        {
                            // The remaining days are counted for active recurring memberships
                            // only, whether or not they are set to cancel at the period end.
                            var diaytogo = 0.0;
                            if (model.UserMembership.IsRecurring
                                && model.UserMembership.CancelAtPeriodEnd)
                            {
                                // A missing ValidUntil, or one equal to DateTime.MinValue, gives
                                // -1. Otherwise the days are rounded down: a ValidUntil 2.7 days
                                // ahead gives 2 and "2 days", 1.5 days ahead gives "1 day".
                                diaytogo = ((model.UserMembership.ValidUntil ?? DateTime.MinValue) == DateTime.MinValue)
                                    ? -1
                                    : Math.Floor((((DateTime)model.UserMembership.ValidUntil) - DateTime.Now).TotalDays);
                                if (diaytogo > 0)
                                {
                                    string daystring = (diaytogo > 1) ? "days" : "day";
                                    lblNextPayment.Text = $"Membership will end in {diaytogo} {daystring}";
                                }
                                // The label is made visible even when the count is zero or less;
                                // in that case its text is not set by this load.
                                lblNextPayment.IsVisible = true;
                            }
                            else
                            {
                                // Same day count as above, but the wording is "Next payment in"
                                // because the subscription continues after the period.
                                diaytogo = ((model.UserMembership.ValidUntil ?? DateTime.MinValue) == DateTime.MinValue)
                                    ? -1
                                    : Math.Floor((((DateTime)model.UserMembership.ValidUntil) - DateTime.Now).TotalDays);
                                if (diaytogo > 0)
                                {
                                    string daystring = (diaytogo > 1) ? "days" : "day";
                                    lblNextPayment.Text = $"Next payment in {diaytogo} {daystring}";
                                }
                                lblNextPayment.IsVisible = true;
                            }
                        }
                    }
                    else
                    {
                        //user is not a member, he might be signing up for membership

                        bool IsExpired = (model.MembershipProduct.AcquisitionDeadlineSafe != null
                                        && ((DateTime)model.MembershipProduct.AcquisitionDeadlineSafe) < DateTime.Now)
                                        ? true : false;

                        // Non-members go through the same order of checks: not yet started,
                        // expired, then discontinued.
                        if (model.MembershipProduct.StartDate != null &&
                            ((DateTime)model.MembershipProduct.StartDate) > DateTime.Now)
                        {
                            lblSignupFullForFooter.Text = $"This membership isn't available yet";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else if (model.MembershipProduct.ExpiryDate != null
                                && ((DateTime)model.MembershipProduct.ExpiryDate) < DateTime.Now)
                        {
                            lblSignupFullForFooter.Text = $"This membership has expired and is no longer available";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else if (model.MembershipProduct.IsDeleted)
                        {
                            lblSignupFullForFooter.Text = $"This membership has been discontinued and is no longer available";
                            lblSignupFullForFooter.IsVisible = true;
                            btnBook.IsVisible = false;
                            btnCancelMembership.IsVisible = false;
                        }
                        else if (!(model.MembershipProduct.IsShared
                            && (MethodExtensions.StripCollectionName(model.MembershipProduct.CommunityId) == model.Id)))
                        {
                            // With no spaces left, no button appears and only the places-left
                            // label, if shown, tells the user why.
                            if (model.HasSpaces)
                            {
                                btnBook.IsVisible = true;
                                btnBook.IsEnabled = !IsExpired;
                                btnBook.Text = "Subscribe";
                                btnCancelMembership.IsVisible = false;
                            }
                        }
                        else if (model.MembershipProduct.IsShared &&
                            MethodExtensions.StripCollectionName(model.MembershipProduct.CommunityId) == model.Id)
                        {
                            lblSignupFullForFooter.Text = $"You must view this " +
                                $"membership from a sub-community to be able to acquire this membership";
                            lblSignupFullForFooter.IsVisible = true;
                        }
                    }

                    // The payments button and history table appear only for a membership held in
                    // this community, meaning an empty SubCommunityId or one equal to the
                    // unstripped current community id.
                    if (model.UserMembership != null)
                    {
                        if (!model.UserMembership.SubCommunityId.IsNotNullOrEmpty()
                                || model.UserMembership.SubCommunityId == model.CommunityId)
                        {
                            // Manage Payments is offered only for recurring products.
                            if (model.MembershipProduct.IsRecurring)
                            {
                                btnUpdatePaymentDetails.IsVisible = true;
                            }

                            #region Show Renewal section if required
                            // If MembershipActionLogs were null, this line would throw and the
                            // exception would be logged before the loading popup is closed.
                            if (model.MembershipActionLogs.Count > 0)
                            {
                                stkRenewalList.IsVisible = true;

                                // Each log becomes one grid row of three cells in the order the
                                // server sent them.
                                foreach (var log in model.MembershipActionLogs)
                                {
                                    // IndexOf gives the log's position in the list, so the first
                                    // log goes in row 0, the second in row 1, and so on.
                                    int row = model.MembershipActionLogs.IndexOf(log);
                                    MyLabel dateTime = new MyLabel
                                    {
                                        Text = $"{log.LogDateTime.ToString("dd/MM/yyyy, HH:mm")}",
                                        Style = CustomStyles.CreateCommunityLabelStyle,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        FontSize = CustomFonts.H7,
                                        FontFamily = "Nunito-Regular"
                                    };

                                    StackLayout dateTime_Bg = new StackLayout
                                    {
                                        Children = { dateTime },
                                        BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Padding = 8
                                    };


                                    MyLabel log_type = new MyLabel
                                    {
                                        Text = convertMembershipActionTypeString(log.MembershipActionType),
                                        Style = CustomStyles.CreateCommunityLabelStyle,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        FontSize = CustomFonts.H7,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        FontFamily = "Nunito-Regular"
                                    };

                                    StackLayout log_type_Bg = new StackLayout
                                    {
                                        Children = { log_type },
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Padding = 8,
                                        BackgroundColor = CustomColors.CustomGrayBackgroundHex
                                    };

                                    MyLabel log_amount = new MyLabel
                                    {
                                        Text = $"{((log.Amount <= 0) ? "" : log.Amount.ToString()) }",
                                        Style = CustomStyles.CreateCommunityLabelStyle,
                                        VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        FontSize = CustomFonts.H7,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        FontFamily = "Nunito-Regular"
                                    };

                                    StackLayout log_amount_Bg = new StackLayout
                                    {
                                        Children = { log_amount },
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.FillAndExpand,
                                        Padding = 8,
                                        BackgroundColor = CustomColors.CustomGrayBackgroundHex
                                    };

                                    // Columns 0, 1 and 2 are the date, action and amount cells of
                                    // the same row.
                                    MembershipTableDataGrid.Children.Add(dateTime_Bg, 0, row);
                                    MembershipTableDataGrid.Children.Add(log_type_Bg, 1, row);
                                    MembershipTableDataGrid.Children.Add(log_amount_Bg, 2, row);
                                    MembershipTableDataGrid.IsVisible = true;
                                }
                            }
                            #endregion
                        }
                    }
                }

                // Reached whether or not a model came back, so the popup opened at the start of
                // this method is closed either way.
                ClosePopup();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                ClosePopup();
            }
        }

        /// <summary>
        /// Opens the booking page for the loaded model in the in-app finder web view.
        /// </summary>
        async void BtnBook_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The first character of BookingUrl is dropped before it is appended to the server
                // URL, so a booking URL of "/book/5" is appended as "book/5".
                await Application.Current.MainPage.Navigation.PushAsync(new ActivityFinder.SynorexFinderAutoLoginWebViewPage(
                        $"{ServiceHelper.ServerUrl}{model.BookingUrl.Substring(1)}", "", false, false, Common.Models.Finder.FinderWebViewEntryPoint.Nothing, false, false
                        ));
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Pending applications are cancelled at once. Other memberships first show a confirmation
        /// popup, which calls the same cancellation method.
        /// </summary>
        void CancelApplication_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (model.UserMembershipStatusSafe == MembershipStatusSafe.PendingApproval)
                {
                    // No confirmation is shown for a pending application; true is passed straight
                    // to the service call.
                    cancelSignupSubView_CancellationAction(null, true);
                }
                else
                {

                    // The popup is told whether the user's membership is recurring; with no user
                    // membership, false is passed.
                    CancelMembershipSubView cancelMembershipSubView
                    = new CancelMembershipSubView(model.UserMembership != null ?
                    model.UserMembership.IsRecurring : false, false);
                    // The popup is shown on whichever page is on top of the navigation stack,
                    // which is expected to be a CustomContentPage.
                    CustomContentPage currentPage = (Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                    currentPage.ShowPopup(cancelMembershipSubView, 0, 0, true, Easing.SpringIn);
                    currentPage.PopupIsActive = true;
                    // The bool the popup raises becomes the second argument of
                    // CancelUserMembership.
                    cancelMembershipSubView.CancellationAction += cancelSignupSubView_CancellationAction;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Shared by the pending-application path and the confirmation popup. It sends the cancel
        /// request, reports a failure with a toast and reloads the page in both outcomes.
        /// </summary>
        async void cancelSignupSubView_CancellationAction(object sender, bool e)
        {
            try
            {
                ShowPopup(progressLoadingView, true);
                var cMembershipInput = new CancelMembershipInput
                {
                    UserMembershipId = model.MembershipActionLogs?[0].UserMembershipId,
                    UserId = Settings.CurrentCommunityCurrentMemberId
                };
                var m = await membershipService.CancelUserMembership(cMembershipInput, e);
                // A failed result shows its exception message as a toast, and the page is still
                // reloaded so it reflects the server state.
                if(!m.IsSuccess)
                {
                    DependencyService.Get<IToastNotification>().ShowMessage(m.ExceptionMessage, true);
                }
                // LoadData is not awaited, so this method carries on to ClosePopup as soon as
                // LoadData reaches its first await.
                LoadData();
                ClosePopup();
            }
            catch (Exception ex)
            {
                // An exception here is only logged; ClosePopup is not called on this path.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Opens member management for this product and tells the next page whether the user's own
        /// membership is recurring.
        /// </summary>
        async void ManageMembers_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ManageMembershipPage(model.MembershipProduct.Id, (model.UserMembership != null) ? model.UserMembership.IsRecurring : false));
        }

        async void UpdatePaymentDetails_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The return URL is the server URL plus
                // "stripe/AuthenticationComplete/result-payment"; the Navigating handler below
                // watches for that path.
                GetStripeSubscriptionLinkInput input = new GetStripeSubscriptionLinkInput()
                {
                    UserMembershipId = model.UserMembership.Id,
                    UserId = Settings.CurrentCommunityCurrentMemberId,
                    ReturnUrl = $"{$"{ServiceHelper.ServerUrl + "stripe/AuthenticationComplete"}"}/result-payment"
                };
                // The service returns the Stripe subscription page URL; when the result is null or
                // empty, nothing is opened.
                var m = await membershipService.GetStripeSubscriptionLink(input);

                if (m.IsNotNullAndEmpty())
                {
                    WebView signUpWebView = new WebView
                    {
                        Source = new UrlWebViewSource { Url = m }
                    };

                    // Every navigation inside the web view passes through this handler, including
                    // the first load of the link.
                    signUpWebView.Navigating += delegate (object s, WebNavigatingEventArgs wnea)
                    {
                        // When Stripe redirects to the return URL, that navigation is cancelled
                        // and the modal is popped, which brings the user back to this page.
                        if (wnea.Url.Contains("stripe/AuthenticationComplete"))
                        {
                            wnea.Cancel = true;
                            Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                    };

                    // The web view is wrapped in a NavigationPage so the modal has a title bar.
                    await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ContentPage { Title = "Synorex", Content = signUpWebView }));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        #region Helper Methods
        /// <summary>
        /// Turns a history action type into the text of the middle column of the history table.
        /// </summary>
        string convertMembershipActionTypeString(MembershipActionType ActionTypeString)
        {
            switch (ActionTypeString)
            {
                case MembershipActionType.SubscriptionCreated:
                    return $"Membership Subscription Started";
                case MembershipActionType.SubscriptionDeleted:
                    return $"Membership Subscription Cancelled";
                case MembershipActionType.SubscriptionTrialWillEnd:
                    return $"Recurring Membership Trial Ended";
                case MembershipActionType.SubscriptionUpdated:
                    return $"Membership Subscription Changed";
                case MembershipActionType.InvoiceUpcoming:
                    return $"Membership Subscription Payment Upcoming";
                case MembershipActionType.InvoicePaymentActionRequired:
                    return $"Membership Subscription Payment Soon";
                case MembershipActionType.InvoiceFinalizationFailed:
                    return $"Membership Subscription Invoice Finalization Failed";
                case MembershipActionType.InvoicePaymentSucceeded:
                    return $"Membership Subscription Payment Made";
                case MembershipActionType.RequiresAction:
                    return $"Membership Subscription Requires Action";
                case MembershipActionType.InvoicePaymentFailed:
                    return $"Membership Subscription Payment Failed";
                case MembershipActionType.InvoiceUpcomingEventsProFormaInvoice:
                    return $"Membership Subscription Invoice Upcoming";
                case MembershipActionType.InvoiceUpdated:
                    return $"Membership Subscription Invoice Updated";
                case MembershipActionType.PaymentIntentCreated:
                    return $"Recurring Membership Payment Intent Created";
                case MembershipActionType.PaymentIntentSucceeded:
                    return $"Recurring Membership Payment Intent Succeeded";
                case MembershipActionType.Missing:
                    return $"History Missing";
                case MembershipActionType.CancelAtPeriodEnd:
                    return $"Cancel at end of current Subscription Period";
                case MembershipActionType.CancelImmediately:
                    return $"Cancel Immediately";
                case MembershipActionType.Payment_Recurring_Charge:
                    return $"Payment Made";
                case MembershipActionType.MembershipAcquired:
                    return $"Membership Acquired";
                case MembershipActionType.MembershipManuallyAddedByAdministrator:
                    return $"Membership Manually Added By Administrator";
                case MembershipActionType.MembershipAcquisitionApplied:
                    return $"Applied for Membership";
                case MembershipActionType.MembershipAcquisitionApplicationRetracted:
                    return $"Membership Application Retracted";
                case MembershipActionType.MembershipAcquisitionApproved:
                    return $"Membership Application Approved";
                case MembershipActionType.MembershipAcquisitionRejected:
                    return $"Membership Application Rejected";
                // Any value without a case falls back to the enum name, so new action types still
                // show something readable.
                default:
                    return ActionTypeString.ToString();
            }
        }

        /// <summary>
        /// Builds the footer status text; a null status, or a value without a case, gives an empty
        /// string.
        /// </summary>
        string convertMembershipStatusSafeString(MembershipStatusSafe? StatusSafeString = null)
        {
            if (StatusSafeString != null)
            {
                switch (StatusSafeString)
                {
                    case MembershipStatusSafe.Inactive: return $"Inactive";
                    case MembershipStatusSafe.Active: return $"Active";
                    case MembershipStatusSafe.Expired: return $"Expired";
                    case MembershipStatusSafe.Cancelled: return $"Cancelled";
                    case MembershipStatusSafe.Incomplete: return $"Incomplete";
                    case MembershipStatusSafe.Failed: return $"Failed";
                    case MembershipStatusSafe.PendingApproval: return $"Pending approval";
                    case MembershipStatusSafe.Rejected: return $"Rejected";
                    default: return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Active and PendingApproval are green, every other listed status is red, and a null or
        /// unlisted status falls back to black.
        /// </summary>
        Color convertMembershipStatusSafeColor(MembershipStatusSafe? StatusSafe = null)
        {
            if (StatusSafe != null)
            {
                switch (StatusSafe)
                {
                    case MembershipStatusSafe.Active: return CustomColors.GreenColor;
                    case MembershipStatusSafe.PendingApproval: return CustomColors.GreenColor;
                    case MembershipStatusSafe.Inactive: return CustomColors.RedColor;
                    case MembershipStatusSafe.Expired: return CustomColors.RedColor;
                    case MembershipStatusSafe.Cancelled: return CustomColors.RedColor;
                    case MembershipStatusSafe.Incomplete: return CustomColors.RedColor;
                    case MembershipStatusSafe.Failed: return CustomColors.RedColor;
                    case MembershipStatusSafe.Rejected: return CustomColors.RedColor;
                }
            }
            return Color.Black;
        }
        #endregion
    }
}
