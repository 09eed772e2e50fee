/*
 * Shows the current community's payment screens in three modes, chosen from a picker: a member
 * search for payments managers (mode 1), the user's own payments grouped by merchant (mode 2), and
 * merchant management hosted in MerchantView (mode 3). The constructor builds every layout once;
 * loading starts in OnAppearing or in MerchantView's RefreshCurrentPage event through
 * LoadDefaultScreen. LoadDefaultScreen fills the picker from the admin and pay-administrator flags
 * and calls ShowTab, which switches section visibility and calls LoadData to fetch from the member
 * or transaction services. Picking a row swaps the list for a detail view, whose back button calls
 * ShowTab again. The fields _memberid and _memberName hold the last chosen member or merchant, but
 * a non-empty MemberId/MemberName takes precedence in the action handlers.
 */
#region global
using Microsoft.AppCenter.Analytics;
using RenraRix;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#endregion

namespace RenraRix
{
    public partial class PaymentDetails : CustomContentPage
    {
        /// <summary>
        /// Set from Settings.UserName in LoadDefaultScreen and used there to test whether the user
        /// appears among the connected merchants.
        /// </summary>
        private String uname { get; set; }
        private String primarycontactid { get; set; }
        #region variable declaration
        /// <summary>
        /// One overlay shared by every service call on this page, so each call closes it in a
        /// finally block to keep it from staying on screen after a throw.
        /// </summary>
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        MerchantView MV = new MerchantView();
        /// <summary>
        /// Makes the feed path in OnAppearing load the payment detail on the first appearance even
        /// when the global refresh flag is off; it is cleared after that first load.
        /// </summary>
        bool firstTime = true;
        /// <summary>
        /// Copy of MV.countmerchant, taken after MV.LoadMerchants completes in LoadDefaultScreen.
        /// </summary>
        List<ListData> connectedmerchants = new List<ListData>();
        /// <summary>
        /// Titles offered in the picker, rebuilt by LoadDefaultScreen; ShowTab finds entries by
        /// exact title, so a title missing from this list gives null there.
        /// </summary>
        List<ListData> TabsList = new List<ListData>();
        CustomListPicker TabDropdown = new CustomListPicker("Select");
        /// <summary>
        /// Popup opened by the "Add new" button and by AvailableOnWebsite_Clicked; UpdateView is
        /// called after each ShowPopup.
        /// </summary>
        AvailableOnWebsitePopupContent AOPC = new AvailableOnWebsitePopupContent() { PageTitle = "My Payments" };
        /// <summary>
        /// True when any connected merchant's Value contains the current user name, as worked out
        /// in LoadDefaultScreen.
        /// </summary>
        public bool _isadminmerchant { get; set; }
        HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        /// <summary>
        /// When non-empty, wins over _memberid in the email, credit and request handlers and makes
        /// tab 1 open this member's detail directly; tab changes and the back button set it back to
        /// null.
        /// </summary>
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        /// <summary>
        /// Holds the member list from the most recent successful search with payment details
        /// present.
        /// </summary>
        List<MerchantSelectItem> TotalMerchantList = new List<MerchantSelectItem>();
        public bool MemberIsSignedUp { get; set; }
        FooterView MyFooter = new FooterView();
        HeaderWithLableView HeaderView = new HeaderWithLableView();
        StackLayout AddNewstk = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Padding = new Thickness(15, 5, 15, 5), Spacing = 0, HeightRequest = 40, BackgroundColor = CustomColors.CustomScreenBackGroundColorHex };
        MyLabel CommunityNamelbl = new MyLabel() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Text = Settings.CurrentCommunityName, TextColor = Color.Black };
        MyButton AddNewBtn = new MyButton() { Text = "Add new", Style = CustomStyles.ThinAdminButtonStyle, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, BackgroundColor = CustomColors.AddNewColorHex, BorderColor = CustomColors.AddNewColorHex, IsVisible = false };
        StackLayout SearchResultStackLayout = new StackLayout { Spacing = 5, Padding = new Thickness(0, 0, 0, 0) };
        StackLayout SpaymentResultStackLayout = new StackLayout { Spacing = 5, Padding = new Thickness(0, 0, 0, 0) };
        StackLayout SearchMerchants = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 0) };
        StackLayout SearchPayment = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 0) };
        StackLayout NoMemberMessage = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 0), IsVisible = false };
        StackLayout NoteMessage = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 0), IsVisible = false };
        StackLayout NoPaymentMessage = new StackLayout { Spacing = 0, Padding = new Thickness(0, 0, 0, 0), IsVisible = false };
        StackLayout MyMerchantListView = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, 0, 0, 0) };
        StackLayout MyPaymentsListView = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 5, Padding = new Thickness(0, 0, 0, 0), IsVisible = false };
        StackLayout MyMerchantSection = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0 };
        StackLayout MyPaymentSection = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0 };
        StackLayout MerchantListSection = new StackLayout { Padding = new Thickness(0, 0, 0, 0), Spacing = 0 };
        /// <summary>
        /// Member search results for mode 1; LoadMyMerchant swaps its template for
        /// MyMerchantListCell and sizes its container from the 40-unit RowHeight.
        /// </summary>
        ListView MerchantList = new ListView { ItemTemplate = new DataTemplate(typeof(CustomPickerCell)), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None, BackgroundColor = Color.White, RowHeight = 40 };
        /// <summary>
        /// Merchant list for mode 2; each row's Value is a merchant id and its Title the merchant
        /// name.
        /// </summary>
        ListView MyPaymentList = new ListView { ItemTemplate = new DataTemplate(typeof(CustomPickerCell)), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None, BackgroundColor = Color.White, RowHeight = 40 };
        Grid FilterGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, Padding = 10, RowSpacing = 0, ColumnSpacing = 0 };
        BoxView FilterNewsIconView = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };
        MyButton btnLoadMore = new MyButton { HorizontalOptions = LayoutOptions.FillAndExpand, Style = CustomStyles.SaveButtonStyle, Text = "Load More" };
        Grid SearchView = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(CustomStyles.SearchViewHeight, GridUnitType.Absolute) } }, Style = CustomStyles.NewSearchViewStyle };
        Grid grdMerchantList = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, Padding = 0, RowSpacing = 0, ColumnSpacing = 0 };
        Grid grdMemberList = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, Padding = 0, RowSpacing = 0, ColumnSpacing = 0 };
        MyLabel NoMemberLabel = new MyLabel { Text = "No members found", Style = CustomStyles.MyCenterLabelStyle };
        MyLabel NotActivateLabel = new MyLabel() { Text = "Your merchant account is not yet activated. Do this on ", Style = CustomStyles.MyCenterLabelStyle };
        MyButton WebsiteNameButton = new MyButton { Text = "http://synorex.example", Style = CustomStyles.H7DownloadButtonStyle };
        MyLabel NoPAYMENTLabel = new MyLabel { Text = "No payments found", Style = CustomStyles.MyCenterLabelStyle };
        Image SearchButton = new Image { Style = CustomStyles.NewSearchButtonStyle };
        SearchEntry MemberSearchEntry = new SearchEntry { Placeholder = CustomStrings.SearchTextPlaceHolder, Style = CustomStyles.SearchEntryStyle };
        BoxView IconView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
        BoxView PaymentIconView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
        /// <summary>
        /// One-based page number sent with the member search; btnLoadMore_Clicked adds one before
        /// searching again.
        /// </summary>
        int pageNumber = 1;
        /// <summary>
        /// Page size for the member search; GetMerchantId uses its own local value of 25 instead.
        /// </summary>
        int pagesize = 100;
        int remainingTotalMember = 0;
        /// <summary>
        /// Sent as AscOrder on the member search, so true asks for ascending order.
        /// </summary>
        bool AToZ = true;
        bool isIntialLoad = true;
        bool _IsPayAdministrator = false;
        bool _IsAdmin = false;
        bool _IsFromCommunityHome = false;
        /// <summary>
        /// Last chosen member id in mode 1 or merchant id in mode 2; the same field serves both, so
        /// switching modes overwrites it.
        /// </summary>
        string _memberid;
        string _memberName;
        double _balanceamount;
        List<TabBindings> lsttabbinding = new List<TabBindings>();
        TabView TabSection = new TabView(true, false, true);
        #endregion
        #region ctor
        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
        /// <summary>
        /// When true the page shows only the payment detail for _MemberId, hiding the picker and
        /// the member search.
        /// </summary>
        private bool _isFromFeed;
        /// <summary>
        /// Constructor argument, separate from the MemberId property and from _memberid; only the
        /// feed path in OnAppearing reads it.
        /// </summary>
        private string _MemberId;
        private string _MemberName = string.Empty;

        /// <summary>
        /// Builds the whole visual tree and wires the event handlers but fetches nothing; data
        /// arrives when OnAppearing or SetupScreen calls LoadDefaultScreen or one of the loaders.
        /// </summary>
        public PaymentDetails(bool IsPayAdministrator, bool IsFromCommunityHome, bool IsAdmin, string MemberId = null, string MemberName = null, bool isFromFeed = false)
        {
            this.BackgroundColor = CustomColors.CustomScreenBackGroundColorHex;
            // MerchantView raises this with the new pay-administrator flag; SetupScreen stores it
            // and rebuilds the picker and the visible tab.
            MV.RefreshCurrentPage += SetupScreen;
            NavigationPage.SetHasNavigationBar(this, false);

            // Header reads "Community - Payments", or only "Payments" when no community name is
            // stored.
            if (Settings.CurrentCommunityName.IsNotNullAndEmpty())
            {
                HeaderView.HeaderlblText.Text = Settings.CurrentCommunityName + " - ";
            }
            HeaderView.HeaderlblText.Text += "Payments";
            AddNewBtn.IsVisible = false;
            AddNewstk.Children.Add(CommunityNamelbl);
            AddNewstk.Children.Add(AddNewBtn);
            // The button starts hidden; when shown, a click opens the website popup instead of an
            // in-app form.
            AddNewBtn.Clicked += (object sender, EventArgs e) =>
            {
                ShowPopup(AOPC, 0, 0, true);
                AOPC.UpdateView();
            };
            _IsPayAdministrator = IsPayAdministrator;
            _IsFromCommunityHome = IsFromCommunityHome;
            _IsAdmin = IsAdmin;
            _MemberId = MemberId;
            _MemberName = MemberName;
            _isFromFeed = isFromFeed;
            FilterGrid.Children.Add(TabDropdown, 0, 0);
            // A picker choice clears any preselected member and switches tab through
            // TabSection_SelectedIndexChanged.
            TabDropdown.ItemSelected += TabSection_SelectedIndexChanged;
            // Opens the site in the device browser; any exception from building or opening the URI
            // is swallowed.
            WebsiteNameButton.Clicked += (object sender, EventArgs e) => { try { Device.OpenUri(new Uri("http://" + CustomStrings.SynoRexUrl)); } catch (Exception) { } };
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += SearchButton_Tapped;
            SearchButton.GestureRecognizers.Add(gestureRecognizer);
            NoMemberMessage.Children.Add(NoMemberLabel);
            NoteMessage.Children.Add(NotActivateLabel);
            NoteMessage.Children.Add(WebsiteNameButton);
            SearchView.Children.Add(MemberSearchEntry);
            SearchView.Children.Add(SearchButton, 1, 0);
            SearchMerchants.Children.Add(MerchantList);
            MerchantList.ItemSelected += MerchantList_Onselection;
            grdMemberList.Children.Add(IconView, 0, 0);
            grdMemberList.Children.Add(SearchMerchants, 1, 0);
            SearchResultStackLayout.Children.Add(SearchView);
            SearchResultStackLayout.Children.Add(grdMemberList);
            SearchResultStackLayout.Children.Add(NoMemberMessage);
            SearchResultStackLayout.Children.Add(NoteMessage);
            NoPaymentMessage.Children.Add(NoPAYMENTLabel);
            SearchPayment.Children.Add(MyPaymentList);
            MyPaymentList.ItemSelected += MyPaymentList_OnSelection;
            grdMerchantList.Children.Add(PaymentIconView, 0, 0);
            grdMerchantList.Children.Add(SearchPayment, 1, 0);
            SpaymentResultStackLayout.Children.Add(grdMerchantList);
            SpaymentResultStackLayout.Children.Add(NoPaymentMessage);
            // The three sections are replaced here, so the field-initializer instances are dropped
            // and the content tree below holds these new ones.
            MyMerchantSection = new StackLayout
            {
                Children = {
                            SearchResultStackLayout,
                            new SeparatorView(),
                            MyMerchantListView
                        }
            };
            MyPaymentSection = new StackLayout
            {
                Children = {
                            SpaymentResultStackLayout,
                            new SeparatorView(),
                            MyPaymentsListView
                        }
            };
            MerchantListSection = new StackLayout
            {
                Children = {
                        MV
                        }
            };
            // Header, action row, picker and the three sections are stacked in one scroll view;
            // ShowTab keeps just one section visible for each mode, and the feed path and
            // OnAppearing set the visibility flags directly.
            var content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        HeaderView,
                        AddNewstk,
                        FilterGrid,
                        MyMerchantSection,
                        MyPaymentSection,
                        MerchantListSection

                    },
                    Spacing = 0
                },
                Padding = new Thickness(0)
            };
            var ccontent = new ContentView { Content = content, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Fixed page header and footer wrap the scrolling content.
            this.PageContent = new StackLayout
            {
                Children =
                {
                    MyHeader,
                    ccontent,
                    MyFooter
                },
                Spacing = 0,
                BackgroundColor = Color.White,
                Padding = 0
            };
            UpdateContent();
            Content.SizeChanged += (object sender, EventArgs e) =>
            {
            };
        }
        #endregion
        /// <summary>
        /// Opens a message screen addressed to one person, the MemberId/MemberName pair when
        /// MemberId is non-empty and otherwise the last chosen member, provided a user or community
        /// subscription is enabled; otherwise it shows the upgrade view.
        /// </summary>
        private async void EmailTapGestureRecognizer_Tapped(object sender, bool e)
        {
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                // The overlay goes on whatever page is on top of the navigation stack, which may
                // not be this page.
                var mpage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                mpage.ShowPopup(ProgressLoadingView);
                SendMessageInput obj_Details = new SendMessageInput();
                obj_Details.nameList = new List<string>();
                // Lower-casing before stripping the prefix makes the removal ignore case:
                // "CommunityDocuments/abc" becomes "communitydocuments/abc" and then "abc".
                obj_Details.CommunityRavenId = Settings.CurrentCommunityId.ToLower().Replace("communitydocuments/", "");
                obj_Details.communityName = Settings.CurrentCommunityName;
                obj_Details.activity = "Message from " + Settings.FirstName;
                obj_Details.UserName = Settings.UserName;
                List<member> memberlist = new List<member>();
                member objmember = new member();
                if (string.IsNullOrEmpty(MemberId))
                {
                    objmember.Key = _memberid;
                    objmember.Value = _memberName;
                }
                else
                {
                    objmember.Key = MemberId;
                    objmember.Value = MemberName;
                }
                memberlist.Add(objmember);
                // The overlay is closed only once the push has finished.
                await Application.Current.MainPage.Navigation.PushAsync(new MessageView(obj_Details, memberlist, false, false, null, null, null, null, null, null));
                mpage.ClosePopup();
            }
            else
            {
                ShowSubscriptionUpgradeView();
            }
        }

        /// <summary>
        /// Resolves the target member the same way as the email handler, fetches that member's
        /// merchant account, then opens CreditPayment when a subscription is enabled or the upgrade
        /// view when not; any exception is swallowed.
        /// </summary>
        private async void btnCredit_clicked(object sender, bool e)
        {
            try
            {
                string id;
                string Name;
                if (string.IsNullOrEmpty(MemberId))
                {
                    id = _memberid;
                    Name = _memberName;
                }
                else
                {
                    id = MemberId;
                    Name = MemberName;
                }

                var merchantAccounts = await GetMerchantId();
                // A count of zero means success; otherwise only the first error is shown.
                if (merchantAccounts.Errors.Count <= 0)
                {
                    if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new CreditPayment(id, Name, merchantAccounts.MerchantId, null, null));

                    }
                    else
                    {
                        ShowSubscriptionUpgradeView();
                        return;
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, merchantAccounts.Errors[0].ToString());
                }



            }
            catch (Exception) { }

        }
        /// <summary>
        /// Asks the transaction service for the first page of 25 transactions for the chosen member
        /// and returns the whole log view, whose MerchantId and Errors the credit and request
        /// handlers read.
        /// </summary>
        private async Task<MyMerchantLogListView> GetMerchantId()
        {
            string id;
            if (string.IsNullOrEmpty(MemberId))
            {
                id = _memberid;
            }
            else
            {
                id = MemberId;
            }
            // These locals shadow the pagesize field, so this request always uses 25 rather than
            // 100.
            int pagesize = 25; int currentpage = 1;
            TransactionMerchantService transactionMerchantService = new TransactionMerchantService();
            MyMerchantLogListView result = new MyMerchantLogListView();
            var getmemberinput = new GetMemberInput();
            getmemberinput.CurrentUser = Settings.UserName;
            getmemberinput.CommunityId = Settings.CurrentCommunityId.ToLower().Replace("communitydocuments/", "");
            getmemberinput.MemberId = id;
            getmemberinput.PageSize = pagesize;
            getmemberinput.PageNumber = currentpage;
            this.ShowPopup(ProgressLoadingView);



            try
            {
                return await transactionMerchantService.GetTransactionForMember(getmemberinput);
            }
            finally
            {
                // Runs even when the service call throws, so the overlay never outlives the
                // request.
                this.ClosePopup();
            }
        }

        /// <summary>
        /// Same member resolution and merchant lookup as the credit handler, but opens
        /// RequestPayment with no subscription check; any exception is swallowed.
        /// </summary>
        private async void btnRequest_clicked(object sender, bool e)
        {
            try
            {
                string id, Name;
                if (string.IsNullOrEmpty(MemberId))
                {
                    id = _memberid;
                    Name = _memberName;
                }
                else
                {
                    id = MemberId;
                    Name = MemberName;
                }
                var merchantAccounts = await GetMerchantId();
                if (merchantAccounts.Errors.Count <= 0)
                {
                    PaymentNavigation paymentNavigation = new PaymentNavigation();
                    paymentNavigation.IsFromMyMerchant = true;
                    paymentNavigation.MemberId = id;
                    paymentNavigation.memberName = Name;
                    await Application.Current.MainPage.Navigation.PushAsync(new RequestPayment(id, merchantAccounts.MerchantId, null, null));

                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, merchantAccounts.Errors[0].ToString());
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Fixed warning explaining that payments cannot be requested from someone who has not
        /// signed up.
        /// </summary>
        private async void btnInactive_clicked(object sender, bool e)
        {
            await Application.Current.MainPage.DisplayAlert("Warning", "This person has not yet registered to Synorex,therefore you can not request payments from them.", "Ok");
        }


        /// <summary>
        /// Registers the current user as a merchant of the current community and returns the
        /// service's reply string; any exception, including one from the service, becomes a fixed
        /// apology message instead.
        /// </summary>
        public async Task<string> AddMerchant()
        {
            try
            {

                var objpaymentDetails = new AddMerchantInputModel();
                objpaymentDetails.NewMerchant = Settings.UserName;
                objpaymentDetails.NewMerchantName = Settings.FirstName;
                // Unlike the other calls on this page, the community id is sent as stored, without
                // lower-casing or prefix removal.
                objpaymentDetails.CommunityId = Settings.CurrentCommunityId;
                objpaymentDetails.CurrentUser = Settings.UserName;
                MerchantServices merchantServices = new MerchantServices();
                var mpage = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                mpage.ShowPopup(ProgressLoadingView);
                try
                {
                    return await merchantServices.AddMerchant(objpaymentDetails);
                }
                finally
                {
                    mpage.ClosePopup();
                }
            }
            catch (Exception)
            {
                return "Sorry something went wrong with adding merchant process";
            }
        }

        /// <summary>
        /// Clears the preselected member before switching so the new tab starts from its list, not
        /// from one member's detail; titles must match the ones added in LoadDefaultScreen exactly,
        /// and any other title changes nothing.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, ListData e)
        {
            MemberId = null;
            MemberName = null;
            MemberIsSignedUp = false;
            if (e.Title == "Payments Manager")
                ShowTab(1);
            else if (e.Title == "My Payments")
                ShowTab(2);
            else if (e.Title == "Manage Payment Receivers")
                ShowTab(3);
        }

        /// <summary>
        /// Handler for MerchantView.RefreshCurrentPage: stores the new pay-administrator flag and
        /// rebuilds the screen around it.
        /// </summary>
        public void SetupScreen(object sender, bool e)
        {
            _IsPayAdministrator = e;
            LoadDefaultScreen();
        }
        /// <summary>
        /// Picks what to refresh each time the page shows: feed pages reload only when the global
        /// flag or firstTime is set; the first showing after community home loads the default
        /// screen once; an open payment or member detail is rebuilt so it reflects changes made on
        /// pushed pages; otherwise the default screen loads.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_isFromFeed)
            {
                if (MethodExtensions.RefreshPaymentForFeed || firstTime)
                {
                    firstTime = MethodExtensions.RefreshPaymentForFeed = false;
                    getPaymentList(_MemberId, _MemberName);
                    // Chained assignment: MyPaymentSection becomes visible, and the negation of
                    // that true value hides the picker and the member section.
                    FilterGrid.IsVisible = MyMerchantSection.IsVisible = !(MyPaymentSection.IsVisible = true);
                    MerchantListSection.IsVisible = false;
                }

            }
            else
            {
                if (_IsFromCommunityHome)
                {
                    LoadDefaultScreen();
                    // Cleared so later appearances refresh the open detail instead of resetting to
                    // the default tab.
                    _IsFromCommunityHome = false;
                    return;
                }
                else if (MyPaymentsListView.IsVisible)
                {
                    getPaymentList(_memberid, _memberName);
                }
                else if (MyMerchantListView.IsVisible)
                {
                    // A preselected member wins over the last one picked from the search list.
                    if (string.IsNullOrEmpty(MemberId))
                    {
                        getMerchantList(_memberid, _memberName);
                    }
                    else
                    {
                        getMerchantList(MemberId, MemberName);
                    }
                }
                else
                {
                    LoadDefaultScreen();
                }
            }
        }
        /// <summary>
        /// Waits for the merchant list, then fills the picker by role: both flags give all three
        /// titles, pay administrator only gives Payments Manager and My Payments, admin only gives
        /// My Payments and Manage Payment Receivers, and neither hides the picker.
        /// </summary>
        public async void LoadDefaultScreen()
        {
            await MV.LoadMerchants();
            connectedmerchants = MV.countmerchant;
            uname = Settings.UserName;
            primarycontactid = Settings.PrimaryContactID;
            // Substring test on each merchant's Value, so a Value holding the user name inside a
            // longer string still counts.
            _isadminmerchant = connectedmerchants.Any(x => x.Value.Contains(uname));
            if (_IsAdmin && _IsPayAdministrator)
            {
                FilterGrid.IsVisible = true;
                TabsList.Clear();
                TabDropdown.ItemSource(null);
                TabsList.Add(new ListData() { Title = "Payments Manager" });
                TabsList.Add(new ListData() { Title = "My Payments" });
                TabsList.Add(new ListData() { Title = "Manage Payment Receivers" });
                TabDropdown.ItemSource(TabsList);
                // The first title becomes the picker's shown value before ShowTab picks the
                // starting tab.
                TabDropdown.SetItemValue(TabsList[0]);
            }
            else if (_IsPayAdministrator && !_IsAdmin)
            {
                FilterGrid.IsVisible = true;
                TabsList.Clear();
                TabDropdown.ItemSource(null);
                TabsList.Add(new ListData() { Title = "Payments Manager" });
                TabsList.Add(new ListData() { Title = "My Payments" });
                TabDropdown.ItemSource(TabsList);
                TabDropdown.SetItemValue(TabsList[0]);
            }
            else if (!_IsPayAdministrator && _IsAdmin)
            {
                FilterGrid.IsVisible = true;
                TabsList.Clear();
                TabDropdown.ItemSource(null);
                TabsList.Add(new ListData() { Title = "My Payments" });
                TabsList.Add(new ListData() { Title = "Manage Payment Receivers" });
                TabDropdown.ItemSource(TabsList);
                TabDropdown.SetItemValue(TabsList[0]);
            }
            else
            {
                FilterGrid.IsVisible = false;
            }
            // The starting tab is 1 whenever _IsPayAdministrator is true and 2 otherwise; tab 3 is
            // reached only through the picker.
            if (_IsPayAdministrator)
                ShowTab(1);
            else if (!_IsPayAdministrator && _IsAdmin)
                ShowTab(2);
            else if (_IsPayAdministrator && !_IsAdmin)
                ShowTab(1);
            else
                ShowTab(2);

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a garbage collection each time the page is hidden.
            GC.Collect();
        }

        /// <summary>
        /// Puts the picker on the matching title, shows one section and starts its load; ids other
        /// than 1 and 3 fall to My Payments. FirstOrDefault gives null when the title is not in
        /// TabsList, for example Payments Manager for a user who is only an admin.
        /// </summary>
        private async void ShowTab(int id)
        {
            if (id == 1)
            {
                TabDropdown.SetItemValue(TabsList.FirstOrDefault(x => x.Title == "Payments Manager"));
                TabDropdown.SelectedItem = TabsList.FirstOrDefault(x => x.Title == "Payments Manager");
                // With no preselected member the search runs; with one, its detail opens directly
                // and the search is skipped.
                if (string.IsNullOrEmpty(MemberId))
                {
                    MyMerchantSection.IsVisible = true;
                    MyPaymentSection.IsVisible = false;
                    MerchantListSection.IsVisible = false;
                    LoadData(1);
                }
                else
                {
                    MyMerchantSection.IsVisible = true;
                    MyPaymentSection.IsVisible = false;
                    MerchantListSection.IsVisible = false;
                    getMerchantList(MemberId, MemberName);
                }
            }
            else if (id == 3)
            {
                TabDropdown.SetItemValue(TabsList.FirstOrDefault(x => x.Title == "Manage Payment Receivers"));
                TabDropdown.SelectedItem = TabsList.FirstOrDefault(x => x.Title == "Manage Payment Receivers");

                MyMerchantSection.IsVisible = false;
                MyPaymentSection.IsVisible = false;
                MerchantListSection.IsVisible = true;
                LoadData(3);
            }
            else
            {
                TabDropdown.SetItemValue(TabsList.FirstOrDefault(x => x.Title == "My Payments"));
                TabDropdown.SelectedItem = TabsList.FirstOrDefault(x => x.Title == "My Payments");
                MyMerchantSection.IsVisible = false;
                MyPaymentSection.IsVisible = true;
                MerchantListSection.IsVisible = false;
                LoadData(2);
            }


        }

        /// <summary>
        /// Mode 1 runs the member search, mode 3 starts MV.LoadMerchants without awaiting it, and
        /// any other value loads the user's own payments.
        /// </summary>
        private void LoadData(int Mode)
        {
            if (Mode == 1)
                LoadMyMerchant();
            else if (Mode == 3)
                MV.LoadMerchants();
            else
                LoadMyPayment();
        }

        /// <summary>
        /// Runs the member search again with the current entry text and page number.
        /// </summary>
        private void SearchButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                LoadMyMerchant();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs the member search and shows one of four results: the activation note when the
        /// account has no payment details, one member's detail opened directly, a list sized to its
        /// rows, or the no-members message on a service error.
        /// </summary>
        private async void LoadMyMerchant()
        {
            try
            {
                // Prefixed to each balance, so a BalanceAmount of 12.5 shows as "£12.5", formatted
                // by ToString in the current culture.
                string pound = "£";
                MemberServices memberServices = new MemberServices();
                MyMerchantMemberView myMerchantMemberView = new MyMerchantMemberView();
                string SearchKeyValues = "";
                if (!string.IsNullOrEmpty(MemberSearchEntry.Text))
                {
                    // Lower-cased before sending, so the search key reaches the service in lower
                    // case.
                    SearchKeyValues = MemberSearchEntry.Text.ToLower();
                }
                // Clears any open member detail before the new results arrive.
                MyMerchantListView.Children.Clear();
                SearchMemberInput obj_searchmember = new SearchMemberInput();
                obj_searchmember.AscOrder = AToZ;
                obj_searchmember.PageNumber = pageNumber;
                obj_searchmember.PageSize = pagesize;
                obj_searchmember.RavenId = Settings.CurrentCommunityId;
                obj_searchmember.SearchKey = SearchKeyValues;
                obj_searchmember.Username = Settings.UserName;
                this.ShowPopup(ProgressLoadingView);

                try
                {
                    myMerchantMemberView = await memberServices.MembersForMerchant(obj_searchmember);
                }
                finally
                {
                    this.ClosePopup();
                }
                if (myMerchantMemberView.Errors.Count < 1 && myMerchantMemberView != null)
                {
                    if (myMerchantMemberView.HasStripeDetails)
                    {
                        List<MerchantSelectItem> ListTermSelectItem = new List<MerchantSelectItem>();
                        foreach (MemberListItem memberlist in myMerchantMemberView.PagedMembers)
                        {
                            ListTermSelectItem.Add(new MerchantSelectItem { Text = memberlist.Name, Value = memberlist.MemberId, Balance = pound + memberlist.BalanceAmount.ToString(), MermberIsSignedUp = memberlist.MermberIsSignedUp });
                        }
                        // With a single match, that member's detail opens at once without a back
                        // button, since there is no list to go back to.
                        if (ListTermSelectItem.Count == 1)
                        {
                            _memberid = ListTermSelectItem[0].Value;
                            _memberName = ListTermSelectItem[0].Text;
                            MemberIsSignedUp = ListTermSelectItem[0].MermberIsSignedUp;
                            getMerchantList(_memberid, _memberName, false);
                        }
                        else
                        {
                            ObservableCollection<MerchantSelectItem> members = new ObservableCollection<MerchantSelectItem>();
                            MerchantList.ItemsSource = ListTermSelectItem;
                            MerchantList.ItemTemplate = new DataTemplate(typeof(MyMerchantListCell));
                            // Sizes the container to fit every row: 3 members at a RowHeight of 40
                            // give a height of 120.
                            SearchMerchants.HeightRequest = MerchantList.RowHeight * ListTermSelectItem.Count;
                            grdMemberList.IsVisible = true;
                            MyMerchantListView.IsVisible = false;
                        }
                        TotalMerchantList = ListTermSelectItem;
                        NoteMessage.IsVisible = false;
                    }
                    else
                    {
                        // No payment details on the account: show the activation note and hide the
                        // member list.
                        NoteMessage.IsVisible = true;
                        grdMemberList.IsVisible = false;
                    }
                }
                else
                {
                    // Only the first error is shown, followed by the no-members message.
                    await MethodExtensions.ErrorMessage(null, myMerchantMemberView.Errors[0].ToString());
                    NoMemberMessage.IsVisible = true;
                    grdMemberList.IsVisible = false;
                }



            }
            catch (Exception) { }
        }

        /// <summary>
        /// Lists the merchants the current user has payments with: one merchant opens its payment
        /// detail directly without a back button, several fill a list sized to their rows, none
        /// show the no-payments message, and a service error shows its first message and hides the
        /// list.
        /// </summary>
        private async void LoadMyPayment()
        {
            try
            {
                string UserName = Settings.UserName;
                // Normalized the same way as in the email handler before it goes to the
                // transaction service.
                string communityId = Settings.CurrentCommunityId.ToLower().Replace("communitydocuments/", "");
                // The merchant list is shown and any open payment detail cleared before the
                // request, so stale detail never sits beside new results.
                grdMerchantList.IsVisible = true;
                SearchPayment.IsVisible = true;
                MyPaymentsListView.IsVisible = false;
                MyPaymentsListView.Children.Clear();
                MyPaymentsLogListViewForMobile myPaymentView = new MyPaymentsLogListViewForMobile();

                TransactionMerchantService transactionMerchantService = new TransactionMerchantService();
                MerchantwisePaymentLogForMobile merchantdata = new MerchantwisePaymentLogForMobile();
                ShowPopup(ProgressLoadingView);
                try
                {
                    myPaymentView = await transactionMerchantService.GetMerchantsForMember(UserName, communityId);
                }
                finally
                {
                    ClosePopup();
                }
                if (myPaymentView.Errors.Count < 1)
                {
                    if (myPaymentView.MerchantwiseLogs.Count > 0)
                    {
                        List<ListData> ListTermSelectItem = new List<ListData>();
                        foreach (MerchantwisePaymentLogForMobile mobj in myPaymentView.MerchantwiseLogs)
                        {
                            // Value holds the merchant id, which the selection handler later
                            // stores in _memberid.
                            ListTermSelectItem.Add(new ListData { Title = mobj.MerchantName, Value = mobj.MerchantId });
                        }
                        if (ListTermSelectItem.Count == 1)
                        {
                            _memberid = ListTermSelectItem[0].Value;
                            _memberName = ListTermSelectItem[0].Title;
                            _balanceamount = merchantdata.BalanceForMerchant;
                            getPaymentList(_memberid, _memberName, false);
                        }
                        else
                        {
                            MyPaymentList.ItemsSource = ListTermSelectItem;
                            // Same sizing as the member list: row count times the 40-unit row
                            // height.
                            SearchPayment.HeightRequest = MyPaymentList.RowHeight * ListTermSelectItem.Count;
                            NoPaymentMessage.IsVisible = false;
                        }
                    }
                    else
                    {
                        grdMerchantList.IsVisible = false;
                        MyMerchantListView.IsVisible = true;
                        NoPaymentMessage.IsVisible = true;
                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null, myPaymentView.Errors[0].ToString());
                    NoPaymentMessage.IsVisible = true;
                    SearchPayment.IsVisible = false;
                }



            }
            catch (Exception) { }
        }

        /// <summary>
        /// Moves to the next page and searches again; LoadMyMerchant assigns a fresh ItemsSource,
        /// so the new page replaces the shown rows instead of adding to them.
        /// </summary>
        public void btnLoadMore_Clicked(object sender, EventArgs e)
        {
            try
            {
                pageNumber++;
                LoadMyMerchant();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores the chosen member, including whether they have signed up, before opening the
        /// detail, because getMerchantList reads MemberIsSignedUp from the field; ItemSelected is
        /// raised only when the selection changes, so tapping the row already selected does not
        /// fire it again.
        /// </summary>
        private void MerchantList_Onselection(object sender, SelectedItemChangedEventArgs e)
        {
            _memberid = ((MerchantSelectItem)e.SelectedItem).Value;
            _memberName = ((MerchantSelectItem)e.SelectedItem).Text;
            MemberIsSignedUp = ((MerchantSelectItem)e.SelectedItem).MermberIsSignedUp;
            getMerchantList(_memberid, _memberName);
        }
        /// <summary>
        /// Replaces the member section's content with a fresh detail view for the member; callers
        /// must set MemberIsSignedUp first because the view is built from it.
        /// </summary>
        private void getMerchantList(string memberid, string memberName, bool IsBackbtn = true)
        {
            MyMerchantListView.Children.Clear();
            MyMerchantContentView ContentMerchantstack = new MyMerchantContentView(memberid, memberName, MemberIsSignedUp);
            MyMerchantListView.Children.Add(ContentMerchantstack);
            ContentMerchantstack.btnback.IsVisible = IsBackbtn;

            // Back clears the preselected member and calls ShowTab(1), which runs the member
            // search again.
            ContentMerchantstack.btnBack_Clicked += (s, b) =>
            {
                MemberId = null;
                MemberName = null;
                MyMerchantListView.Children.Clear();
                grdMemberList.IsVisible = true;
                MyMerchantListView.IsVisible = false;
                ShowTab(1);
            };
            // The detail view can ask for the upgrade view; only a true argument shows it.
            ContentMerchantstack.ShowSubscriptionUpgradePopup += View_ShowSubscriptionUpgradePopup;
            grdMemberList.IsVisible = false;
            MyMerchantListView.IsVisible = true;
        }

        private void View_ShowSubscriptionUpgradePopup(object sender, bool e)
        {
            if (e)
                ShowSubscriptionUpgradeView();
        }

        /// <summary>
        /// In this list Value is a merchant id, yet it is stored in _memberid, which the mode 2
        /// detail and OnAppearing reuse.
        /// </summary>
        private void MyPaymentList_OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            _memberid = ((ListData)e.SelectedItem).Value;
            _memberName = ((ListData)e.SelectedItem).Title;
            getPaymentList(_memberid, _memberName);
        }
        /// <summary>
        /// Mirrors getMerchantList for the payments section, passing _isFromFeed on to the detail
        /// view; back calls ShowTab(2), which reloads the merchant list.
        /// </summary>
        private void getPaymentList(string memberid, string memberName, bool IsBackbtn = true)
        {
            MyPaymentsListView.Children.Clear();
            MyPaymentView paymentView = new MyPaymentView(memberid, memberName, _isFromFeed);
            MyPaymentsListView.Children.Add(paymentView);
            paymentView.btnback.IsVisible = IsBackbtn;
            paymentView.btnBack_Clicked += (s, b) =>
            {
                MyPaymentsListView.Children.Clear();
                grdMerchantList.IsVisible = true;
                MyPaymentsListView.IsVisible = false;
                ShowTab(2);
            };
            grdMerchantList.IsVisible = false;
            MyPaymentsListView.IsVisible = true;
        }
        /// <summary>
        /// Opens the same website popup as the "Add new" button.
        /// </summary>
        void AvailableOnWebsite_Clicked(object sender, EventArgs e)
        {
            ShowPopup(AOPC, 0, 0, true);
            AOPC.UpdateView();
        }
    }
}
