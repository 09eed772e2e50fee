/*
 * Builds a scrolling news feed for the current community, with a title header, an add-post button,
 * a list of news cells and a "No news found" message, placed between a page header and footer.
 * Each time the page appears it reloads from page one, unless reloadList was set false. Scrolling
 * to the bottom requests the next page while the server reports remaining items. getNews calls
 * loadData, which sends the community id, user name, page number and a page size of 30 to the news
 * service behind a loading popup. getNews then appends cells and decides whether the list or the
 * message is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class NewsList : CustomContentPage
    {
        HeaderView MyHeader;
        readonly StackLayout NewsListView;
        readonly StackLayout NotFoundNewDetailsView;
        readonly Grid FilterGrid;
        /// <summary>
        /// Becomes true the first time a response carries groups, so later loads skip rebuilding
        /// the group entries.
        /// </summary>
        bool fetchGroups=false;
        readonly MyButton AddNews;
        FooterView MyFooter;

        HeaderWithLableView headerview;
        ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView;
        /// <summary>
        /// ShowFooter only sets the footer's visibility. The list and the not-found view start
        /// hidden until getNews decides which one to show.
        /// </summary>
        public NewsList(bool ShowFooter = true)
        {
            ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
            // Starts true so the first OnAppearing performs a load.
            reloadList = true;
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            NewsListView = new StackLayout { Spacing = 0, Padding = 0, IsVisible = false };
            NotFoundNewDetailsView = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                Padding = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Three equal star columns with AddNews in the middle one, at column 1, row 0, so the
            // empty side columns center it.
            FilterGrid = new Grid
            {
                ColumnDefinitions =
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            },
                Padding = 10,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            AddNews = new MyButton
            {
                Text = "Add Post",
                Style = CustomStyles.AdminButtonStyle,
                TextColor = CustomColors.CustomAdminButtonTextColorHex,
                BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                BorderColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                IsVisible = false
            };
            MyFooter = new FooterView();
            headerview = new HeaderWithLableView();
            pageNumber = 1;

            // The community name is read once, here, so the title does not follow a later change
            // of community.
            headerview.HeaderlblText.Text = Helpers.Settings.CurrentCommunityName + " - News Feed";

            AddNews.Clicked += AddNews_Clicked;
            new BoxView { Style = CustomStyles.FormsTitleNameBlueIconViewStyle };
            FilterGrid.Children.Add(AddNews, 1, 0);
            Label NotFoundLabel = new MyLabel { Style = CustomStyles.MyMessageLabelStyle, Text = "No news found" };
            NotFoundNewDetailsView.Children.Add(NotFoundLabel);
            ScrollviewWithOffset scrollView = new ScrollviewWithOffset
            {
                Content = new StackLayout
                {
                    Children = { headerview, FilterGrid, NewsListView, NotFoundNewDetailsView },
                    Spacing = 0
                }
            };
            MyFooter.IsVisible = ShowFooter;
            // ContentSize.Height minus Height is the largest scroll offset. With 2000 of content
            // in an 800 viewport, paging fires once ScrollY reaches 1200. isLoadingPage is set
            // before the call so further scroll events ignore the bottom until getNews clears it
            // in its finally block.
            scrollView.Scrolled += (sender, e) =>
            {
                if (sender is ScrollView s)
                {
                    if ((s.ContentSize.Height - s.Height <= e.ScrollY) && remainingCount > 0 && !isLoadingPage)
                    {
                        isLoadingPage = true;
                        pageNumber = pageNumber + 1;
                        getNews(true);
                    }
                }
            };

            ContentView view1 = new ContentView { Content=scrollView, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            PageContent = new StackLayout
            {
                Children =
                {
                MyHeader,
                view1,
                MyFooter
            },
                Spacing = 0,
                BackgroundColor = Color.White
            };
            UpdateContent();
            Content.SizeChanged += (sender, e) =>
            {
            };
        }
        /// <summary>
        /// When reloadList is false, one appearance keeps the current list and resets the flag, so
        /// the next appearance reloads again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (reloadList)
            {
                getNews(false);
            }
            else
            {
                reloadList = true;
            }
        }
        void AddNews_Clicked(object sender, EventArgs e)
        {
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ManageNews());
            }
            else
            {
                ShowSubscriptionUpgradeView();
            }
        }

        public async void GetGroups()
        {
            GroupPlayServices groupPlayServices = new GroupPlayServices();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Empties the static video list each time the page leaves the screen.
            GC.Collect();
            clsnewsVideoContainer.listObj.Clear();
        }
        /// <summary>
        /// isPaging false restarts at page one and removes existing cells. isPaging true appends
        /// the page already chosen by the scroll handler.
        /// </summary>
        public async void getNews(bool isPaging)
        {
            try
            {
                GC.Collect();
                if (!isPaging)
                {
                    pageNumber = 1;
                    NewsListView.Children.Clear();
                }
                DisplayNewsView displayNewsView = new DisplayNewsView();
                displayNewsView = await loadData();
                try
                {
                    // remainingCount gates the scroll handler, so a value of zero stops further
                    // paging.
                    remainingCount = displayNewsView.RemainingItems;

                    // The surrounding try swallows failures here, so a missing group list does not
                    // stop the news from being shown.
                    if (displayNewsView.CommunityGroups.Count > 0 && !fetchGroups)
                    {
                        List<ListData> listGroup = new List<ListData>();
                        // "No filter" is always the first entry, followed by one entry per group
                        // name in server order.
                        listGroup.Add(new ListData { Title = "No filter", Value = "No filter" });
                        foreach (String data in displayNewsView.CommunityGroups)
                        {
                            listGroup.Add(new ListData { Title = data, Value = data });
                        }                      
                        fetchGroups = true;
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                 
                    // The local setting shows the button outright. Otherwise the response decides:
                    // administrators, or communities where anyone may post.
                    if (Helpers.Settings.AllowAnyonePostNews)
                    {
                        AddNews.IsVisible = true;
                    }
                    else
                    {
                        AddNews.IsVisible = displayNewsView.IsUserAdministrator || displayNewsView.AllowAnyonePostNews;
                    }
                   
                }
                catch (Exception)
                {
                }
                // Each non-empty batch begins with a plain separator, and a thick separator
                // follows every cell.
                if (displayNewsView.News.Count > 0)
                {
                    NotFoundNewDetailsView.IsVisible = false;
                    NewsListView.IsVisible = true;
                    NewsListView.Children.Add(new SeparatorView());

                    foreach (NewsModel item in displayNewsView.News)
                    {
                        // The last argument is a third of the page's content height, so 900 gives
                        // 300.
                        NewsListCell newsListCell = new NewsListCell(item, displayNewsView.IsUserAdministrator, displayNewsView.CurrentLoggedMemeberId, Content.Height/3);
                        // Any cell reporting an update reloads the whole feed from page one and
                        // drops appended pages.
                        newsListCell.IsUpdated += (sender, e) =>
                        {
                            getNews(false);
                        };
                        NewsListView.Children.Add(newsListCell);
                        NewsListView.Children.Add(new ThickcSeparatorView());
                    }
                }
                else
                {
                    // An empty page during paging leaves the current cells and their visibility as
                    // they are. Only a first-page result shows the message.
                    if (!isPaging)
                    {
                        NewsListView.IsVisible = false;
                        NotFoundNewDetailsView.IsVisible = true;
                    }
                }
            }
            catch (Exception)
            {
                // Rolls back the page advance so the next bottom scroll requests the same page
                // again. If page 3 fails, pageNumber returns to 2, and the next scroll asks for 3.
                if (isPaging)
                {
                    pageNumber = pageNumber - 1;
                }
                DisplayAlert("Error!!", "Sorry!! server is busy.", "Cancel");
            }
            finally
            {
                // Only paging calls clear the flag, matching the scroll handler as the only place
                // that sets it.
                if (isPaging)
                {
                    isLoadingPage = false;
                }
            }
        }
        public async Task<DisplayNewsView> loadData()
        {
            GetPagedNewsInput getPagedNewsInput = new GetPagedNewsInput();
            // Keeps the text after the first "/", so "abc/42" becomes "42". With no slash, IndexOf
            // returns -1, the start becomes 0, and the whole id is sent.
            getPagedNewsInput.CommunityId = Helpers.Settings.CurrentCommunityId.Substring(Helpers.Settings.CurrentCommunityId.IndexOf("/") + 1);
            getPagedNewsInput.UserName = Helpers.Settings.UserName;
            getPagedNewsInput.PageNumber = pageNumber;
            getPagedNewsInput.PageSize = 30;
            NewsServices newsServices = new NewsServices();
            DisplayNewsView displayNewsView1 = new DisplayNewsView();
            // The loading popup covers the request and is closed even if GetPagedNews throws.
            ShowPopup(ProgressLoadingView, true);
            try
            {
                // The service result goes straight back to getNews, which treats any exception
                // from it as the server-busy case.
                return await newsServices.GetPagedNews(getPagedNewsInput);
            }
            finally
            {
                ClosePopup();
            }
        }
        int remainingCount = 0;
        bool isLoadingPage = false;

        /// <summary>
        /// Applies the same bottom-of-content test and page advance as the scroll handler attached
        /// in the constructor.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (sender is ScrollView s)
            {
                if ((s.ContentSize.Height - s.Height <= e.ScrollY) && remainingCount > 0 && !isLoadingPage)
                {
                    isLoadingPage = true;
                    pageNumber = pageNumber + 1;
                    getNews(true);
                }
            }
        }

        /// <summary>
        /// One-based page index, advanced by scrolling and reset to 1 by getNews(false).
        /// </summary>
        int pageNumber = 1;
        NewsListCell newsListCell;
        /// <summary>
        /// Public so other code can make the next appearance keep the current list.
        /// </summary>
        public bool reloadList;
        int LastViewedNews = 0;
    }

    /// <summary>
    /// A static list that outlives any single page. NewsList clears it whenever the page
    /// disappears.
    /// </summary>
    public static class clsnewsVideoContainer
    {
        public static List<NewsVideoView> listObj = new List<NewsVideoView>();
    }
}
