/*
 * Shows a points table for one activity and lets the user filter it by view, sport and
 * institution; PointsTableDetail.Value is sent as ActivityId. The constructor builds the layout
 * and wires the three pickers to FilterApply_ItemSelected, the list to LvPointTable_ItemSelected
 * and the button to LoadMoreButton_Clicked. OnAppearing runs LoadPointsTableData once for the
 * first unfiltered page, which also fills the sport and institution pickers.
 * FilterApply_ItemSelected then requests filtered data and picks one of four displays: a sport
 * list, a hand-built horizontal grid, or the main list bound to PointDetail or
 * TeamCategoryPointDetail rows. Each display starts with a header row built in code, so a count of
 * 1 means no data and count - 1 is compared with pagination.TotalItems to decide whether Load more
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    public class PointsTableDisplayPage : CustomContentPage
    {
        /// <summary>
        /// Shown as a popup around every service call and closed again when the call returns.
        /// </summary>
        readonly LoadingView ProgressLoadingView = new LoadingView("Loading");
        readonly HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        /// <summary>
        /// The three pickers share FilterApply_ItemSelected, so changing any of them reloads from
        /// page 1 with all three current selections.
        /// </summary>
        CustomListPicker ViewPicker = new CustomListPicker("View");
        CustomListPicker InstitutionNamePicker = new CustomListPicker("Institution Name");
        CustomListPicker SportPicker = new CustomListPicker("Sport Picker");
        string RecordNotFoundString = "No matching records found";
        /// <summary>
        /// Holds both list views; its HeightRequest is set by hand to rows * 40 because the lists
        /// have scrolling turned off and the outer ScrollView does the scrolling.
        /// </summary>
        readonly StackLayout MainViewSL = new StackLayout() { Padding = 0, Spacing = 0 };
        readonly StackLayout PointsTableViewSL = new StackLayout() { Padding = 0, Spacing = 0 };
        /// <summary>
        /// Value is sent as ActivityId on every request and Text becomes the page title label.
        /// </summary>
        SelectListItem PointsTableDetail = new SelectListItem();
        /// <summary>
        /// RowHeight 40 with scrolling disabled; every height calculation for MainViewSL multiplies
        /// the row count by this 40.
        /// </summary>
        readonly CustomListView lvPointTable = new CustomListView { ItemTemplate = new DataTemplate(typeof(PointTableCellView)), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None, HasUnevenRows = false, RowHeight = 40, IsEnableScroll = false, IsEnableVerticalScrollIndicator = false };
        /// <summary>
        /// Hidden until an institution filter is applied; then it replaces lvPointTable and shows
        /// the rows under a "Sport" header.
        /// </summary>
        readonly CustomListView lvPointTableSportView = new CustomListView { ItemTemplate = new DataTemplate(typeof(PointTableSportCellView)), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None, HasUnevenRows = false, RowHeight = 40, IsEnableScroll = false, IsEnableVerticalScrollIndicator = false, IsSelectable = false, IsVisible = false };
        readonly MyLabel NoRecordFoundLabel = new MyLabel() { Text = "No matching records found", Style = CustomStyles.MyLabelStyle };
        /// <summary>
        /// Toggled on when a display holds only its header row or the first load returns nothing.
        /// </summary>
        readonly StackLayout NoRecordFoundLabelSL = new StackLayout() { Padding = 0, Spacing = 0, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
        /// <summary>
        /// Wraps the grid table; its HeightRequest is tracked by hand as 50 plus 42 for each data
        /// row.
        /// </summary>
        readonly StackLayout slHeaderWithPoint = new StackLayout() { Padding = 0, Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        /// <summary>
        /// RowSpacing 2 plus the 40-point row definitions give the 42 points per data row added to
        /// slHeaderWithPoint's height.
        /// </summary>
        readonly Grid TabelSingleRowDataGrid = new Grid() { ColumnSpacing = 2, RowSpacing = 2, Padding = new Thickness(5, 0, 5, 0) };
        /// <summary>
        /// Scrolls horizontally so a table with many header columns can be wider than the screen.
        /// </summary>
        Controls.InnerScrollView isvPointTable;
        readonly MyButton loadMoreButton = new MyButton() { Text = "Load more", Style = CustomStyles.LoadMoreButtonStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 0, 0, 10), IsVisible = false };

        /// <summary>
        /// Placed in row 1 of HeaderNameGrid; the row definition for it is added only when the
        /// service returns last-updated text.
        /// </summary>
        readonly MyLabel lblLastUpdated = new MyLabel() { TextColor = Color.Black, Style = CustomStyles.MyLabelStyle, IsVisible = false };
        /// <summary>
        /// Hidden once last-updated text is shown.
        /// </summary>
        readonly BoxView DateIconView = new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };
        /// <summary>
        /// Popup content filled with a team's point rows when a category row is tapped.
        /// </summary>
        PointTableTeamSubView pointTableTeamSub = new PointTableTeamSubView();
        /// <summary>
        /// Last service response; the grid builder reads its Headers to lay out columns.
        /// </summary>
        DisplayInstitutionView model = new DisplayInstitutionView();
        /// <summary>
        /// Rows for the category list views; index 0 is the header row built in code. Both list
        /// views start bound to this instance, and reassigning the field does not rebind them.
        /// </summary>
        ObservableCollection<TeamCategoryPointDetail> teamCategoryPointDetails = new ObservableCollection<TeamCategoryPointDetail>();
        /// <summary>
        /// Rows for lvPointTable when the view has no column headers; index 0 is the "Team" header
        /// row.
        /// </summary>
        ObservableCollection<PointDetail> pointDetails = new ObservableCollection<PointDetail>();
        /// <summary>
        /// TotalItems from the last response, compared with the count of data rows to decide
        /// whether Load more shows.
        /// </summary>
        PaginationView pagination = null;
        /// <summary>
        /// Set from the view picker's value on every filter request and sent as View.
        /// </summary>
        PointTableType SelectedView;
        /// <summary>
        /// Page requested by the filter path; starts at 1, reset to 1 by a picker change and
        /// incremented by Load more. LoadPointsTableData uses its own parameter, so it never
        /// changes this field.
        /// </summary>
        int pageNo = 1;
        /// <summary>
        /// Title area: the date icon sits in column 0 and the title and last-updated labels in the
        /// star column 2.
        /// </summary>
        readonly Grid HeaderNameGrid = new Grid()
        {
            ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
            },
            RowDefinitions = {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
            },
            ColumnSpacing = 0,
            RowSpacing = 0
        };
        /// <summary>
        /// Next free row of TabelSingleRowDataGrid; 0 is the header row, and it carries over
        /// between pages so Load more appends below earlier rows.
        /// </summary>
        int row;
        /// <summary>
        /// True only for the first appearance after construction, when OnAppearing must load data.
        /// </summary>
        bool IsFirstTime { get; set; }
        /// <summary>
        /// Builds the whole layout once; no data is fetched here, since the first load waits for
        /// OnAppearing.
        /// </summary>
        public PointsTableDisplayPage(SelectListItem _PointsTableDetail, bool _IsFirstTime)
        {
            NoRecordFoundLabelSL.Children.Add(NoRecordFoundLabel);

            // Each picker raises the same handler, with itself as sender, which is what lets the
            // handler tell a user change from a Load more call.
            ViewPicker.ItemSelected += FilterApply_ItemSelected;
            InstitutionNamePicker.ItemSelected += FilterApply_ItemSelected;
            SportPicker.ItemSelected += FilterApply_ItemSelected;
           
            IsFirstTime = _IsFirstTime;
            PointsTableDetail = _PointsTableDetail;
            slHeaderWithPoint.Children.Add(TabelSingleRowDataGrid);

            isvPointTable = new Controls.InnerScrollView()
            {
                Orientation = ScrollOrientation.Horizontal,
                Content = slHeaderWithPoint,
                IsVisible = false,
                Padding = new Thickness(0, 0, 0, 5)
            };

            MainViewSL.Children.Add(lvPointTable);
            MainViewSL.Children.Add(lvPointTableSportView);
            lvPointTable.ItemSelected += LvPointTable_ItemSelected;
            // Both lists share one collection at first; later branches may point either list at a
            // different collection.
            lvPointTable.ItemsSource = teamCategoryPointDetails;
            lvPointTableSportView.ItemsSource = teamCategoryPointDetails;
            loadMoreButton.Clicked += LoadMoreButton_Clicked;
            // Values "0", "1" and "2" are later parsed with Enum.TryParse into PointTableType, so
            // each maps to the enum member with that numeric value.
            List<ListData> ViewList = new List<ListData>();
            ViewList.Add(new ListData { Title = MethodExtensions.TeamCategorySingleString, Value = "0" });
            ViewList.Add(new ListData { Title = PointTableType.InstitutionDetail.ToString(), Value = "1" });
            ViewList.Add(new ListData { Title = PointTableType.TeamDetail.ToString(), Value = "2" });
            // A separate ListData with the same title and value as the first entry, used to
            // preselect it.
            ListData def = new ListData { Title = MethodExtensions.TeamCategorySingleString, Value = "0" };
            ViewPicker.ItemSource(ViewList);
            ViewPicker.SetItemValue(def);

            HeaderNameGrid.Children.Add(DateIconView, 0, 0);
            MyLabel lbl = new MyLabel() { Style = CustomStyles.MyHeaderLabelStyle, Text = PointsTableDetail.Text };
            HeaderNameGrid.Children.Add(lbl, 2, 0);
            // Row 1 has no RowDefinition yet; LoadPointsTableData adds one when last-updated text
            // arrives.
            HeaderNameGrid.Children.Add(lblLastUpdated, 2, 1);

            // Column 0 has zero width, so the pickers in column 2 span the width between two
            // 5-point margins, stacked in rows 0 to 2.
            Grid FilterGrid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand, ColumnDefinitions = {
                new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                }, RowSpacing = 5, Style = CustomStyles.FormGridStyle, Padding = new Thickness(0, 5, 0, 5)
            };
            FilterGrid.Children.Add(ViewPicker, 2, 0);
            FilterGrid.Children.Add(SportPicker, 2, 1);
            FilterGrid.Children.Add(InstitutionNamePicker, 2, 2);

            // Outer scroll order: title, filters, the two lists, the grid table, the no-record
            // label, then Load more at the bottom.
            ScrollView ViewDetailScrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        HeaderNameGrid,
                        new SeparatorView(),
                        FilterGrid,
                        new SeparatorView(),
                        MainViewSL,
                        isvPointTable,
                        NoRecordFoundLabelSL,
                        loadMoreButton
                    },
                    BackgroundColor = Color.White,
                    Spacing = 0,
                },
                BackgroundColor = Color.White,
                Padding = 0
            };

            // The fixed header stays outside the ScrollView so only the content below it scrolls.
            PageContent = new StackLayout { Children = { MyHeader, ViewDetailScrollView }, BackgroundColor = Color.White, Spacing = 0 };

            UpdateContent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs once; the flag is cleared right after the async load starts, without waiting
            // for it, so a later reappearance does not reload.
            if (IsFirstTime)
            {
                LoadPointsTableData();
                IsFirstTime = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection every time the page is hidden.
            GC.Collect();
        }

        /// <summary>
        /// Loads the first unfiltered page. The pageNo parameter shadows the field and defaults to
        /// 0, so this request asks for page 0 and leaves the paging field at 1.
        /// </summary>
        private async void LoadPointsTableData(int pageNo = 0)
        {
            try
            {
                // No institution or sport is sent, and View is whatever SelectedView holds at this
                // point.
                DisplayTableInput Input = new DisplayTableInput()
                {
                    Username = Helpers.Settings.UserName,
                    CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    ActivityId = PointsTableDetail.Value,
                    InstitutionName = null,
                    SportId = null,
                    View = SelectedView,
                    PageNumber = pageNo
                };

                PointsTableService model = new PointsTableService();
                ShowPopup(ProgressLoadingView);
                var response = await model.GetPointsTableDetail(Input);
                // Closed here on success; the finally block closes it again, which also covers a
                // thrown call.
                ClosePopup();
                if (response != null)
                {
                    this.model = response;
                    this.pagination = response.Pagination;
                    // With last-updated text, a second auto-height row is added to HeaderNameGrid
                    // for lblLastUpdated and the date icon is hidden. This only runs on the single
                    // first load, so the row is added once.
                    if (response.LastUpdatedText.IsNotNullOrEmpty())
                    {
                        HeaderNameGrid.Padding = new Thickness(0, 5, 0, 5);
                        HeaderNameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        HeaderNameGrid.RowSpacing = 5;
                        DateIconView.IsVisible = false;
                        lblLastUpdated.IsVisible = true;
                        lblLastUpdated.Text = response.LastUpdatedText;
                    }
                    // An empty first page is replaced by an empty collection so the append below
                    // runs without a null check, and the no-record label is shown.
                    if (response.CategoryPoints.IsNullOrEmpty() && pageNo == 0)
                    {
                        response.CategoryPoints = new ObservableCollection<TeamCategoryPointDetail>();
                        NoRecordFoundLabelSL.IsVisible = true;
                    }
                    // Only when nothing has been loaded yet: insert the header row and fill the
                    // pickers from the response, preselecting the first sport and first
                    // institution.
                    if (teamCategoryPointDetails.IsNullOrEmpty())
                    {
                        var def = new TeamCategoryPointDetail { RankForApp = "Position", PointsForApp = "Points", TeamCategoryName = MethodExtensions.TeamCategoryPluralString, HasTeamView = false };
                        teamCategoryPointDetails.Insert(0, def);

                        if (response.Sports != null && response.Sports.Count > 0)
                        {
                            var SportList = response.Sports.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                            SportPicker.ItemSource(SportList);
                            SportPicker.SetItemValue(SportList[0]);
                        }

                        if (response.Institutions != null && response.Institutions.Count > 0)
                        {
                            var InstitutionList = response.Institutions.Select(x => new ListData { Title = x.Text, Value = x.Value }).ToList();
                            InstitutionNamePicker.ItemSource(InstitutionList);
                            InstitutionNamePicker.SetItemValue(InstitutionList[0]);
                        }
                    }

                    if (response.CategoryPoints.IsNotNullOrEmpty())
                    {
                        foreach (var item in response.CategoryPoints)
                        {
                            teamCategoryPointDetails.Add(item);
                        }
                    }
                    // One 40-point row per item including the header, e.g. a header plus 5 rows
                    // gives 6 * 40 = 240.
                    MainViewSL.HeightRequest = (teamCategoryPointDetails.IsNullOrEmpty() ? 0 : teamCategoryPointDetails.Count) * 40;
                    // Excludes the header row from the count, e.g. 11 rows hold 10 data rows; with
                    // TotalItems 25, 10 < 25 so Load more shows.
                    loadMoreButton.IsVisible = (teamCategoryPointDetails.Count - 1) < pagination.TotalItems;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// Handles all three pickers and Load more. A non-null sender means a picker changed, so
        /// paging restarts and both collections are cleared; LoadMoreButton_Clicked passes null to
        /// keep the loaded rows and ask for the next page.
        /// </summary>
        private async void FilterApply_ItemSelected(object sender, ListData e)
        {
            try
            {
                // Parses the "0", "1" or "2" value into SelectedView; the result decides which
                // display branch runs below.
                Enum.TryParse(ViewPicker.SelectedItem.Value, out SelectedView);

                    if (sender.IsNotNull())
                    {
                        pageNo = 1;
                        teamCategoryPointDetails.Clear();
                        pointDetails.Clear();
                    }
                    NoRecordFoundLabelSL.IsVisible = false;
                    // The institution picker's value is sent as CategoryId, and its presence
                    // chooses the sport display below.
                    DisplayTableInput Input = new DisplayTableInput()
                    {
                        Username = Helpers.Settings.UserName,
                        CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                        ActivityId = PointsTableDetail.Value,
                        CategoryId = InstitutionNamePicker.SelectedItem?.Value,
                        SportId = SportPicker.SelectedItem?.Value,
                        View = SelectedView,
                        PageNumber = pageNo
                    };

                    PointsTableService model = new PointsTableService();
                    ShowPopup(ProgressLoadingView);
                    var response = await model.GetPointsTableDetailByFilter(Input);
                    ClosePopup();
                    if (response != null)
                    {
                        // Starts from the default layout (main list visible, sport list and grid
                        // hidden); the branches below switch views as needed.
                        lvPointTable.IsVisible = true;
                        lvPointTableSportView.IsVisible = false;
                        this.model = response;
                        this.pagination = response.Pagination;
                        isvPointTable.IsVisible = false;
                        MainViewSL.IsVisible = true;
                        // Institution selected: the rows are shown in the sport list, all in one
                        // response, so Load more stays hidden.
                        if (Input.CategoryId.IsNotNullAndEmpty())
                        {
                            // On the first page, or when no rows came back, the "Sport" header is
                            // prepended to the response so it becomes the first item appended; the
                            // sport list is pointed at the live collection because the field may
                            // have been replaced.
                            if (response.CategoryPoints.IsNullOrEmpty() || pageNo == 1)
                            {
                                if (response.CategoryPoints.IsNullOrEmpty())
                                {
                                    response.CategoryPoints = new ObservableCollection<TeamCategoryPointDetail>();
                                }
                                TeamCategoryPointDetail def = new TeamCategoryPointDetail { RankForApp = "Position", PointsForApp = "Points", TeamCategoryName = "Sport", HasTeamView = false};
                                response.CategoryPoints.Insert(0, def);
                                lvPointTableSportView.ItemsSource = teamCategoryPointDetails;
                            }
                            lvPointTable.IsVisible = false;
                            lvPointTableSportView.IsVisible = true;
                            if (response.CategoryPoints.IsNotNullOrEmpty())
                            {
                                foreach (var item in response.CategoryPoints)
                                {
                                    teamCategoryPointDetails.Add(item);
                                }
                            }
                            // Same 40-per-row height rule; a count of 1 means only the header is
                            // present, so the no-record label shows.
                            MainViewSL.HeightRequest = (teamCategoryPointDetails.IsNullOrEmpty() ? 0 : teamCategoryPointDetails.Count) * 40;
                            loadMoreButton.IsVisible = false;
                            NoRecordFoundLabelSL.IsVisible = teamCategoryPointDetails.Count == 1;
                        }
                        else
                        {
                            // Institution and team views are shown as a table: a grid when the
                            // response has column headers, otherwise as PointDetail rows in
                            // lvPointTable.
                            if (Input.View == PointTableType.InstitutionDetail || Input.View == PointTableType.TeamDetail)
                            {
                                if (response.Headers.IsNotNullAndEmpty())
                                {
                                    isvPointTable.IsVisible = true;
                                    MainViewSL.IsVisible = false;
                                    // The header row is built only for page 1; later pages skip it
                                    // and append to the existing grid starting at the saved row.
                                    if (pageNo == 1)
                                    {
                                        // Resets the grid to Position (60 wide), Team (star) and
                                        // one 40-point header row; the 50 height is the base that
                                        // each data row adds 42 to.
                                        row = 0;
                                        slHeaderWithPoint.HeightRequest = 50;
                                        TabelSingleRowDataGrid.Children.Clear();
                                        TabelSingleRowDataGrid.ColumnDefinitions.Clear();
                                        TabelSingleRowDataGrid.RowDefinitions.Clear();
                                        TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                                        TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                        TabelSingleRowDataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });
                                        if (response.Headers.IsNotNullAndEmpty())
                                        {
                                            MyLabel FirstNameLabel = new MyLabel() { Text = "Position", Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0), HorizontalOptions = LayoutOptions.CenterAndExpand };
                                            StackLayout FirstNameStackLayout = new StackLayout
                                            {
                                                Children = { FirstNameLabel },
                                                Style = CustomStyles.PointsTablesStyle,
                                                HeightRequest = CustomStyles.RoundButtonHeight
                                            };

                                            MyLabel TeamNameLabel = new MyLabel() { Text = "Team", Margin = new Thickness(5, 0, 5, 0), Style = CustomStyles.MyLabelStyle, LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 2 };
                                            StackLayout TeamNameStackLayout = new StackLayout
                                            {
                                                Children = { TeamNameLabel },
                                                Padding = new Thickness(5, 0, 0, 0),
                                                Style = CustomStyles.PointsTablesStyle
                                            };

                                            MyLabel PointsLabel = new MyLabel() { Text = "Points", Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0), HorizontalOptions = LayoutOptions.CenterAndExpand };
                                            StackLayout PointsStackLayout = new StackLayout
                                            {
                                                Children = { PointsLabel },
                                                Style = CustomStyles.PointsTablesStyle
                                            };
                                            
                                            TabelSingleRowDataGrid.Children.Add(FirstNameStackLayout, 0, row);
                                            TabelSingleRowDataGrid.Children.Add(TeamNameStackLayout, 1, row);
                                         
                                            // Only while row is 0 are header columns added: one
                                            // auto-width column per header at index + 2, then a
                                            // 60-point Points column at Headers.Count + 2. With 3
                                            // headers that makes columns 0 to 5 and Points in
                                            // column 5.
                                            if (this.model.Headers.IsNotNullAndEmpty())
                                            {
                                                foreach (var header in this.model.Headers)
                                                {
                                                    if (row == 0)
                                                    {
                                                        TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                                                    }
                                                    MyLabel headerValueLabel = new MyLabel() { Text = header, Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0),LineBreakMode = LineBreakMode.TailTruncation,MaxLines=2 };
                                                    StackLayout headerValueStackLayout = new StackLayout
                                                    {
                                                        Children = { headerValueLabel },
                                                        Style = CustomStyles.PointsTablesStyle,Padding = new Thickness(5, 0, 0, 0)
                                                    };

                                                    TabelSingleRowDataGrid.Children.Add(headerValueStackLayout, this.model.Headers.IndexOf(header) + 2, row);
                                                }
                                                if (row == 0)
                                                {
                                                    TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                                                }
                                                TabelSingleRowDataGrid.Children.Add(PointsStackLayout, this.model.Headers.Count + 2, row);
                                            }
                                            else
                                            {
                                                // With no headers, Points goes to column 2 of row 0.
                                                TabelSingleRowDataGrid.Children.Add(PointsStackLayout, 2, 0);
                                            }
                                            // After the header row, row is 1, so the first data
                                            // row lands in grid row 1 and no further columns are
                                            // created.
                                            row++;
                                        }
                                    }
                                    // Appends one grid row per PointDetail; a null list is treated
                                    // as empty.
                                    foreach (var detail in response.PointDetails ?? new List<PointDetail>())
                                    {
                                        TabelSingleRowDataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });

                                        MyLabel FirstNameLabel = new MyLabel() { Text = detail.RankForApp.ToString(),Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0), HorizontalOptions = LayoutOptions.CenterAndExpand };
                                        StackLayout FirstNameStackLayout = new StackLayout
                                        {
                                            Children = { FirstNameLabel },
                                            Style = CustomStyles.PointsTablesStyle,
                                            HeightRequest = CustomStyles.RoundButtonHeight
                                        };

                                        MyLabel TeamNameLabel = new MyLabel() { Text = detail.TeamCategoryName,Margin = new Thickness(5, 0, 5, 0), Style = CustomStyles.MyLabelStyle, LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 2 };
                                        StackLayout TeamNameStackLayout = new StackLayout
                                        {
                                            Children = { TeamNameLabel },
                                            Padding = new Thickness(5, 0, 0, 0),
                                            Style = CustomStyles.PointsTablesStyle
                                        };

                                        MyLabel PointsLabel = new MyLabel() { Text = detail.PointsForApp,Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0), HorizontalOptions = LayoutOptions.CenterAndExpand };
                                        StackLayout PointsStackLayout = new StackLayout
                                        {
                                            Children = { PointsLabel },
                                            Style = CustomStyles.PointsTablesStyle
                                        };
                                        
                                        TabelSingleRowDataGrid.Children.Add(FirstNameStackLayout, 0, row);
                                        TabelSingleRowDataGrid.Children.Add(TeamNameStackLayout, 1, row);
                                       
                                        if (this.model.Headers.IsNotNullAndEmpty())
                                        {
                                            foreach (var header in this.model.Headers)
                                            {
                                                if (row == 0)
                                                {
                                                    TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                                                }
                                                // Each header column shows the LinkedData value
                                                // whose Header matches that column's text; with no
                                                // match the label gets null text.
                                                MyLabel headerValueLabel = new MyLabel() { Text = detail.LinkedData.FirstOrDefault(x => x.Header == header)?.Value, Style = CustomStyles.MyLabelStyle, Margin = new Thickness(5, 0, 5, 0), LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 2 };
                                                StackLayout headerValueStackLayout = new StackLayout
                                                {
                                                    Children = { headerValueLabel },
                                                    Style = CustomStyles.PointsTablesStyle, Padding = new Thickness(5, 0, 0, 0)
                                                };

                                                TabelSingleRowDataGrid.Children.Add(headerValueStackLayout, this.model.Headers.IndexOf(header) + 2, row);
                                            }
                                            if (row == 0)
                                            {
                                                TabelSingleRowDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                                            }
                                            TabelSingleRowDataGrid.Children.Add(PointsStackLayout, this.model.Headers.Count + 2, row);
                                        }
                                        else
                                        {
                                            // Without headers, Points is placed at column 2 of row
                                            // 0 rather than the current row.
                                            TabelSingleRowDataGrid.Children.Add(PointsStackLayout, 2, 0);
                                        }
                                        row++;
                                    }
                                    // Adds 42 per new row (40 height plus 2 row spacing), e.g. a
                                    // first page of 10 rows gives 50 + 420 = 470;
                                    // MinimumHeightRequest follows it.
                                    slHeaderWithPoint.HeightRequest = slHeaderWithPoint.HeightRequest + ((response.PointDetails.IsNullOrEmpty() ? 0 : response.PointDetails.Count)) * 42;
                                    slHeaderWithPoint.MinimumHeightRequest = slHeaderWithPoint.HeightRequest;
                                    // row - 1 is the number of data rows so far; when pagination
                                    // is null the comparison is false and Load more hides.
                                    loadMoreButton.IsVisible = (((row -1) < pagination?.TotalItems)) ? true:false;
                                    // row == 1 means only the header row exists, so nothing
                                    // matched.
                                    NoRecordFoundLabelSL.IsVisible = row == 1;
                                }
                                else
                                {
                                    // Without column headers, rows go to lvPointTable through
                                    // pointDetails. The "Team" header is prepended on the first
                                    // page or when nothing came back, and the list is rebound from
                                    // category rows to pointDetails.
                                    if (response.PointDetails.IsNullOrEmpty() || pageNo == 1)
                                    {
                                        if (response.PointDetails.IsNullOrEmpty())
                                        {
                                            response.PointDetails = new List<PointDetail>();
                                        }
                                        NoRecordFoundLabelSL.IsVisible = true;

                                        PointDetail def = new PointDetail { RankForApp = "Position", PointsForApp = "Points", Name = "Team" };
                                        response.PointDetails.Insert(0, def);
                                        lvPointTable.ItemsSource = pointDetails;
                                    }
                                    if (response.PointDetails.IsNotNullOrEmpty())
                                    {
                                        foreach (var item in response.PointDetails)
                                        {
                                            pointDetails.Add(item);
                                        }
                                    }
                                    MainViewSL.HeightRequest = (pointDetails.IsNullOrEmpty() ? 0 : pointDetails.Count) * 40;
                                    // Header excluded from the count again; e.g. 21 items hold 20
                                    // data rows, so with TotalItems 20 Load more hides.
                                    loadMoreButton.IsVisible = (((pointDetails.Count - 1) < pagination?.TotalItems)) ? true : false;
                                    NoRecordFoundLabelSL.IsVisible = pointDetails.Count == 1;
                                }
                            }
                            else
                            {
                                // Any other view lists category rows; the header row is prepended
                                // on the first page or when the response is empty.
                                if (response.CategoryPoints.IsNullOrEmpty() || pageNo == 1)
                                {
                                    if (response.CategoryPoints.IsNullOrEmpty())
                                    {
                                        response.CategoryPoints = new ObservableCollection<TeamCategoryPointDetail>();
                                    }
                                    TeamCategoryPointDetail def = new TeamCategoryPointDetail { RankForApp = "Position", PointsForApp = "Points", TeamCategoryName = MethodExtensions.TeamCategoryPluralString, HasTeamView = false };
                                    response.CategoryPoints.Insert(0, def);
                                }
                                if (response.CategoryPoints.IsNotNullOrEmpty())
                                {
                                    // Builds a new collection from the old rows plus the new ones
                                    // and replaces the field; lvPointTable is rebound to it, while
                                    // a list still bound to the old instance does not see these
                                    // rows.
                                    var teamCategoryPointDetailsModel = new ObservableCollection<TeamCategoryPointDetail>(teamCategoryPointDetails);
                                    foreach (var item in response.CategoryPoints)
                                    {
                                        teamCategoryPointDetailsModel.Add(item);
                                    }
                                    teamCategoryPointDetails = new ObservableCollection<TeamCategoryPointDetail>(teamCategoryPointDetailsModel);
                                    lvPointTable.ItemsSource = teamCategoryPointDetails;
                                }
                                MainViewSL.HeightRequest = (teamCategoryPointDetails.IsNullOrEmpty() ? 0 : teamCategoryPointDetails.Count) * 40;
                                loadMoreButton.IsVisible = (((teamCategoryPointDetails.Count - 1) < pagination?.TotalItems)) ? true : false;
                                // The no-record label shows when only the header row remains.
                                NoRecordFoundLabelSL.IsVisible = teamCategoryPointDetails.Count == 1;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                // The exception is passed to CommanException, then ErrorMessage is called with no
                // arguments of its own.
                ex.CommanException();
                MethodExtensions.ErrorMessage(null, null);
            }
        }

        /// <summary>
        /// Opens a popup with the team points for the tapped category row.
        /// Non-TeamCategoryPointDetail items, such as PointDetail rows, and cleared selections give
        /// null and return at once.
        /// </summary>
        async void LvPointTable_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                TeamCategoryPointDetail Model = e.SelectedItem as TeamCategoryPointDetail;
                if (Model == null)
                {
                    return;
                }
                // The tapped row's name and TeamCatId are sent along with the current sport; no
                // page number is set.
                DisplayTableInput Input = new DisplayTableInput()
                {
                    Username = Helpers.Settings.UserName,
                    CommunityId = Helpers.Settings.CurrentCommunityIdWithoutCollection,
                    ActivityId = PointsTableDetail.Value,
                    InstitutionName = Model.TeamCategoryName,
                    SportId = SportPicker.SelectedItem?.Value,
                    CategoryId = Model?.TeamCatId,
                    View = SelectedView
                };
                PointsTableService model = new PointsTableService();
                ShowPopup(ProgressLoadingView);
                var response = await model.GetTeamPointsByInstitution(Input);
                ClosePopup();
                // A null response leaves the popup closed and shows nothing more; the finally
                // block still clears the selection.
                if (response.IsNull())
                {
                    return;
                }
                // The "Team" header is inserted at index 0 so the popup list starts with a header,
                // even when the response had no rows.
                PointDetail def = new PointDetail { RankForApp = "Position", PointsForApp = "Points", Name = "Team" };
                if (response.PointDetails.IsNull())
                {
                    response.PointDetails = new List<PointDetail>();
                }
                response.PointDetails.Insert(0, def);
                pointTableTeamSub.LoadData(response.PointDetails);
                ClosePopup();
                // The team view is shown as a popup in place of the loading view.
                ShowPopup(pointTableTeamSub, 0, 0, true);
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
            finally
            {
                // Clearing the selection lets the same row be tapped again; the ItemSelected this
                // raises carries a null item and is ignored by the check above.
                lvPointTable.SelectedItem = null;
            }
        }

        /// <summary>
        /// Asks the filter handler for the next page. The field starts at 1, so the first click
        /// after the initial load requests page 2.
        /// </summary>
        private void LoadMoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                pageNo++;
                // A null sender tells the handler not to reset pageNo or clear the loaded rows, so
                // the new page is appended. The handler is async void and catches its own
                // exceptions, so this catch sees only what is thrown before its first await.
                FilterApply_ItemSelected(null, null);

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
    }
}
