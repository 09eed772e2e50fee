/*
 * Shows one ladder as a page with three tabs: a paged standings table, a filterable match list
 * paged by the server, and a details panel. On each appearance, loadLadderDetails takes a model.
 * That is the one passed to the constructor on the first appearance, and otherwise one fetched
 * through loadData. It fills the header, action buttons and details, stores the model in the data
 * field and opens the ladder tab. The ladder tab pages data.Ladder locally, ten rows at a time,
 * while the matches tab requests each page from the server using PageNumber and MemberId.
 * Checkboxes in ladder rows collect list indexes in MatchResultParticipants, and
 * ValidateAndOpenAddResult needs exactly two of them before it opens result entry.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Common.Models.Users;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.ViewModels.WebViewRenderer;
using RenraRix.Views.Community.SubView;
using RenraRix.Helpers;

namespace RenraRix
{
	/// <summary>
	/// When a share item is supplied, the page leaves out the add-result column and the row holding
	/// the sign-up and add-result buttons, so the ladder can only be viewed.
	/// </summary>
	public class PlayerLadderDisplay : CustomContentPage
	{
        /// <summary>
        /// Loading popup shown while loadData awaits the ladder request and while the sign-up or
        /// leave calls run.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        readonly HeaderWithLableView LabelHeaderView = new HeaderWithLableView();
        /// <summary>
        /// Participant filter sent with every loadData request. FilterPlayer sets it to null for
        /// "-- No filter --" and to the picker value otherwise.
        /// </summary>
        private string MemberId { get; set; }
        bool IsDisablePrivateMessaging = Convert.ToBoolean( Settings.CurrentCommunityIsDisablePrivateMessaging);

        //---------------------------------------variable----------------------------------------

        private bool isFirstTime = true;
        /// <summary>
        /// Every team member of every ladder entry. bindLadder clears and refills it on each call,
        /// so repeated Load More presses do not duplicate members. It is passed to ArrangeGameView
        /// and stays empty until the ladder tab has been bound once.
        /// </summary>
        public List<PlayerInput> ActiveMembers = new List<PlayerInput>();
		private string LadderId;
        /// <summary>
        /// Copied from the loaded model and passed to the arrange-game and invite pages, so it is
        /// null until the first successful load.
        /// </summary>
        private string laddername;
        /// <summary>
        /// One-based server page for the match list. FilterPlayer and the filter handler reset it
        /// to 1, and only the matches Load More button advances it. loadData sends whatever value
        /// it holds, including on full reloads.
        /// </summary>
        private int PageNumber=1;
        //------------------------------------main css-----------------------------------------

        readonly HeaderView MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        readonly MyLabel NoDatasMessageLabel = new MyLabel { Style = CustomStyles.MyMessageLabelStyle, Text = "No Data Found" };
        readonly StackLayout NoContentStackLayout = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
        readonly StackLayout MainContentStackLayout = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
        MyLabel LadderNameLabel = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };

        //--------------------------------------menu css---------------------------------------

        MyButton AddResultButton = new MyButton { Style = CustomStyles.SaveButtonStyle, Text = CustomStrings.PlayeLadder_AddResult, IsVisible = false };
        /// <summary>
        /// Rebuilt by loadLadderDetails on every load. Buttons are placed only in columns 0 and 1,
        /// either one per column or one spanning both.
        /// </summary>
        Grid AddResultGrid = new Grid
        {
	        ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(CustomStyles.MemberListMessageGridImageWidth) } },
	        Padding = new Thickness(10, 0, 10, 10),
	        ColumnSpacing = 15,
	        IsVisible=false
        };

        MyButton LadderMenuButton = new MyButton { Text = CustomStrings.PlayeLadder_Ladder, Style = CustomStyles.MenuButtonStyle };
        BoxView LadderMenuBoxView = new BoxView { BackgroundColor=CustomColors.CustomBlueHex,HeightRequest=4,HorizontalOptions= LayoutOptions.FillAndExpand };
        MyButton MatchesMenuButton = new MyButton { Text = CustomStrings.PlayeLadder_Matches, Style = CustomStyles.MenuButtonStyle };
        BoxView MatchesMenuBoxView = new BoxView { BackgroundColor = CustomColors.CustomBlueHex, HeightRequest = 4, HorizontalOptions = LayoutOptions.FillAndExpand};
        MyButton DetailsMenuButton = new MyButton { Text = CustomStrings.PlayeLadder_Details, Style = CustomStyles.MenuButtonStyle };
        BoxView DetailsMenuBoxView = new BoxView { BackgroundColor = CustomColors.CustomBlueHex, HeightRequest = 4, HorizontalOptions = LayoutOptions.FillAndExpand};
        MyLabel FreeChallangesLabel =new MyLabel { Style = CustomStyles.MyLabelStyle };

        //-------------------------------ladder tab-----------------------------------------------

        readonly StackLayout LadderView = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };
        /// <summary>
        /// Holds one row per rendered ladder entry, and each row number equals that entry's index
        /// in data.Ladder. The constructor appends a fourth column for the selection checkboxes
        /// when there is no share item.
        /// </summary>
        readonly Grid LadderTableDataGrid = new Grid {ColumnSpacing = 5, RowSpacing = 5, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(CustomStyles.GridCheckBoxSize + 5, GridUnitType.Auto) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } }, Padding = new Thickness(0, 5) };

        //-------------------------------match tab------------------------------------------------

        readonly StackLayout MatchView = new StackLayout { Padding = 0, Spacing = 0, IsVisible = false };

        /// <summary>
        /// Collects MatchSubView items across match pages. FilterPlayer and every loadLadderDetails
        /// clear it, so paging only ever appends.
        /// </summary>
        readonly StackLayout MatchesTable=new StackLayout { Padding = new Thickness(5, 0, 5, 5), Spacing = 5 };
        readonly CustomListPicker ParticipantsFilter = new CustomListPicker("Select participant");
        /// <summary>
        /// BindMatchView shows this empty-state view or MatchContent, never both, depending on
        /// whether the loaded model has any matches.
        /// </summary>
        readonly ContentView NoMatchesView;
        readonly StackLayout MatchContent;

        //---------------------------details tab-----------------------------------------------

        readonly StackLayout DetailsView = new StackLayout { Padding = 10, Spacing = 0, IsVisible = false };

        Grid AvailableToGrid;
        Grid DateGrid;
        Grid BestOfGrid;
        Grid ChallangeSpanGrid;
        Grid FreeChallangesGrid;
        MyLabel Description;
        MyLabel AvailableTo;
        MyLabel StartDate;
        MyLabel EndDate;
        MyLabel BestOf;
        MyLabel ChallangeSpan;
        MyLabel FreeChallanges;
        StackLayout Descriptionstk;
        StackLayout DescriptionGrid;

        //---------------------------result view----------------------------------------------------

        private List<int> MatchResultParticipants = new List<int>();

        //---------------------------match view------------------------------------------------------


        MyButton UsersignupButton = new MyButton();

        ExtendedWebView browser = new ExtendedWebView();
        private CustomHtmlWebViewSource htmlSource = new CustomHtmlWebViewSource();

        MyButton btnLoadMore = new MyButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Style = CustomStyles.SaveButtonStyle,
            Text = "Load More"
        };
        MyButton btnLoadMoreForLadder = new MyButton
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Style = CustomStyles.SaveButtonStyle,
            Text = "Load More"
        };

        /// <summary>
        /// Number of ladder rows added per bindLadder call.
        /// </summary>
        int PageSize = 10;
        /// <summary>
        /// Counts match views appended since the last FilterPlayer reset.
        /// </summary>
        int CurrentIndex = 0;
        /// <summary>
        /// Index of the next ladder entry to render. It doubles as that entry's grid row and as the
        /// ClassId of its checkbox, which is how a checkbox maps back to data.Ladder.
        /// </summary>
        int ladderCurrentIndex = 0;

        private bool isFinished;
        private bool isPaused;
        /// <summary>
        /// Number of ladder entries that contain the current user, set by BindLadderDataGrid. A
        /// value of exactly 1 for a non-administrator triggers automatic selection of that user's
        /// row.
        /// </summary>
        int MainnumberofTimesauserisinteam = 0;
        /// <summary>
        /// Same list as data.Ladder, assigned by BindLadderDataGrid. bindLadder takes its pages
        /// from it.
        /// </summary>
        List<LadderListItem> ladder = new List<LadderListItem>();
        SharedActivityListItem ShareItem { get; set; }

        FavoriteSubView favoriteSubView= new FavoriteSubView();

        /// <summary>
        /// Most recently loaded ladder. It is replaced first by the constructor argument, which may
        /// be null, and then by every successful loadLadderDetails. Button and tab handlers read
        /// this field, so they act on the last completed load.
        /// </summary>
        private DisplayLadderView data = new DisplayLadderView();
        private bool isMatchViewLoaded;
        private bool isLadderLoad;
        private List<LadderMatchListItem> SortedData = new List<LadderMatchListItem>();

        /// <summary>
        /// Builds the whole layout once and makes no server call. A passed model is shown on the
        /// first OnAppearing without fetching. A null isFav hides the favourite button until a load
        /// shows it.
        /// </summary>
        public PlayerLadderDisplay(string _ladderId, SharedActivityListItem _shareitem = null, DisplayLadderView model=null, bool? isFav = null)
        {
            LadderId = _ladderId;
            ShareItem = _shareitem;
            
            data = model;
            // Match paging moves to the next server page and appends it below the matches already
            // shown.
            btnLoadMore.Clicked += (s, e) => { 
                PageNumber++;
                bindMatchs();
            };

            // Ladder paging continues from ladderCurrentIndex within the already loaded data and
            // makes no request.
            btnLoadMoreForLadder.Clicked += (s, e) => {
                bindLadder();
            };

            NavigationPage.SetHasNavigationBar(this, false);

            LabelHeaderView.ArrangeGameButtonClicked += ArrangeGameButton_Clicked;

            // Tab bar of three equal columns. Each column is a button above a 4-unit strip, and
            // ActiveTab paints the strip of the selected tab white and the others blue.
            Grid grid = new Grid
            {
                ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                RowDefinitions = {
                        new RowDefinition {
                            Height = new GridLength(1, GridUnitType.Auto)
                        }
                    },
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                ColumnSpacing = 0,
            };
            LadderMenuButton.Clicked += LadderMenuButton_Clicked;
            MatchesMenuButton.Clicked += MatchesMenuButton_Clicked;
            DetailsMenuButton.Clicked += DetailsMenuButton_Clicked;

            StackLayout LadderButtonstack = new StackLayout { Padding = 0, Spacing = 0, BackgroundColor = CustomColors.CustomBlueHex,
                Children = { LadderMenuButton, LadderMenuBoxView}
            };
            StackLayout MatchesButtonstack = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomBlueHex,
                Children = { MatchesMenuButton, MatchesMenuBoxView }
            };
            StackLayout DetailsButtonstack = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomBlueHex,
                Children = { DetailsMenuButton, DetailsMenuBoxView }
            };

            grid.Children.Add(LadderButtonstack, 0, 0);
            grid.Children.Add(MatchesButtonstack, 1, 0);
            grid.Children.Add(DetailsButtonstack, 2, 0);
	       
            // Horizontally scrolling line that shows the challenge span and, once bindLadder finds
            // them, the user's remaining free challenges.
            ScrollView FreeChallengeScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = FreeChallangesLabel, Padding = new Thickness(5,10), BackgroundColor = CustomColors.CustomGrayBackgroundHex};
            
            StackLayout LadderStack = new StackLayout
            {
                Padding = 10,
                Children = { FreeChallengeScrollView }
            };


            AddResultButton.Clicked += AddResultButton_Clicked;
            // These header columns mirror LadderTableDataGrid: a fixed column sized to the round
            // position button, then name and results sharing the remaining width.
            Grid LadderTableHeaderGrid = new Grid { ColumnSpacing = 5, RowSpacing = 5, ColumnDefinitions = {
		            new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute) },
		            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
		            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
	            }, Padding = new Thickness(5, 5, 5, 0) };

	        // The add-result column exists only when the ladder is opened directly rather than
	        // through a share item. The header and data grids get it together so their columns
	        // stay aligned.
	        if (ShareItem == null)
	        {
		        LadderTableHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute) });
		        LadderTableDataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(CustomStyles.RoundButtonHeight + 5, GridUnitType.Absolute) });
	        }

	        MyLabel PostionLabel = new MyLabel{Style = CustomStyles.MyLabelStyle,Text = CustomStrings.PlayeLadder_Position};
	        MyLabel NameLabel = new MyLabel {Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayeLadder_PlayerName};
	        MyLabel ResultLabel = new MyLabel {Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayeLadder_Results};
	        MyLabel AddResultLabel = new MyLabel {Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayeLadder_AddResultHeader};

	        LadderTableHeaderGrid.Children.Add(PostionLabel, 0, 0);
	        LadderTableHeaderGrid.Children.Add(NameLabel, 1, 0);
	        LadderTableHeaderGrid.Children.Add(ResultLabel, 2, 0);
	        // The header label for the fourth column is added under the same condition as the
	        // column itself.
	        if (ShareItem == null)
	        {
		        LadderTableHeaderGrid.Children.Add(AddResultLabel, 3, 0);
	        }

            StackLayout LadderDetailsTableGridLayout = new StackLayout
            {
	            BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
	            Padding = new Thickness(5,0),
	            Children = { LadderTableHeaderGrid, LadderTableDataGrid, btnLoadMoreForLadder}
            };

            LadderView.Children.Add(LadderStack);
            // AddResultGrid joins the page only without a share item, so shared views never show
            // the sign-up or add-result buttons.
            if (ShareItem == null)
	        {
		        LadderView.Children.Add(AddResultGrid);
                AddResultGrid.IsVisible = true;
            }

            LadderView.Children.Add(LadderDetailsTableGridLayout);


            // Every details row uses the same six-column layout: small margins, a label column of
            // DetailsTabLabelWidth, a gap, a star-sized value column and a right margin. The
            // description block stays hidden until loadLadderDetails finds a non-empty
            // description.
            DescriptionGrid = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Spacing = 0, Padding = new Thickness(15, 0, 10, 0), Orientation = StackOrientation.Vertical, IsVisible = false };
            Description = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            Descriptionstk = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Spacing = 0, Padding = 0 };

            AvailableToGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, ColumnSpacing = 0 };
            AvailableTo = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            AvailableToGrid.Children.Add(new MyLabel { Text = "Available to", Style = CustomStyles.MyLabelStyle }, 2, 0);
            AvailableToGrid.Children.Add(AvailableTo, 4, 0);

            DateGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, ColumnSpacing = 0 };
            StartDate = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            EndDate = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            // Start and end dates share one grid, in rows 0 and 1.
            DateGrid.Children.Add(new MyLabel { Text = "Start Date", Style = CustomStyles.MyLabelStyle }, 2, 0);
            DateGrid.Children.Add(StartDate, 4, 0);
            DateGrid.Children.Add(new MyLabel { Text = "End Date", Style = CustomStyles.MyLabelStyle }, 2, 1);
            DateGrid.Children.Add(EndDate, 4, 1);

            BestOfGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, ColumnSpacing = 0 };
            BestOf = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            BestOfGrid.Children.Add(new MyLabel { Text = "Best of", Style = CustomStyles.MyLabelStyle }, 2, 0);
            BestOfGrid.Children.Add(BestOf, 4, 0);

            ChallangeSpanGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, ColumnSpacing = 0 };
            ChallangeSpan = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            ChallangeSpanGrid.Children.Add(new MyLabel { Text = "Challenge span", Style = CustomStyles.MyLabelStyle }, 2, 0);
            ChallangeSpanGrid.Children.Add(ChallangeSpan, 4, 0);

            FreeChallangesGrid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(CustomStyles.DetailsTabLabelWidth, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } }, ColumnSpacing = 0 };
            FreeChallanges = new MyLabel { Style = CustomStyles.LabelAndNextIconCellLabelStyle };
            FreeChallangesGrid.Children.Add(new MyLabel { Text = "Free challenges", Style = CustomStyles.MyLabelStyle }, 2, 0);
            FreeChallangesGrid.Children.Add(FreeChallanges, 4, 0);

            StackLayout DetailTable = new StackLayout { Children = { AvailableToGrid, DateGrid, BestOfGrid, ChallangeSpanGrid, FreeChallangesGrid, DescriptionGrid }, Padding = new Thickness(0, 5), BackgroundColor = CustomColors.CustomLightGrayBackgroundHex };

            DetailsView.Children.Add(DetailTable);

            // The matches tab has two alternative bodies. One is this empty message, and the other
            // is the stack holding the filter, the list and Load More.
            MyLabel MatchesEmptyLabel = new MyLabel { Text = "No matches played yet!", Style = CustomStyles.MyCenterHeaderLabelStyle };
            ContentView MatchsEmptyContentView = new ContentView { Content = MatchesEmptyLabel, IsVisible = false };
            NoMatchesView = MatchsEmptyContentView;

            Grid MatchTableFilterGrid = new Grid { Padding = new Thickness(0, 10), ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) } } };
            MyLabel MatchesFilterLabel = new MyLabel { Text = "Filter", Style = CustomStyles.MyLabelStyle };
            // Choosing a participant in the picker restarts the match list for that participant.
            ParticipantsFilter.ItemSelected += ParticipantsFilter_SelectedIndexChanged;

            MatchTableFilterGrid.Children.Add(MatchesFilterLabel, 2, 0);
            MatchTableFilterGrid.Children.Add(ParticipantsFilter, 4, 0);

            StackLayout MatchesGridStackLayout = new StackLayout { Children = { MatchesTable }, Padding = 0 };

            StackLayout MatchStackLayout = new StackLayout { Children = { MatchTableFilterGrid, MatchesGridStackLayout, btnLoadMore }, IsVisible = false };

            MatchContent = MatchStackLayout;

            MatchView.Children.Add(NoMatchesView);
            MatchView.Children.Add(MatchContent);
            // Only the tab bar and its separator are added here. ActiveTab adds each tab body on
            // its first visit.
            MainContentStackLayout.Children.Add(grid);
            MainContentStackLayout.Children.Add(new SeparatorView {BackgroundColor = CustomColors.ListPickerBgColorHex});
            NoContentStackLayout.Children.Add(NoDatasMessageLabel);

            LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            LabelHeaderView.LeftImageStack.IsVisible = false;

            FooterView MyFooter = new FooterView();

            // The whole page scrolls as one unit. NoContentStackLayout replaces
            // MainContentStackLayout when a load fails or returns nothing.
            ScrollView ScanSegment = new ScrollView
            {
	            Padding = 0,
                Content = new StackLayout
                {
                    Children = { LabelHeaderView, MainContentStackLayout, NoContentStackLayout},
                    Spacing =0
                }
            };

            UsersignupButton.Clicked += UsersignupButton_Clicked;

            ContentView contentView = new ContentView
            {
                Content = ScanSegment,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // A null isFav means the caller supplied no favourite state. The button stays hidden
            // until loadLadderDetails makes it visible with the loaded IsFavourite value.
            if (isFav.IsNull())
            {
                favoriteSubView.IsVisible = false;
            }
            else
            {
                favoriteSubView.IsFav = isFav.Value;
            }
            favoriteSubView.UpdateImageWithFrame();

            AbsoluteLayout absoluteLayoutParentLayout = new AbsoluteLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                Margin = 0
            };

            // The content fills the whole absolute layout through proportional bounds of 0, 0, 1,
            // 1.
            AbsoluteLayout.SetLayoutFlags(contentView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentView, new Rectangle(0, 0, 1, 1));
            absoluteLayoutParentLayout.Children.Add(contentView);

            AbsoluteLayout.SetLayoutFlags(favoriteSubView, AbsoluteLayoutFlags.PositionProportional);
            // The favourite button floats above the content at 98% across and 98% down, which
            // places it near the bottom-right corner, at its natural size.
            AbsoluteLayout.SetLayoutBounds(favoriteSubView, new Rectangle(0.98, 0.98, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            absoluteLayoutParentLayout.Children.Add(favoriteSubView);

            PageContent = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children = {
				 MyHeader,
                 absoluteLayoutParentLayout,
				 MyFooter
			 },
                BackgroundColor = Color.White
            };

            UpdateContent();

            Content.SizeChanged += (sender, e) =>
            {
            };
        }

        /// <summary>
        /// Hands over the members collected by bindLadder. If the ladder tab has not been bound
        /// yet, the list is empty.
        /// </summary>
        public void ArrangeGameButton_Clicked(object sender, bool e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ArrangeGameView(ActiveMembers,laddername));
        }


        private void ParticipantsFilter_SelectedIndexChanged(object sender, ListData e)
        {
            // A null selection is ignored. Any real choice restarts the matches from page 1
            // filtered to that participant.
            if(ParticipantsFilter.SelectedItem != null)
            {
                PageNumber = 1;
                FilterPlayer(ParticipantsFilter.SelectedItem.Value, ParticipantsFilter.SelectedItem.Title);
            }
        }

        private void LadderMenuButton_Clicked(object sender, EventArgs e)
        {
            // Tab ids are fixed: 1 is the ladder, 2 the matches and 3 the details.
            ActiveTab(1);
        }

        private void MatchesMenuButton_Clicked(object sender, EventArgs e)
        {
           ActiveTab(2);
        }

        private void DetailsMenuButton_Clicked(object sender, EventArgs e)
        {
            ActiveTab(3);
        }

        private void AddResultButton_Clicked(object sender, EventArgs e)
        {
	        // Result entry needs either a user or community subscription, or the free score-entry
	        // allowance. The allowance check is told whether the ladder is played by multi-member
	        // teams. Without either, the upgrade prompt is shown instead.
	        if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled ||
                SubscriptionHelper.IsEnableFreeTeamScoreEntry(data.TeamType==TeamType.Multiple))
	        {
		        ValidateAndOpenAddResult();
	        }
	        else
	        {
		        ShowSubscriptionUpgradeView();
	        }
        }

        /// <summary>
        /// Sorting puts the lower list index first. Because the list holds unique values, the lower
        /// index becomes the "loose" side and the higher index the "win" side for the
        /// challenge-span check. The method returns true only when the result page was pushed.
        /// Warnings and exceptions return false.
        /// </summary>
        private bool ValidateAndOpenAddResult()
        {
	        MatchResultParticipants.Sort();
	        try
            {

                if (MatchResultParticipants.Count == 2)
                {
                    // The span is read back from the details label that loadLadderDetails filled.
                    // Text that is not a number throws and ends in the catch block.
                    var challagespan = Convert.ToInt32(ChallangeSpan.Text);
                    var loosepostition = MatchResultParticipants[0];
                    var looseRemaining = data.Ladder[loosepostition].ChallengesRemaining;
                    var loosePlayerid = data.Ladder[loosepostition].ParticipantId;
                    var lossername = "";
                    // Builds the display name from the team members, joined with " / ", so a pair
                    // A and B gives "A / B".
                    for (int i = 0; i < data.Ladder[loosepostition].Team.Count; i++)
                    {
                        lossername += (i == 0 ? "" : " / ") + data.Ladder[loosepostition].Team[i].Name;
                    }

                    var winpostition = MatchResultParticipants[1];
                    var winRemaining = data.Ladder[winpostition].ChallengesRemaining;
                    var winPlayerid = data.Ladder[winpostition].ParticipantId;
                    var winnername = "";
                    for (int i = 0; i < data.Ladder[winpostition].Team.Count; i++)
                    {
                        winnername += (i == 0 ? "" : " / ") + data.Ladder[winpostition].Team[i].Name;
                    }

                    // The result label depends on the match element: the plural MRU term, the
                    // plural MRU value term, or "Result" for every other element.
                    var resultAlias = data.MatchElement == MatchElement.SetsWithMRUsNotSets ? data.MRUPlural :
                                      data.MatchElement == MatchElement.SetsWithMRUValuesNotSets ? data.MRUValuePlural : "Result";

                    if (loosepostition < winpostition)
                    {
                        // Example: with a span of 2 and selected indexes 1 and 5, the gap is 4.
                        // The index-5 side must therefore still have a free challenge, and if its
                        // count is 0 the alert names position 5 and nothing opens. A gap of 2 or
                        // less opens the result page whatever the counts are.
                        if (Math.Abs(loosepostition - winpostition) > challagespan && winRemaining == 0)
                        {
                            DisplayAlert("Warning", "Sorry, participant at position " + winpostition + " does not have enough free challenges to challenge this participant", "Cancel");
                            return false;
                        }
                        else
                        {
                            // The result page receives names, indexes and participant ids with the
                            // lower-index side first, plus the MRU count and whether the winner is
                            // the side with more points.
                            Application.Current.MainPage.Navigation.PushAsync(new LadderMatchResult(data.PlayerTermPlural, resultAlias, LadderId, lossername, winnername, loosepostition, winpostition, loosePlayerid, winPlayerid, data.NumberOfMRU, data.WinningHasMorePoints));
                        }
                    }
                    else
                    {
                        if (Math.Abs(loosepostition - winpostition) > challagespan && looseRemaining == 0)
                        {
                            DisplayAlert("Warning", "Sorry, participant at position " + winpostition + " does not have enough free challenges to challenge this participant", "Cancel");
                            return false;
                        }
                        else
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new LadderMatchResult(data.PlayerTermPlural, resultAlias, LadderId, winnername, lossername, winpostition, loosepostition, winPlayerid, loosePlayerid, data.NumberOfMRU, data.WinningHasMorePoints));
                        }
                    }
                    return true;
                }

                // Zero, one, or three or more selected rows all end here without navigating.
                DisplayAlert("Warning", "Please select two participants", "Cancel");
                return false;
            }
            catch(Exception ex)
            {
                // An out-of-range index, a non-numeric span or any other failure shows the generic
                // error and returns false.
                MethodExtensions.ErrorMessage();
                return false;
            }
	
	
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The constructor's model is used only on the first appearance. Every later return to
            // the page, for example after entering a result, reloads from the server so the table
            // reflects the change.
            if (isFirstTime)
            {
                isFirstTime = false;
                loadLadderDetails(data);
            }
            else
            {
                loadLadderDetails();
            }
            // loadLadderDetails is not awaited, so this runs as soon as it first yields or
            // returns. When it has to fetch, that happens at its first await, before the new
            // ladder is drawn.
            MatchResultParticipants.Clear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Builds the request from the current LadderId, PageNumber and MemberId. The same call
        /// therefore serves full reloads, match paging and filtering. The loading popup covers the
        /// await.
        /// </summary>
        public async Task<DisplayLadderView> loadData()
        {
            var input = new LadderDetails();
            input.DisplayLadderDetail = new LadderDisplayInputModel
            {
                CommunityId = ShareItem == null ? Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1) : ShareItem.HostCommunityId,
                CurrentUser = Settings.UserName,
                Id = LadderId,
                PageNum = PageNumber,
                MemberId = MemberId
            };

            var apiObject = new LadderServices();
            ShowPopup(ProgressLoadingView, true);
            var model = await apiObject.GetLadderDetails(input);
            ClosePopup();
            return model;
        }

        /// <summary>
        /// async void, so callers carry on without waiting. If loadData returns null or any step
        /// throws while the page is filled, the no-data message replaces the tabs.
        /// </summary>
        async private void loadLadderDetails(DisplayLadderView model=null)
        {

	        DisplayLadderView Model;
            if (model.IsNotNull())
            {
	            Model = model;
            }
            else
            {
	            Model = await loadData();
            }

	        if (Model != null)
	        {
		        try
		        {
			        var data = new ManuallyFavoriteInput
			        {
				        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
				        ActivityId = LadderId,
				        UserName = Settings.UserName,
				        ActivityType = ActivityType.Ladders,
				        IsFav = Model.IsFavourite
                    };
			        favoriteSubView.LoadData(data);
			        favoriteSubView.IsVisible = true;
			        MatchesTable.Children.Clear();
			        // Counts entries that include the current user. Any count above 0 makes a
			        // non-administrator eligible to add results.
			        var currentUserEntries = Model.Ladder.FindAll(e => e.ContainsCurrentUser).ToArray();
			        var LadderStats = currentUserEntries.Length;
			        // The nullable comparison is false for a null EndDate. A ladder is therefore
			        // finished only when it has an end date earlier than now.
			        isFinished = Model.EndDate < DateTime.Now ? Model.EndDate.HasValue : false;
			        // Both "Paused" and "Inactive" states block result entry and the row
			        // checkboxes.
			        isPaused = Model.LadderState == "Paused" || Model.LadderState == "Inactive";
			        LadderNameLabel.Text = Model.LadderName;
			        laddername = Model.LadderName;
			        LabelHeaderView.HeaderlblText.Text = Model.Name + " - " + Model.LadderName;

			        if (Model.IsUserAdministrator || Model.IsUserMember)
			        {
				        LabelHeaderView.isFromladders(true, Model.IsUserAdministrator);
				        // Removing the handler before adding it keeps exactly one invite handler
				        // attached across repeated loads.
				        LabelHeaderView.InviteButtonClicked -= LabelHeaderView_InviteButtonClicked;
				        LabelHeaderView.InviteButtonClicked += LabelHeaderView_InviteButtonClicked;
				        // The utility icon is shown only when the header popup has at least one
				        // binding to offer.
				        if (LabelHeaderView.Popup.DataBindings.Count() != 0)
				        {
					        LabelHeaderView.UtilityImageStack.IsVisible = true;
				        }
			        }

			        AddResultGrid.Children.Clear();
			        bool IsShowViewBtn = false;
			        bool ShowAddresult = true;
			        // ShowAddresult takes the value of DisableCaptainResultEntry and stays true
			        // when that value is absent. Captains therefore pass the second clause below
			        // only when captain entry is explicitly not disabled.
			        if (Model.DisableCaptainResultEntry != null)
			        {
				        ShowAddresult = Convert.ToBoolean(Model.DisableCaptainResultEntry);
			        }
			        // && binds tighter than ||. The first group needs an open, unpaused ladder and
			        // an administrator or participant. The captain clause ignores the finished and
			        // paused states, so a captain with DisableCaptainResultEntry set to false can
			        // add results even to a finished ladder.
			        var isAddResultAllowed = !isFinished && !isPaused && (Model.IsUserAdministrator || LadderStats > 0) || (Model.IsCaptain && !ShowAddresult);
			        // Non-administrators get Sign-up (ClassId s) if they are group members not yet
			        // signed up, or Leave (ClassId l) if already signed up, and only while the
			        // sheet is not paused. Administrators get Sign-up Sheet (ClassId sheet) even
			        // when the sheet is paused. UsersignupButton_Clicked branches on these
			        // ClassIds.
			        if (Model.SignupSheet != null)
			        {
				        if (!Model.SignupSheet.Paused && !Model.IsUserAdministrator)
				        {
					        if (Model.IsGroupMember && !Model.AlreadySignedUp)
					        {
						        UsersignupButton.Text = "Sign-up";
						        UsersignupButton.ClassId = "s";
						        UsersignupButton.Style=CustomStyles.SignUpButtonStyle;
						        IsShowViewBtn = true;
					        }
					        else if (Model.AlreadySignedUp)
					        {
						        UsersignupButton.Text = "Leave";
						        UsersignupButton.ClassId = "l";
						        UsersignupButton.Style=CustomStyles.LeaveButtonStyle;
						        IsShowViewBtn = true;
					        }
				        }
				        else if (Model.IsUserAdministrator)
				        {
					        UsersignupButton.Text = "Sign-up Sheet";
					        UsersignupButton.ClassId = "sheet";
					        UsersignupButton.Style=CustomStyles.SignUpSheetButtonStyle;
					        IsShowViewBtn = true;
				        }
			        }

			        // With both buttons, each takes one column. A single button spans columns 0
			        // and 1 through the left, right, top, bottom overload.
			        if (IsShowViewBtn && isAddResultAllowed)
			        {
				        AddResultGrid.Children.Add(UsersignupButton, 0, 0);
				        AddResultGrid.Children.Add(AddResultButton, 1, 0);
				        AddResultButton.IsVisible = true;
			        }
			        else if (IsShowViewBtn && !isAddResultAllowed)
			        {
				        AddResultGrid.Children.Add(UsersignupButton, 0, 2, 0, 1);
				        AddResultButton.IsVisible = true;
			        }
			        else if (!IsShowViewBtn && isAddResultAllowed)
			        {
				        AddResultGrid.Children.Add(AddResultButton, 0, 2, 0, 1);
				        AddResultButton.IsVisible = true;
			        }
			        else
			        {
				        AddResultButton.IsVisible = false;
			        }

			        // Reset on every load. bindLadder may append the free-challenges part later.
			        FreeChallangesLabel.Text = "Challenge Span = " + Model.ChallengeSpan;


			        if (!string.IsNullOrEmpty(Model.LadderDescription))
			        {

				        DescriptionGrid.Children.Clear();
				        Descriptionstk.Children.Clear();
				        // A description containing "http" is rendered as HTML in the web view.
				        // Line breaks become <br>, and if the text has no anchors yet, each http,
				        // https or ftp URL with a dotted host is wrapped in a link that opens a
				        // new target. Other descriptions go into a plain label.
				        if (Model.LadderDescription.Contains("http") || Model.LadderDescription.Contains("https"))
				        {
					        var str = string.Empty;
					        str = Model.LadderDescription.Replace("\r\n", "<br>");
					        if (!str.Contains("<a href=\""))
					        {

						        str = System.Text.RegularExpressions.Regex.Replace(
							        str,
							        @"((http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?)",
							        "<a target='_blank' href='$1'>$1</a>");

					        }
					        htmlSource.Html = "<font style=\"font-size: 12;\">" + str + "<font>";
					        browser.Source = htmlSource;
					        Descriptionstk.Children.Add(browser);
					        DescriptionGrid.Children.Add(Descriptionstk);
					        DescriptionGrid.IsVisible = true;

				        }
				        else
				        {
					        Description.Text = Model.LadderDescription;
					        Descriptionstk.Children.Add(Description);
					        DescriptionGrid.Children.Add(Descriptionstk);
					        DescriptionGrid.IsVisible = true;
				        }

			        }
			        else
			        {
				        DescriptionGrid.IsVisible = false;
			        }

			        // Group names are joined with commas and no spaces.
			        AvailableTo.Text = string.Join(",", Model.Groups);

			        // Dates show as day/month/year. A missing start date leaves the label empty,
			        // and a missing end date reads "No end date".
			        StartDate.Text = Model.StartDate == null ? string.Empty : Model.StartDate.Value.ToString("dd/MM/yyyy");
			        EndDate.Text = Model.EndDate ==
			        null ? "No end date" : Model.EndDate.Value.ToString("dd/MM/yyyy");
                    
			        // Only the two set-based elements with MRUs show this row. It reports whether
			        // a championship tie-break is used, and null counts as No.
			        if (Model.MatchElement == MatchElement.SetsWithMRUs ||
			            Model.MatchElement == MatchElement.SetsWithMRUsNotSets)
			        {
				        BestOf.Text = string.Format("{0}",
					        Model.HasChampionshipTieBreak == null ? "No" : Model.HasChampionshipTieBreak.Value ? "Yes" : "No");
				        BestOfGrid.IsVisible = true;
			        }
			        else
			        {
				        BestOfGrid.IsVisible = false;
			        }

			        ChallangeSpan.Text = Convert.ToString(Model.ChallengeSpan);
			        FreeChallanges.Text = Convert.ToString(Model.FreeChallenges);
			        // Makes the matches tab rebuild from this model the next time it is opened.
			        isMatchViewLoaded = false;
			        // Must be stored before ActiveTab(1), because BindLadderDataGrid reads
			        // this.data and not the local Model.
			        this.data = Model;
			        isLadderLoad = true;
			        ActiveTab(1);
			        MainContentStackLayout.IsVisible = true;
			        NoContentStackLayout.IsVisible = false;
                }
		        catch (Exception exc)
		        {
			        NoContentStackLayout.IsVisible = true;
			        MainContentStackLayout.IsVisible = false;
		        }
	        }
	        else
	        {
		        NoContentStackLayout.IsVisible = true;
		        MainContentStackLayout.IsVisible = false;
	        }
        }

        //Method for navigate invite page
        private void InviteUser(IList<CommunityGroup> GroupList, string JoinupUrl)
        {
	        // Each group's join-up URL is the base URL with the group id appended.
	        var arrayList = new List<ListDataWithURL>();
	        foreach (var group in GroupList)
	        {
		        arrayList.Add(new ListDataWithURL
		        {
			        Title = group.Name,
			        Value = group.Id,
			        JoinupUrl = JoinupUrl + group.Id
		        });
	        }
	        // No groups, or a single group titled "All members", open the member list. A single
	        // other group opens its invite page directly, and several groups open a chooser popup.
	        if (arrayList.Count == 0)
	        {
		        Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
            }
	        else if (arrayList.Count == 1)
	        {
		        if (arrayList[0].Title == "All members")
		        {
			        Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
		        }
		        else
		        {
			        Application.Current.MainPage.Navigation.PushAsync(new InviteGroupMembers(arrayList[0].Value,
				        true, false, arrayList[0].JoinupUrl,laddername));
		        }
	        }
	        else if (arrayList.Count > 1)
	        {
		        var popwbody= new AlertListGroups(arrayList, laddername);
		        ShowPopup(popwbody, 0, 0, true);
            }
        }


        async private void UsersignupButton_Clicked(object sender, EventArgs e)
        {
	        try
	        {
		        // The ClassId set by loadLadderDetails decides the action: sheet opens the sheet
		        // page, s signs the user up and l removes them.
		        if (UsersignupButton.ClassId == "sheet")
		        {
			        try{
			        await Navigation.PushAsync(new DisplaySignupSheet(data.LadderId, data.LadderName, data.SignupSheet,
				        "displayLadder"));
			        }
			        catch(Exception exms){}
		        }
		        else
		        {
			        // This request sends the full CurrentCommunityId as RavenId, without stripping
			        // a prefix as loadData and the favourite input do.
			        var input = new SignupSheetInputModel();
			        input.UserName = Settings.UserName;
			        input.RavenId = Settings.CurrentCommunityId;
			        input.SignupSheetId = data.SignupSheet.Id;
			        input.SelfSignup = true;
			        var apiobj = new SignupSheetServices();
			        string response="";
			        if (UsersignupButton.ClassId == "s")
			        {
				        ShowPopup(ProgressLoadingView, true);
				        response = await apiobj.AddPlayerSignup(input);
				        ClosePopup();
			        }
			        else if (UsersignupButton.ClassId == "l")
			        {
				        ShowPopup(ProgressLoadingView, true);
				        response = await apiobj.RemovePlayer(input);
				        ClosePopup();
			        }

			        // Only the literal response "Success" reloads the page. Any other text,
			        // including the empty default, is shown as the error message.
			        if (response == "Success")
			        {
				        loadLadderDetails();
			        }
			        else
			        {
				        MethodExtensions.ErrorMessage(null, response);

                    }
		        }
	        }
	        catch (Exception exm)
	        {
		        MethodExtensions.ErrorMessage();


            }
        }

        private void View_MatchDeleted(object sender, int e)
        {
	        // A deleted match changes the standings and counts, so the whole ladder is reloaded.
	        loadLadderDetails();
        }
        private void View_ShowSubscriptionUpgradePopup(object sender, bool e)
        {
	        // The sub view raises this with a flag, and the prompt appears only when the flag is
	        // true.
	        if (e)
	        {
		        ShowSubscriptionUpgradeView();
	        }
        }

        /// <summary>
        /// Fetches the current PageNumber for the current MemberId and appends it. Each page is
        /// sorted newest first on its own, so order across pages follows the server's paging.
        /// Failures, including a null model, are swallowed and leave the list unchanged.
        /// </summary>
        public async void bindMatchs()
        {
            try {
                var model = await loadData();

                btnLoadMore.IsVisible = true;

                foreach (var item in model.Matches.OrderByDescending(a => a.PlayedOn).ToList())
                {
                    MatchSubView matchSubView = new MatchSubView(data.IsUserAdministrator, item, LadderId, data.TeamType);
                    matchSubView.MatchDeleted += View_MatchDeleted;
                    matchSubView.ShowSubscriptionUpgradePopup += View_ShowSubscriptionUpgradePopup;
                    MatchesTable.Children.Add(matchSubView);
                    CurrentIndex++;
                }

                // Load More stays until the number of shown match views equals the server's
                // MatchCount. For example, with 23 matches in pages of 10, it remains after 10 and
                // 20 and hides at 23.
                if (model.MatchCount == MatchesTable.Children.Count)
                {
                    btnLoadMore.IsVisible = false;
                }
                else
                {
                    btnLoadMore.IsVisible = true;
                }

                // Any real participant filter hides Load More, so a filtered list shows only its
                // first page.
                if(ParticipantsFilter.SelectedItem != null && !ParticipantsFilter.SelectedItem.Value.Equals("-- No filter --"))
                {
                    btnLoadMore.IsVisible = false;
                }
            } catch (Exception ex) {

            }
        }

        /// <summary>
        /// Runs once per loaded model, guarded by isMatchViewLoaded. The picker lists "-- No filter
        /// --" followed by every non-null participant. The first entry is then applied, which calls
        /// FilterPlayer and fetches page 1 unfiltered.
        /// </summary>
        private async void BindMatchView()
        {
	        if (!isMatchViewLoaded)
	        {
		        if (data.Matches.Count == 0)
		        {
			        NoMatchesView.IsVisible = true;
			        MatchContent.IsVisible = false;
		        }
		        else
		        {
			        NoMatchesView.IsVisible = false;
			        MatchContent.IsVisible = true;
			        // Clears the previous selection before the picker's items are replaced.
			        ParticipantsFilter.SetItemValue(null);
			        var filterdataList = new List<ListData>();
			        filterdataList.Add(new ListData {Title = "-- No filter --", Value = "-- No filter --" });

			        foreach (var item in data.ParticipantQueryList)
			        {
				        if (item != null)
				        {
					        filterdataList.Add(new ListData {Title = item.Text, Value = item.Value});
				        }
			        }

			        ParticipantsFilter.ItemSource(filterdataList);
			        btnLoadMore.IsVisible = false;
			        FilterPlayer(filterdataList[0].Value, filterdataList[0].Title);
		        }

		        isMatchViewLoaded = true;
	        }
        }

        /// <summary>
        /// Adds the row for item at grid row ladderCurrentIndex, which bindLadder increments
        /// afterwards. An exception leaves the row partly added, or not added at all, without any
        /// message.
        /// </summary>
        private void GenerateLadderIteam(LadderListItem item)
        {
	        try
	        {
		        if (item != null)
		        {
			        MyButton btnPostion = new MyButton { Style = CustomStyles.RoundButtonStyle, Text = item.Position.ToString() };
			        StackLayout btnPostionContent = new StackLayout { Children = { btnPostion }, Padding = 2, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start };
			        StackLayout stackLayoutPostion = new StackLayout { Children = { btnPostionContent }, BackgroundColor = CustomColors.CustomGrayBackgroundHex, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

			        StackLayout PlayernameLabelStack = new StackLayout { BackgroundColor = CustomColors.CustomGrayBackgroundHex, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding=new Thickness(5,0) };
			        StackLayout ResultLabelStack;
			        ScrollView ResultsScrollView;
			        StackLayout ImageStackLayout;

			        // Entries without a team string show the "not set" text and get no tappable
			        // names.
			        if (string.IsNullOrEmpty(item.TeamString))
			        {
				        MyHelveticaLabel lblPlayerName = new MyHelveticaLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayeLadder_PlayerNotSet };
				        PlayernameLabelStack.Children.Add(lblPlayerName);
			        }
			        else
			        {
				        foreach (var member in item.Team)
				        {
					        var nameLabel = new MyLabelWithUnderLine
					        {
						        Style = CustomStyles.MyLabelStyle,
						        Text = member.Name,
					        };
					        var nameGesture = new TapGestureRecognizer();
					        // On ladders played by multi-member teams, tapping a name fetches the
					        // team and opens its hub, or stops if no team id comes back. On other
					        // ladders it opens the member's details. The loading popup is shown on
					        // the navigation stack's current page rather than on this instance.
					        nameGesture.Tapped += async (sender, e) =>
					        {
                                if(data.TeamType==TeamType.Multiple)
                                {
	                                var input = new FilterTeamListInputForSingleTeam();
	                                input.TeamId = member.Id;
	                                input.Id = Settings.CurrentCommunityId.StripCollectionName();
	                                input.Username = Settings.UserName;

	                                ((CustomContentPage) ((NavigationPage) Application.Current.MainPage).CurrentPage)
		                                .ShowPopup(ProgressLoadingView, true);
	                                var objectModel = await TeamServices.GetTeamDetailWithFixtureDates(input);
	                                ((CustomContentPage) ((NavigationPage) Application.Current.MainPage).CurrentPage)
		                                .ClosePopup();
	                                if (objectModel.IsNull() || objectModel.Id.IsNullOrEmpty())
	                                {
		                                return;
	                                }

	                                Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(objectModel,false));
                                }
                                else
                                {
	                                new MemberDetailSubView().LoadDetail(member.Id);
                                }
                                
					        };
					        nameLabel.GestureRecognizers.Add(nameGesture);
					        PlayernameLabelStack.Children.Add(nameLabel);
				        }
			        }

			        ResultLabelStack = new StackLayout{Spacing=5,Padding=new Thickness(5,2),BackgroundColor = CustomColors.CustomGrayBackgroundHex,Orientation = StackOrientation.Horizontal};
			        ResultsScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = ResultLabelStack};

			        if (item.Matches.Count == 0)
			        {
				        MyHelveticaLabel ResultLabel;
				        ResultLabel = new MyHelveticaLabel { Style = CustomStyles.MyLabelStyle, Text = "-" };
				        ResultLabelStack.Children.Add(ResultLabel);
			        }
			        else
			        {
				        // Won shows W in the win style. Lost and DisqualifiedTo both show L in the
				        // loss style. Any other result gives an empty, unstyled cell 15 units
				        // wide.
				        foreach (var matchesitem in item.Matches)
				        {
					        string result = "";
					        if (matchesitem.Result == LadderMatchResultEnum.Won)
					        {
						        result = "W";
					        }
					        else if (matchesitem.Result == LadderMatchResultEnum.Lost)
					        {
						        result = "L";
					        }
					        else if (matchesitem.Result == LadderMatchResultEnum.DisqualifiedTo)
					        {
						        result = "L";
					        }

					        MyLabel resultlabel = new MyLabel { Text = result, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
					        switch (matchesitem.Result)
					        {
						        case LadderMatchResultEnum.Won:
							        resultlabel.Style = CustomStyles.MyLadderWinResultLabelStyle;
							        break;
						        case LadderMatchResultEnum.Lost:
							        resultlabel.Style = CustomStyles.MyLadderLooseResultLabelStyle;
							        break;
						        case LadderMatchResultEnum.DisqualifiedTo:
							        resultlabel.Style = CustomStyles.MyLadderLooseResultLabelStyle;
							        break;
					        }

					        var resultLabelStack = new StackLayout
					        {
						        Children = {resultlabel},
						        Padding = 0,
						        Spacing = 0,
						        WidthRequest=15
					        };

					        ResultLabelStack.Children.Add(resultLabelStack);

					        TapGestureRecognizer resultGesture = new TapGestureRecognizer();
					        // Tapping a result switches to the matches tab and sets the filter
					        // picker to the entry's TeamString.
					        resultGesture.Tapped += (sender, e) =>
					        {
						        ActiveTab(2);
						        ParticipantsFilter.SetItemValue(new ListData {Title = item.TeamString, Value = item.TeamString});
					        };
					        resultlabel.GestureRecognizers.Add(resultGesture);
				        }
			        }
			        ImageStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			        // Finished or paused ladders get an empty action cell. Inactive entries show
			        // Retired, and entries without a team get nothing. The rest get a checkbox
			        // only when the user is an administrator or may edit matches.
			        if (!isFinished && !isPaused)
			        {
				        if (item.Inactive)
				        {
					        MyLabel lblretired = new MyLabel { Style = CustomStyles.MyLabelStyle, Text = CustomStrings.PlayeLadder_Retired };
					        ImageStackLayout.Children.Add(lblretired);
				        }
				        else if (!string.IsNullOrEmpty(item.TeamString))
				        {
					        if (data.IsUserAdministrator || data.CurrentUserCanEditMatch == true)
					        {
						        // A non-administrator listed in exactly one entry has that row
						        // selected and locked. Its index goes into MatchResultParticipants
						        // and a checked, disabled box is shown, or an image on iOS, so the
						        // user only picks the opponent.
						        if (!data.IsUserAdministrator && item.Team != null && item.Team.Count != 0 && item.ContainsCurrentUser && MainnumberofTimesauserisinteam == 1)
						        {
							        ManageMatchResultParticipants(ladderCurrentIndex);
							        if (Device.OS == TargetPlatform.iOS)
							        {
								        
                                        var checkboxImage = new Image { Source = CustomImages.CheckedCheckboxIconImageSource, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
								        ImageStackLayout.Children.Add(checkboxImage);

							        }
							        else
							        {
								        var ResultCheckbox = new Controls.CheckBox { Style = CustomStyles.MyH5CheckBoxStyle, IsEnabled = false, Checked = true };
								        ImageStackLayout.Children.Add(ResultCheckbox);
							        }
						        }
						        else if (!data.IsUserAdministrator || (item.ContainsCurrentUser && MainnumberofTimesauserisinteam > 0))
						        {
							        // Other rows get a checkbox whose ClassId is the row's list
							        // index, which ResultCheckBox_CheckedChanged reads back. This
							        // branch and the next differ only in DefaultText.
							        var ResultCheckbox = new Controls.CheckBox { Style = CustomStyles.MyH5CheckBoxStyle, ClassId = ladderCurrentIndex.ToString(), DefaultText = " " };
							        ImageStackLayout.Children.Add(ResultCheckbox);
							        ResultCheckbox.CheckedChanged += ResultCheckBox_CheckedChanged;
						        }
						        else
						        {
							        var ResultCheckbox = new Controls.CheckBox { Style = CustomStyles.MyH5CheckBoxStyle, ClassId = ladderCurrentIndex.ToString() };
							        ImageStackLayout.Children.Add(ResultCheckbox);
							        ResultCheckbox.CheckedChanged += ResultCheckBox_CheckedChanged;
						        }
					        }
				        }
			        }

			        LadderTableDataGrid.Children.Add(stackLayoutPostion, 0, ladderCurrentIndex);
			        LadderTableDataGrid.Children.Add(PlayernameLabelStack, 1, ladderCurrentIndex);
			        LadderTableDataGrid.Children.Add(ResultsScrollView, 2, ladderCurrentIndex);
			        LadderTableDataGrid.Children.Add(ImageStackLayout, 3, ladderCurrentIndex);
		        }
	        }
	        catch (Exception exMsg)
	        {
	        }
        }

        private void ManageMatchResultParticipants(int input)
        {
	        // Adds the index only if it is absent, so the preselection made in both
	        // BindLadderDataGrid and GenerateLadderIteam counts once.
	        if (!MatchResultParticipants.Any(x => x == input))
	        {
		        MatchResultParticipants.Add(input);
	        }
        }

        /// <summary>
        /// Appends the next page of ladder rows from the in-memory list. For example, with 23
        /// entries, three calls render rows 0–9, 10–19 and then 20–22. After the third call
        /// ladderCurrentIndex is 23 and Load More hides.
        /// </summary>
        private void bindLadder()
        {
            try
            {
                if (ladder != null)
                {
	                ActiveMembers.Clear();
                    foreach (var item in ladder)
                    {
                        foreach (var member in item.Team)
                        {
	                        ActiveMembers.Add(member);
                        }
                    }

                        var ladderdata = new List<LadderListItem>();
                    btnLoadMoreForLadder.IsVisible = false;
                    // PageCount is the number of entries not yet rendered. An empty ladder gives
                    // 0, and GetRange then returns an empty list.
                    var PageCount = ladder.Count - ladderCurrentIndex;
                    if (PageCount < PageSize)
                    {
                        ladderdata = ladder.GetRange(ladderCurrentIndex, PageCount);
                    }
                    else
                    {
                        ladderdata = ladder.GetRange(ladderCurrentIndex, this.PageSize);
                    }

                    foreach (var item in ladderdata)
                    {

                        GenerateLadderIteam(item);
                        ladderCurrentIndex++;
                    }


                    // The free-challenges note appears when the user is in the ladder and any
                    // entry has challenges left. The count shown comes from challenger, the first
                    // entry whose team includes the user's username.
                    var requiredFirstTime = ladder.Any(x => x.ChallengesRemaining > 0);
                    var requiredlogin = ladder.Any(x => x.Team.Any(y => y.Username == Settings.UserName));
                    var challenger = ladder.FirstOrDefault(x => x.Team.Any(y => y.Username == Settings.UserName));

                    if (requiredlogin && requiredFirstTime)
                    {
                        // The Contains check stops later pages from appending the note again.
                        // loadLadderDetails resets the text on each load.
                        if (!FreeChallangesLabel.Text.Contains("Free challenges remaining"))
                        {
                            FreeChallangesLabel.Text += " | Free challenges remaining = " + challenger.ChallengesRemaining;
                        }

                    }
                    // Load More stays visible while entries remain beyond ladderCurrentIndex.
                    if (ladderCurrentIndex < ladder.Count)
                    {
                        btnLoadMoreForLadder.IsVisible = true;
                    }
                    else
                    {
                        btnLoadMoreForLadder.IsVisible = false;
                    }
                }
            }
            catch (Exception exMsg)
            {
            }

        }


        /// <summary>
        /// Resets all ladder-tab state and redraws from the first page. Each ActiveTab(1) calls it,
        /// so returning to the ladder tab discards manual selections and extra loaded pages.
        /// </summary>
        private void BindLadderDataGrid()
	    {
                ladder = data.Ladder;
                var LadderStats = data.Ladder.FindAll(e => e.ContainsCurrentUser).ToArray().Length;
                MainnumberofTimesauserisinteam = LadderStats;
                isFinished = data.EndDate < DateTime.Now ? data.EndDate.HasValue : false;
                isPaused = data.LadderState == "Paused" || data.LadderState == "Inactive";
                LadderTableDataGrid.Children.Clear();
                MatchResultParticipants.Clear();
                ladderCurrentIndex = 0;

                // Finds the first non-empty entry that contains the current user. Its index is
                // preselected only when the user is a non-administrator present in exactly one
                // entry.
                var teamManagedByUser = data.Ladder.FirstOrDefault(x => x.Team != null && x.Team.Count!=0 && x.ContainsCurrentUser);

                if (teamManagedByUser != null)
                {
                    var managedTeamIndex = data.Ladder.FindIndex(x => x == teamManagedByUser);

                    if (!data.IsUserAdministrator && MainnumberofTimesauserisinteam == 1)
                    {
                        ManageMatchResultParticipants(managedTeamIndex);
                    }

                }

                bindLadder();
	    }


        private void ResultCheckBox_CheckedChanged(object sender, EventArgs<bool> e)
        {
            // ClassId holds the row's index in data.Ladder, set in GenerateLadderIteam.
            var cb = (Controls.CheckBox)sender;

            if (cb.Checked)
            {

                ManageMatchResultParticipants(Convert.ToInt32(cb.ClassId));
            }
            else
            {
                // Removes one occurrence. Since additions are deduplicated, that clears the row's
                // selection.
                MatchResultParticipants.Remove(Convert.ToInt32(cb.ClassId));
            }
        }



        private void ActiveTab(int tabid)
        {
	        if (tabid == 1)
	        {
                // The ladder tab rebinds on every visit, unlike the matches tab, which binds once
                // per load.
                BindLadderDataGrid();
                LadderMenuBoxView.BackgroundColor = Color.White;
		        MatchesMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        DetailsMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        // Each tab body is added to the page on its first visit and afterwards only shown
		        // or hidden.
		        if (!MainContentStackLayout.Children.Contains(LadderView)) MainContentStackLayout.Children.Add(LadderView);
		        LadderView.IsVisible = true;
		        MatchView.IsVisible = false;
		        DetailsView.IsVisible = false;
	        }
	        else if (tabid == 2)
	        {
		        BindMatchView();
		        LadderMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        MatchesMenuBoxView.BackgroundColor = Color.White;
		        DetailsMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        if (!MainContentStackLayout.Children.Contains(MatchView)) MainContentStackLayout.Children.Add(MatchView);
		        MatchView.IsVisible = true;
		        LadderView.IsVisible = false;
		        DetailsView.IsVisible = false;
	        }
	        else if ( tabid == 3)
	        {
		        LadderMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        MatchesMenuBoxView.BackgroundColor = CustomColors.CustomBlueHex;
		        DetailsMenuBoxView.BackgroundColor = Color.White;
		        if (!MainContentStackLayout.Children.Contains(DetailsView)) MainContentStackLayout.Children.Add(DetailsView);
		        DetailsView.IsVisible = true;
		        LadderView.IsVisible = false;
		        MatchView.IsVisible = false;
	        }

        }

        private void FilterPlayer(string id,string name)
	    {
		  // Starts the match list over: clears shown matches, resets counters and the page, sets
		  // MemberId and fetches the first page. "-- No filter --" maps to a null MemberId, so all
		  // matches are requested.
		  MatchesTable.Children.Clear();
		  SortedData.Clear();
		  CurrentIndex=0;
		  PageNumber = 1;
            MemberId = id.Equals("-- No filter --") ? null : id;
            bindMatchs();
	    }

        private void LabelHeaderView_InviteButtonClicked(object sender, bool e)
        {
            // Uses the groups and join-up URL from the last loaded ladder.
            InviteUser(data.CommunityGroups, data.AddParticipantUrl);
        }
    }
}
