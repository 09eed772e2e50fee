/*
 * Hosts the Strava OAuth 2 sign-in in a WebView and stores the resulting token for the current
 * member. OnAppearing asks StravaAuthenticatorHandler for the login URI and loads it. OnNavigating
 * watches for the OAuth2Client's redirect URI. When it sees it, the page sends the browser to a
 * server holding page and hands the redirect's query to the client's GetUserInfo. If the client
 * then holds an access token, StoreTokenData saves it with the user id, shows an alert and pops
 * the page. Any exception on the way is logged and also closes the page.
 */
namespace RenraRix.Views.FitnessTrackers
{
    using System;
    using RenraRix.Helpers.FitnessTrackers;
    using Xamarin.Forms;
    using RestSharp.Portable.OAuth2;
    using RestSharp.Portable.OAuth2.Models;
    using RestSharp.Portable.OAuth2.Infrastructure;
    using RenraRix.Common.Models.FitnessTrackers;
    using RenraRix.Common.Services;
    using RenraRix.ViewModels.PopupLayoutModel;
    using RenraRix.ViewModels;
    using RenraRix.Common;

    public class StravaLoginPage : CustomContentPage
    {
        LoadingView ProgressLoadingView = new LoadingView("Loading");

        private HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
        private FooterView footerView = new FooterView();
        /// <summary>
        /// Required; the constructor throws ArgumentNullException when it is missing.
        /// </summary>
        private readonly StravaAuthenticatorHandler _authenticator;
        /// <summary>
        /// Shared with OnNavigating, which reads its RedirectUri and, after GetUserInfo, its
        /// AccessToken.
        /// </summary>
        public OAuth2Client oAuthclient;
        private WebView browser = new WebView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        private ProgressBar progress = new ProgressBar { Progress = 0.2, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, IsVisible = true };
        private StackLayout BrowserContainer = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        public StravaLoginPage(StravaAuthenticatorHandler authenticator, OAuth2Client client)
        {
            _authenticator = authenticator ?? throw new ArgumentNullException(nameof(authenticator));
            oAuthclient = client;
            BrowserContainer.Children.Add(browser);
            var BrowserWithFooter = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children =
                {
                    BrowserContainer
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            PageContent = new StackLayout
            {
                Children =
                {
                    headerView,
                    progress,
                    BrowserWithFooter,
                    footerView
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            browser.Navigated += Browser_Navigated;
            browser.Navigating += OnNavigating;

            UpdateContent();

            // Runs on every resize. Both heights are first set from the content height minus the
            // header and 8: with content 700 and header 60 that gives 632. They are then replaced
            // by BrowserContainer's height, so the container's size is what remains.
            Content.SizeChanged += (sender, e) =>
            {
                browser.HeightRequest = Content.Height - CustomStyles.HeaderGridHight - 8;
                browser.MinimumHeightRequest = Content.Height - CustomStyles.HeaderGridHight - 8;
                browser.HeightRequest = BrowserContainer.Height;
                browser.MinimumHeightRequest = BrowserContainer.Height;
            };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The login URI comes from the authenticator each time the page appears and is loaded
            // once it arrives.
            var uri = await _authenticator.GetLoginLinkUri();
            browser.Source = uri;
            progress.ProgressTo(1.1, 500, Easing.SpringIn);
        }

        private async void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            // OnPageLoaded always returns true, and the result is not used here.
            await OnPageLoaded(new Uri(e.Url));
        }

        public async System.Threading.Tasks.Task<bool> OnPageLoaded(Uri uri)
        {
            return true;
        }

        public async System.Threading.Tasks.Task StoreTokenData(OAuth2Client client, UserInfo userInfo)
        {
            StoreTokenInput model = new StoreTokenInput();
            FitnessTrackerService service = new FitnessTrackerService();

            model.UserId = Helpers.Settings.CurrentCommunityCurrentMemberId;
            model.TrackerType = TrackerType.Strava;
            // Without a client the token is left unset, but the model is still sent. With a
            // client, userInfo must be non-null, because its Id is read.
            if (client != null)
                model.Token = new Token
                {
                    AccessToken = client.AccessToken,
                    RefreshToken = client.RefreshToken,
                    TokenType = client.TokenType,
                    UtcExpirationDate = client.ExpiresAt,
                    UserId = userInfo.Id
                };

            ShowPopup(ProgressLoadingView, true);
            string Result = await service.StoreTokenDetails(model);
            ClosePopup();
            // Only the exact string "Success" counts. Either way the page is popped after the
            // alert.
            if (Result == "Success")
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "OK");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Something Went Wrong!", "OK");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        protected async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                progress.IsVisible = true;
                // The holding page on the app's server. Returning early keeps the navigation this
                // method starts below from being handled again.
                string tokenUrl = ServiceHelper.ServerUrl + "content/application/redirecting.html";
                if (tokenUrl == e.Url)
                    return;
                var uri = new Uri(e.Url);
                // Prefix match, so the redirect is recognised whatever query it carries.
                if (uri.AbsoluteUri.StartsWith(oAuthclient.Configuration.RedirectUri))
                {
                    // Moves the browser off the redirect URL. The next Navigating event for the
                    // holding page stops at the early return.
                    browser.Source = new Uri(tokenUrl);
                    // Remove(0, 1) drops the leading '?'. For example "?code=abc&state=x" becomes
                    // "code=abc&state=x", which is then split into name/value pairs for the
                    // client.
                    var result = uri.Query.Remove(0, 1).ParseQueryString();
                    var userInfo = await oAuthclient.GetUserInfo(result);
                    // The token is stored only if the client holds a non-empty access token after
                    // GetUserInfo.
                    if (!string.IsNullOrEmpty(oAuthclient.AccessToken))
                    {
                        await StoreTokenData(oAuthclient, userInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the error and closes the page, so a failed sign-in leaves nothing on
                // screen.
                ExceptionHelper.CommanException(ex);
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
    }
}
