/*
 * Shows a paged, searchable and filterable list of the users who hold one membership product, and
 * lets an admin select rows and cancel, approve or reject those memberships in bulk. The
 * constructor builds the page's fixed views and wires their handlers. OnAppearing, the search
 * icon, Load more, Apply and Clear filter and each bulk action all lead into LoadData, which
 * fetches one page of 10 from membershipService and passes the accumulated AllMembers list to
 * LoadAllMembers for drawing. PageNo, filterStatus, filterSortBy and the search text are the
 * shared state these calls read. A caller that wants a fresh list sets PageNo to 1 first, because
 * LoadData clears the views and AllMembers only on page 1. Tapping a row's check image flips that
 * row's IsSelected flag, redraws the rows and refills SelectedMember, the id list that the accept,
 * reject and cancel requests send.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Activities.Membership.SubViews;
using Plugin.Settings;
using RenraRix.Helpers;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using RenraRix.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenraRix.Views.Activities.Membership
{
    /// <summary>
    /// Page content is set through PageContent, and the loading indicator and the cancel sub-view
    /// go through ShowPopup and ClosePopup, all inherited from CustomContentPage.
    /// </summary>
    public class ManageMembershipPage : CustomContentPage
    {
        #region Private Fields

        private HeaderView MyHeader;
        private LoadingView ProgressLoadingView;
        private FooterView MyFooter;
        /// <summary>
        /// The single service instance used for the page fetch and for all three bulk actions.
        /// </summary>
        private MembershipService membershipService = new MembershipService();
        /// <summary>
        /// RadioButton is reused as a scratch variable while the status radios are built, so once
        /// the constructor finishes it refers to the last status button. RadioName and RadioStatus
        /// are the two sort-by choices.
        /// </summary>
        private RoundRadioButton RadioButton, RadioName, RadioStatus;
        private string MembershipProductId;
        private bool IsRecurring;
        /// <summary>
        /// Null means no status filter, which is the "All" radio. The status radios set it, but it
        /// takes effect only when a load runs.
        /// </summary>
        private MembershipStatusSafe? filterStatus;
        /// <summary>
        /// Changed by the sort radios and read by Apply, search, Load more and the reloads after
        /// each bulk action.
        /// </summary>
        private UserMembershipSearchSort filterSortBy = UserMembershipSearchSort.SortByName;
        /// <summary>
        /// One-based page index sent to the service. The value 1 also tells LoadData to wipe the
        /// current list before fetching.
        /// </summary>
        private int PageNo = 1;
        /// <summary>
        /// Holds only the most recently fetched page. LoadAllMembers compares its count with the
        /// page size of 10 to decide whether to offer Load more.
        /// </summary>
        private List<GetPageOfUserMembershipsResponse> model = new List<GetPageOfUserMembershipsResponse>();
        /// <summary>
        /// Every row loaded since the last page-1 load, in arrival order. This list is what gets
        /// drawn and what selection taps work on.
        /// </summary>
        private List<GetPageOfUserMembershipsResponse> AllMembers = new List<GetPageOfUserMembershipsResponse>();
        /// <summary>
        /// UserMembershipId values of the selected rows. It is rebuilt on every check-image tap and
        /// sent as UserMembershipIds by accept, reject and cancel.
        /// </summary>
        private List<string> SelectedMember = new List<string>();

        /// <summary>
        /// Replaced each time Reject is tapped, so the confirm handler always reads the editor
        /// currently on screen.
        /// </summary>
        private MyEditor NotesEditor;
        private Grid SearchView;
        private MyEntry SearchEntry;
        private MyImage searchImage;
        private StackLayout searchSL, FilterViewSL, AllMemberListViewSL, SelectedMemberListViewSL, MemberListViewSL, StatusRadioButtonSL, SortByRadioButtonSL, ReasonForRejectSL;
        private MyLabel FilterLabel, lblMembershipStatus, lblSortBy, lblNoDataFound;
        private ScrollView MainMemberListView;
        private Frame NotesEditorFrame;
        private TapGestureRecognizer FilterTGR, searchTGR;
        private Button btnCancel, btnReject, btnAccept, btnApplyFilter, btnClearFilter;
        private Grid gridFilterButton, gridAcceptRejectButton;
        private MyButton btnLoadMore;

        /// <summary>
        /// Because this is an expression-bodied property, each read creates a new Command wrapping
        /// Searched. It is read once, in the constructor.
        /// </summary>
        private ICommand _searchCommand => new Command(Searched);
        #endregion

        #region Constructor

        /// <summary>
        /// Only builds views and stores the two arguments. No data is fetched here; the first fetch
        /// comes from OnAppearing.
        /// </summary>
        public ManageMembershipPage(string MembershipProductId, bool IsRecurring)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "Manage Members");

            ProgressLoadingView = new LoadingView("Loading");
            MyFooter = new FooterView();

            // The ClassId values "1" and "2" identify the sort buttons. Clear filter rechecks the
            // button whose ClassId is "1".
            RadioName = new RoundRadioButton("Name", 0) { ClassId = "1", Checked = true};
            RadioStatus = new RoundRadioButton("Membership Status", 0) { ClassId = "2" };

            #region Search View
            SearchView = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                },
                Padding = 0,
                ColumnSpacing = 0,
                MinimumHeightRequest = CustomStyles.SearchViewHeightV2,
                HeightRequest = CustomStyles.SearchViewHeightV2
            };

            this.SearchEntry = new MyEntry()
            {
                Placeholder = "Search Member",
                Style = CustomStyles.SearchEntryStyle,
                bgColor = CustomColors.IXVODEXLightSkinColor,
                TextColor = CustomColors.GrayLabelColor,
                Radius = 0,
                Margin = DeviceInfo.Platform == DevicePlatform.iOS ? 0 : new Thickness(10, 0, 0, 0),
                ReturnType = ReturnType.Search,
                Text = string.Empty
            };
            // Pressing the keyboard's search key takes the same path as tapping the search image.
            this.SearchEntry.ReturnCommand = _searchCommand;

            searchImage = new MyImage
            {
                Style = CustomStyles.NewSearchButtonStyle,
                TintColor = CustomColors.GrayLabelColor,
                HeightRequest = CustomStyles.SearchViewHeight - 15,
                WidthRequest = CustomStyles.SearchViewHeight - 15,
                Margin = new Thickness(10, 0, 0, 0),
                Source = CustomImages.NewSearchIconImageSource
            };

            // Tapping the image either runs a search or clears it, depending on which icon is
            // showing (see SearchTGR_Tapped).
            searchTGR = new TapGestureRecognizer();
            searchTGR.Tapped += SearchTGR_Tapped;
            SearchView.Children.Add(this.SearchEntry, 0, 0);
            SearchView.Children.Add(searchImage, 1, 0);
            searchImage.GestureRecognizers.Add(searchTGR);
            #endregion

            #region Main stack layout
            searchSL = new StackLayout
            {
                Margin = 20,
                Spacing = 20,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal
            };

            FilterLabel = new MyLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "avenir-medium",
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "Filter",
                TextColor = CustomColors.GrayLabelColor,
                VerticalOptions = LayoutOptions.Center,
                TextDecorations = TextDecorations.Underline
            };
            FilterTGR = new TapGestureRecognizer();

            // Starts hidden. FilterTGR_Tapped flips this panel and the member scroll view
            // together, so exactly one of them is visible at a time.
            FilterViewSL = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 10, 20, 10),
                IsVisible = false
            };

            AllMemberListViewSL = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5
            };

            SelectedMemberListViewSL = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 5
            };

            MainMemberListView = new ScrollView
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
            };

            MemberListViewSL = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 15,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 10, 20, 10)
            };

            lblMembershipStatus = new MyLabel
            {
                Text = "Filter by membership status",
                TextColor = Color.DarkGray,
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H1
            };

            lblSortBy = new MyLabel
            {
                Text = "Sort by",
                TextColor = Color.DarkGray,
                Style = CustomStyles.CreateCommunityLabelStyle,
                VerticalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = CustomFonts.H1
            };

            StatusRadioButtonSL = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            SortByRadioButtonSL = new StackLayout
            {
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            btnApplyFilter = new Button
            {
                Text = "Apply",
                BackgroundColor = CustomColors.CalenderLightBlue,
                BorderColor = CustomColors.CalenderLightBlue,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            btnClearFilter = new Button
            {
                Text = "Clear",
                BackgroundColor = CustomColors.IXVODEXDarkGray,
                BorderColor = CustomColors.IXVODEXDarkGray,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            gridFilterButton = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                },
                Padding = 0,
                ColumnSpacing = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Stays hidden until a Pending row is selected in RadioImage_Clicked, and is hidden
            // again on every page-1 load.
            gridAcceptRejectButton = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                },
                Padding = 0,
                ColumnSpacing = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                IsVisible = false
            };

            // Added to MemberListViewSL only when a load leaves AllMembers empty, and removed at
            // the start of every load so it never appears twice.
            lblNoDataFound = new MyLabel()
            {
                Text = "Could not find any users with this membership\n",
                TextColor = Color.Black,
                Style = CustomStyles.CreateCommunityLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H1
            };

            // Appended under the rows only when the last fetched page came back full.
            btnLoadMore = new MyButton
            {
                Text = "Load more",
                Style = CustomStyles.MyEntryStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            btnLoadMore.Clicked += LoadMoreButton_Clicked;

            // Stays hidden until an Active row is selected. RadioImage_Clicked and page-1 loads
            // toggle it.
            btnCancel = new Button
            {
                Text = "Cancel Membership",
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                BorderColor = CustomColors.IXVODEXDarkRed,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                IsVisible = false
            };
            btnCancel.Clicked += BtnCancel_Clicked;

            btnAccept = new Button
            {
                Text = "Accept",
                BackgroundColor = CustomColors.CustomAvailableBlueHex,
                BorderColor = CustomColors.CustomAvailableBlueHex,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnAccept.Clicked += BtnAccept_Clicked;

            btnReject = new Button
            {
                Text = "Reject",
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                BorderColor = CustomColors.IXVODEXDarkRed,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnReject.Clicked += BtnReject_Clicked;

            gridAcceptRejectButton.Children.Add(btnReject, 0, 0);
            gridAcceptRejectButton.Children.Add(btnAccept, 1, 0);

            // Filled by BtnReject_Clicked and shown directly under the Accept and Reject buttons.
            ReasonForRejectSL = new StackLayout
            {
                Spacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };

            #endregion

            FilterTGR.Tapped += FilterTGR_Tapped;
            FilterLabel.GestureRecognizers.Add(FilterTGR);

            searchSL.Children.Add(new CustomFrameBorder
            {
                BackgroundColor = CustomColors.IXVODEXLightSkinColor,
                BorderColor = CustomColors.IXVODEXLightSkinColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true,
                Padding = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = SearchView,
                BorderWidth = 1,
                Radius = 10
            });
            searchSL.Children.Add(FilterLabel);

            #region filtered membership
            // The "All" choice. Its ClassId "All" is the one value StatusRadioList_CheckChanged
            // maps to a null filter.
            RadioButton = new RoundRadioButton("All", 0)
            {
                ClassId = "All",
                Checked = true
            };
            RadioButton.CheckChanged += StatusRadioList_CheckChanged;
            StatusRadioButtonSL.Children.Add(RadioButton);

            // Adds one radio per value of MembershipStatusSafe, in the enum's order, labelled
            // through convertMembershipStatusSafeString. ClassId keeps the enum name so
            // StatusRadioList_CheckChanged can Enum.Parse it back into the value.
            foreach (var item in Enum.GetValues(typeof(MembershipStatusSafe)))
            {
                var type = (MembershipStatusSafe)item;
                var stringName = convertMembershipStatusSafeString(type);

                RadioButton = new RoundRadioButton(stringName, 0)
                {
                    ClassId = type.ToString(),
                    Checked = false
                };
                RadioButton.CheckChanged += StatusRadioList_CheckChanged;
                StatusRadioButtonSL.Children.Add(RadioButton);
            }
            #endregion
            #region sort by membership

            RadioStatus.CheckChanged += RadioList_CheckChanged;
            RadioName.CheckChanged += RadioList_CheckChanged;

            SortByRadioButtonSL.Children.Add(RadioName);
            SortByRadioButtonSL.Children.Add(RadioStatus);
            #endregion

            FilterViewSL.Children.Add(lblMembershipStatus);
            FilterViewSL.Children.Add(StatusRadioButtonSL);
            FilterViewSL.Children.Add(lblSortBy);
            FilterViewSL.Children.Add(SortByRadioButtonSL);
            FilterViewSL.Children.Add(gridFilterButton);

            btnApplyFilter.Clicked += BtnApplyFilter_Clicked;
            btnClearFilter.Clicked += BtnClearFilter_Clicked;
            gridFilterButton.Children.Add(btnApplyFilter, 0, 0);
            gridFilterButton.Children.Add(btnClearFilter, 1, 0);

            // Order inside the scroll view: selected rows, Cancel Membership, Accept and Reject,
            // the rejection form, then the unselected rows. This places the action buttons between
            // the selected and unselected members.
            MemberListViewSL.Children.Add(SelectedMemberListViewSL);
            MemberListViewSL.Children.Add(btnCancel);
            MemberListViewSL.Children.Add(gridAcceptRejectButton);
            MemberListViewSL.Children.Add(ReasonForRejectSL);
            MemberListViewSL.Children.Add(AllMemberListViewSL);
            MainMemberListView.Content = MemberListViewSL;

            // FilterViewSL sits after the scroll view in the same stack. Only one of the two is
            // visible at a time, so the filter panel takes the list's place.
            StackLayout mainLayout = new StackLayout()
            {
                BackgroundColor = Color.White,
                Spacing = 0,
                Children =
                {
                    MyHeader, searchSL, MainMemberListView,FilterViewSL,MyFooter
                }
            };

            // Must be stored before OnAppearing runs, because LoadData sends MembershipProductId
            // with every page request.
            this.MembershipProductId = MembershipProductId;
            this.IsRecurring = IsRecurring;
            PageContent = mainLayout;
            UpdateContent();
        }

        /// <summary>
        /// Each time the page appears it resets to page 1 and reloads sorted by name, with the
        /// current filterStatus and no search text.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            PageNo = 1;
            await LoadData(UserMembershipSearchSort.SortByName, filterStatus);
        }

        /// <summary>
        /// Fetches page PageNo with the given sort, status and search term, appends it to
        /// AllMembers and redraws. The filterStatus parameter hides the field of the same name, so
        /// callers decide which status is sent.
        /// </summary>
        private async Task LoadData(UserMembershipSearchSort searchSort, MembershipStatusSafe? filterStatus, string searchTerm = "")
        {
            try
            {
                // Shows the loading popup for the length of the fetch. It is closed at the end of
                // the try block.
                ShowPopup(ProgressLoadingView, true);

                // Page 1 starts a fresh list: both row containers, the selection views, the action
                // buttons and AllMembers are all reset. Later pages keep everything and append to
                // it.
                if (PageNo == 1)
                {
                    SelectedMemberListViewSL.Children.Clear();
                    SelectedMemberListViewSL.IsVisible = false;
                    AllMemberListViewSL.Children.Clear();
                    btnCancel.IsVisible = false;
                    gridAcceptRejectButton.IsVisible = false;
                    AllMembers = new List<GetPageOfUserMembershipsResponse>();
                }

                // Removes Load more and the no-data label before fetching, so that each is
                // re-added at most once according to the new result.
                if (AllMemberListViewSL.Children.Contains(btnLoadMore))
                {
                    AllMemberListViewSL.Children.Remove(btnLoadMore);
                }

                if (MemberListViewSL.Children.Contains(lblNoDataFound))
                {
                    MemberListViewSL.Children.Remove(lblNoDataFound);
                }

                // PageSize 10 must match the full-page check in LoadAllMembers that decides
                // whether Load more appears.
                GetPageOfUserMembershipsInput input = new GetPageOfUserMembershipsInput
                {
                    CommunityId = Settings.CurrentCommunityId,
                    MembershipProductId = MembershipProductId,
                    SearchTerm = searchTerm,
                    SearchSort = searchSort,
                    FilterStatus = filterStatus,
                    Page = PageNo,
                    PageSize = 10,
                };

                // model receives only the new page, which is then appended to AllMembers. Example:
                // page 1 returns 10 rows and Load more returns 4, so AllMembers holds 14 and model
                // holds 4, and Load more is not shown again.
                model = await membershipService.GetPageOfUserMemberships(input);
                AllMembers.AddRange(model);

                // This can be empty only after a page-1 load that returned nothing. On later
                // pages, AllMembers still holds the earlier rows.
                if (AllMembers.Count > 0)
                {
                    LoadAllMembers(AllMembers, false);
                }
                else
                {
                    MemberListViewSL.Children.Add(lblNoDataFound);
                }

                ClosePopup();
            }
            catch (Exception ex)
            {
                // Errors from the fetch or from drawing the rows are passed to
                // ExceptionHelper.CommanException instead of being thrown from the async caller.
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Rebuilds both row lists from data. Selected rows go to the upper list and all others to
        /// the lower one. The page's own containers hold a single new inner stack each.
        /// </summary>
        private void LoadAllMembers(List<GetPageOfUserMembershipsResponse> data, bool AddInSelectedList)
        {
            // Both containers are emptied first, so every call redraws all rows from scratch, not
            // just the new ones.
            AllMemberListViewSL.Children.Clear();
            SelectedMemberListViewSL.Children.Clear();

            StackLayout StackLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
            };

            StackLayout SelectedStackLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 5,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
            };

            var rec = 0;
            foreach (var item in data)
            {
                // Row columns: avatar sized to its content, name taking the remaining width,
                // status sized to its content, and a fixed 20-unit column for the check image.
                var Grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(20) }
                    },
                    Padding = 0,
                    ColumnSpacing = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 50,
                    Margin = 0,
                };

                var MemberName = new MyLabel
                {
                    FontFamily = "Nunito-Regular",
                    Text = item.NameOfUser,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = CustomFonts.H1,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var MemberStatus = new MyLabel
                {
                    FontFamily = "Nunito-SemiBold",
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                Text = convertMembershipStatusSafeString(item.StatusSafe),
                                TextColor = MembershipStatusSafeColor(item.StatusSafe),
                                FontSize = CustomFonts.H2
                            }
                        }
                    },
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = CustomFonts.H2,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Only a true value adds the " (Cancelling)" suffix. Null and false leave just the
                // status text.
                if (item.CancelAtPeriodEnd.HasValue)
                {
                    if (item.CancelAtPeriodEnd.Value)
                    {
                        MemberStatus.FormattedText.Spans.Add(new Span
                        {
                            Text = " (Cancelling)",
                            TextColor = Color.Black,
                            FontSize = CustomFonts.H3
                        });
                    }
                }

                // Starts hidden. IsEnabled copies the item's flag, which RadioImage_Clicked sets
                // so that only rows of the tapped status stay enabled.
                var MemberSelectShow = new MyImage
                {
                    Source = item.IsSelected ? CustomImages.RoundCheckBoxbgImageSource : CustomImages.RadioUncheckImageSource,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    IsVisible = false,
                    IsEnabled = item.IsEnabled
                };

                // Only Active and Pending rows can be selected. They get a visible check image,
                // ClassId set to item.Id so the tap can find the row, and the status as
                // CommandParameter, which RadioImage_Clicked compares against.
                if (item.StatusSafe == MembershipStatusSafe.Active || item.StatusSafe == MembershipStatusSafe.Pending)
                {
                    MemberSelectShow.IsVisible = true;
                    MemberSelectShow.ClassId = item.Id;
                    if (item.IsSelected)
                    {
                        MemberSelectShow.TintColor = CustomColors.CustomAvailableBlueHex;
                    }
                    var MemberSelectShowRecognizer = new TapGestureRecognizer
                    {
                        CommandParameter = item.StatusSafe
                    };
                    MemberSelectShowRecognizer.Tapped += RadioImage_Clicked;
                    MemberSelectShow.GestureRecognizers.Add(MemberSelectShowRecognizer);
                }

                // Avatar is cropped to a circle, cached for one hour and retried 3 times 500 ms
                // apart. The person icon is shown while loading and on error.
                var MemberImage = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 50,
                    MinimumHeightRequest = 50,
                    WidthRequest = 50,
                    MinimumWidthRequest = 50,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    CacheDuration = TimeSpan.FromHours(1),
                    RetryCount = 3,
                    RetryDelay = 500,
                    TransformPlaceholders = true,
                    LoadingPlaceholder = CustomImages.PersonIconSource,
                    ErrorPlaceholder = CustomImages.PersonIconSource,
                    Source = item.UserImageUrl,
                    Transformations = new List<ITransformation> { new CircleTransformation() }
                };

                var MemberImageStackLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    MinimumHeightRequest = 50,
                    MinimumWidthRequest= 50,
                    Children =
                    {
                        MemberImage
                    }
                };

                // Falls back to the person icon when no usable URL was given. The third test
                // catches a source whose text form is "File: " with nothing after it.
                if (MemberImage.Source.IsNull() || MemberImage.Source.ToString().IsNullOrEmpty() || MemberImage.Source.ToString().Equals("File: "))
                {
                    MemberImage.Source = CustomImages.PersonIconSource;
                }

                Grid.Children.Add(MemberImageStackLayout, 0, 0);
                Grid.Children.Add(MemberName, 1, 0);
                Grid.Children.Add(MemberStatus, 2, 0);
                // The check image goes into column 3 only for the statuses that received a tap
                // handler above.
                if (item.StatusSafe == MembershipStatusSafe.Active || item.StatusSafe == MembershipStatusSafe.Pending)
                {
                    Grid.Children.Add(MemberSelectShow, 3, 0);
                }

                // Selected rows go to the upper list. Making that list visible here is never
                // undone in this method; only a page-1 load hides it again.
                if (item.IsSelected)
                {
                    SelectedMemberListViewSL.IsVisible = true;
                    SelectedStackLayout.Children.Add(Grid);
                }
                else
                {
                    StackLayout.Children.Add(Grid);
                }
                rec++;
            }

            SelectedMemberListViewSL.Children.Add(SelectedStackLayout);
            AllMemberListViewSL.Children.Add(StackLayout);

            // Tests model, the last fetched page, rather than data. Redraws triggered by selection
            // therefore keep the Load more button only when the last fetch was a full page of 10.
            if (model.Count == 10)
            {
                AllMemberListViewSL.Children.Add(btnLoadMore);
            }
        }

        /// <summary>
        /// Toggles the tapped row's selection, restricts selection to rows of the same status,
        /// rebuilds SelectedMember, picks which action buttons to show, and redraws the rows from a
        /// new list holding the same entries as AllMembers.
        /// </summary>
        private void RadioImage_Clicked(object sender, EventArgs e)
        {
            var memberList = new List<GetPageOfUserMembershipsResponse>(AllMembers);
            // The parameter is the row's status enum taken from CommandParameter. Both sides are
            // compared as strings.
            var ClickedStatus = ((TappedEventArgs)e).Parameter.ToString();

            MyImage MySender = sender as MyImage;
            foreach (var item in memberList)
            {
                // The row is found by item.Id, the value stored in the image's ClassId.
                // SelectedMember below collects UserMembershipId instead.
                if (item.Id == MySender.ClassId)
                {
                    item.IsSelected = !item.IsSelected;
                }
                // Every row is re-flagged on every tap. Example: tapping a Pending row leaves only
                // Pending rows enabled and disables the check images of Active rows.
                item.IsEnabled= item.StatusSafe.ToString() == ClickedStatus;
            }

            var filterList = memberList.Where(x => x.IsSelected).ToList();
            SelectedMember = filterList.Select(x => x.UserMembershipId).ToList();

            // Both buttons depend on the status of the row just tapped. Example: tapping an Active
            // row shows Cancel Membership, and tapping a Pending row shows Accept and Reject.
            if (memberList.Any(x => x.IsSelected))
            {
                btnCancel.IsVisible = ClickedStatus != MembershipStatusSafe.Pending.ToString();
                gridAcceptRejectButton.IsVisible = ClickedStatus == MembershipStatusSafe.Pending.ToString();
            }
            else
            {
                // The lambda's assignment evaluates to true, so All visits every member and
                // re-enables all of them once nothing is selected.
                memberList.All(x => x.IsEnabled = true);
                btnCancel.IsVisible = false;
                gridAcceptRejectButton.IsVisible = false;
            }

            // Scrolls the list so the selected rows and the action buttons below them come into
            // view.
            MainMemberListView.ScrollToAsync(SelectedMemberListViewSL, ScrollToPosition.Start, false);

            LoadAllMembers(memberList, true);
        }

        /// <summary>
        /// Advances to the next page and loads it with the current sort, status and search text.
        /// Because PageNo is no longer 1, the new rows are appended to the existing list.
        /// </summary>
        private async void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                PageNo++;
                await LoadData(filterSortBy, filterStatus, SearchEntry.Text);
            }
            catch (Exception)
            {
                // Any exception here returns quietly. LoadData already handles its own errors
                // through ExceptionHelper.
                return;
            }
        }

        /// <summary>
        /// Swaps the filter panel and the member list. Both flags flip together, so their opposite
        /// states are preserved.
        /// </summary>
        private void FilterTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                FilterViewSL.IsVisible = !FilterViewSL.IsVisible;
                MainMemberListView.IsVisible = !MainMemberListView.IsVisible;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Enforces single choice among the status radios and records the choice in filterStatus.
        /// Nothing is reloaded until Apply is tapped.
        /// </summary>
        private void StatusRadioList_CheckChanged(object sender, bool e)
        {
            var model = sender as RoundRadioButton;

            // All with a lambda that always returns true works here as a loop over every child.
            // Each child must be a RoundRadioButton, because the cast result is used without a
            // null check.
            StatusRadioButtonSL.Children.All(arg =>
            {
                RoundRadioButton myCheckbox = arg as RoundRadioButton;

                if (myCheckbox.ClassId == model.ClassId)
                {
                    if (myCheckbox.ClassId == "All")
                    {
                        filterStatus = null;
                    }
                    else
                    {
                        // Parsing works because every status radio's ClassId was set from the enum
                        // value's ToString in the constructor.
                        filterStatus = (MembershipStatusSafe)Enum.Parse(typeof(MembershipStatusSafe), myCheckbox.ClassId);
                    }

                    myCheckbox.Checked = true;
                }
                else
                {
                    myCheckbox.Checked = false;
                }

                return true;
            });
        }

        /// <summary>
        /// Enforces single choice between the two sort radios. filterSortBy becomes the first enum
        /// value whose name equals the tapped button's ClassId, or the enum's default value when
        /// none matches.
        /// </summary>
        private void RadioList_CheckChanged(object sender, bool e)
        {
            var model = sender as RoundRadioButton;

            SortByRadioButtonSL.Children.All(arg =>
            {
                var selectedArg = arg as RoundRadioButton;
                if (selectedArg.ClassId == model.ClassId)
                {
                    filterSortBy = Enum.GetValues(typeof(UserMembershipSearchSort))
                    .Cast<UserMembershipSearchSort>().FirstOrDefault(x => x.ToString() == selectedArg.ClassId);
                    selectedArg.Checked = true;
                }
                else
                {
                    selectedArg.Checked = false;
                }
                return true;
            });
        }

        /// <summary>
        /// Hides the panel, starts again from page 1 and reloads with the chosen sort, status and
        /// the current search text.
        /// </summary>
        private async void BtnApplyFilter_Clicked(object sender, EventArgs e)
        {
            FilterViewSL.IsVisible = false;
            MainMemberListView.IsVisible = true;
            PageNo = 1;
            AllMembers = new List<GetPageOfUserMembershipsResponse> { };
            await LoadData(filterSortBy, filterStatus, SearchEntry.Text);
        }

        /// <summary>
        /// Resets both radio groups on screen, hides the panel, clears filterStatus and reloads
        /// page 1 sorted by name with an empty search term.
        /// </summary>
        private async void BtnClearFilter_Clicked(object sender, EventArgs e)
        {
            FilterViewSL.IsVisible = false;
            MainMemberListView.IsVisible = true;

            StatusRadioButtonSL.Children.All(arg =>
            {
                RoundRadioButton myCheckbox = arg as RoundRadioButton;

                // The "All" radio is found by its ClassId, and every other status radio is
                // unchecked.
                if (arg.ClassId == "All")
                {
                    myCheckbox.Checked = true;
                }
                else
                {
                    myCheckbox.Checked = false;
                }

                return true;
            });

            SortByRadioButtonSL.Children.All(arg =>
            {
                RoundRadioButton myCheckbox = arg as RoundRadioButton;

                // The name-sort radio, ClassId "1", becomes the checked sort choice.
                if (arg.ClassId == "1")
                {
                    myCheckbox.Checked = true;
                }
                else
                {
                    myCheckbox.Checked = false;
                }

                return true;
            });

            PageNo = 1;
            AllMembers = new List<GetPageOfUserMembershipsResponse> { };
            // Setting Checked from code raises no CheckChanged, so the status goes back to "All" here.
            filterStatus = null;
            await LoadData(UserMembershipSearchSort.SortByName, filterStatus, string.Empty);
        }

        /// <summary>
        /// Bound to the entry's return key. It runs the same toggle as tapping the search image.
        /// </summary>
        private void Searched(object obj)
        {
            SearchTGR_Tapped(null, null);
        }

        /// <summary>
        /// The image source doubles as a state flag. The search icon means the next tap searches,
        /// and the cross means the next tap clears. Pressing Return while the cross is showing
        /// therefore clears the search instead of running a new one.
        /// </summary>
        private async void SearchTGR_Tapped(object sender, EventArgs e)
        {
            PageNo = 1;
            if (searchImage.Source == CustomImages.NewSearchIconImageSource)
            {
                // Fetches page 1 for the typed text, then switches the icon to the cross once the
                // load has finished.
                await LoadData(filterSortBy, filterStatus, SearchEntry.Text);
                searchImage.Source = CustomImages.CrossImageSource;
            }
            else
            {
                // Switches back to the search icon and clears the text before reloading, so the
                // reload sends an empty term.
                searchImage.Source = CustomImages.NewSearchIconImageSource;
                SearchEntry.Text = string.Empty;
                await LoadData(filterSortBy, filterStatus, SearchEntry.Text);
            }
        }


        /// <summary>
        /// Approves every membership in SelectedMember on behalf of the current community member,
        /// then reloads page 1.
        /// </summary>
        private async void BtnAccept_Clicked(object sender, EventArgs e)
        {
            ShowPopup(ProgressLoadingView, true);

            MultipleUserMembershipAdminActionInput input = new MultipleUserMembershipAdminActionInput
            {
                UserId = Settings.CurrentCommunityCurrentMemberId,
                UserMembershipIds = SelectedMember
            };

            var response = await membershipService.ApproveMembershipApplications(input);

            // A failed request shows the service's ExceptionMessage. The page still reloads below
            // in both cases.
            if (!response.IsSuccess)
            {
                await DisplayAlert("Error", response.ExceptionMessage, "OK");
            }
            else
            {
                // Set only after a successful approval.
                MethodExtensions.RefreshGroupPlayMembers = true;
            }

            ClosePopup();
            // The reload passes no search term, so it lists all matches for the current filters
            // whatever the search entry shows.
            PageNo = 1;
            await LoadData(filterSortBy, filterStatus);
        }

        /// <summary>
        /// Opens the cancel sub-view on the navigation stack's current page instead of on this page
        /// directly, and listens for its result.
        /// </summary>
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            var cancelMembershipSubView = new CancelMembershipSubView(IsRecurring, true);
            (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).ShowPopup(cancelMembershipSubView, 0, 0, true, Easing.SpringIn);
            (((NavigationPage)Application.Current.MainPage).CurrentPage as CustomContentPage).PopupIsActive = true;
            // Each tap creates a new sub-view with its own subscription. The bool it raises
            // becomes CancelImmediately in the request.
            cancelMembershipSubView.CancellationAction += CancelMembershipSubView_CancellationAction;
        }

        /// <summary>
        /// Sends the bulk cancellation for SelectedMember. e chooses between immediate cancellation
        /// and the alternative the sub-view offers. Afterwards the list reloads from page 1.
        /// </summary>
        private async void CancelMembershipSubView_CancellationAction(object sender, bool e)
        {
            ShowPopup(ProgressLoadingView, true);
            MultipleUserMembershipAdminCancelInput input = new MultipleUserMembershipAdminCancelInput
            {
                UserId = Settings.CurrentCommunityCurrentMemberId,
                UserMembershipIds = SelectedMember,
                CancelImmediately = e
            };

            var response = await membershipService.CancelMultipleUserMemberships(input);

            // Errors are shown in an alert. The success path sets the shared refresh flag before
            // the reload.
            if (!response.IsSuccess)
            {
                await DisplayAlert("Error", response.ExceptionMessage, "OK");
            }
            else
            {
                MethodExtensions.RefreshGroupPlayMembers = true;
            }

            ClosePopup();

            PageNo = 1;
            await LoadData(filterSortBy, filterStatus);
        }

        /// <summary>
        /// Builds the rejection form (label, editor, Cancel and Confirm Rejection) and shows it in
        /// ReasonForRejectSL. No request is sent until Confirm Rejection is tapped.
        /// </summary>
        private void BtnReject_Clicked(object sender, EventArgs e)
        {
            MyLabel NotesLabel = new MyLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "avenir-medium",
                FontSize = CustomFonts.H2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "Reason for rejection",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            NotesEditor = new MyEditor
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BgColor = Color.White,
                FontSize = CustomFonts.H3,
                FontFamily = "avenir-medium"
            };

            NotesEditorFrame = new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                CornerRadius = 5,
                HasShadow = false,
                Content = NotesEditor
            };

            var conformationButton = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                },
                Padding = 0,
                ColumnSpacing = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5
            };

            // This local btnCancel is the form's own button. Inside this method it hides the
            // page's Cancel Membership field of the same name.
            var btnCancel = new Button
            {
                Text = "Cancel",
                BackgroundColor = CustomColors.IXVODEXDarkRed,
                BorderColor = CustomColors.IXVODEXDarkRed,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Only hides the form. Nothing is sent, and the selection stays as it was.
            btnCancel.Clicked += (s, args) => { ReasonForRejectSL.IsVisible = false; };

            var btnOk = new Button
            {
                Text = "Confirm Rejection",
                BackgroundColor = CustomColors.CustomAvailableBlueHex,
                BorderColor = CustomColors.CustomAvailableBlueHex,
                Style = CustomStyles.SaveButtonStyle,
                TextColor = Color.White,
                HeightRequest = CustomStyles.SaveButtonHeight - 5,
                MinimumHeightRequest = CustomStyles.SaveButtonHeight - 5,
                FontSize = CustomFonts.H2,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnOk.Clicked += BtnConfirmRejection_Clicked;

            conformationButton.Children.Add(btnCancel, 0, 0);
            conformationButton.Children.Add(btnOk, 1, 0);

            // Clearing first makes repeated Reject taps replace the form instead of stacking
            // copies of it.
            ReasonForRejectSL.Children.Clear();
            ReasonForRejectSL.Children.Add(NotesLabel);
            ReasonForRejectSL.Children.Add(NotesEditorFrame);
            ReasonForRejectSL.Children.Add(conformationButton);

            ReasonForRejectSL.IsVisible = true;
        }

        /// <summary>
        /// Hides the form, sends the rejection for SelectedMember with the typed reason, then
        /// reloads page 1.
        /// </summary>
        private async void BtnConfirmRejection_Clicked(object sender, EventArgs e)
        {
            ShowPopup(ProgressLoadingView, true);
            ReasonForRejectSL.IsVisible = false;

            MultipleUserMembershipAdminRejectInput input = new MultipleUserMembershipAdminRejectInput
            {
                UserId = Settings.CurrentCommunityCurrentMemberId,
                UserMembershipIds = SelectedMember,
                RejectionReasoning = (NotesEditor.Text ?? string.Empty).ToString()
            };

            var response = await membershipService.RejectMembershipApplications(input);

            if (!response.IsSuccess)
            {
                await DisplayAlert("Error", response.ExceptionMessage, "OK");
            }
            else
            {
                MethodExtensions.RefreshGroupPlayMembers = true;
            }

            ClosePopup();
            PageNo = 1;
            await LoadData(filterSortBy, filterStatus);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Maps each status to its display text, used both for the filter radios and for each row's
        /// status label. Pending reads "Pending approval". A value not listed falls back to the
        /// enum name.
        /// </summary>
        private string convertMembershipStatusSafeString(MembershipStatusSafe StatusSafeString)
        {
            switch (StatusSafeString)
            {
                case MembershipStatusSafe.Inactive:
                    return "Inactive";
                case MembershipStatusSafe.Active:
                    return "Active";
                case MembershipStatusSafe.Expired:
                    return "Expired";
                case MembershipStatusSafe.Cancelled:
                    return "Cancelled";
                case MembershipStatusSafe.Incomplete:
                    return "Incomplete";
                case MembershipStatusSafe.Failed:
                    return "Failed";
                case MembershipStatusSafe.Pending:
                    return "Pending approval";
                case MembershipStatusSafe.Rejected:
                    return "Rejected";
                default:
                    return StatusSafeString.ToString();
            }
        }

        /// <summary>
        /// Gives each status its label colour in the rows. A value not listed is shown in black.
        /// </summary>
        private Color MembershipStatusSafeColor(MembershipStatusSafe StatusSafeString)
        {
            switch (StatusSafeString)
            {
                case MembershipStatusSafe.Inactive:
                    return CustomColors.BellBlueColor;
                case MembershipStatusSafe.Active:
                    return CustomColors.GreenColor;
                case MembershipStatusSafe.Expired:
                    return CustomColors.DarkRedColor;
                case MembershipStatusSafe.Cancelled:
                    return CustomColors.RedColor;
                case MembershipStatusSafe.Incomplete:
                    return CustomColors.WarningOrangeColor;
                case MembershipStatusSafe.Failed:
                    return Color.FromHex("#cf0000");
                case MembershipStatusSafe.Pending:
                    return CustomColors.LightBlueColor;
                case MembershipStatusSafe.Rejected:
                    return Color.FromHex("#750109");
                default:
                    return Color.Black;
            }
        }
        #endregion
    }
}
