/*
 * Hosts the Garmin OAuth 1.0a sign-in page in a WebView and finishes linking the tracker when the
 * browser reaches the configured callback URL. The caller passes the authorization URL and the
 * request token secret, and OnAppearing loads that URL. OnNavigating checks every navigation. On
 * the callback it reads the first two query values and trades them, with the secret, for an access
 * token and secret through TinyOAuth. StoreTokenData then saves these for the current member,
 * shows an alert and pops the page. The cancel and revoke pages, and any exception, also pop the
 * page.
 */
namespace RenraRix.Views.FitnessTrackers
{
    using System;
    using TinyOAuth1;
    using RenraRix.Common.Models.FitnessTrackers;
    using RenraRix.Common.Services;
    using RenraRix.ViewModels.PopupLayoutModel;
    using RenraRix.Helpers.FitnessTrackers;
    using RenraRix.ViewModels;
    using Xamarin.Forms;

    public class GarminAuthenticationPage : CustomContentPage
    {
        /// <summary>
        /// Shown as a popup only while StoreTokenData waits on the service.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        private HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
        private FooterView footerView = new FooterView();
        private WebView browser = new WebView
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        /// <summary>
        /// Starts at 0.2 and is animated when the page appears. It is hidden when a navigation
        /// finishes and shown again when the next one starts.
        /// </summary>
        private ProgressBar progress = new ProgressBar { Progress = 0.2, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, IsVisible = true };
        private StackLayout BrowserContainer = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            BackgroundColor = CustomColors.CustomGrayBackgroundHex,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        public string loginUri;
        /// <summary>
        /// Needed for the access-token exchange, since the callback URL carries only the token and
        /// the verifier.
        /// </summary>
        public string RequestTokenSecret = "";

        public GarminAuthenticationPage(string url, string _RequestTokenSecret)
        {
            loginUri = url;
            RequestTokenSecret = _RequestTokenSecret;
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
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // With a null or empty URL the browser stays blank.
            if (!string.IsNullOrEmpty(loginUri))
                browser.Source = new UrlWebViewSource() { Url = loginUri };
            // Not awaited, so the animation runs alongside the page load.
            progress.ProgressTo(1.1, 500, Easing.SpringIn);
        }

        void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
        }

        protected async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                progress.IsVisible = true;
                // Substring match, so the callback URL is recognised with any query string after
                // it.
                if (e.Url.Contains(GarminConfiguration.GarminCallBackUrl))
                {
                    // Relies on query order. For "…?a=X&b=Y", Key1 is X and Key2 is Y. A URL
                    // without these parts throws and lands in the catch below.
                    var KeyValuePairs = e.Url.Split('?')[1].Split('&');
                    var Key1 = KeyValuePairs[0].Split('=')[1];
                    var Key2 = KeyValuePairs[1].Split('=')[1];
                    var accessTokenInfo = await new TinyOAuth(GarminConfiguration.GarminOAuthConfig()).GetAccessTokenAsync(Key1, RequestTokenSecret, Key2);
                    await StoreTokenData(accessTokenInfo.AccessToken, accessTokenInfo.AccessTokenSecret);
                }
                else if (e.Url.Contains("https://connect.garmin.com/modern/oauth/rightsManagement/cancel") || e.Url.Contains("https://connect.garmin.com/modern/oauthConfirm/revoke"))
                {
                    // The user backed out on the provider's cancel or revoke page, so nothing is
                    // stored.
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Any failure in parsing, the exchange or storing is logged, and the page is
                // closed.
                ExceptionHelper.CommanException(ex);
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        public async System.Threading.Tasks.Task StoreTokenData(string AccessToken, string AccessTokenSecret)
        {
            StoreTokenInput model = new StoreTokenInput();
            FitnessTrackerService service = new FitnessTrackerService();

            model.UserId = Helpers.Settings.CurrentCommunityCurrentMemberId;
            model.TrackerType = TrackerType.Garmin;
            model.Token = new Token
            {
                AccessToken = AccessToken,
                AccessTokenSecret = AccessTokenSecret,
                UtcExpirationDate = null,
            };


            ShowPopup(ProgressLoadingView, true);
            string Result = await service.StoreTokenDetails(model);
            ClosePopup();
            // Only the exact string "Success" counts. In both branches the page is popped after
            // the alert.
            if (Result == "Success")
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Tracker Successfully Connected", "Ok");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Something Went Wrong!", "Ok");
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }
    }
}
