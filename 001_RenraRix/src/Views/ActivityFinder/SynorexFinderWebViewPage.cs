/*
 * Shows a web page in a WebView under a header and a progress bar, and turns certain links tapped
 * in it into native app pages. The constructor builds the layout and hooks the navigation events,
 * and the first OnAppearing loads the URL passed to the constructor. OnNavigating cancels any URL
 * containing "synorex" together with "book" or "confirminvitation", then fetches invitation
 * details for it. Those details choose a group play, challenge or community page, while the IsBusy
 * flag blocks other navigations until handling ends.
 */
using System;
using RenraRix.Api;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Challenges;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.Views.ActivityFinder
{
    public class SynorexFinderWebViewPage : CustomContentPage
    {
        #region Field

        /// <summary>
        /// True while a matched link is being handled; OnNavigating returns at once without looking
        /// at the URL while it is set.
        /// </summary>
        private bool IsBusy = false;
        /// <summary>
        /// Starts true and is cleared by the first OnAppearing, so the starting URL is loaded there
        /// only once, not each time the page reappears.
        /// </summary>
        private bool isFirstTime;
        HeaderView headerView;
        WebView browser;
        ProgressBar progress;
        StackLayout BrowserContainer;
        #endregion

        #region Public Field

        public string loginUri;

        public string RequestTokenSecret;

        #endregion

        #region Constructor

        public SynorexFinderWebViewPage(string url)
        {
            BrowserContainer = new StackLayout
            {
                Padding = 0,
                Spacing=0,
                BackgroundColor = CustomColors.CustomGrayBackgroundHex,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };


            isFirstTime = true;
            headerView = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
            browser = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Shown at a fifth full before any load; OnAppearing animates it and Browser_Navigated
            // hides it once a navigation finishes.
            progress = new ProgressBar { Progress = 0.2, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, IsVisible = true };
            RequestTokenSecret = "";
            loginUri = url;
            BrowserContainer.Children.Add(browser);
            PageContent = new StackLayout
            {
                Padding=0,
                Spacing = 0,
                Children =
                {
                    headerView,
                    progress,
                    new StackLayout
                    {
                        Padding = 0, Spacing = 0,
                        Children = { BrowserContainer },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Both handlers stay attached for the life of the page, so every navigation the
            // WebView makes, including the redirect page, passes through them.
            browser.Navigated += Browser_Navigated;
            browser.Navigating += OnNavigating;
            UpdateContent();
        }
        #endregion

        #region Method

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstTime)
            {
                isFirstTime = false;
                progress.IsVisible = true;
                // With a null or empty URL nothing is loaded, but the bar is still animated.
                if (!string.IsNullOrEmpty(loginUri))
                    browser.Source = new UrlWebViewSource { Url = loginUri };
                progress.ProgressTo(1.1, 500, Easing.SpringIn);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Points the WebView back at the starting URL when the page is left; exceptions go
                // to ExceptionHelper instead of escaping the lifecycle call.
                browser.Source = new UrlWebViewSource { Url = loginUri };
            }
            catch (Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }

        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
        }

        protected async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                if (IsBusy)
                    return;
                // Shown in the WebView in place of the intercepted link while the invitation
                // details load.
                string sourceUri = ServiceHelper.ServerUrl + "content/application/redirecting.html";
                var uri = new Uri(e.Url);
                var queryStrings = System.Web.HttpUtility.ParseQueryString(uri.Query);
                // Matching is case-insensitive on the whole URL, query included; for example
                // ".../Synorex/Book?id=1" lowers to text containing both "synorex" and "book", so
                // it is intercepted.
                if (e.Url.ToLower().Contains("synorex"))
                    if (e.Url.ToLower().Contains("book") || e.Url.ToLower().Contains("confirminvitation"))
                    {
                        IsBusy = true;
                        // Cancelling stops the WebView from opening the link itself; the flag is
                        // set first so the redirect navigation started next is ignored.
                        e.Cancel = true;
                        browser.Source = new Uri(sourceUri);
                        ConfirmInvitationDetail res =
                            await MethodExtensions.getConfirmInvitation(true, e.Url);
                        // A null result opens no page, and any activity type other than the three
                        // below likewise opens nothing; IsBusy is still cleared.
                        if (res.IsNotNull())
                        {
                            if ((ActivityType)res.ActivityType == ActivityType.GroupPlay)
                            {
                                await MethodExtensions.OpenGroupPlayDetailPage(res.ActivityId, res.ActivityDateTime,
                                    res.Id.StripCollectionName(), false, false, false, false);

                            }
                            else if ((ActivityType)res.ActivityType == ActivityType.Challenge)
                            {

                                var apiClient = CommonServiceLocator.ServiceLocator.Current.GetInstance<IApiClient>();
                                var _ = new LoadingView("Loading");
                                // A null ChallengeModel passes a null challenge id here and an
                                // empty PartialChallengeModel to the page.
                                var res2 = await apiClient.Challenges.GetChallengeAsync(res.Id.StripCollectionName(), res.ChallengeModel?.Id);
                                // The push is not awaited, so IsBusy is cleared as soon as it
                                // starts rather than when the page is shown.
                                Application.Current.MainPage.Navigation.PushAsync(
                                    new ChallengePage(res.Id.StripCollectionName(),
                                       res.ChallengeModel ?? new PartialChallengeModel(), res2));
                            }
                            else if ((ActivityType)res.ActivityType == ActivityType.Club)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new CommunityDetailPage(res.Id.StripCollectionName(), res.Name,"","","", false));
                            }
                        }

                        IsBusy = false;
                    }

            }
            catch (Exception exception)
            {
                // Any failure, such as a URL Uri cannot parse or a failing API call, is reported
                // and then this page is popped; IsBusy is cleared only after the pop completes.
                ExceptionHelper.CommanException(exception);
                await Application.Current.MainPage.Navigation.PopAsync();
                IsBusy = false;
            }

        }


        #endregion
    }
}
