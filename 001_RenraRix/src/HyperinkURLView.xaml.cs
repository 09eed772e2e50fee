/*
 * Shows a web address inside a page made of a header, a progress bar, the embedded WebView and an
 * optional footer, stacked top to bottom. The constructor builds this layout, points the WebView
 * at the given URL and hooks its navigation events, which toggle the progress bar. A size-change
 * handler on the page content recomputes the WebView's height requests whenever the content is
 * resized. Appearing animates the progress bar, and the Navigated handler hides it once a page has
 * loaded.
 */
#nullable enable

using System;
using RenraRix.ViewModels;
using Xamarin.Forms;
using RenraRix.ViewModels.PopupLayoutModel;
namespace RenraRix
{
    public class HyperinkURLView : CustomContentPage
    {
        /// <summary>
        /// This value is copied into the WebView source only in the constructor, so assigning it
        /// later does not make this code load a new page.
        /// </summary>
        public string HyperlinkUrl { get; set; }
        readonly LoadingView ProgressLoadingView;
        HeaderView MyHeader;
        ScrollView PageScrollView;
        FooterView MyFooter;
        StackLayout BrowserContainer;

        ProgressBar progress;
        WebView browser;
        /// <summary>
        /// IsDisplayFooter sets the footer's visibility, FixHeight chooses how the browser height
        /// is derived on resize, and displaybackButtonOnly swaps in the before-login header
        /// variant.
        /// </summary>
        public HyperinkURLView(string url, bool IsDisplayFooter = true, bool FixHeight = true, bool displaybackButtonOnly = false)
        {
            ProgressLoadingView = new LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
            PageScrollView = new ScrollView();
            MyFooter = new FooterView();
            BrowserContainer = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Starts at 0.2, and OnAppearing animates it on from there.
            progress = new ProgressBar { Progress = 0.2, IsVisible = true, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            browser = new WebView();
            HyperlinkUrl = url;
            browser.Source = HyperlinkUrl;
            BrowserContainer.Children.Add(browser);
            browser.Navigated += OnNavigated;
            browser.Navigating += OnNavigating;
            MyFooter.IsVisible = IsDisplayFooter;

            // The replacement must happen before PageContent is built below, because the header
            // instance placed in that children list is the one shown.
            if (displaybackButtonOnly)
            {
                MyHeader = new HeaderView(MyHeaderType.BeforeLoginWithBack, "");
            }
            var MainContentLayout = new ScrollView
            {
                Content = new StackLayout
                {
                    Spacing = 0,
                    Padding = 0,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                },
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand

            };

            var MainLayout = new StackLayout { Padding = 0, Spacing = 0 };
            MainLayout.Children.Add(BrowserContainer);
            MainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var LayoutWithFooter = MainLayout;
            if (!FixHeight)
            {
                LayoutWithFooter.Children.Clear();
                LayoutWithFooter.Children.Add(BrowserContainer);
            }
            PageContent = new StackLayout
            {

                Children = {
                    MyHeader,progress,LayoutWithFooter,MyFooter,

                },
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            UpdateContent();
            // Attached after UpdateContent() and runs on every resize of Content. For example,
            // with a Content.Height of 800 and a header height of 60, both requests become 732, or
            // 724 when FixHeight is false. When FixHeight is true, both are overwritten with
            // BrowserContainer's current height instead.
            Content.SizeChanged += (sender, e) =>
            {
                browser.HeightRequest = Content.Height - CustomStyles.HeaderGridHight - 8;
                browser.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - 8;
                if (!FixHeight)
                {
                    browser.HeightRequest = browser.HeightRequest - 8;
                    browser.MinimumHeightRequest = browser.MinimumHeightRequest - 8;
                }
                else
                {
                    browser.HeightRequest = BrowserContainer.Height;
                    browser.MinimumHeightRequest = BrowserContainer.Height;
                }

            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Animates from the current value to 1.1 over 500 milliseconds. OnNavigating later
            // changes only the bar's visibility and leaves this value as it is.
            progress.ProgressTo(1.1, 500, Easing.SpringIn);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();

        }

        protected void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }
        /// <summary>
        /// After each completed navigation, sets the browser's height request to 16 more than the
        /// container's height and hides the progress bar.
        /// </summary>
        protected void OnNavigated(object sender, WebNavigatedEventArgs e)

        {
            browser.HeightRequest = BrowserContainer.Height + 16;
            progress.IsVisible = false;
        }

    }
}
