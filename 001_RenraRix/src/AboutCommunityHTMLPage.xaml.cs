/*
 * Shows an HTML string in a web view on a page with a header bar. The constructor puts a web view
 * in BrowserContainer when the string has content, wraps that container in a scroll view under
 * headerView, and hands the stack to PageContent. setupWebView can be called again later and
 * replaces whatever browser the container held. When the page disappears, it forces a garbage
 * collection.
 */
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.ViewModels.WebViewRenderer;
using Unity;
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class AboutCommunityHTMLPage : CustomContentPage
    {
        /// <summary>
        /// Built when the page is created, with an empty second argument, and placed first in the
        /// page stack above the scroll view.
        /// </summary>
        HeaderView headerView = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
        MyImage crossImage = new MyImage
        {
            Source = CustomImages.BlackCrossImageSource,       
            HeightRequest = CustomStyles.SearchViewHeight - 20,
            WidthRequest = CustomStyles.SearchViewHeight - 20,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };

        StackLayout headerSL = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Padding = new Thickness(10, 10, 30, 10),
            Spacing = 10,
            HeightRequest = CustomStyles.SearchViewHeight,
            MinimumHeightRequest = CustomStyles.SearchViewHeight,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        public CircleImage ProfileImage = new CircleImage
        {
            Style = CustomStyles.MemberImageStyle,            
            Source = "DefaultUser.png",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        StackLayout BrowserContainer = new StackLayout
        {
            Orientation = StackOrientation.Vertical,            
            Spacing = 0,
            Padding = 0,
            BackgroundColor = CustomColors.CustomGrayBackgroundHex
        };

        /// <summary>
        /// A null or empty AboutDetails skips setupWebView, so the scroll view holds only the empty
        /// gray BrowserContainer.
        /// </summary>
        public AboutCommunityHTMLPage(string AboutDetails)
        {
            var backTGR = new TapGestureRecognizer();
            // Popping Application.Current.MainPage's navigation stack, rather than this page's own
            // Navigation, goes back from whatever page is currently on top of the main page's
            // stack.
            backTGR.Tapped += (object sender, EventArgs e) =>
            {
                Application.Current.MainPage.Navigation.PopAsync();
            };

            crossImage.GestureRecognizers.Add(backTGR);
            headerSL.Children.Add(crossImage);

            if (!string.IsNullOrEmpty(AboutDetails))
            {
                setupWebView(AboutDetails);
            }
            // BrowserContainer is placed inside a stack inside the scroll view, so the whole HTML
            // block scrolls below a header that stays fixed.
            ScrollView scrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = { BrowserContainer },
                    Spacing = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                }
            };
            // The trailing comma in Children is allowed by C# collection initializers and adds no
            // third child.
            PageContent = new StackLayout
            {
                Children = { headerView, scrollView,  },
                Spacing = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Runs only after PageContent holds the finished layout, so the base page works with
            // the full stack of header and scroll view.
            this.UpdateContent();
        }

        /// <summary>
        /// Clears the container first and then adds at most one browser, so repeated calls never
        /// stack web views. An empty input leaves the container empty. Any exception raised while
        /// the view is built is caught and dropped, which leaves the container in whatever state it
        /// had reached.
        /// </summary>
        public void setupWebView(string input)
        {
            try
            {
                BrowserContainer.Children.Clear();
                if (!string.IsNullOrEmpty(input))
                {                    
                    ExtendedWebView browser = new ExtendedWebView();
                    // The web view gets a fixed 100 by 100 size request, not a size taken from the
                    // HTML content.
                    browser.WidthRequest = 100;
                    browser.HeightRequest = 100;
                    // The raw string becomes the HTML source as it is given, with no base URL set
                    // here.
                    CustomHtmlWebViewSource htmlWebViewSourece = new CustomHtmlWebViewSource();
                    htmlWebViewSourece.Html = input;
                    browser.Source = htmlWebViewSourece;
                    BrowserContainer.Children.Add(browser);

                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs a full collection every time the page leaves the screen, including when another
            // page is pushed over it, not only when it is popped.
            GC.Collect();
        }
    }
}
