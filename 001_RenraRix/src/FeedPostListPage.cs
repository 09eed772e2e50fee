/*
 * Shows a paginated feed of posts in a pull-to-refresh Xamarin.Forms ListView and keeps track of
 * which posts the user has actually seen. The constructor builds the layout and binds the list to
 * this page's own properties. OnAppearing loads page 1 through LoadData. Showing the last item
 * loads the next page, and a refresh resets to page 1 and replaces the list. ReadFeedIds,
 * DisappearUnseenFeedIds, pageNumber, NoMoreFeed and NewFeedAdded are shared across these
 * handlers. UpdateFeedCount sends the collected read ids to the server when the page disappears or
 * is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using RenraRix.Common;
using RenraRix.Common.Models.FeedPost;
using RenraRix.Common.Models.FitnessTrackers;
using RenraRix.Common.Services;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views;
using Xamarin.Forms;

namespace RenraRix
{
    public class FeedPostListPage : CustomContentPage
    {
        ObservableCollection<PostDocument> _feedPostItems;
        /// <summary>
        /// The setter raises a property change so the ListView's ItemsSource binding picks up a
        /// replaced collection, not just item changes inside it.
        /// </summary>
        public ObservableCollection<PostDocument> FeedPostItems
        {
            get => _feedPostItems;
            set
            {
                _feedPostItems = value;
                OnPropertyChanged(nameof(FeedPostItems));
            }
        }

        /// <summary>
        /// Holds the feed ids marked read in ItemAppearing and may hold duplicates until
        /// UpdateFeedCount runs Distinct. OnAppearing starts it empty and UpdateFeedCount clears it
        /// after reporting.
        /// </summary>
        List<string> ReadFeedIds = new List<string>();

        /// <summary>
        /// On non-Android, collects ids of items that disappeared before the first real scroll.
        /// Those ids are dropped from ReadFeedIds on the first scroll and flagged unread again in
        /// UpdateFeedCount.
        /// </summary>
        List<string> DisappearUnseenFeedIds = new List<string>();

        bool _isRefreshing;

        /// <summary>
        /// Bound to the ListView's IsRefreshing, and also checked by LoadData, which clears the
        /// list instead of appending while it is true.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        readonly HeaderView appHeader;
        readonly FooterView footerView;
        readonly LoadingView progressLoadingView;
        readonly FeedPostServices feedPostServices;
        DataTemplate feedPostCommonViewCell, feedPostAd;
        /// <summary>
        /// A page that returns fewer posts than this ends paging. For example, 7 posts on page 3
        /// set NoMoreFeed, so reaching the last item no longer loads page 4.
        /// </summary>
        int pageSize = 10;
        ListView lvFeedPost;
        /// <summary>
        /// While false, each LoadData call ends by showing the privacy policy popup.
        /// SubView_Success updates it from the popup's result.
        /// </summary>
        bool privacyOptin = true;
        string privacyPolicyUrl;
        List<string> privacyPolicyName = null;
        /// <summary>
        /// The page to request next. Refresh and the first load set it to 1, and ItemAppearing
        /// pre-increments it before loading more.
        /// </summary>
        int pageNumber = 1;

        public FeedPostListPage(bool privacyOptin, string privacyPolicyUrl, List<string> privacyPolicyName)
        {
            appHeader = new HeaderView(MyHeaderType.AfterLogin, "");
            footerView = new FooterView();
            progressLoadingView = new LoadingView("Loading");
            feedPostServices = new FeedPostServices();
            footerView.iconHome.TintColor = CustomColors.FooterTintTextColor;
            this.privacyOptin = privacyOptin;
            this.privacyPolicyUrl = privacyPolicyUrl;
            this.privacyPolicyName = privacyPolicyName;
            // The bindings set below on FeedPostItems, RefreshCommand and IsRefreshing resolve
            // against this page's own properties.
            BindingContext = this;

            feedPostCommonViewCell = new DataTemplate(typeof(FeedPostCommonViewCell));
            feedPostAd = new DataTemplate(typeof(Views.Activities.FeedPost.ViewCells.FeedPostAdViewCell));
            // For each item, the template selector picks between the common post cell and the ad
            // cell.
            lvFeedPost = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new FeedPostDataTemplateSelector()
                {
                    feedPostCommonViewCell = feedPostCommonViewCell,
                    feedPostAd = feedPostAd
                },
                IsPullToRefreshEnabled = true,
                RefreshControlColor = CustomColors.PrimaryColorHex
            };

            lvFeedPost.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "FeedPostItems");
            lvFeedPost.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            lvFeedPost.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            // ItemAppearing drives both read tracking and paging, while ItemDisappearing and
            // Scrolled decide which early-visible items should not count as read.
            lvFeedPost.ItemAppearing += TeamMemberListView_ItemAppearing;
            lvFeedPost.ItemDisappearing += LvFeedPost_ItemDisappearing;
            lvFeedPost.Scrolled += LvFeedPost_Scrolled;
            lvFeedPost.ItemSelected += TeamMemberListView_ItemSelected;

            // lblEmptyMessage and AILoader are field initializers, which run before the
            // constructor body, so they already exist here. Only one of the list and the empty
            // label is made visible at a time by LoadData.
            StackLayout feedPostLayout = new StackLayout
            {
                Children = { appHeader, lvFeedPost, lblEmptyMessage, AILoader, footerView },
                BackgroundColor = Color.White,
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            PageContent = feedPostLayout;
            UpdateContent();
            // Stores the laid-out content width in Settings as a string each time the content is
            // resized.
            Content.SizeChanged += (sender,e) => { Settings.ContentWidth = Content.Width.ToString(); };
        }
        /// <summary>
        /// NoMoreFeed stops paging once a short page arrives. NewFeedAdded is false while a load is
        /// running, so ItemAppearing cannot start a second load at the same time.
        /// </summary>
        bool NoMoreFeed = false, NewFeedAdded = false;
        /// <summary>
        /// Stays true until the first scroll with a positive offset on non-Android. On Android the
        /// first disappearing or scroll event sets it false, which turns unseen tracking off there.
        /// </summary>
        bool itemAppearingFirstTime = true;
        MyLabel lblEmptyMessage = new MyLabel()
        {
            Text = "No Post is available for you",
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            IsVisible = false
        };
        ActivityIndicator AILoader = new ActivityIndicator()
        {
            Color = CustomColors.PrimaryColorHex,
            HeightRequest = 50,
            WidthRequest = 50,
            MinimumHeightRequest = 50,
            MinimumWidthRequest = 50,
            IsRunning = true,
            IsVisible = false,
        };

        /// <summary>
        /// Requests one page of posts, stores the user, challenge and tracker data that comes with
        /// it in Settings, and appends the posts. A true showPopup covers the page with the loading
        /// view. The pageNumber parameter hides the field of the same name.
        /// </summary>
        public async Task LoadData(bool showPopup = true, int pageNumber = 1)
        {
            try
            {
                if (showPopup)
                    ShowPopup(progressLoadingView);

                var input = new BaseCommunityInput()
                {
                    Username = Helpers.Settings.UserName,
                    PageNumber = pageNumber,
                    AppName = ServiceHelper.AppName,
                };
                // Cleared before the request and set again in finally, so the paging guard in
                // ItemAppearing stays closed for the whole load, even when it fails.
                NewFeedAdded = false;
                var data = new Views.Activities.FeedPost.Model.DisplayFeedViewModel();
                data = await feedPostServices.GetPostByUser(input);

                // A missing response or any reported error skips every update below and shows the
                // errors instead.
                if (data.IsNotNull() && data.Errors.IsNullOrEmpty())
                {
                    Helpers.Settings.TrackerActivityData = data.TrackerActivities;
                    Helpers.Settings.ChallengeStartDate = data.StartDate;
                    Helpers.Settings.ChallengeEndDate = data.EndDate;
                    // On iOS, each stored Apple Health last-sync date is compared with the
                    // server's by calendar day only. Where they differ, the matching query-running
                    // flag is cleared, and then the server's sync data replaces the stored one.
                    if (data.AppleHealthLastSync.IsNotNull() && Device.RuntimePlatform == "iOS")
                    {
                        if (Helpers.Settings.AppleHealthLastSync.Workout.LastSyncDate.Date != data.AppleHealthLastSync.Workout.LastSyncDate.Date)
                        {
                            MethodExtensions.WorkoutQueryRunning = false;

                        }
                        if (Helpers.Settings.AppleHealthLastSync.Steps.LastSyncDate.Date != data.AppleHealthLastSync.Steps.LastSyncDate.Date)
                        {
                            MethodExtensions.StepCountQueryRunning = false;

                        }
                        if (Helpers.Settings.AppleHealthLastSync.ActivityTime.LastSyncDate.Date != data.AppleHealthLastSync.ActivityTime.LastSyncDate.Date)
                        {
                            MethodExtensions.ActiveTimeQueryRunning = false;

                        }
                        if (Helpers.Settings.AppleHealthLastSync.Calories.LastSyncDate.Date != data.AppleHealthLastSync.Calories.LastSyncDate.Date)
                        {
                            MethodExtensions.ActiveEnergyBurnedQueryRunning = false;

                        }
                        if (Helpers.Settings.AppleHealthLastSync.FlightsStairs.LastSyncDate.Date != data.AppleHealthLastSync.FlightsStairs.LastSyncDate.Date)
                        {
                            MethodExtensions.FlightsStairs = false;

                        }
                        if (Helpers.Settings.AppleHealthLastSync.WheelchairPush.LastSyncDate.Date != data.AppleHealthLastSync.WheelchairPush.LastSyncDate.Date)
                        {
                            MethodExtensions.PushCountQueryRunning = false;
                        }
                        if (Helpers.Settings.AppleHealthLastSync.WheelchairDistance.LastSyncDate.Date != data.AppleHealthLastSync.WheelchairDistance.LastSyncDate.Date)
                        {
                            MethodExtensions.WheelchairDistance = false;

                        }
                        Helpers.Settings.AppleHealthLastSync = data.AppleHealthLastSync;
                    }
                   
                    // There are three iOS cases. If the server and the device both report Apple
                    // Health connected, trackers are notified when there is activity data. If only
                    // the server reports it connected, HealthKit permission is requested: a grant
                    // marks it connected and notifies, and a denial disconnects the tracker on the
                    // server. If the server reports it disconnected, the local flag is set to
                    // match.
                    if (Device.RuntimePlatform == "iOS" && data.IsAppleHealthTrackerConnected && Helpers.Settings.IsAppleHealthConnected)
                    {
                        if (Helpers.Settings.TrackerActivityData.IsNotNullAndEmpty())
                            MessagingCenter.Send(this, "TrackerUpdated");
                    }
                    else if (Device.RuntimePlatform == "iOS" && data.IsAppleHealthTrackerConnected && !Helpers.Settings.IsAppleHealthConnected)
                    {
                        DependencyService.Get<Helpers.IHealthKitData>().GetHealthPermissionAsync(async result =>
                        {
                            if (result)
                            {
                                Helpers.Settings.IsAppleHealthConnected = true;
                                if (Helpers.Settings.TrackerActivityData.IsNotNullAndEmpty())
                                    MessagingCenter.Send(this, "TrackerUpdated");
                            }
                            else
                            {
                                await new FitnessTrackerService().DisconnectTrackerDetails(Helpers.Settings.UserName, TrackerType.AppleHealthTracker.ToString());

                            }
                        });
                    }
                    else if (Device.RuntimePlatform == "iOS" && !data.IsAppleHealthTrackerConnected)
                    {
                        Helpers.Settings.IsAppleHealthConnected = data.IsAppleHealthTrackerConnected;

                    }
                    Helpers.Settings.UserId = data.UserId;
                    Helpers.Settings.CurrentCommunityCurrentMemberId = data.MemberId;
                    // Only an empty first page shows the empty message. An empty later page has a
                    // count of 0, which is below pageSize, so it just ends paging and keeps the
                    // list.
                    if (data.Posts.IsNullOrEmpty() && pageNumber == 1)
                    {
                        lblEmptyMessage.IsVisible = true;
                        lvFeedPost.IsVisible = false;
                    }
                    else
                    {
                        lblEmptyMessage.IsVisible = false;
                        lvFeedPost.IsVisible = true;

                        // A collection that is null or empty is replaced with a new one, and the
                        // setter announces the change to the binding.
                        if (FeedPostItems.IsNullOrEmpty())
                        {
                            FeedPostItems = new ObservableCollection<PostDocument>();
                        }

                        App.HasCommunity = data.hasCommunities;
                        // During a refresh, page 1 replaces the current items instead of being
                        // appended after them.
                        if (IsRefreshing)
                        {
                            NoMoreFeed = false;
                            FeedPostItems.Clear();
                        }

                        if (data.Posts.Count < pageSize)
                        {
                            NoMoreFeed = true;
                        }

                        foreach (var newFeed in data.Posts)
                        {
                            // FeedId falls back to Id before Id itself is filled in. A post
                            // missing both keeps an empty FeedId and gets a generated Id such as
                            // "post1", then "post2". The postId counter never resets, so generated
                            // Ids stay unique for the page's lifetime, which the last-item check
                            // in ItemAppearing relies on.
                            newFeed.FeedId = newFeed.FeedId.IsNullOrEmpty() ? newFeed.Id : newFeed.FeedId;
                            if (newFeed.Id.IsNullOrEmpty())
                                newFeed.Id = string.Format("post{0}", postId++);
                            FeedPostItems.Add(newFeed);
                        }
                        // The server's unread count overwrites the local one, and the footer badge
                        // is redrawn from it.
                        Settings.UnReadNotification = data.FeedUnreadCount;
                        footerView.updateNotification();
                    }
                    var model = new DisplayFeedInput()
                    {
                        UserName = Helpers.Settings.UserName,
                        AppName = ServiceHelper.AppName,

                    };
                    // The update runs without being awaited, so its failures do not reach the
                    // catch below.
                    _ = feedPostServices.UpdateUsersUnReadFeedCount(model);
                }
                else
                {
                    await MethodExtensions.ErrorMessage(data?.Errors);
                }
                NewFeedAdded = true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
            finally
            {
                if (showPopup)
                    ClosePopup();
                // Clearing this flag stops OnAppearing from triggering another refresh until
                // something sets it again.
                MethodExtensions.RefreshFeedList = false;
                NewFeedAdded = true;
            }
            // Runs after every load, whether or not it succeeded. The popup is shown on the
            // current page of the NavigationPage at the application root, and any failure closes
            // the popup and is logged.
            try
            {
                if (!privacyOptin)
                {
                    ClosePopup();
                    PrivacyPolicySubView subView = new PrivacyPolicySubView(privacyPolicyUrl, privacyPolicyName);
                    subView.Success += SubView_Success;
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(subView, 0, 0, true);
                }
            }
            catch (Exception ex)
            {
                ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Removes only the first item whose FeedId matches. An unknown id leaves the list
        /// unchanged.
        /// </summary>
        public void RemoveFeed(string feedId)
        {
            try
            {
                var feedObj = FeedPostItems.FirstOrDefault(x => x.FeedId == feedId);
                if (feedObj.IsNotNull())
                    FeedPostItems.Remove(feedObj);
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Each read of the property builds a new Command. IsRefreshing is set first so LoadData
        /// clears the list. UpdateFeedCount is not awaited, but it reduces the unread count before
        /// its first await, which happens before LoadData overwrites that count with the server's
        /// value.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                try
                {
                    return new Command(async () =>
                    {
                        IsRefreshing = true;
                        pageNumber = 1;
                        UpdateFeedCount(true);
                        await LoadData(false, pageNumber);
                        IsRefreshing = false;
                    });
                }
                catch (Exception ex)
                {
                    ExceptionHelper.CommanException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// The popup reports whether the user opted in. Once true, later loads stop showing the
        /// popup.
        /// </summary>
        private void SubView_Success(object sender, bool e)
        {
            try
            {
                privacyOptin = e;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        int postId = 1;
        /// <summary>
        /// A post that shows unread is marked read locally and its id is queued for reporting. If
        /// the paging guards allow it and the item's Id equals the last item's Id, the next page
        /// loads while the small loader shows. For example, with 10 items, showing item 10 requests
        /// page 2.
        /// </summary>
        private async void TeamMemberListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                var feedObj = (PostDocument)e.Item;
                if (!feedObj.IsRead)
                {
                    ReadFeedIds.Add(feedObj.FeedId);
                    feedObj.IsRead = true;
                }
                if (!NoMoreFeed && !IsRefreshing && NewFeedAdded)
                {
                    if (feedObj.Id == FeedPostItems[FeedPostItems.Count - 1].Id)
                    {
                        AILoader.IsVisible = true;
                        await LoadData(showPopup: false, ++pageNumber);
                        AILoader.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }


        /// <summary>
        /// Before the first real scroll on non-Android, each item that leaves the screen is
        /// recorded once as unseen. On Android the flag is turned off first, so nothing is recorded
        /// there.
        /// </summary>
        void LvFeedPost_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    itemAppearingFirstTime = false;
                }

                if (itemAppearingFirstTime)
                {
                    var feedObj = (PostDocument)e.Item;
                    if (!DisappearUnseenFeedIds.Contains(feedObj.FeedId))
                    {
                        DisappearUnseenFeedIds.Add(feedObj.FeedId);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// The first positive scroll on non-Android removes the unseen ids from ReadFeedIds and
        /// ends this tracking. For example, ReadFeedIds [a, b, c] with unseen [c] becomes [a, b].
        /// </summary>
        void LvFeedPost_Scrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    itemAppearingFirstTime = false;
                }

                if (itemAppearingFirstTime)
                {
                    if (e.ScrollY > 0)
                    {
                        itemAppearingFirstTime = false;
                        ReadFeedIds = ReadFeedIds.Where(x => !DisappearUnseenFeedIds.Any(y => y == x)).ToList();

                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Each appearance starts a fresh read list. An empty feed loads page 1 without awaiting
        /// it, and an existing feed refreshes only when RefreshFeedList is set.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ReadFeedIds = new List<string>();
            if (FeedPostItems.IsNullOrEmpty())
            {
                pageNumber = 1;
                LoadData(true, 1);
            }
            else
            {
                if (MethodExtensions.RefreshFeedList)
                    RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// Reports the posts read during this visit before the page goes away, then forces a
        /// garbage collection.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UpdateFeedCount();
            GC.Collect();
        }



        /// <summary>
        /// Duplicates are removed first, and the unread counter drops by the number of distinct
        /// ids. For example, a counter of 5 with ReadFeedIds [a, a, b] becomes 3. A
        /// NotificationArrived message is sent with a newly built page as its sender, the ids are
        /// posted to the server, and the list is cleared. Both branches of isfromRefresh make the
        /// same call.
        /// </summary>
        private async void UpdateFeedCount(bool isfromRefresh = false)
        {
            try
            {
                ReadFeedIds = ReadFeedIds.Distinct().ToList();
                if (ReadFeedIds.Count > 0)
                {
                    var viewedfeedModel = new DisplayFeedInput()

                    {
                        UserName = Helpers.Settings.UserName,
                        FeedIds = ReadFeedIds
                    };
                    Settings.UnReadNotification -= ReadFeedIds.Count;
                    try
                    {
                        MessagingCenter.Send(new FeedPostListPage(true, "", null), "NotificationArrived");
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.CommanException(ex);
                    }

                    if (isfromRefresh)
                        await feedPostServices.UsersFeedSubscriptionUpdate(viewedfeedModel);
                    else
                        await feedPostServices.UsersFeedSubscriptionUpdate(viewedfeedModel);
                    ReadFeedIds.Clear();
                }

                if (DisappearUnseenFeedIds.IsNotNullAndEmpty())
                {
                    // All is used only to visit every item, since the lambda always returns true.
                    // Items recorded as unseen get IsRead false again, so they can be counted on a
                    // later appearance.
                    FeedPostItems.All(x =>
                    {
                        if (DisappearUnseenFeedIds.Any(y => y == x.FeedId))
                            x.IsRead = false;
                        return true;
                    });

                    DisappearUnseenFeedIds = new List<string>();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }


        /// <summary>
        /// Clearing the selection keeps no row highlighted, so tapping the same post again raises
        /// the event again.
        /// </summary>
        private void TeamMemberListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            lvFeedPost.SelectedItem = null;
        }

        void SaveContentWidth(object sender, EventArgs e)
        {
            Settings.ContentWidth = Content.Width.ToString();
        }
    }

    /// <summary>
    /// Holds layout constants for the feed's separators. The color is a static field rather than a
    /// const because Color is a struct, and C# const only allows built-in types.
    /// </summary>
    public class FeedPostConfig
    {
        public static Color FeedPostSeparatorColor = CustomColors.IXVODEXLightGrayV10;
        public const double FeedPostSeparatorHeight = 10;

        public const double FooterSeparatorHeight = 1;
    }
}
