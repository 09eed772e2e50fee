/*
 * Implements a Xamarin.Forms page that shows the members of a group or activity and lets the user
 * remove current members or add community members. The constructor builds the layout and wires
 * events, and the first OnAppearing calls loadMembers, which fetches both member lists from
 * GroupServices and opens the "Current Members" tab. Tab changes and searches both go through
 * BindList, which rebuilds an alphabetically grouped list from the active member list and restores
 * checkmarks from the pending add or remove ids. Row taps update SelectedMember,
 * SelectedMemberForAdd and SelectedMemberForRemove. The Save/Add/Remove button sends those ids
 * through groupMemberAddView_ChargeAction to either AddMembersInGroup or EditMemberForGroup, and
 * the page pops when the service answers "success".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using RenraRix.Views.Groups;
using RenraRix.Views.Groups.SubView;
using RenraRix.Views.PaymentFlow;
using Xamarin.Forms;

namespace RenraRix
{
    public class GroupMembers : CustomContentPage
    {
        public string GroupName { get; set; }
        public string MerchantId { get; set; }
        public bool IsPayAdministrator { get; set; }
        public List<SelectListItem> MerchantList { get; set; }
        public bool IsMerchant { get; set; }
        public bool IsfromTeam { get; set; }

        private string GroupId { get; set; }

        private bool isAdmin { get; set; }
        private bool isAuthorise { get; set; }

        /// <summary>
        /// Expression-bodied, so each read creates a new Command; it is read once, when it is
        /// attached to the search entry below.
        /// </summary>
        ICommand _searchCommand => new Command(Searched);

        /// <summary>
        /// If addMembersInGroupInput is non-null and its GpType is neither Coursed nor QuikGame,
        /// saves later use the per-activity AddMembersInGroup call.
        /// model.GroupPlayInput.IsShowAddChargeButton decides whether Add first opens the charge
        /// popup.
        /// </summary>
        public GroupMembers(string _GroupId, bool _isAdmin, bool isfromgroup, AddMembersInGroupInput addMembersInGroupInput = null, DisplayGroupPlayManagerView model = null) : base()
        {
            ProgressLoadingView = new LoadingView("Loading");
            // Receives only the "no members" messages that loadMembers adds when nothing can be
            // listed.
            ListView = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };
            // Its visibility and NotSelectedMemberListView's are swapped by ShowTab whenever the
            // tab changes.
            SelectedMemberListView = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false
            };
            NotSelectedMemberListView = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false
            };
            LoadMorebtnSection = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                IsVisible = false,
            };
            // Holds the single ListView that BindList replaces on every rebind.
            NewListView = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0
            };
            // Added to ButtonGrid only when loadMembers reports that the user is a merchant.
            btnRequest = new MyButton()
            {
                Text = "$ Request",
                Style = CustomStyles.AdminButtonStyle
            };
            // A star column holds the entry, and a fixed column of SearchViewHeight width holds
            // the search icon.
            SearchView = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(CustomStyles.SearchViewHeight, GridUnitType.Absolute) } },
                Style = CustomStyles.NewSearchViewStyle,
            };

            //SearchMemberMessage
            SearchMemberMessage = new StackLayout()
            {
                Spacing = 0,
                Padding = new Thickness(15, 0),
                IsVisible = false,
            };
            NoMemberMessage = new StackLayout()
            {
                Spacing = 0,
                Padding = 0,
                IsVisible = false,
            };

            NoMemberLabel = new MyLabel()
            {
                Text = "No members found",
                Style = CustomStyles.MyCenterLabelStyle,
            };
            SearchButton = new Image()
            {
                Style = CustomStyles.NewSearchButtonStyle,
            };

            MemberSearchEntry = new MyEntry()
            {
                Placeholder = CustomStrings.SearchTextPlaceHolder,
                Style = CustomStyles.SearchEntryStyle,
                bgColor = Color.White,
                ReturnType = ReturnType.Search,
            };
            LoadGroupMemberGridView = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                Padding = new Thickness(15, 15, 15, 0),
                ColumnSpacing = 0
            };


            SaveButton = new MyButton()
            {
                Style = CustomStyles.SaveButtonStyle,
                Text = "Save"
            };
            NoMessageLabel = new MyLabel()
            {
                Style = CustomStyles.MyMessageLabelStyle,
                Text = "No members found"
            };
            btnLoadMore = new MyButton()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = CustomStyles.SaveButtonStyle,
                Text = "Load More"
            };

            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            GroupDetails = new NewEditGroupMembersView();
            groupMemberAddView = new GroupMemberAddView();
            // Created here so BindList and the row tap handler work before loadMembers replaces
            // these lists.
            SelectedMember = new List<string>();
            SelectedMemberForRemove = new List<string>();
            SelectedMemberForAdd = new List<string>();
            ExtendedData = new List<WrappedSelectItem>();

            _CommunitySelectMembers = new List<MemberDetails>();
            _CommunityNotSelectMembers = new List<MemberDetails>();

            // Lets OnAppearing fetch members only the first time, not every time the user comes
            // back from a pushed page.
            FirstTime = true;
            PageSize = 100;

            GroupId = _GroupId;
            isAdmin = _isAdmin;
            // Keeps the constructor's admin flag. loadMembers later overwrites isAdmin from the
            // server, but this value is the one sent as IsCaptain when saving.
            isAuthorise = isAdmin;
            this.addMembersInGroupInput = new AddMembersInGroupInput();
            this.addMembersInGroupInput = addMembersInGroupInput;
            this.model = new DisplayGroupPlayManagerView();
            this.model = model;
            // Pressing the keyboard's search key runs the same search as tapping the icon.
            MemberSearchEntry.ReturnCommand = _searchCommand;

            // TabSection_SelectedIndexChanged compares the tab name it receives with these exact
            // strings, so renaming a tab here also means changing those comparisons.
            TabSection = new TabView(true, false, true);
            TabSection.SelectedIndexChanged += TabSection_SelectedIndexChanged;
            lsttabbinding.Clear();
            lsttabbinding.Add(new TabBindings { TabName = "Current Members" });
            lsttabbinding.Add(new TabBindings { TabName = "Community Members" });
            TabSection.Bindings = lsttabbinding;
            TabSection.Bind("");

            // Starts with one star column. For admins a second column is added with Save at column
            // 0, and Cancel always goes to column 1. A merchant gets a third column for btnRequest
            // at column 2 once members are loaded.
            ButtonGrid = new Grid()
            {
                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                ColumnSpacing = 5,
                RowSpacing = 0,
                HeightRequest = CustomStyles.SaveButtonHeight,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight,
                Padding = 5,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            btnLoadMore.Clicked += btnLoadMore_Clicked;
            LoadMorebtnSection.Children.Add(btnLoadMore);

            SearchView.Children.Add(MemberSearchEntry);
            SearchView.Children.Add(SearchButton, 1, 0);
            TapGestureRecognizer SearchMemberTGR = new TapGestureRecognizer();
            SearchMemberTGR.Tapped += SearchMemberTGR_Tapped;
            SearchButton.GestureRecognizers.Add(SearchMemberTGR);

            var LoadGroupMemberButton = new Button
            {
                Text = "LOAD MORE ",
                Style = CustomStyles.CancelButtonStyle,
            };

            LoadGroupMemberButton.Clicked += LoadGroupMemberButton_Clicked;
            LoadGroupMemberGridView.Children.Add(LoadGroupMemberButton, 0, 0);

            // Add Buttons
            SaveButton.Clicked += SaveButton_Clicked;
            MyButton CancelButton = new MyButton()
            {
                Style = CustomStyles.CancelButtonStyle,
                Text = "Cancel"
            };
            CancelButton.Clicked += CancelButton_Clicked;
            // Uses only the constructor flag, so the server's IsUserAdministrator read in
            // loadMembers does not change whether Save exists.
            if (isAdmin)
            {
                ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                ButtonGrid.Children.Add(SaveButton, 0, 0);
            }
            ButtonGrid.Children.Add(CancelButton, 1, 0);

            // Fetches the user's payment transactions for the current community, attaches the
            // group's current members as TeamMember, and opens a payment request page. Exceptions
            // are passed to ExceptionHelper.
            btnRequest.Clicked += async (sender, e) =>
             {
                 try
                 {
                     var transactionInput = new RenraRix.Common.Models.Payments.PaymentTransactionInput();
                     transactionInput.UserName = Helpers.Settings.UserName;
                     transactionInput.CommunityId = MethodExtensions.StripCollectionName(Helpers.Settings.CurrentCommunityId);

                     ShowPopup(ProgressLoadingView, true);

                     var myTransaction = await TransactionMerchantService.MyPaymentsTransactions(transactionInput);
                     // A null result closes the loading popup and leaves the user on this page.
                     if (MethodExtensions.IsNull(myTransaction))
                     {
                         ClosePopup();
                         return;
                     }

                     ClosePopup();

                     List<MemberListItem> lstMemberListItem = new List<MemberListItem>();
                     // Built from the loaded current members, not from the rows the user has
                     // ticked.
                     lstMemberListItem = _CommunitySelectMembers.Select(x => new MemberListItem
                     {
                         MemberId = x.Value,
                         Name = x.Text,
                     }).ToList();
                     myTransaction.TeamMember = lstMemberListItem;

                     await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(myTransaction, false));

                 }
                 catch (Exception ex)
                 {
                     ExceptionHelper.CommanException(ex);
                 }
             };
            // Stacks, from top to bottom: the header, a fixed-height tab strip, the search bar,
            // the member list between two separators, and the button row.
            PageContent = new StackLayout
            {
                Padding = 0,
                Children =
                {
                    MyHeader,
                    new StackLayout
                    {
                        Padding = 0,
                        Children = { TabSection },
                        Spacing = 0,
                        HeightRequest = CustomStyles.SaveButtonHeight,
                        MinimumHeightRequest = CustomStyles.SaveButtonHeight,
                    },
                    new StackLayout
                    {
                        Padding = 0,
                        Children = { SearchView },
                        Spacing = 0,
                    },
                    new SeparatorView(),
                    NewListView,
                    new SeparatorView(),
                    ButtonGrid
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
            };
            UpdateContent();
        }

        /// <summary>
        /// Turns on filtering for BindList. BindList clears the flag again if it finds the entry
        /// empty.
        /// </summary>
        private void SearchMemberTGR_Tapped(object sender, EventArgs e)
        {
            isSearch = true;
            BindList();

        }
        /// <summary>
        /// Called by the entry's ReturnCommand. It forwards null sender and args, which the tap
        /// handler does not read.
        /// </summary>
        public void Searched()
        {
            SearchMemberTGR_Tapped(null, null);
        }

        /// <summary>
        /// Stays set after a search, so later tab switches also filter by the entry text until a
        /// rebind finds the entry empty.
        /// </summary>
        bool isSearch;

        /// <summary>
        /// Receives the tab's display name. Any name other than the two tabs is ignored.
        /// </summary>
        public void TabSection_SelectedIndexChanged(object sender, string e)
        {
            if (e == "Current Members")
            {
                isCommunityMemberView = false;
                ShowTab();
            }
            else if (e == "Community Members")
            {
                isCommunityMemberView = true;
                ShowTab();
            }
        }

        /// <summary>
        /// Sets the action button and list visibility for the chosen tab, then rebinds the list.
        /// isCommunityMemberView must already be set, because BindList and the row tap handler read
        /// it.
        /// </summary>
        private void ShowTab()
        {
            CurrentSelectedMemberNo = 0;
            _CurrentSelectedMemberNo = 0;
            CurrentNotSelectedMemberNo = 0;
            _CurrentNotSelectedMemberNo = 0;

            if (isCommunityMemberView)
            {
                // Text decides the branch in SaveButton_Clicked and ClassId decides the branch in
                // groupMemberAddView_ChargeAction, so both must be changed together.
                SaveButton.Text = "Add";
                SaveButton.ClassId = "Add";
                SelectedMemberListView.IsVisible = false;
                NotSelectedMemberListView.IsVisible = true;
                BindList();
            }
            else
            {
                SaveButton.Text = "Remove";
                SaveButton.ClassId = "Remove";
                SelectedMemberListView.IsVisible = true;
                NotSelectedMemberListView.IsVisible = false;

                BindList();
            }
        }

        /// <summary>
        /// Pops without saving, so every pending tick is discarded.
        /// </summary>
        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        #region SAVE
        /// <summary>
        /// Popup whose ChargeAction event returns a bool that is sent to the service as
        /// PayFromBalance.
        /// </summary>
        GroupMemberAddView groupMemberAddView;

        /// <summary>
        /// Target membership for the EditMemberForGroup path. loadMembers seeds it with every
        /// current member id, unticking a current member drops that id, and ticking a community
        /// member adds it.
        /// </summary>
        List<string> SelectedMember;
        /// <summary>
        /// Only the ids ticked on the Current Members tab. They are sent on the AddMembersInGroup
        /// path and are used to restore checkmarks.
        /// </summary>
        List<string> SelectedMemberForRemove;
        /// <summary>
        /// Only the ids ticked on the Community Members tab, used the same way for adding.
        /// </summary>
        List<string> SelectedMemberForAdd;

        /// <summary>
        /// The button's Text chooses the action. Add may go through the charge popup first, while
        /// Remove always saves directly with PayFromBalance false.
        /// </summary>
        public void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;
                if ((sender as Button).Text == "Add")
                {
                    //Check whether the group payment is required, if the group payment not required , we don't need to show the popup.
                    //pass the value as false for "PayFormBalance".
                    if (model?.GroupPlayInput?.IsShowAddChargeButton == true)
                    {
                        ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ShowPopup(groupMemberAddView, 0, 0, true);
                        ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).PopupIsActive = true;
                        // Unsubscribing before subscribing keeps exactly one handler attached, so
                        // tapping Add again does not run the save more than once.
                        groupMemberAddView.ChargeAction -= groupMemberAddView_ChargeAction;
                        groupMemberAddView.ChargeAction += groupMemberAddView_ChargeAction;
                    }
                    else
                    {
                        // With no charge needed, the handler is called directly, passing the
                        // SaveButton so its ClassId can choose add or remove.
                        groupMemberAddView_ChargeAction(sender, false);
                    }
                }
                if (button.Text == "Remove")
                {
                    groupMemberAddView_ChargeAction(sender, false);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sends the pending change and closes the page on success. Example: current members A and
        /// B, community members C and D, and the user ticks C on the Community tab, giving
        /// SelectedMember [A,B,C] and SelectedMemberForAdd [C]. The activity path sends [C] with
        /// Flag "AddMember", while the group path sends the whole list [A,B,C].
        /// </summary>
        private async void groupMemberAddView_ChargeAction(object sender, bool e)
        {
            try
            {
                GroupServices service = new GroupServices();
                string result = "";

                // Add members to the game instead of a group
                if (MethodExtensions.IsNotNull(addMembersInGroupInput) && (addMembersInGroupInput.GpType != GpType.Coursed && addMembersInGroupInput.GpType != GpType.QuikGame))
                {
                    // ClassId is lowercased before comparing, so "Add" matches. Any other value is
                    // treated as a removal.
                    if ((sender as Button).ClassId.ToLower().Equals("add"))
                    {
                        // With nothing ticked, an error is shown and no service call is made.
                        if (MethodExtensions.IsNullOrEmpty(SelectedMemberForAdd))
                        {
                            await MethodExtensions.ErrorMessage(null, "Please select the members");
                            return;
                        }

                        addMembersInGroupInput.Flag = "AddMember";
                        addMembersInGroupInput.MembersId = SelectedMemberForAdd;
                        addMembersInGroupInput.PayFromBalance = e;
                    }
                    else
                    {
                        if (MethodExtensions.IsNullOrEmpty(SelectedMemberForRemove))
                        {
                            await MethodExtensions.ErrorMessage(null, "Please select the members");
                            return;
                        }

                        addMembersInGroupInput.Flag = "RemoveMember";
                        addMembersInGroupInput.MembersId = SelectedMemberForRemove;
                        addMembersInGroupInput.PayFromBalance = e;
                    }
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    ShowPopup(ProgressLoadingView, true);
                    result = await service.AddMembersInGroup(addMembersInGroupInput);
                    ClosePopup();
                }
                else
                {
                    // This local variable hides the page's model field. Only the request object
                    // built here is used below.
                    var model = new EditGroupMemberDetailModel();
                    model.EditGroupMemberDetail = new EditGroupMembersInput()
                    {
                        CommunityId = Helpers.Settings.CurrentCommunityId,
                        CurrentUser = Helpers.Settings.UserName,
                        Members = SelectedMember,
                        GroupId = GroupDetails.GroupId,
                        IsCaptain = isAuthorise,
                        ActivityType = addMembersInGroupInput != null ? addMembersInGroupInput.ActivityType : default,
                        ActivityId = addMembersInGroupInput != null ? addMembersInGroupInput.ActivityId : default,
                        PayFromBalance = e,
                    };
                    ((CustomContentPage)((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage).ClosePopup();
                    ShowPopup(ProgressLoadingView, true);
                    result = await service.EditMemberForGroup(model);
                    ClosePopup();
                }
                // The comparison ignores case. On success, the shared refresh flags are raised so
                // that pages reading them reload their members.
                if (result.ToLower() == "success")
                {
                    MethodExtensions.RefreshGroupPlayMembers = MethodExtensions.RefreshGroupPlayManager = true;

                    // For team flows, the page below this one is also removed. Example: with a
                    // stack of [Home, Team, Members], Count is 3, so index 1 (Team) is removed,
                    // and the PopAsync below then returns to Home.
                    if (IsfromTeam || (MethodExtensions.IsNotNull(addMembersInGroupInput) && addMembersInGroupInput.GpType == GpType.Team))
                    {
                        var currentPage = Application.Current.MainPage.Navigation.NavigationStack.Count;
                        this.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[currentPage - 2]);
                    }
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    // Any result other than success is shown to the user as it came back.
                    await MethodExtensions.ErrorMessage(null, result);
                }
            }
            catch (Exception ex)
            {
                // Closes the loading view on any failure, logs the exception and shows a generic
                // error.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
                await MethodExtensions.ErrorMessage();
            }
        }
        #endregion

        private void LoadGroupMemberButton_Clicked(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Members are fetched only on the first appearance, so ticks survive returning from a
        /// pushed page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (FirstTime)
            {
                FirstTime = false;
                loadMembers();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection every time the page is hidden, including when
            // another page is pushed over it.
            GC.Collect();
        }

        #region members
        private List<TabBindings> lsttabbinding = new List<TabBindings>();

        private LoadingView ProgressLoadingView;
        private StackLayout ListView, SelectedMemberListView, NotSelectedMemberListView, LoadMorebtnSection, NewListView;
        public MyButton btnRequest;
        private Grid SearchView;
        private StackLayout SearchMemberMessage, NoMemberMessage;
        private MyLabel NoMemberLabel;
        private Image SearchButton;
        private MyEntry MemberSearchEntry;
        private Grid LoadGroupMemberGridView, ButtonGrid;
        private MyButton SaveButton;
        private MyLabel NoMessageLabel;
        private MyButton btnLoadMore;
        private HeaderView MyHeader;
        private NewEditGroupMembersView GroupDetails; 
        private bool isCommunityMemberView;
        /// <summary>
        /// Rows currently shown. Each rebind replaces them with new objects, whose Selected flags
        /// the tap handler toggles.
        /// </summary>
        private List<WrappedSelectItem> ExtendedData;
        /// <summary>
        /// Current members returned by the server. In the group path, ids from this list seed
        /// SelectedMember.
        /// </summary>
        private List<MemberDetails> _CommunitySelectMembers;
        /// <summary>
        /// Community members who are not yet in the group.
        /// </summary>
        private List<MemberDetails> _CommunityNotSelectMembers;
        private bool FirstTime;
        private int PageSize;
        private int NotSelectedmemberCount;
        private int SelectedmemberCount;
        private int _NotSelectedmemberCount;
        private int _SelectedmemberCount;
        private int CurrentSelectedMemberNo;
        private int CurrentNotSelectedMemberNo;
        private int _CurrentSelectedMemberNo;
        private int _CurrentNotSelectedMemberNo;
        private TabView TabSection;
        private AddMembersInGroupInput addMembersInGroupInput;
        private DisplayGroupPlayManagerView model;

        #region Private Methods

        /// <summary>
        /// Maps the active tab's member list to display rows, filtered by the search text if a
        /// search is on. It then re-marks pending ids, groups the rows by first letter and swaps in
        /// a new ListView.
        /// </summary>
        private void BindList()
        {
            ExtendedData.Clear();

            if (!isSearch)
            {
                if (!isCommunityMemberView)
                {
                    // A member with no photo or an empty photo URL gets "DefaultUser.png".
                    ExtendedData = _CommunitySelectMembers.Select(x => new WrappedSelectItem()
                    {
                        Text = x.Text,
                        Value = x.Value,
                        ProfilePhoto = x.ProfilePhoto == null || string.IsNullOrEmpty(x.ProfilePhoto.Url) ? "DefaultUser.png" : x.ProfilePhoto.Url,
                    }).ToList();
                }
                else
                {
                    ExtendedData = _CommunityNotSelectMembers.Select(x => new WrappedSelectItem()
                    {
                        Text = x.Text,
                        Value = x.Value,
                        ProfilePhoto = x.ProfilePhoto == null || string.IsNullOrEmpty(x.ProfilePhoto.Url) ? "DefaultUser.png" : x.ProfilePhoto.Url,

                    }).ToList();
                }
            }
            else
            {
                // An empty search box ends search mode. The nested call then takes the unfiltered
                // branch, so the recursion stops there.
                if (!string.IsNullOrEmpty(MemberSearchEntry.Text))
                {
                    if (!isCommunityMemberView)
                    {
                        // A case-insensitive substring match on the display name. For example,
                        // "an" matches both "Daniel" and "ANNA".
                        ExtendedData = _CommunitySelectMembers.Where(x => x.Text.ToLower().Contains(MemberSearchEntry.Text.ToLower())).Select(x => new WrappedSelectItem()
                        {
                            Text = x.Text,
                            Value = x.Value,
                            ProfilePhoto = x.ProfilePhoto == null || string.IsNullOrEmpty(x.ProfilePhoto.Url) ? "DefaultUser.png" : x.ProfilePhoto.Url,
                        }).ToList();
                    }
                    else
                    {
                        ExtendedData = _CommunityNotSelectMembers.Where(x => x.Text.ToLower().Contains(MemberSearchEntry.Text.ToLower())).Select(x => new WrappedSelectItem()
                        {
                            Text = x.Text,
                            Value = x.Value,
                            ProfilePhoto = x.ProfilePhoto == null || string.IsNullOrEmpty(x.ProfilePhoto.Url) ? "DefaultUser.png" : x.ProfilePhoto.Url,
                        }).ToList();
                    }
                }
                else
                {
                    isSearch = false;
                    BindList();
                }
            }
            // Rows are new objects after every rebind, so checkmarks are restored from the pending
            // id list of the current tab.
            var markedIds = isCommunityMemberView ? SelectedMemberForAdd : SelectedMemberForRemove;
            foreach (var markedItem in ExtendedData.Where(x => markedIds.Contains(x.Value)))
            {
                markedItem.Selected = true;
                markedItem.SelectedImageTintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex);
                markedItem.SelectedImageName = CustomImages.InactiveWizardImageSource;
            }
            // Groups the sorted rows under the upper-cased first letter of the name, with "?" for
            // an empty or null name. For example, names "bob", "Alice" and "" sort to "", "Alice",
            // "bob" and give the groups "?", "A", "B".
            IEnumerable<Grouping<string, WrappedSelectItem>> groups =
                            from item in new ObservableCollection<WrappedSelectItem>(ExtendedData.OrderBy(item => item.Text))
                            group item by item.Text != null && item.Text.Length > 0 ? item.Text[0].ToString().ToUpper() : "?" into itemGroup
                            select new Grouping<string, WrappedSelectItem>(itemGroup.Key, itemGroup);

            // A new list is built on every bind and shows GroupListCell rows at a fixed 60-unit
            // height.
            ListView myListview = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(GroupListCell)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.White,
                RowHeight = 60,
            };
            myListview.ItemsSource = groups;
            myListview.IsGroupingEnabled = true;
            // The letter key is used both as the section header and as the section index entry.
            myListview.GroupDisplayBinding = new Binding("Key");
            myListview.GroupShortNameBinding = new Binding("Key");
            myListview.ItemSelected += mainList_SelectedItemVhanged;

            // Removes the previous ListView so that only one list is ever shown.
            NewListView.Children.Clear();
            NewListView.Children.Add(myListview);
        }

        /// <summary>
        /// Toggles a tapped row. On Current Members a tick means "remove", so ticking takes the id
        /// out of SelectedMember and puts it in SelectedMemberForRemove. On Community Members a
        /// tick means "add", so the id goes into both SelectedMember and SelectedMemberForAdd.
        /// Unticking reverses either change.
        /// </summary>
        public void mainList_SelectedItemVhanged(object sender,
                  SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem at the end of this handler raises ItemSelected again with
                // null, and that call stops here.
                if (e.SelectedItem == null) return;
                if ((e.SelectedItem as WrappedSelectItem).Selected)
                {
                    (e.SelectedItem as WrappedSelectItem).Selected = false;
                    (e.SelectedItem as WrappedSelectItem).SelectedImageName = null;
                    if (!isCommunityMemberView)
                    {
                        SelectedMember.Add((e.SelectedItem as WrappedSelectItem).Value);
                        SelectedMemberForRemove.Remove((e.SelectedItem as WrappedSelectItem).Value);
                    }
                    else
                    {
                        SelectedMember.Remove((e.SelectedItem as WrappedSelectItem).Value);
                        SelectedMemberForAdd.Remove((e.SelectedItem as WrappedSelectItem).Value);
                    }

                }
                else
                {
                    (e.SelectedItem as WrappedSelectItem).Selected = true;
                    (e.SelectedItem as WrappedSelectItem).SelectedImageTintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex);
                    (e.SelectedItem as WrappedSelectItem).SelectedImageName = CustomImages.InactiveWizardImageSource;
                    if (!isCommunityMemberView)
                    {
                        SelectedMember.Remove((e.SelectedItem as WrappedSelectItem).Value);
                        SelectedMemberForRemove.Add((e.SelectedItem as WrappedSelectItem).Value);
                    }
                    else
                    {
                        SelectedMember.Add((e.SelectedItem as WrappedSelectItem).Value);
                        SelectedMemberForAdd.Add((e.SelectedItem as WrappedSelectItem).Value);
                    }
                }
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Clears all pending ticks, requests the group's member details, copies the merchant and
        /// admin flags into the page, and opens the Current Members tab. When nothing can be
        /// listed, a message is shown and Save is hidden.
        /// </summary>
        public async void loadMembers()
        {
            SelectedMember = new List<string>();
            SelectedMemberForRemove = new List<string>();
            SelectedMemberForAdd = new List<string>();
            var objGetGroupMemberDetail = new GetGroupMemberDetailModel();
            // Id is the part of CurrentCommunityId after its first "/", or the whole string if
            // there is no "/" (IndexOf returns -1, so Substring starts at 0). For example,
            // "abc/123" gives "123".
            objGetGroupMemberDetail.GetGroupMemberDetail = new GetGroupMemberInputModel()
            {
                Id = Helpers.Settings.CurrentCommunityId.Substring(Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1),
                UserName = Helpers.Settings.UserName,
                InnerId = GroupId,
            };

            // For an activity with a session type, InnerId carries the activity id and the group
            // id moves into GroupId.
            if (MethodExtensions.IsNotNull(addMembersInGroupInput) && addMembersInGroupInput.SessionType != Common.Models.GroupPlay.SessionType.None)
            {
                objGetGroupMemberDetail.GetGroupMemberDetail.InnerId = addMembersInGroupInput.ActivityId;
                objGetGroupMemberDetail.GetGroupMemberDetail.GroupId = GroupId;
            }


            var service = new GroupServices();
            NewEditGroupMembersView _GroupDetails = new NewEditGroupMembersView();
            ShowPopup(ProgressLoadingView, true);
            _GroupDetails = await service.GetEditGroupMemberDetails(objGetGroupMemberDetail);
            ClosePopup();
            if (_GroupDetails != null)
            {
                if (_GroupDetails.Errors.Count < 1)
                {
                    try
                    {
                        GroupDetails = _GroupDetails;
                        IsMerchant = _GroupDetails.IsMerchant;
                        MerchantList = _GroupDetails.MerchantList;
                        MerchantId = _GroupDetails.MerchantId;
                        // Overwrites the admin flag from the server. The Save button was already
                        // added or left out in the constructor.
                        isAdmin = _GroupDetails.IsUserAdministrator;
                        IsPayAdministrator = _GroupDetails.IsPayAdministrator;


                        // loadMembers runs only once per page, so this column and btnRequest are
                        // added at most once.
                        if (IsMerchant)
                        {
                            ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            ButtonGrid.Children.Add(btnRequest, 2, 0);
                        }


                        GroupName = _GroupDetails.GroupName;

                        // A group named "all members", in any case, cannot be edited from here, so
                        // Save is hidden.
                        if (GroupDetails?.GroupName?.ToLower() == "all members")
                        {
                            SaveButton.IsVisible = false;
                        }
                        if (MethodExtensions.IsNotNullAndEmpty(_GroupDetails.CommunitySelectMembers) || MethodExtensions.IsNotNullAndEmpty(_GroupDetails.CommunityNotSelectMembers))
                        {
                            _CommunitySelectMembers = _GroupDetails.CommunitySelectMembers;
                            _CommunityNotSelectMembers = _GroupDetails.CommunityNotSelectMembers;

                            // Seeds SelectedMember with every current member id, so the
                            // EditMemberForGroup path sends the full intended membership.
                            IEnumerable<string> TempmembersId = _CommunitySelectMembers.Count > 0 ? _CommunitySelectMembers.Select(x => x.Value) : new List<string>();

                            SelectedMember.AddRange(TempmembersId);
                            NotSelectedmemberCount = _CommunityNotSelectMembers.Count;
                            SelectedmemberCount = _CommunitySelectMembers.Count;
                            // Opening the Current Members tab sets the button to "Remove" and
                            // binds that list.
                            isCommunityMemberView = false;
                            ShowTab();

                            BindList();
                        }
                        else
                        {
                            ListView.Children.Add(NoMessageLabel);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                }
                else
                {
                    // The server reported errors, so the page shows a placeholder and hides Save.
                    var NoMembers = new ContentView()
                    {
                        Content = new Label()
                        {
                            Text = "No participants yet."
                        },
                        Padding = new Thickness(10, 5, 10, 0)
                    };
                    ListView.Children.Add(NoMembers);
                    SaveButton.IsVisible = false;
                }
            }
            else
            {
                // No details came back at all, which is handled the same way as a reply with
                // errors.
                var NoMembers = new ContentView()
                {
                    Content = new Label()
                    {
                        Text = "No participants yet."
                    },
                    Padding = new Thickness(10, 5, 10, 0)
                };
                ListView.Children.Add(NoMembers);
                SaveButton.IsVisible = false;
            }
        }

        /// <summary>
        /// Runs the same payment request flow as the btnRequest click handler, opening
        /// PaymentRequestPage with the current members attached.
        /// </summary>
        private async void eml(object sender, EventArgs e)
        {
            try
            {
                var transactionInput = new RenraRix.Common.Models.Payments.PaymentTransactionInput();
                transactionInput.UserName = Helpers.Settings.UserName;
                transactionInput.CommunityId = MethodExtensions.StripCollectionName(Helpers.Settings.CurrentCommunityId);

                ShowPopup(ProgressLoadingView, true);

                var myTransaction = await TransactionMerchantService.MyPaymentsTransactions(transactionInput);
                if (MethodExtensions.IsNull(myTransaction))
                    return;

                ClosePopup();

                List<MemberListItem> lstMemberListItem = new List<MemberListItem>();
                lstMemberListItem = _CommunitySelectMembers.Select(x => new MemberListItem
                {
                    MemberId = x.Value,
                    Name = x.Text,
                }).ToList();
                myTransaction.TeamMember = lstMemberListItem;

                await Application.Current.MainPage.Navigation.PushAsync(new PaymentRequestPage(myTransaction, false));

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        private void btnLoadMore_Clicked(object sender, EventArgs e)
        {
        }
        #endregion
        #endregion

    }
}
