/*
 * Shows a given URL in a WebView beneath a header, with a loading popup while pages load. The
 * constructor nests the WebView in a gray container inside a ScrollView, and after UpdateContent
 * it ties the page content's SizeChanged to the browser's height. Navigating opens the popup and
 * Navigated closes it, on whatever CustomContentPage is on top of the app's NavigationPage.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace RenraRix
{
    public class RALRINORWebviewPage : CustomContentPage
    {
        #region Local Variables
        LoadingView ProgressLoadingView;
        #endregion
        HeaderView MyHeader;
        ScrollView PageScrollView;
        StackLayout BrowserContainer;
       WebView browser;
        /// <summary>
        /// Read only during construction; setting it later does not reload the WebView, whose
        /// Source is assigned once.
        /// </summary>
        public string HyperlinkUrl { get; set; }
        #region Constructor
        public RALRINORWebviewPage(string url)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithLogoWithBack, string.Empty);
            PageScrollView = new ScrollView();
            BrowserContainer = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            browser = new WebView();
            // Android gets (0,15,10,10); on iOS a notched device gets (10,5,10,10) and any other
            // device gets (0,20,10,5).
            MyHeader.Header.Padding = Device.RuntimePlatform == "Android" ? new Thickness(0, 15, 10, 10) : DependencyService.Get<IDevice>().deviceHasNotch() ? new Thickness(10, 5, 10, 10) : new Thickness(0, 20, 10, 5);

            MyHeader.Header.BackgroundColor = CustomColors.CustomLimeHex;
            MyHeader.Header.ColumnSpacing = 0;
            browser.Navigated += Browser_Navigated;
            browser.Navigating += Browser_Navigating;
            HyperlinkUrl = url;
            // 110 is only the starting size; the SizeChanged handler below overwrites the height
            // with the container's.
            browser.WidthRequest = 110;
            browser.HeightRequest = 110;
            browser.Source = HyperlinkUrl;
            BrowserContainer.Children.Add(browser);
            PageContent = new StackLayout()
            {
                Children =
                {
                    MyHeader,
                    #region New ScrollView
                    new ScrollView
                    {
                        BackgroundColor = Color.Transparent,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout
                        {
                            Children = { BrowserContainer },
                            Spacing = 0,
                            Padding = 0,
                            BackgroundColor = Color.Transparent,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                        }
                    },
                    #endregion

                },
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            UpdateContent();
            // Content is read after UpdateContent, so it must be non-null by then. Each resize
            // copies BrowserContainer.Height into the WebView's height request.
            Content.SizeChanged += ((sender,e)=>
            {
            browser.HeightRequest = BrowserContainer.Height;

            });
        }
        #endregion
        #region Life Cycle events
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full, blocking garbage collection each time the page leaves view.
            System.GC.Collect();
        }
        #endregion

        #region Events
        /// <summary>
        /// Both handlers expect MainPage to be a NavigationPage whose top page is a
        /// CustomContentPage; otherwise the casts throw InvalidCastException. Navigating fires on
        /// every load, including followed links, so the popup opens and closes once per page.
        /// </summary>
        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }
        private void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
        }
        /// <summary>
        /// Performs the same height sync as the constructor's SizeChanged lambda.
        /// </summary>
        void ResizeBrowser(object sender, EventArgs e)
        {
            browser.HeightRequest = BrowserContainer.Height;
        }
        #endregion
    }
}
