/*
 * Shows a finder web page in a web view and turns taps on links to app content into native page
 * pushes. The constructor records where the page was opened from, builds the header, web view and
 * footer, and wires the Navigated and Navigating handlers. OnAppearing loads the start URL once,
 * with an encrypted user value appended. OnNavigating lowercases each URL, matches it against path
 * keywords, and stores the community id and slug from the path in Settings. It then shows a
 * redirecting page while the native page is pushed and reloads the start URL afterwards. A busy
 * flag stops navigations the handler triggers itself from being handled again.
 */
using CommonServiceLocator;
using Newtonsoft.Json;
using RenraRix.Api;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Finder;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels.Community;
using RenraRix.Views.Activities.Events;
using RenraRix.Views.Activities.Leaderboards;
using RenraRix.Views.Challenges;
using System;
using System.Dynamic;
using System.Globalization;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.Views.ActivityFinder
{
    public class SynorexFinderAutoLoginWebViewPage : ViewModels.CustomContentPage
    {
        /// <summary>
        /// This is static, so the value set by the most recently constructed instance is seen by
        /// all instances. It picks the web view subclass and changes how team-list links find their
        /// team id.
        /// </summary>
        public static bool IsFromFinder = false;
        /// <summary>
        /// While this is true, OnNavigating returns at once. Setting browser.Source inside the
        /// handler raises Navigating again, and this flag keeps that nested event from starting a
        /// second dispatch.
        /// </summary>
        bool IsBusy = false;
        /// <summary>
        /// OnAppearing runs again each time a pushed native page is popped. This flag makes the URL
        /// building and loading happen only on the first appearance, so the token is not appended
        /// twice.
        /// </summary>
        bool isFirstTime = true;
        /// <summary>
        /// Controls whether the footer is shown, whether the back button walks web history, what
        /// App.IsFromMyPlay is set to, and whether finderUri is replaced after a handled link.
        /// </summary>
        bool IsFromMyPlay = false;
        /// <summary>
        /// For redirect-to-app booking links, true opens the community detail page instead of the
        /// leaderboard or event list.
        /// </summary>
        bool IsFromCommunityPage = false;
        /// <summary>
        /// Copied into App.IsFromApp only when a redirect-to-app booking link is handled.
        /// </summary>
        bool isFromApp=false;
        private HeaderView headerView = new HeaderView(MyHeaderType.AfterLoginWithBack);
        private readonly FooterView footerView = new FooterView();

        /// <summary>
        /// When this is CommunityDetailPage, home and community links pop back to the previous page
        /// instead of opening a linked data set page.
        /// </summary>
        FinderWebViewEntryPoint FinderEntryPoint;
        WebView browser;
        ProgressBar progress;
        StackLayout BrowserContainer;
        /// <summary>
        /// Serves as the team id for team-list links when the page was not opened from the finder.
        /// </summary>
        private string _activityId { get; set; }
        public SynorexFinderAutoLoginWebViewPage(string url, string activityId = "", bool isFromMyPlay = false, bool isFromFinder = false, FinderWebViewEntryPoint entryPoint= FinderWebViewEntryPoint.Activity, bool isFromCommunityPage=false, bool isFromApp=false)
        {
            finderUri = url;
            _activityId = activityId;
            // Writes the static flag, so this affects every instance, not just this page.
            IsFromFinder = isFromFinder;
            IsFromMyPlay = isFromMyPlay;
            FinderEntryPoint = entryPoint;
            this.isFromApp = isFromApp;
            IsFromCommunityPage = isFromCommunityPage;
            headerView.BackButtonHandler += HeaderView_BackHandler;
            // Only finder pages get the custom WebView subclass; all other entry points use the
            // plain Xamarin.Forms WebView.
            if (IsFromFinder)
            {
                browser = new SynorexWebView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
            }
            else
            {
                browser = new WebView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
            }
            // The bar starts at 0.2 so some progress shows before the load. OnAppearing animates
            // it, and Browser_Navigated hides it once any navigation completes.
            progress = new ProgressBar() { Progress = 0.2, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, IsVisible = true };
            BrowserContainer = new StackLayout { Padding = 0, Spacing = 0, BackgroundColor = CustomColors.CustomGrayBackgroundHex, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            BrowserContainer.Children.Add(browser);
            var _stack = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = {
                      BrowserContainer
                 },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            PageContent = new StackLayout
            {
                Children = {
                    headerView,
                    _stack,
                    footerView
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The footer appears only for pages opened from My Play, with the profile icon tinted
            // to mark that section.
            if (isFromMyPlay)
            {
                footerView.iconProfile.TintColor = CustomColors.FooterTintTextColor;
                footerView.IsVisible = true;
            }
            else
                footerView.IsVisible = false;
            // Both handlers are attached after the web view exists and before OnAppearing sets its
            // Source, so the first load is already seen by OnNavigating.
            browser.Navigated += Browser_Navigated;
            browser.Navigating += OnNavigating;

            UpdateContent();
        }

        /// <summary>
        /// With web history and not from My Play, this goes back one step and then checks the
        /// resulting Source. If that is the bare server URL, it steps back once more to skip it. If
        /// it is the tokenised start URL, it pops this page.
        /// </summary>
        private async void HeaderView_BackHandler(object sender, bool e)
        {
            // Built as the server URL plus "?appname=" and the app name. Only an exact string
            // match with the web view's current URL triggers the extra step back.
            string Playurl = ServiceHelper.ServerUrl + "?appname=" + ServiceHelper.AppName;
            if (browser.CanGoBack&&!IsFromMyPlay)
            {
                browser.GoBack();
                // The `as` cast yields null if Source is not a UrlWebViewSource. This comparison
                // reads Source as it stands right after GoBack returns.
                if ((browser.Source as UrlWebViewSource).Url == Playurl)
                {
                    browser.GoBack();
                }
                else if((browser.Source as UrlWebViewSource).Url == finderUriWithToken)
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            else
            {
                // From My Play, back always leaves the page, even when the web view has history.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// The URL the web view returns to after each handled link. OnAppearing appends the token
        /// to it, and OnNavigating may replace it with the configured app finder URL when the page
        /// is not from My Play.
        /// </summary>
        public string finderUri;
        /// <summary>
        /// A snapshot of finderUri right after the token is added. It stays unchanged even when
        /// finderUri is later replaced, and the back handler uses it to detect that the web view is
        /// back on the start page.
        /// </summary>
        public string finderUriWithToken;
        public string RequestTokenSecret = "";
        /// <summary>
        /// First appearance only: this sets App.IsFromMyPlay, builds and loads the tokenised URL,
        /// and may drop a CommunityDetailPage from the stack beneath it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (isFirstTime)
            {
                App.IsFromMyPlay = IsFromMyPlay;
                isFirstTime = false;
                progress.IsVisible = true;
                if (!string.IsNullOrEmpty(finderUri))
                {

                    Uri myUri = new Uri(finderUri);
                    if (HttpUtility.ParseQueryString(myUri.Query).Count == 0 && finderUri.Substring(finderUri.Length - 1, 1) != "?")
                        finderUri += "?";
                    // Appends "&" followed by whatever ApiClient.EncryptStringToBytes_Aes returns
                    // for the current user name and the string "token".
                    finderUri += string.Format("&{0}", ApiClient.EncryptStringToBytes_Aes(Settings.UserName, "token"));
                    finderUriWithToken = finderUri;
                    browser.Source = finderUri;

                }
                // Unless the URL is a statistics table, event container or leaderboard display,
                // this removes the page directly below if it is a CommunityDetailPage. Back then
                // skips it. The check compares simple type names, so any page type with that name
                // matches.
                if (!finderUri.Contains("statistic-statisticstable") && !finderUri.Contains("event-displaycontainer") && !finderUri.Contains("leaderboard-displayleaderboard"))
                {
                    // Index count − 2 is the page pushed just before this one, because this page
                    // is on top while it appears.
                    int _length = Application.Current.MainPage.Navigation.NavigationStack.Count;
                    Page _page = Application.Current.MainPage.Navigation.NavigationStack[_length - 2];
                    if (_page.GetType().Name == typeof(CommunityDetailPage).Name)
                    {
                        Application.Current.MainPage.Navigation.RemovePage(_page);
                    }
                }
                // Reloads after Source is assigned, so the tokenised URL is fetched even if the
                // web view had already started loading.
                browser.Reload();
                // Animates to 1.1 over 500 ms with SpringIn easing. Browser_Navigated may hide the
                // bar before or after this finishes.
                await progress.ProgressTo(1.1, 500, Easing.SpringIn);
            }
            // Runs on every appearance, so returning from a pushed page sets App.IsFromMyPlay back
            // to true for My Play pages. Other pages leave whatever value a pushed page left.
            if (IsFromMyPlay)
            {
                App.IsFromMyPlay = IsFromMyPlay;

            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Any completed navigation hides the bar, including the redirecting page and the reloaded
        /// start URL.
        /// </summary>
        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
        }
        /// <summary>
        /// Never sets e.Cancel. Instead each handled branch points the web view at the redirecting
        /// page, awaits the native push, then points it back at finderUri. Branches without their
        /// own try fall through to the outer catch, which pops this page.
        /// </summary>
        protected async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                if (IsBusy)
                    return;
                // Shown in the web view while a native page is being opened, so the tapped page
                // does not stay loaded behind it.
                string redirectionURL = ServiceHelper.ServerUrl + "content/application/redirecting.html";
                Uri myUri = new Uri(e.Url);
                bool isRootUrl = (myUri.AbsolutePath.IsNullOrEmpty() || myUri.AbsolutePath == "/") && !e.Url.ToLower().Contains("/?");
                Console.WriteLine(e.Url);

                // Only URLs for the finder site are inspected, and "urlredirect" links are left to
                // load normally. Every other URL bypasses this block, including the reset of
                // finderUri and IsBusy.
                if (e.Url.ToLower().Contains("synorex") && !e.Url.ToLower().Contains("urlredirect"))
                {
                    // Any site URL not matching one of these keywords skips dispatch but still
                    // reaches the finderUri replacement and IsBusy reset below.
                    if (e.Url.ToLower().Contains("home-index") || e.Url.ToLower().Contains("community-details") || e.Url.ToLower().Contains("community-network") || e.Url.ToLower().Contains("tournament-display") || e.Url.ToLower().Contains("ladder-display") || e.Url.ToLower().Contains("leaderboard-display") || e.Url.ToLower().Contains("league-display") || e.Url.ToLower().Contains("event-display") || e.Url.ToLower().Contains("groupplaymanager-display") || e.Url.ToLower().Contains("challenge-display") || e.Url.ToLower().Contains("session-display") || e.Url.ToLower().Contains("team-list") || e.Url.ToLower().Contains("team-display") || e.Url.ToLower().Contains("fixture-display") || e.Url.ToLower().Contains("membership-display") || isRootUrl || e.Url.ToLower().Contains("_morecommunities") || e.Url.ToLower().Contains("report-displayinstitutiontable") || e.Url.ToLower().Contains("newbooking-redirecttoapp") || e.Url.ToLower().Contains("newbooking/redirecttoapp"))
                    {
                        // Set before any Source change or await, so the Navigating events those
                        // cause return early instead of being dispatched again.
                        IsBusy = true;
                        if (e.Url.ToLower().Contains("home-index") || e.Url.ToLower().Contains("community-details") || e.Url.ToLower().Contains("community-network"))
                        {
                            if(FinderEntryPoint == FinderWebViewEntryPoint.CommunityDetailPage)
                            {
                                int _length = Application.Current.MainPage.Navigation.NavigationStack.Count;
                                Page _page = Application.Current.MainPage.Navigation.NavigationStack[_length - 2];
                                // Compared by type name. If the previous page is an
                                // EventsDisplayPage, its FirstTime flag is set before popping back
                                // to it.
                                if (_page.GetType().Name == typeof(EventsDisplayPage).Name)
                                {
                                    (_page as EventsDisplayPage).FirstTime = true;
                                }
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                // Splitting "/slug/id/…" on '/' gives an empty first element. So
                                // segments[1] is the community slug and segments[2] is the
                                // community id.
                                string[] segments = myUri.AbsolutePath.Split('/');
                                
                                // The "token" query value is passed as the community code. It is
                                // null when the URL has no such parameter.
                                string myToken = System.Web.HttpUtility.ParseQueryString(myUri.Query)["token"];
                                // Resets the web view before opening the linked data set page, so
                                // it does not keep showing the tapped community page.
                                browser.Source = new Uri(finderUri);
                                CommunityDetailPageViewModel.GoToLinkedDataSetPage(new MyCommunityDetailForApp { Id = segments[2].StripCollectionName(), CommunityCode = myToken }, null, false, IsFromMyPlay);
                            }
                        }
                        else if (e.Url.ToLower().Contains("tournament-display"))
                        {
                            try
                            {
                                IsBusy = true;
                                browser.Source = new Uri(redirectionURL);
                                // For example, "/my-club/123/tournament-display/abc" splits to
                                // ["", "my-club", "123", "tournament-display", "abc"]. The slug is
                                // "my-club", the community is "123" and the tournament is "abc".
                                string[] segments = myUri.AbsolutePath.Split('/');
                                // The three Settings values are written before the push so the
                                // pushed page can read the current community from them.
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                // Keeps everything after the first '/' of the stored id. If there
                                // is no '/', IndexOf returns −1 and the whole string is kept.
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                                await Application.Current.MainPage.Navigation.PushAsync(new TournamentDisplay(segments[4]));
                                // Runs only after PushAsync completes, so the start URL reloads
                                // while the native page is on top.
                                browser.Source = new Uri(finderUri);
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged and swallowed, so IsBusy is still
                                // cleared and finderUri still updated after the branch.
                                ExceptionHelper.CommanException(ex);
                            }
                        }
                        else if (e.Url.ToLower().Contains("ladder-display"))
                        {
                            try
                            {
                                IsBusy = true;
                                browser.Source = new Uri(redirectionURL);
                                string[] segments = myUri.AbsolutePath.Split('/');
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                                // segments[4] is the ladder id; the other two arguments are passed
                                // as null.
                                await Application.Current.MainPage.Navigation.PushAsync(new PlayerLadderDisplay(segments[4],null,null));
                                browser.Source = new Uri(finderUri);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                            }
                        }
                        else if (e.Url.ToLower().Contains("leaderboard-display?")|| e.Url.ToLower().Contains("leaderboard-display/"))
                        {
                            try
                            {
                                IsBusy = true;
                                browser.Source = new Uri(redirectionURL);
                                string[] segments = myUri.AbsolutePath.Split('/');
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                                // The sixth path segment chooses the page: exactly "SingleRow"
                                // gives the single-row result page, and any other value gives the
                                // multi-target one. A path shorter than six segments throws and is
                                // caught below.
                                if (segments[5].Equals("SingleRow"))
                                    await Application.Current.MainPage.Navigation.PushAsync(new LeaderboardSingleRowResult(segments[4], " "));
                                else
                                    await Application.Current.MainPage.Navigation.PushAsync(new LeaderboardMultiTargetResult(segments[4], " "));
                                browser.Source = new Uri(finderUri);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                            }

                        }
                        else if (e.Url.ToLower().Contains("league-display"))
                        {
                            try
                            {
                                IsBusy = true;
                                browser.Source = new Uri(redirectionURL);
                                string[] segments = myUri.AbsolutePath.Split('/');
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                                await Application.Current.MainPage.Navigation.PushAsync(new PlayerLeagueDisplay(segments[4]));
                                browser.Source = new Uri(finderUri);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.CommanException(ex);
                            }

                        }
                        else if (e.Url.ToLower().Contains("event-display?")|| e.Url.ToLower().Contains("event-display/"))
                        {
                            // No local try here. A short path or a failed push reaches the outer
                            // catch, which pops this page.
                            IsBusy = true;
                            browser.Source = new Uri(redirectionURL);
                            string[] segments = myUri.AbsolutePath.Split('/');
                            Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = segments[1];
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                            await Application.Current.MainPage.Navigation.PushAsync(new EventsDisplayPage(segments[4],0));
                            browser.Source = new Uri(finderUri);
                        }
                        else if (e.Url.ToLower().Contains("report-displayinstitutiontable"))
                        {
                            IsBusy = true;
                            browser.Source = new Uri(redirectionURL);

                            string[] segments = myUri.AbsolutePath.Split('/');
                            Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = segments[1];
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                            // segments[5] is URL-decoded as the table's display text, e.g.
                            // "Spring%20Cup" becomes "Spring Cup". segments[4] gets the points
                            // table collection name as the value.
                            await Application.Current.MainPage.Navigation.PushAsync(new PointsTableDisplayPage(new SelectListItem { Text = HttpUtility.UrlDecode(segments[5]), Value = segments[4].AddCollectionName("PointsTableDocuments") }, true));
                            browser.Source = new Uri(finderUri);
                        }
                        else if (e.Url.ToLower().Contains("groupplaymanager-display") || e.Url.ToLower().Contains("session-display"))
                        {
                            
                            // Starts as now, but TryParseExact writes default(DateTime) to its out
                            // argument on failure. If both formats fail, the date passed on is
                            // DateTime.MinValue, not now.
                            DateTime _gDate = DateTime.Now;
                            string[] segments = myUri.AbsolutePath.Split('/');
                            string _evenId = string.Empty;
                            if (e.Url.ToLower().Contains("groupplaymanager-display"))
                            {
                                try
                                {

                                    _evenId = segments[4];
                                    // Tries the minute-precise format first, then date-only. For
                                    // example, a 12-digit value keeps hours and minutes, while an
                                    // 8-digit value parses as midnight of that day.
                                    if (!DateTime.TryParseExact(segments[5], "yyyyMMddHHmm", CultureInfo.InvariantCulture,
                                           DateTimeStyles.None, out _gDate) && !DateTime.TryParseExact(segments[5], "yyyyMMdd", CultureInfo.InvariantCulture,
                                           DateTimeStyles.None, out _gDate))
                                        Console.WriteLine("Date not available");


                                }
                                catch (Exception ex)
                                {
                                    ExceptionHelper.CommanException(ex);
                                }

                            }
                            else if (e.Url.ToLower().Contains("session-display"))
                            {
                                try
                                {
                                    // Session links carry the event id and date in the query. The
                                    // date comes from "d", or from "date" when "d" is missing or
                                    // empty.
                                    _evenId = System.Web.HttpUtility.ParseQueryString(myUri.Query)["eventId"];
                                    var evenDate = System.Web.HttpUtility.ParseQueryString(myUri.Query)["d"];
                                    if (!evenDate.IsNotNullAndEmpty())
                                        evenDate = System.Web.HttpUtility.ParseQueryString(myUri.Query)["date"];
                                    if (!DateTime.TryParseExact(evenDate, "yyyyMMddHHmm", CultureInfo.InvariantCulture,
                                                  DateTimeStyles.None, out _gDate) && !DateTime.TryParseExact(evenDate, "yyyyMMdd", CultureInfo.InvariantCulture,
                                           DateTimeStyles.None, out _gDate))
                                        Console.WriteLine("Date not available");

                                }
                                catch (Exception ex)
                                {
                                    ExceptionHelper.CommanException(ex);
                                }
                            }

                            // Runs for both kinds of link even when parsing failed. The event id
                            // may then be empty or null when the detail page opens.
                            browser.Source = new Uri(redirectionURL);
                            // Community id is path segment 2 with the collection name stripped.
                            // The final flag passes on whether the page came from My Play.
                            await _evenId.OpenGroupPlayDetailPage(_gDate, segments[2].StripCollectionName(), false, false, false, IsFromMyPlay);
                            browser.Source = new Uri(finderUri);
                        }
                        else if (e.Url.ToLower().Contains("challenge-display"))
                        {
                            // Unlike the earlier branches, IsBusy is not set again here; the
                            // assignment before dispatch already covers it.
                            browser.Source = new Uri(redirectionURL);

                            string[] segments = myUri.AbsolutePath.Split('/');
                            Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = segments[1];
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);

                            // The challenge id is the last path segment, whatever the path length.
                            // The request awaits a server response before any page is pushed.
                            var challengeResult = await ServiceLocator.Current.GetInstance<IApiClient>().Challenges.GetChallengeAsync(Settings.CurrentCommunityId.StripCollectionName(), segments[segments.Length-1]);

                            var _model = new PartialChallengeModel
                            {
                                Id = challengeResult.Challenge.Id.StripCollectionName(),
                                HeaderImageUrl = challengeResult.Challenge.DescriptionPhotoAttachment?.Url ?? ServiceHelper.ServerUrl + @"/Images/SportsAvatars/General-Banner.png",
                                HeaderVideoUrl = challengeResult.Challenge.DescriptionVideoAttachment?.Url,
                                Name = challengeResult.Challenge.Name,
                                ChallengeMeasurementType = challengeResult.Challenge.ChallengeMeasurementType,
                                ScorePropertyName = challengeResult.Challenge.UnitLabel,
                                MustUploadMedia = challengeResult.Challenge.MustUploadMedia,
                                ChallengeType=challengeResult.Challenge.ChallengeType
                            };
                            await Application.Current.MainPage.Navigation.PushAsync(new ChallengePage(Settings.CurrentCommunityId.StripCollectionName(), _model, challengeResult));
                            browser.Source = new Uri(finderUri);
                        }
                        else if ((e.Url.ToLower().Contains("team-list") || e.Url.ToLower().Contains("team-display")))
                        {
                            browser.Source = new Uri(redirectionURL);

                            string[] segments = myUri.AbsolutePath.Split('/');
                            string _teamId = string.Empty;
                            string _communityId = string.Empty;
                            // There are three sources for the team id. A team-list link outside
                            // the finder uses the constructor's activity id. A team-display link
                            // uses path segment 4 with no community id. A team-list link from the
                            // finder reads the "teamId" query value.
                            if (e.Url.ToLower().Contains("team-list") && !IsFromFinder)
                            {
                                _teamId = _activityId;
                                _communityId = segments[2].StripCollectionName();
                            }
                            else
                            if (e.Url.ToLower().Contains("team-display"))
                                _teamId = segments[4];
                            else
                            {
                                _teamId = System.Web.HttpUtility.ParseQueryString(myUri.Query)["teamId"];
                                _communityId = segments[2].StripCollectionName();
                            }
                            // Returns the team together with its community details, which are then
                            // copied into Settings.
                            var result = await TeamServices.GetTeamDetailWithFixtureDates(new FilterTeamListInputForSingleTeam() { TeamId = _teamId, Id = _communityId, Username = Settings.UserName });
                            // On a null result, this returns before finderUri is restored or
                            // replaced. Only IsBusy is cleared.
                            if (result.IsNull())
                            {
                                IsBusy = false;
                                return;
                            }
                            Settings.CurrentCommunityName = result.Name;
                            Settings.CurrentCommunityId = result.Id.AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = result.Slug;
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                            Settings.IsAdministrator = result.IsUserAdministrator;
                            Settings.CurrentCommunityCode = result.CommunityCode;
                            Settings.CurrentCommunityCurrentMemberId = result.MemberId;
                            // The labels are copied into static MethodExtensions fields only when
                            // the result carries settings. Otherwise the previous values stay.
                            if (result.Settings.IsNotNull())
                            {
                                MethodExtensions.HelpguideTitleString = result.Settings.HelpguidTitleString;
                                MethodExtensions.TeamSupportString = result.Settings.TeamSupportTitleString;
                                MethodExtensions.TeamCategorySingleString = result.Settings.TeamCategorySingleString;
                                MethodExtensions.TeamCategoryPluralString = result.Settings.TeamCategoryPluralString;
                                MethodExtensions.LicenseCardsString = result.Settings.LicenseCardsString;
                                MethodExtensions.TeamCaptainSingleString = result.Settings.TeamCaptainSingleString;
                                MethodExtensions.TeamCaptainPluralString = result.Settings.TeamCaptainPluralString;
                                MethodExtensions.FixtureTitleString = result.Settings.FixtureTitleString;
                                // Titles longer than 14 characters are cut to 12 plus "..". For
                                // example, a 20-character title becomes 12 characters followed by
                                // "..", while a 14-character title is kept whole.
                                if (result.Settings.FixtureTitleString.Length > 14)
                                    MethodExtensions.FixtureTitleModifyString = result.Settings.FixtureTitleString.Substring(0, 12) + "..";
                                else
                                    MethodExtensions.FixtureTitleModifyString = result.Settings.FixtureTitleString;
                            }

                            await Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(result,true));
                            browser.Source = new Uri(finderUri);
                        }
                        else if ((e.Url.ToLower().Contains("fixture-display")))
                        {
                            browser.Source = new Uri(redirectionURL);

                            TeamServices teamServices = new TeamServices();
                            string[] segments = myUri.AbsolutePath.Split('/');
                            Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = segments[1];
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);

                            FixtureFilterInputClass fixtureFilterInput = new FixtureFilterInputClass()
                            {
                                FixtureFilterInput = new FixtureFilterInput()
                                {
                                    Id = Settings.CurrentCommunityId,
                                    Username = Settings.UserName,
                                    MatchId = segments[4],
                                }
                            };
                            // Filters fixtures by community, user and the match id from path
                            // segment 4. Only the first match returned is used.
                            var matches = await teamServices.GetAllFixtures(fixtureFilterInput);
                            if (matches != null && matches.Matches.IsNotNullAndEmpty())
                            {
                                var detail = matches.Matches[0];

                                // An empty MemberView stands in when the fixture has no current
                                // member, so IsAdmin and Id fall back to their defaults.
                                MemberView currentMember = detail.CurrentMember != null ? detail.CurrentMember : new MemberView();

                                Settings.CurrentCommunityName = detail.CommunityName;
                                Settings.CurrentCommunityId = detail.CommunityId.AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = detail.CommunitySlug;
                                // This branch derives the short id with StripCollectionName
                                // instead of the substring used elsewhere.
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.StripCollectionName();
                                Settings.CurrentCommunityCode = detail.CommunityCode;
                                Settings.IsAdministrator = currentMember.IsAdmin;
                                Settings.CurrentCommunityCurrentMemberId = currentMember.Id;
                                await Application.Current.MainPage.Navigation.PushAsync(new FixtureInfoPage(detail, true));
                            }
                            browser.Source = new Uri(finderUri);
                        }
                        else if ((e.Url.ToLower().Contains("membership-display")))
                        {
                            browser.Source = new Uri(redirectionURL);

                            string[] segments = myUri.AbsolutePath.Split('/');
                            Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                            Settings.CurrentCommunitySlug = segments[1];
                            Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                            // Strips the "?m=" prefix from the raw query, e.g. "?m=gold" gives
                            // "gold". A query with other parameters keeps them in the category
                            // string.
                            var category = myUri.Query.Replace("?m=", string.Empty);
                            await Application.Current.MainPage.Navigation.PushAsync(new Activities.Membership.MembershipDetailPage(category,null, IsFromMyPlay));
                            browser.Source = new Uri(finderUri);
                        }
                        else if(isRootUrl)
                        {
                            // Opens the network community home and leaves the web view on the
                            // tapped root URL, since Source is not restored here.
                            MethodExtensions.OpenNetworkCommunityHome(true);
                        }
                        else if (e.Url.ToLower().Contains("_morecommunities"))
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new MyCommunitiesPage());
                            browser.Source = new Uri(finderUri);
                        }
                        else if (e.Url.ToLower().Contains("newbooking-redirecttoapp") || e.Url.ToLower().Contains("newbooking/redirecttoapp"))
                        {
                            // The query's activity type decides the target:
                            // "activitytype=leaderboard" leads to the leaderboard list, and
                            // anything else leads to the event container list. Community-page
                            // entries open the community detail page in both cases.
                            if (e.Url.ToLower().Contains("activitytype=leaderboard"))
                            {
                                App.IsFromApp = isFromApp;
                                string[] segments = myUri.AbsolutePath.Split('/');
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);

                                if (IsFromCommunityPage)
                                {
                                    await MethodExtensions.OpenCommunityDetailPage(Settings.CurrentCommunityIdWithoutCollection, "", "", "", "", false);
                                }
                                else
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new NewLeaderboardsList(true));
                                }
                            }
                            else
                            {
                                App.IsFromApp = isFromApp;
                                string[] segments = myUri.AbsolutePath.Split('/');
                                Settings.CurrentCommunityId = segments[2].AddCollectionName("CommunityDocuments");
                                Settings.CurrentCommunitySlug = segments[1];
                                Settings.CurrentCommunityIdWithoutCollection = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                                if (IsFromCommunityPage)
                                {
                                    await MethodExtensions.OpenCommunityDetailPage(Settings.CurrentCommunityIdWithoutCollection, "", "", "", "", false);
                                }
                                else
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new Activities.Events.EventContainerListPage(true));
                                }
                            }
                            browser.Source = new Uri(finderUri);
                        }
                    }
                    if (!IsFromMyPlay)
                    {
                        // Runs after every site URL reached here, handled or not. Later restores
                        // therefore load the configured app finder URL instead of the tokenised
                        // one, while finderUriWithToken keeps the old value.
                        finderUri = ApplicationConfiguration.SynorexFinderURLApp;
                    }
                    // Cleared only after all awaits have finished, so navigations raised during
                    // the push and the restore are ignored.
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                await Application.Current.MainPage.Navigation.PopAsync();
                IsBusy = false;
            }
        }
    }
}
