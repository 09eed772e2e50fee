/*
 * Builds a rewards screen entirely in code: a header with the user's point balance, a two-tab
 * TabView for Rewards and Statement, an All/Redeemed toggle under Rewards, and three paged lists
 * filled from RewardServices. The constructor assembles the view tree, binds the three collections
 * through BindingContext = this, and registers the tabs. OnAppearing triggers the first load, and
 * tab, toggle and load-more handlers trigger later ones. State is shared through per-list page
 * counters, "has loaded" flags and cached message strings. Each list has scrolling disabled inside
 * one outer ScrollView, so every loader sets list and container heights explicitly from row height
 * times item count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Plugin.Settings.Abstractions;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.Styles;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public partial class RewardsListPage : ViewModels.CustomContentPage
    {
        //--Variable decrations and intializations
        #region Variable Declaration
        #region private variables
        ObservableCollection<RewardItem> _redeemedRewardList;
        ObservableCollection<RewardItem> _allRewardList;
        ObservableCollection<UserRewardDataViewItem> _statementList;

        /// <summary>
        /// Shown as a popup at the start of every load and closed in each loader's finally block.
        /// </summary>
        LoadingView progressLoadingView;
        TabView tabView;
        /// <summary>
        /// Filled with exactly two entries by LoadTab; calling LoadTab a second time would append
        /// duplicates.
        /// </summary>
        List<TabBindings> tabBindings;
        HeaderView pageHeader;
        FooterView pageFooter;

        /// <summary>
        /// These two strings are both the tab captions and the case labels in
        /// TabView_SelectedIndexChanged, so changing one changes which switch branch a tab
        /// selection reaches.
        /// </summary>
        const string RewardsText = "Rewards";
        const string StatementText = "Statement";
        /// <summary>
        /// Empty-list messages copied from each successful GetCommunityRewards response;
        /// statementMsg is only assigned there, so it stays null until a reward load succeeds.
        /// </summary>
        string statementMsg;
        string allRewardMsg;
        string redeemedRewardMsg;

        /// <summary>
        /// Lets OnAppearing tell the first appearance, which loads All rewards, apart from later
        /// ones, which reload only on request.
        /// </summary>
        bool isFirstTime;
        bool isBusy;
        bool isRedeemTabActive;
        /// <summary>
        /// Set once a list has received a response, so switching tabs does not request page 1
        /// again; reset to false by the refresh path in OnAppearing.
        /// </summary>
        bool hasRedeemedDataLoaded;
        bool hasStatementDataLoaded;
        bool hasAllRewardDataLoaded;

        /// <summary>
        /// All three page counters start at 1 and grow through the load-more buttons; statementId
        /// is a running number stamped on each statement row across pages.
        /// </summary>
        int allRewardPageNumber, redeemedRewardPageNumber, statementPageNumber, statementId;

        MyImage imgTabShadow;
        MyLabel lblHeader, lblYourBalanceHeader, lblUserPoint;
        StackLayout slHeader, slAllReward, slRedeemedReward, slAllRewardList,
                    slRedeemedRewardList, slStatementList, slRewardTab;
        CustomListView lvAllRewards, lvRedeemedRewards, lvStatement;
        MyLabel lblAllRewards, lblRedeemedRewards;
        MyButton btnLoadMoreForAllRewards, btnLoadMoreForRedeemedRewards, btnLoadMoreForRewardStatement;
        Button btnAllReward;
        /// <summary>
        /// For each option the white button in its frame shows the selected state, and the plain
        /// label in its stack shows the unselected state; the handlers keep exactly one of each
        /// pair visible, and frmAllReward/frmRedeemedReward.IsVisible is what the page reads to
        /// know the active option.
        /// </summary>
        CustomShadowFrame frmAllReward;
        Button btnRedeemedReward;
        CustomShadowFrame frmRedeemedReward;
        CustomFrameBorder frmRewardTab;
        Grid gridRewardTabDetail;
        NoRecordMessageView msgNoRewardFound, msgNoUserRewardFound;
        /// <summary>
        /// Each recognizer is attached to both the frame and the label stack of its side, so a tap
        /// works whichever of the two is currently shown.
        /// </summary>
        TapGestureRecognizer tgrRedeemedReward, tgrAllReward;


        RewardServices rewardServices;
        #endregion

        #region public variables

        /// <summary>
        /// Static, so it is shared by every instance; the constructor overwrites it, and the most
        /// recently constructed page decides the value.
        /// </summary>
        public static bool ShowFooter;
        /// <summary>
        /// Replacing the whole collection raises a property change so the ListView binding re-reads
        /// it; adding to the existing collection notifies through ObservableCollection itself.
        /// </summary>
        public ObservableCollection<RewardItem> RedeemedRewardList
        {
            get { return _redeemedRewardList; }
            set
            {
                _redeemedRewardList = value;
                OnPropertyChanged(nameof(RedeemedRewardList));
            }
        }
        public ObservableCollection<RewardItem> AllRewardList
        {
            get { return _allRewardList; }
            set
            {
                _allRewardList = value;
                OnPropertyChanged(nameof(AllRewardList));
            }
        }
        public ObservableCollection<UserRewardDataViewItem> StatementList
        {
            get { return _statementList; }
            set
            {
                _statementList = value;
                OnPropertyChanged(nameof(StatementList));
            }
        }
        #endregion
        #endregion

        //--Construstors
        #region Constructors
        #region Default
        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenraRix.RewardsListPage"/> class.
        /// </summary>
        public RewardsListPage(bool _showFooter = false)
        {
            // Collections are created before BindingContext is set so the bindings made later
            // resolve to non-null sources.
            _redeemedRewardList = new ObservableCollection<RewardItem>();
            _allRewardList = new ObservableCollection<RewardItem>();
            _statementList = new ObservableCollection<UserRewardDataViewItem>();
            progressLoadingView = new LoadingView("Loading");
            tabView = new TabView(true, false, true) { VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.White };
            tabBindings = new List<TabBindings>();
            pageHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            pageFooter = new FooterView { VerticalOptions = LayoutOptions.EndAndExpand };
            isFirstTime = true;
            // Every counter starts at 1, the same values the refresh path in OnAppearing restores.
            allRewardPageNumber = 1;
            redeemedRewardPageNumber = 1;
            statementPageNumber = 1;
            statementId = 1;
            imgTabShadow = new MyImage
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
                Source = CustomImages.HorizontalShadowImgImageSource,
                HeightRequest = 7,
                MinimumHeightRequest = 7,
            };
            lblHeader = new MyLabel
            {
                Text = RewardsText,
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H0,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(20, 20, 0, 20),
            };
            lblYourBalanceHeader = new MyLabel
            {
                Text = "Your Balance",
                Style = CustomStyles.MyLabelStyle,
                TextColor = Color.Black,
                FontFamily = "Nunito-Light",
                HorizontalOptions = LayoutOptions.Center,
            };
            // Left without text here; the loaders fill it with a formatted points value after a
            // successful response.
            lblUserPoint = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 10)
            };
            slHeader = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.White
            };
            // Given the same height as the option buttons (SaveButtonHeight - 15), so swapping the
            // label for the framed button in the same grid cell does not change the row height.
            slAllReward = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HeightRequest = CustomStyles.SaveButtonHeight - 15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15
            };
            slRedeemedReward = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HeightRequest = CustomStyles.SaveButtonHeight - 15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15
            };
            slAllRewardList = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 10),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17
            };
            // Hidden at start because All is the initially selected option.
            slRedeemedRewardList = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 10),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
                IsVisible = false
            };
            // Hidden until the Statement tab is chosen.
            slStatementList = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
                IsVisible = false
            };
            slRewardTab = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17
            };
            // Row height is half the content width plus 95, cast to int; for example a
            // ContentWidth of 360 gives 360 * 2 / 4 = 180, plus 95 = 275. Scrolling is off, so
            // LoadRewardData sets the list height from this value.
            lvAllRewards = new CustomListView
            {
                ItemTemplate = new DataTemplate(typeof(RewardViewCell)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = (int)(Convert.ToDouble(Settings.ContentWidth) * 2 / 4) + 95,
                IsEnableScroll = false,
                IsEnableVerticalScrollIndicator = false,
                IsSelectable = false,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
            };
            lvRedeemedRewards = new CustomListView
            {
                ItemTemplate = new DataTemplate(typeof(RewardViewCell)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = (int)(Convert.ToDouble(Settings.ContentWidth) * 2 / 4) + 95,
                IsEnableScroll = false,
                IsEnableVerticalScrollIndicator = false,
                IsSelectable = false,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
            };

            // Statement rows use a fixed 80-unit height, which LoadStatementData multiplies by the
            // row count.
            lvStatement = new CustomListView
            {
                ItemTemplate = new DataTemplate(typeof(StatementViewCell)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                RowHeight = 80,
                IsEnableScroll = false,
                IsEnableVerticalScrollIndicator = false,
                IsSelectable = false,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17,
            };
            // Starts hidden because All is selected, while lblRedeemedRewards starts visible as
            // the unselected option.
            lblAllRewards = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "All",
                TextColor = Color.Black,
                FontSize = CustomFonts.H8,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            lblRedeemedRewards = new MyLabel
            {
                Style = CustomStyles.MyTabHeaderLabelStyle,
                Text = "Redeemed",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H8,
            };
            // The three load-more buttons share a style; each loader sets their visibility from
            // the response's TotalPages.
            btnLoadMoreForAllRewards = new MyButton { Style = CustomStyles.RewardsLoadMoreButtonStyle };
            btnLoadMoreForRedeemedRewards = new MyButton { Style = CustomStyles.RewardsLoadMoreButtonStyle };
            btnLoadMoreForRewardStatement = new MyButton { Style = CustomStyles.RewardsLoadMoreButtonStyle };

            btnAllReward = new Button
            {
                Text = "All",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                BorderColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15,
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth,
                FontSize = CustomFonts.H7,
                Margin = 0,
                CornerRadius = 4,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // The All frame starts visible, marking All as the active option; the Redeemed frame
            // below starts hidden.
            frmAllReward = new CustomShadowFrame
            {
                Style = CustomStyles.FrmRedeemedReward,
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                HasShadow = false,
                cornerRadius = 10,
                ShadowRadius = 3,
                ShadowOpacity = 0.3f
            };
            btnRedeemedReward = new Button
            {
                Text = "Redeemed",
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                BorderColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 15,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 15,
                WidthRequest = CustomStyles.SaveButtonWidth,
                MinimumWidthRequest = CustomStyles.SaveButtonWidth,
                FontSize = CustomFonts.H7,
                Margin = 0,
                CornerRadius = 4,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            frmRedeemedReward = new CustomShadowFrame
            {
                Style = CustomStyles.FrmRedeemedReward,
                ElevationSize = 5,
                ShowSmallBorder = true,
                ShowBorderColor = false,
                HasShadow = false,
                cornerRadius = 10,
                ShadowRadius = 3,
                ShadowOpacity = 0.3f,
                IsVisible = false
            };
            frmRewardTab = new CustomFrameBorder
            {
                Padding = 2,
                Margin = 15,
                Radius = 7,
                CornerRadius = 0f,
                BackgroundColor = CustomColors.IXVODEXLightGrayV20,
                BorderColor = CustomColors.IXVODEXLightGrayV17,
                IsClippedToBounds = true,
                HasShadow = false,
                BorderWidth = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Two equal star columns hold the All option on the left and the Redeemed option on
            // the right.
            gridRewardTabDetail = new Grid
            {
                Padding = 0,
                Margin = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions =
                                {
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
                                },
                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // One message view is shared by the All and Redeemed lists and the other serves the
            // Statement list; their text is replaced through SetText.
            msgNoRewardFound = new NoRecordMessageView("No record found")
            {
                IsVisible = false,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17
            };
            msgNoUserRewardFound = new NoRecordMessageView("No record found")
            {
                IsVisible = false,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17
            };
            tgrRedeemedReward = new TapGestureRecognizer();
            tgrAllReward = new TapGestureRecognizer();
            rewardServices = new RewardServices();
            // Binding paths such as "AllRewardList" resolve against this page's own properties.
            BindingContext = this;
            ShowFooter = _showFooter;

            //--Binding Properties

            tabView.TabBackgroundColor = Color.White;
            tabView.TextColor = Color.Black;
            tabView.SelectedTabBoxColor = CustomColors.PrimaryColorHex;
            tabView.TabFontSize = CustomFonts.H5;
            tabView.IsBold = true;
            // Inactive tab captions are bold on every platform except iOS.
            tabView.IsInActiveTabBold = Device.RuntimePlatform != Device.iOS ? true : false;
            tabView.SetActiveTabMargin = false;
            tabView.SelectedIndexChanged += TabView_SelectedIndexChanged;
            tgrRedeemedReward.Tapped += TgrRedeemedReward_Tapped;
            tgrAllReward.Tapped += TgrAllReward_Tapped;
            #endregion

            #region Set Content
            // Frame and label stack of each option share a grid cell; the tap handlers toggle
            // their visibility to decide which appears.
            frmAllReward.Content = btnAllReward;
            frmRedeemedReward.Content = btnRedeemedReward;
            slAllReward.Children.Add(lblAllRewards);
            slRedeemedReward.Children.Add(lblRedeemedRewards);
            gridRewardTabDetail.Children.Add(frmAllReward, 0, 0);
            gridRewardTabDetail.Children.Add(slAllReward, 0, 0);
            gridRewardTabDetail.Children.Add(frmRedeemedReward, 1, 0);
            gridRewardTabDetail.Children.Add(slRedeemedReward, 1, 0);
            frmAllReward.GestureRecognizers.Add(tgrAllReward);
            slAllReward.GestureRecognizers.Add(tgrAllReward);
            frmRedeemedReward.GestureRecognizers.Add(tgrRedeemedReward);
            slRedeemedReward.GestureRecognizers.Add(tgrRedeemedReward);
            frmRewardTab.Content = gridRewardTabDetail;
            slRewardTab.Children.Add(frmRewardTab);

            slHeader.Children.Add(lblHeader);
            slHeader.Children.Add(lblYourBalanceHeader);
            slHeader.Children.Add(lblUserPoint);

            btnLoadMoreForAllRewards.Clicked += BtnLoadMoreForAllRewards_Clicked;
            btnLoadMoreForRedeemedRewards.Clicked += BtnLoadMoreForRedeemedRewards_Clicked;
            btnLoadMoreForRewardStatement.Clicked += BtnLoadMoreForRewardStatement_Clicked;
            // Each list's ItemsSource is bound to its page property, so items appended by the
            // loaders appear without further calls.
            lvAllRewards.SetBinding(ListView.ItemsSourceProperty, new Binding("AllRewardList"));

            slAllRewardList.Children.Add(lvAllRewards);
            slAllRewardList.Children.Add(btnLoadMoreForAllRewards);

            lvRedeemedRewards.SetBinding(ListView.ItemsSourceProperty, new Binding("RedeemedRewardList"));
            slRedeemedRewardList.Children.Add(lvRedeemedRewards);
            slRedeemedRewardList.Children.Add(btnLoadMoreForRedeemedRewards);
            lvStatement.SetBinding(ListView.ItemsSourceProperty, new Binding("StatementList"));
            slStatementList.Children.Add(lvStatement);
            slStatementList.Children.Add(btnLoadMoreForRewardStatement);
            // The footer shows only when the constructor was asked for it.
            pageFooter.IsVisible = ShowFooter;

            // A single ScrollView holds header, tabs, option bar, all three lists and both message
            // views; only the visibility flags decide which list appears.
            ScrollView scrollView = new ScrollView { Content = new StackLayout { Children = { slHeader, tabView, imgTabShadow, slRewardTab, slAllRewardList, 
                                                    slRedeemedRewardList, slStatementList, msgNoRewardFound, msgNoUserRewardFound }, Spacing = 0, VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = CustomColors.IXVODEXLightGrayV17 }  };
            var tempLayoutContent = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Content = scrollView };
            PageContent = new StackLayout
            {
                Children = { pageHeader, tempLayoutContent, pageFooter },
                Spacing = 0,
                BackgroundColor = CustomColors.IXVODEXLightGrayV17
            };
            UpdateContent();
            // Registers the Rewards and Statement tabs after the view tree is in place.
            LoadTab();
            #endregion
        }

        protected override void OnAppearing()
        {
            // The first appearance loads page 1 of All rewards and returns; later appearances do
            // nothing unless MethodExtensions.RefreshRewardList has been set.
            base.OnAppearing();

            //--On First load or navigate from Rewards tab, it will load records for Rewards number 1
            if (isFirstTime)
            {
                LoadRewardData(allRewardPageNumber, false);
                isFirstTime = false;
                return;
            }
            if (MethodExtensions.RefreshRewardList)
            {
                // Refresh puts every counter back to 1, clears the flags and the request, and
                // empties all lists so the next loads start from page 1.
                allRewardPageNumber = redeemedRewardPageNumber = statementPageNumber = statementId = 1;
                hasStatementDataLoaded = hasAllRewardDataLoaded = hasRedeemedDataLoaded = MethodExtensions.RefreshRewardList = false;
                RedeemedRewardList.Clear();
                AllRewardList.Clear();
                StatementList.Clear();
                // Only the list currently on screen is reloaded; the other lists reload lazily
                // because their flags are now false.
                if (tabView.SelectedTabName.IsNotNullOrEmpty() && tabView.SelectedTabName == StatementText)
                {
                    LoadStatementData(statementPageNumber);
                }
                else if (frmRedeemedReward.IsVisible)
                {
                    // frmRedeemedReward.IsVisible is true in this branch, so the Redeemed list is
                    // requested.
                    LoadRewardData(redeemedRewardPageNumber, frmRedeemedReward.IsVisible);
                }
                else
                {
                    LoadRewardData(allRewardPageNumber, false);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection each time the page leaves view.
            System.GC.Collect();
        }
        #endregion

        //--Functions only
        #region FUNCTIONS
        #region load records events

        /// <summary>
        /// Functions to Get Community Rewards as per parameters
        /// </summary>
        /// <param name="pageNumber"> page Number </param>
        /// <param name="isRedeemed"> is Redeemed reward</param>
        private async void LoadRewardData(int pageNumber, bool isRedeemed = false)
        {
            // async void, so callers continue immediately and exceptions cannot reach them; every
            // failure is handled here, and the popup is closed in finally whether the request
            // succeeded or not.
            try
            {
                isBusy = true;
                // The community id passes through StripCollectionName, and IsRedeemed selects
                // which of the two reward lists the service returns.
                RewardsView searchCriteria = new RewardsView
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    IsRedeemed = isRedeemed,
                    PageNumber = pageNumber,
                    HideMemberNames = false,
                    HidePersonalDetails = false,
                    WhoCanRecivePayments = MerchantSetupPermissions.All
                };

                ShowPopup(progressLoadingView, true);
                RewardsView rewards = await rewardServices.GetCommunityRewards(searchCriteria);

                // Success needs a non-null response whose ErrorMessage is empty; anything else
                // takes the error branch.
                if (rewards != null && rewards.ErrorMessage.IsNullOrEmpty())
                {
                    // Messages are cached so the tab handlers can show the right empty text later
                    // without a new request.
                    statementMsg = rewards.StatementMessage;
                    allRewardMsg = rewards.AllRewardMessage;
                    redeemedRewardMsg = rewards.RedeemMessage;
                    msgNoRewardFound.IsVisible = false;
                    if (isRedeemed)
                    {
                        // Set even when the page came back empty, so switching back to Redeemed
                        // does not request page 1 again.
                        hasRedeemedDataLoaded = true;
                        if (rewards.RewardsList.IsNotNullOrEmpty())
                        {
                            RewardItem rewardData;
                            foreach (var item in rewards.RewardsList)
                            {
                                // Each item carries the response's UserPoints, and IsUnlocked is
                                // true when FreeInstanceIds contains the stripped reward id or
                                // when HasUpgradedFeature is set.
                                rewardData = new RewardItem
                                {
                                    RewardId = item.RewardId,
                                    Title = item.Title,
                                    Image = item.Image,
                                    Description = item.Description,
                                    Url = item.Url,
                                    Points = item.Points,
                                    UserPoints = rewards.UserPoints,
                                    IsReedemedReward = true,
                                    SetVisibility = true,
                                    IsUnlocked = (rewards.FreeInstanceIds.IsNotNull() &&
                                           rewards.FreeInstanceIds.Contains
                                           (item.RewardId.StripCollectionName())) || rewards.HasUpgradedFeature
                                };

                                RedeemedRewardList.Add(rewardData);
                            }

                            // Assignment runs right to left, giving all four heights RowHeight
                            // times Count; with rows of 275 and 12 items that is 3300. This also
                            // replaces any load-more allowance added after an earlier page, and
                            // the allowance is added back below.
                            lvRedeemedRewards.HeightRequest = slRedeemedRewardList.MinimumHeightRequest = slRedeemedRewardList.HeightRequest = lvRedeemedRewards.MinimumHeightRequest = lvRedeemedRewards.RowHeight * RedeemedRewardList.Count;
                        }
                        else
                        {
                            // An empty page shows the message only when the list holds nothing at
                            // all; an empty page 2 after a filled page 1 leaves the message
                            // hidden.
                            msgNoRewardFound.IsVisible = RedeemedRewardList.IsNullOrEmpty();
                            msgNoRewardFound.SetText(redeemedRewardMsg);
                        }
                        // The button stays visible while the current page number is below
                        // TotalPages; page 1 of 3 shows it, page 3 of 3 hides it.
                        btnLoadMoreForRedeemedRewards.IsVisible = redeemedRewardPageNumber < rewards.TotalPages;
                        if (btnLoadMoreForRedeemedRewards.IsVisible)
                        {
                            // Adds the button height plus 10 to the container so the button fits
                            // under the rows.
                            slRedeemedRewardList.HeightRequest += (btnLoadMoreForRedeemedRewards.HeightRequest + 10);
                            slRedeemedRewardList.MinimumHeightRequest += (btnLoadMoreForRedeemedRewards.HeightRequest + 10);
                        }
                    }
                    else
                    {
                        // Same flow as the Redeemed branch, but for the All list and its counter,
                        // button and message.
                        hasAllRewardDataLoaded = true;
                        if (rewards.RewardsList.IsNotNullOrEmpty())
                        {
                            RewardItem rewardData;
                            foreach (var item in rewards.RewardsList)
                            {
                                rewardData = new RewardItem
                                {
                                    RewardId = item.RewardId,
                                    Title = item.Title,
                                    Image = item.Image,
                                    Description = item.Description,
                                    Url = item.Url,
                                    Points = item.Points,
                                    UserPoints = rewards.UserPoints,
                                    IsAllReward = true,
                                    SetVisibility = true,
                                    IsUnlocked = (rewards.FreeInstanceIds.IsNotNull() && rewards.FreeInstanceIds.Contains(item.RewardId.StripCollectionName())) || rewards.HasUpgradedFeature
                                };
                                AllRewardList.Add(rewardData);
                            }
                            lvAllRewards.HeightRequest = slAllRewardList.MinimumHeightRequest = slAllRewardList.HeightRequest = lvAllRewards.MinimumHeightRequest = lvAllRewards.RowHeight * AllRewardList.Count;
                        }
                        else
                        {
                            msgNoRewardFound.IsVisible = AllRewardList.IsNullOrEmpty();
                            msgNoRewardFound.SetText(allRewardMsg);
                        }
                        btnLoadMoreForAllRewards.IsVisible = allRewardPageNumber < rewards.TotalPages;
                        if (btnLoadMoreForAllRewards.IsVisible)
                        {
                            slAllRewardList.HeightRequest += (btnLoadMoreForAllRewards.HeightRequest + 10);
                            slAllRewardList.MinimumHeightRequest += (btnLoadMoreForAllRewards.HeightRequest + 10);
                        }
                    }
                    // The balance label is rebuilt from UserPoints on every successful reward
                    // load.
                    var formattedString = new FormattedString();
                    formattedString.Spans.Add(new Span
                    {
                        Text = rewards.UserPoints.ToString(),
                        FontFamily = "Nunito-SemiBold",
                        FontSize = 35
                    });
                    formattedString.Spans.Add(new Span
                    {
                        Text = " points",
                        FontFamily = "Nunito-Regular",
                        FontSize = 35
                    });
                    lblUserPoint.FormattedText = formattedString;
                }
                else
                {
                    // The error text may be null when the response itself was null; the shared
                    // message view then shows the All message whichever list was requested.
                    await MethodExtensions.ErrorMessage(null, rewards?.ErrorMessage);
                    msgNoRewardFound.IsVisible = true;
                    msgNoRewardFound.SetText(allRewardMsg);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                ClosePopup();
                isBusy = false;
            }
        }

        /// <summary>
        /// Function to load statement Data
        /// </summary>
        /// <param name="pageNumber">Page Number</param>
        private async void LoadStatementData(int pageNumber)
        {
            // Same popup and exception pattern as LoadRewardData, but it calls GetRewardByUser
            // with only the community id, username and page number.
            try
            {
                isBusy = true;
                RewardsView searchCriteria = new RewardsView
                {
                    Id = Settings.CurrentCommunityId.StripCollectionName(),
                    Username = Settings.UserName,
                    PageNumber = pageNumber
                };

                ShowPopup(progressLoadingView, true);

                CurrentMemberRewardsView rewards = await rewardServices.GetRewardByUser(searchCriteria);

                // Rows are added only when the response and its Rewards pass these checks;
                // otherwise the else branch decides the empty message.
                if (rewards.IsNotNull() && rewards.Rewards.IsNotNullAndEmpty())
                {
                    msgNoUserRewardFound.IsVisible = false;
                    // The balance is taken from the first statement page that returns rows, and
                    // the flag is set only here, so an empty first response leaves it false and a
                    // later Statement tab selection requests again.
                    if (!hasStatementDataLoaded)
                    {
                        var formattedString = new FormattedString();
                        formattedString.Spans.Add(new Span
                        {
                            Text = rewards.RewardPoints.ToString(),
                            FontFamily = "Nunito-SemiBold",
                            FontSize = 35
                        });
                        formattedString.Spans.Add(new Span
                        {
                            Text = " points",
                            FontFamily = "Nunito-Regular",
                            FontSize = 35
                        });
                        lblUserPoint.FormattedText = formattedString;
                        hasStatementDataLoaded = true;
                    }
                    UserRewardDataViewItem rewardData;
                    foreach (RewardDataView item in rewards.Rewards)
                    {
                        rewardData = new UserRewardDataViewItem
                        {
                            ActivityId = item.ActivityId,
                            ActivityName = item.ActivityName,
                            DateInCultureInfo = item.DateInCultureInfo,
                            Context = item.Context,
                            Action = item.Action,
                            Points = item.Points,
                            StatementId = statementId++,
                            IsActivityRedeem = item.IsActivityRedeem,
                            Label = item.Label
                        };
                        StatementList.Add(rewardData);
                    }
                    // Height is rows times 80 plus 10; 10 rows give 810.
                    lvStatement.HeightRequest = slStatementList.MinimumHeightRequest = slStatementList.HeightRequest = lvStatement.MinimumHeightRequest = lvStatement.RowHeight * StatementList.Count + 10;
                }
                else
                {
                    msgNoUserRewardFound.IsVisible = StatementList.IsNullOrEmpty();
                    msgNoUserRewardFound.SetText(statementMsg);
                }
                // The null check is needed because this line runs even when the response was null;
                // the page comparison works as in LoadRewardData.
                btnLoadMoreForRewardStatement.IsVisible = rewards.IsNotNull() && statementPageNumber < rewards.TotalPages;
                if (btnLoadMoreForRewardStatement.IsVisible)
                {
                    slStatementList.HeightRequest += (btnLoadMoreForRewardStatement.HeightRequest + 10);
                    slStatementList.MinimumHeightRequest += (btnLoadMoreForRewardStatement.HeightRequest + 10);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                ClosePopup();
                isBusy = false;
            }
        }
        #endregion

        #region Load Tab
        /// <summary>
        /// Function to Bind tabname to TabView
        /// </summary>
        private void LoadTab()
        {
            // Tab order is Rewards first and Statement second, and the tab names are the strings
            // the selection handler switches on.
            tabBindings.Add(new TabBindings { TabName = RewardsText });
            tabBindings.Add(new TabBindings { TabName = StatementText });
            tabView.Bindings = tabBindings;

            // Bind is called after Bindings is assigned so the TabView builds its tabs from the
            // two entries.
            tabView.Bind(""); 
        }
        #endregion

        #region Tab Events
        /// <summary>
        /// Tab Gesture Tapped Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TgrRedeemedReward_Tapped(object sender, EventArgs e)
        {
            // Switches the Rewards area to the Redeemed option: it swaps which list is visible,
            // loads page 1 of Redeemed the first time, and flips the frame and label pairs.
            try
            {
                //--bug fix for tap gesture event called twice
                if(frmRedeemedReward.IsVisible)
                {
                    return;
                }
                // When Redeemed was loaded earlier the message is updated now; otherwise
                // LoadRewardData sets it once the response arrives.
                if (hasRedeemedDataLoaded)
                {
                    msgNoRewardFound.IsVisible = RedeemedRewardList.IsNullOrEmpty();
                    msgNoRewardFound.SetText(redeemedRewardMsg);
                }
                // A visible Redeemed label means Redeemed is currently the unselected option.
                if (lblRedeemedRewards.IsVisible)
                {
                    slAllRewardList.IsVisible = false;
                    slRedeemedRewardList.IsVisible = true;
                    isRedeemTabActive = true;
                    // The load starts only for an untouched list; once data or a later page
                    // exists, the cached collection is shown as it is.
                    if (redeemedRewardPageNumber == 1 && !hasRedeemedDataLoaded)
                    {
                        LoadRewardData(redeemedRewardPageNumber, true);
                    }
                    // LoadRewardData runs synchronously only until its first await, so these
                    // visibility swaps happen before the response is processed.
                    frmRedeemedReward.IsVisible = true;
                    lblRedeemedRewards.IsVisible = false;
                    frmAllReward.IsVisible = false;
                    lblAllRewards.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Tab Gesture Tapped Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TgrAllReward_Tapped(object sender, EventArgs e)
        {
            // Mirrors the Redeemed handler for the All option, using the All list, counter, flag
            // and message; it does not change isRedeemTabActive.
            try
            {
                //--bug fix for tap gesture event called twice
                if (frmAllReward.IsVisible)
                {
                    return;
                }
                if (hasAllRewardDataLoaded)
                {
                    msgNoRewardFound.IsVisible = AllRewardList.IsNullOrEmpty();
                    msgNoRewardFound.SetText(allRewardMsg);
                }
                if (lblAllRewards.IsVisible)
                {
                    slAllRewardList.IsVisible = true;
                    slRedeemedRewardList.IsVisible = false;
                    // The same first-load rule as for Redeemed: a request is made only for page 1
                    // that has not yet been loaded.
                    if (allRewardPageNumber == 1 && !hasAllRewardDataLoaded)
                    {
                        LoadRewardData(allRewardPageNumber, false);
                    }
                    frmRedeemedReward.IsVisible = false;
                    lblRedeemedRewards.IsVisible = true;
                    frmAllReward.IsVisible = true;
                    lblAllRewards.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

        #region Tab View
        /// <summary>
        /// TabView Index Changed (Rewards/Statement)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabView_SelectedIndexChanged(object sender, string e)
        {
            // e is the selected tab's name, so the switch matches it against RewardsText and
            // StatementText; any other name changes nothing.
            try
            {
                switch (e)
                {
                    //case : when select statement tab
                    case StatementText:
                        // Choosing Statement hides both reward lists, the shared reward message
                        // and the All/Redeemed bar, and shows the statement list.
                        slRedeemedRewardList.IsVisible = false;
                        if (!hasStatementDataLoaded)
                        {
                            // The request is made only until a statement page has returned rows.
                            LoadStatementData(statementPageNumber);
                        }
                        msgNoRewardFound.IsVisible = false;
                        slAllRewardList.IsVisible = false;
                        slRewardTab.IsVisible = false;
                        slStatementList.IsVisible = true;
                        break;
                    //case : when select redeemed/Reward tab
                    case RewardsText:
                        // Returning to Rewards restores whichever option's frame is visible, so
                        // the earlier All/Redeemed choice is kept.
                        slAllRewardList.IsVisible = frmAllReward.IsVisible;
                        slRedeemedRewardList.IsVisible = frmRedeemedReward.IsVisible;
                        slRewardTab.IsVisible = true;
                        slStatementList.IsVisible = msgNoUserRewardFound.IsVisible = false;
                        if (frmAllReward.IsVisible)
                        {
                            if (!hasAllRewardDataLoaded)
                            {
                                LoadRewardData(allRewardPageNumber, false);
                            }
                            // When a load has just been started the collection is still empty, so
                            // the message shows until LoadRewardData hides it on success.
                            msgNoRewardFound.IsVisible = AllRewardList.IsNullOrEmpty();
                            msgNoRewardFound.SetText(allRewardMsg);
                        }
                        else
                        {
                            if (!hasRedeemedDataLoaded)
                            {
                                LoadRewardData(redeemedRewardPageNumber, true);
                            }
                            msgNoRewardFound.IsVisible = RedeemedRewardList.IsNullOrEmpty();
                            msgNoRewardFound.SetText(redeemedRewardMsg);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion

        #region Button Events for Tap to Load
        /// <summary>
        /// All Reward Tap to Load Event
        /// </summary>
        /// <param name="sender">button sender</param>
        /// <param name="e">button tap</param>
        private void BtnLoadMoreForAllRewards_Clicked(object sender, EventArgs e)
        {
            // The counter is increased before the request, so it has already advanced even if that
            // request fails; LoadRewardData compares this new value with TotalPages to decide
            // whether the button stays.
            try
            {
                allRewardPageNumber++;
                LoadRewardData(allRewardPageNumber, false);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Redeemed Tap to Load Event
        /// </summary>
        /// <param name="sender">button sender</param>
        /// <param name="e">button tap</param>
        private void BtnLoadMoreForRedeemedRewards_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same pattern for the Redeemed list: advance its counter, then request that page
                // with isRedeemed set to true.
                redeemedRewardPageNumber++;
                LoadRewardData(redeemedRewardPageNumber, true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Statement Tap to Load Event
        /// </summary>
        /// <param name="sender">button sender</param>
        /// <param name="e">button tap</param>
        private void BtnLoadMoreForRewardStatement_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Advances the statement page and loads it; new rows keep the running statementId
                // sequence.
                statementPageNumber++;
                LoadStatementData(statementPageNumber);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        #endregion
        #endregion
    }
}
