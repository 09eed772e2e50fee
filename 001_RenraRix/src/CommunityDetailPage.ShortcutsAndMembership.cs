/*
 * Partial CommunityDetailPage code that turns taps on the community's shortcut tiles and feature
 * items into pages pushed onto the application's main navigation stack. It also builds a
 * challenges section into the feature stack and runs the join, follow, unfollow, leave and view
 * actions for a pinned community. Several handlers read the `responce` member, and the tiles that
 * depend on it do nothing until it is set. OnAppearing subscribes to the app resume event and
 * refreshes the details on the first appearance or after a favourite change, and each resume
 * refreshes them again. Most handlers pass exceptions to ExceptionHelper.CommanException rather
 * than letting them escape the UI event.
 */
using FFImageLoading.Forms;
using Plugin.DeviceInfo;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using RenraRix.Views.Activities.Events;
using RenraRix.Views.Activities.Leaderboards;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using System.Timers;
using Microsoft.AppCenter.Crashes;
using RenraRix.ViewModels.Community;
using RenraRix.Common.Models.Community;
using System.ComponentModel;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        /// <summary>
        /// Reapplies the banner background once the network banner reports success; the bool
        /// argument is not read.
        /// </summary>
        private void NetworkBanner_Success(object sender, bool e)
        {
            networkBanner.UpdateBannerBG();
        }
        /// <summary>
        /// Opens the signup list with the fixed "Volunteering" text, the same value the Volunteer
        /// feature item passes in SelectedFeatureTGR_Tapped.
        /// </summary>
        private void SeeVolunteerTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The push task is not awaited, so the catch below sees only exceptions thrown
                // while the page is built or the push is started.
                Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Volunteering"));
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Opens the signup list with the fixed "Courses" text, matching the Courses feature item
        /// in SelectedFeatureTGR_Tapped.
        /// </summary>
        private void SeeCourseTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Courses"));
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Opens AboutCommunityPage with the flags (false, null, "", "", true); ViewCommunity opens
        /// the same page with (true, null, "", "", false).
        /// </summary>
        private void AboutTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new AboutCommunityPage(false, null, "", "", true));
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void PaymentTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The payment tile does nothing until the community response has been loaded into
                // `responce`.
                if (responce.IsNotNull())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.PaymentFlow.PaymentHomePage());
                }
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void NewsTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new NewsList(true));
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        private void LinksTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Both conditions must hold, so a loaded response with a null or empty QuickLinks
                // list makes the tap do nothing.
                if (responce.IsNotNull() && responce.QuickLinks.IsNotNullOrEmpty())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new QuickLinksPage(responce.QuickLinks));
                }
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Opens the member list; no community data is passed, unlike the links tile.
        /// </summary>
        private void MemberTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new MemberListPage());
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Recolours the six shortcut tiles; each argument is a hex colour string for
        /// Color.FromHex, such as "#FF0000", and a null or empty argument leaves that side of the
        /// tiles unchanged.
        /// </summary>
        private void UpdateTile(string tileTextColor, string tileBGColor)
        {

            if (tileTextColor.IsNotNullAndEmpty())
            {
                // A single chained assignment gives all six tile icons the same tint.
                MemberImg.TintColor = newsImg.TintColor = imgLink.TintColor = paymentImg.TintColor = aboutImg.TintColor = imgFixture.TintColor = Color.FromHex(tileTextColor);
            }
            if (tileBGColor.IsNotNullAndEmpty())
            {
                // The six tile frames share one background colour, set independently of the tint
                // above.
                frmMember.BackgroundColor = frmNews.BackgroundColor = frmLinks.BackgroundColor = frmPayment.BackgroundColor = frmAbout.BackgroundColor = frmFixture.BackgroundColor = Color.FromHex(tileBGColor);
            }
        }
        /// <summary>
        /// Centres a label vertically when its text contains "table" in any case, so "Points Table"
        /// is centred and "News" stays top-aligned.
        /// </summary>
        private void ItemName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Label label = sender as Label;

            // Only Text changes matter; other property notifications on the label are ignored.
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                label.VerticalTextAlignment = label.Text.ToLower().Contains("table") ? TextAlignment.Center : TextAlignment.Start;
            }
        }
        /// <summary>
        /// Maps a tapped feature item to its list page by activity type, checked in order. A type
        /// that matches no branch makes the tap do nothing.
        /// </summary>
        private async void SelectedFeatureTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tap gesture's CommandParameter is expected to carry the FeatureItem bound to
                // the tapped view.
                var FeatureItem = (e as TappedEventArgs).Parameter as FeatureItem;
                if (FeatureItem.Activitytype == ActivityType.JustPlay)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new JustPlayList());
                }
                else if (FeatureItem.Activitytype == ActivityType.TournamentRound)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new TournamentList());
                }
                else if (FeatureItem.Activitytype == ActivityType.News)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NewsList(true));
                }
                else if (FeatureItem.Activitytype == ActivityType.Ladder)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LadderList());
                }
                else if (FeatureItem.Activitytype == ActivityType.Membership)
                {
                    // Membership and Events pass the item's own display text as the signup filter,
                    // while Courses and Volunteer below pass fixed strings.
                    await Application.Current.MainPage.Navigation.PushAsync(new SignupListPage(FeatureItem.DisplayText));
                }
                else if (FeatureItem.Activitytype == ActivityType.Leaque)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PlayerLeagueList());
                }
                else if (FeatureItem.Activitytype == ActivityType.Payment)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.PaymentFlow.PaymentHomePage());
                }
                else if (FeatureItem.Activitytype == ActivityType.Leaderboards)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LeaderboardsList());
                }
                else if (FeatureItem.Activitytype == ActivityType.MemberShipPayment || FeatureItem.Activitytype == ActivityType.MembershipRenewal)
                {
                    // Membership payment and membership renewal open the same membership list,
                    // keyed by the network code from the loaded response.
                    await Application.Current.MainPage.Navigation.PushAsync(new MembershipListPage(responce.NetworkCode,true));
                }
                else if (FeatureItem.Activitytype == ActivityType.Events)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SignupListPage(FeatureItem.DisplayText));
                }
                else if (FeatureItem.Activitytype == ActivityType.Teams)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NewTeamListPage(false));
                }
                else if (FeatureItem.Activitytype == ActivityType.PointsTable)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PointsTableListPage());
                }
                else if (FeatureItem.Activitytype == ActivityType.EventList)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new EventsListPage());
                }
                else if (FeatureItem.Activitytype == ActivityType.Courses)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Courses"));
                }
                else if (FeatureItem.Activitytype == ActivityType.Volunteer)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Volunteering"));
                }
                else if (FeatureItem.Activitytype == ActivityType.Reward)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RewardsListPage(true));
                }
                else if (FeatureItem.Activitytype == ActivityType.Fixture)
                {
                    // Fixture opens the all-fixtures list with the tournament bracket
                    // qualification type and empty string arguments.
                    await Application.Current.MainPage.Navigation.PushAsync(new AllFixtureList(ActivityType.TournamentBracketQualification, string.Empty, string.Empty,string.Empty, 0, 1, null));
                }
                else if (FeatureItem.Activitytype == ActivityType.Challenges)
                {
                    // The page's communityId is passed as it is here, while the "See All" link in
                    // LoadChallengesDetails strips the collection name first.
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Challenges.ChallengeListPage(communityId, null));
                }
                else if (FeatureItem.Activitytype == ActivityType.PlayerStats)
                {
                    // Player stats is the only branch that hands the whole FeatureItem to the page
                    // it opens.
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Activities.PlayerStats.PlayerStatsList(FeatureItem));
                }
                else if (FeatureItem.Activitytype == ActivityType.Field)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Activities.Events.EventContainerListPage(false));
                }
                else if (FeatureItem.Activitytype == ActivityType.PartnershipLeaderboard)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Activities.Leaderboards.NewLeaderboardsList(false));
                }
            }
            catch
            (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Appends one challenges section to stkFeature: a header with the item's display text, a
        /// non-scrolling list of challenge rows, a "See All" link, and then a separator. Each call
        /// appends another section, so calling it twice shows the section twice.
        /// </summary>
        private void LoadChallengesDetails(IReadOnlyList<PartialChallengeModel> challenges, FeatureItem FeatureItem)
        {
            try
            {
                StackLayout stkMain = new StackLayout();

                ObservableCollection<SignUpNewSubView> signUpNewSubViews = new ObservableCollection<SignUpNewSubView>();
                // Scrolling is turned off on this list, so its visible height depends on the
                // explicit HeightRequest set below.
                CustomListView itemListview = new CustomListView();
                itemListview.ItemTemplate = new DataTemplate(typeof(SignupSubViewCell));
                itemListview.GroupHeaderTemplate = new DataTemplate(typeof(SignupSubViewCellHeader));
                itemListview.VerticalOptions = LayoutOptions.FillAndExpand;
                itemListview.HorizontalOptions = LayoutOptions.FillAndExpand;
                itemListview.SeparatorVisibility = SeparatorVisibility.None;
                itemListview.HasUnevenRows = true;
                itemListview.IsEnableScroll = false;
                itemListview.IsEnableVerticalScrollIndicator = false;
                itemListview.Margin = new Thickness(20, 5, 20, 5);
                stkMain.Children.Add(itemListview);

                foreach (var courseData in challenges)
                {
                    // Each row starts locked and is unlocked only when the subscription values
                    // allow it.
                    bool canNotOpenItem = true;
                    // && binds tighter than ||, so this is two separate tests. A
                    // non-ActivityTracker challenge opens when evidence-based is upgraded or its
                    // stripped id is in the free evidence-based ids. An ActivityTracker challenge
                    // uses the ActivityTracker counterparts. A null ChallengeSubscriptionValues
                    // keeps every row locked.
                    if(courseData.ChallengeType != ChallengeType.ActivityTracker && responce.ChallengeSubscriptionValues.IsNotNull() &&
                            (responce.ChallengeSubscriptionValues.HasUpgradedEvidenceBased || 
                             responce.ChallengeSubscriptionValues.FreeInstanceIdsEvidenceBased.Contains(courseData.Id.StripCollectionName()))
                    ||
                       courseData.ChallengeType == ChallengeType.ActivityTracker && responce.ChallengeSubscriptionValues.IsNotNull() &&
                            (responce.ChallengeSubscriptionValues.HasUpgradedActivityTracker ||
                             responce.ChallengeSubscriptionValues.FreeInstanceIdsActivityTracker.Contains(courseData.Id.StripCollectionName())))
                    {
                        canNotOpenItem = false;
                    }

                    // Each row keeps the full challenge model and a favourite input. The community
                    // id in that input is stripped of its collection name, while ActivityId keeps
                    // the challenge id unchanged.
                    signUpNewSubViews.Add(new SignUpNewSubView
                    {
                        ChallengeModel = courseData,
                        Title = courseData.Name,
                        AttendingCount = courseData.AttendingCount,
                        RemainingSport = courseData.RemainingSpot,
                        Price = courseData.Price,
                        DeadLineTime = courseData.Deadline,
                        BackgroundImagesource = courseData.HeaderImageUrl,
                        Date = courseData.Date,
                        Time = courseData.Time,
                        GroupPlayDate = courseData.GroupPlayDate,
                        CurrencySymbol = courseData.CurrencySymbol,
                        CanNotOpenItem = canNotOpenItem,
                        ManuallyFavoriteInput = new ManuallyFavoriteInput
                        {
                            CommunityId = MethodExtensions.StripCollectionName(Settings.CurrentCommunityId),
                            ActivityId = courseData.Id,
                            UserName = Settings.UserName,
                            ActivityType = FeatureItem.Activitytype,
                            IsFav = courseData.IsFavorite
                        }
                    });
                }

                // The source is a flat collection, so the group header template set above has no
                // groups to render.
                itemListview.ItemsSource = signUpNewSubViews;
                if (Settings.ContentWidth.IsNotNullOrEmpty())
                {
                    // The height per row is ContentWidth × 0.45 + 17. For ContentWidth "400" that
                    // is 180 + 17 = 197 per row, or 591 for three rows. A non-numeric width makes
                    // Convert.ToInt32 throw into the catch below.
                    itemListview.MinimumHeightRequest = itemListview.HeightRequest = (( Convert.ToInt32(Settings.ContentWidth) * 4.5 / 10 ) + 17 ) * signUpNewSubViews.Count;
                }

                var lblMyFeeds =  new MyLabel { Text = FeatureItem.DisplayText, Style = CustomStyles.FeatureBoldLabelStyle };
                StackLayout stkHeader = new StackLayout { Padding = 0, Spacing = 0, Margin = new Thickness(20, 10, 0, 10), Children = { lblMyFeeds } };


                MyLabel lblMore = new MyLabel();
                lblMore.Style = CustomStyles.MyTabHeaderLabelStyle;
                lblMore.HorizontalOptions = LayoutOptions.Center;
                lblMore.Margin = new Thickness(0, 10, 0, 10);
                // With the display text "Challenges", the link reads "See All Challenges >".
                lblMore.Text = "See All " + FeatureItem.DisplayText + " >";
                lblMore.FontSize = CustomFonts.H3;
                lblMore.ClassId = FeatureItem.DisplayText;
                var seemoreTGR = new TapGestureRecognizer();
                // The handler reads this.communityId when the link is tapped, not when the section
                // is built.
                seemoreTGR.Tapped += async (s, e) =>
                {
                    // This local shadows the field and holds the id with its collection name
                    // stripped.
                    var communityId = MethodExtensions.StripCollectionName(this.communityId);
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Challenges.ChallengeListPage(communityId));
                };
                lblMore.GestureRecognizers.Add(seemoreTGR);

                // Sets the order header, list, then link; the separator is added after this block.
                StackLayout stkMainMain = new StackLayout { Padding = 0, Spacing = 0, Children = { stkHeader, stkMain, lblMore } };
                stkFeature.Children.Add(stkMainMain);

                stkFeature.Children.Add(new ColoredSeparatorView(CustomColors.CustomCellDividerHex, 5));
            }
            catch
            (Exception ex)
            {
                // On failure any open popup is closed before the exception is reported, so a
                // loading overlay is not left on screen.
                ClosePopup();
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// Back goes to MyCommunitiesPage by pushing it when App.IsFromApp is false, and otherwise
        /// pops this page. Any failure is swallowed without a report.
        /// </summary>
        private async void HeaderView_BackHandler(object sender, bool e)
        {
            try
            {
                if (!App.IsFromApp)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MyCommunitiesPage());
                }
                else
                {
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
            }
            catch
            {
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The community selection is reset before any refresh below runs.
            MethodExtensions.ResetCommunityWithSubCommunity();
            // Removing the handler before adding it keeps repeated appearances from stacking
            // resume handlers.
            App.AppOnResume -= App_AppOnResume;
            App.AppOnResume += App_AppOnResume;

            // isFirstTime is cleared, so later appearances refresh only when
            // MethodExtensions.FavouriteActivityChanged is set.
            if (isFirstTime || MethodExtensions.FavouriteActivityChanged)
            {
                isFirstTime = false;
                RefreshCommunityDetail(); 
            }
            try
            {
                // The stack cleanup runs only when the page was not opened from MyPlay and the
                // finder page's IsFromFinder flag is false.
                if (!isFromMyPlay)
                {
                    if (!RenraRix.Views.ActivityFinder.SynorexFinderAutoLoginWebViewPage.IsFromFinder)
                    {
                        int count = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                        // The entry at count - 2 is the page directly beneath this one on the
                        // navigation stack.
                        var lastpage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[count - 2];
                        // Pages are compared by type name, so any page of the finder web view type
                        // is removed.
                        if (lastpage.GetType().Name == typeof(RenraRix.Views.ActivityFinder.SynorexFinderAutoLoginWebViewPage).Name)
                        {
                            (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(lastpage);
                            // After the removal the stack is recounted, so count - 2 now points at
                            // the page that lay under the finder page. If that page is another
                            // CommunityDetailPage it is removed too, and back then skips both.
                            count = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack.Count;
                            lastpage = (Application.Current.MainPage as NavigationPage).Navigation.NavigationStack[count - 2];
                            if (lastpage.GetType().Name == typeof(CommunityDetailPage).Name)
                            {
                                (Application.Current.MainPage as NavigationPage).Navigation.RemovePage(lastpage);
                            }
                        }
                    }
                }
            }
            catch
          (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Each app resume forces a refresh through RefreshCommunityDetail(true).
        /// </summary>
        private void App_AppOnResume()
        {
            try
            {
                RefreshCommunityDetail(true);
            }
            catch(Exception e)
            {
                ExceptionHelper.CommanException(e);
            }
        }
        /// <summary>
        /// Forces a garbage collection each time the page is hidden. The resume handler stays
        /// subscribed, so resumes still refresh this page while another page is on top.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }




        /// <summary>
        /// Join button handler. A ClassId of "requester" only shows the awaiting-approval message.
        /// Any other ClassId holds the community id before a '|', so "abc|xyz" joins "abc".
        /// </summary>
        private async void JoinCommunityButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                MyButton joinButton = sender as MyButton;
                if (joinButton.ClassId == "requester")
                {
                    await DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                }
                else
                {
                    await CommunityDetailPageViewModel.JoinCommunity(joinButton.ClassId.Split('|')[0]);
                    // The button is hidden only after the join call returns; if the call throws,
                    // the empty catch leaves it visible and shows nothing.
                    joinButton.IsVisible = false;
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Sends a follow request for the pinned community while a loading popup covers whichever
        /// page is current.
        /// </summary>
        private async void FollowCommunity(MyPinnedCommunityDetailForApp community)
        {
            string result = "";
            BaseCommunityInput input = new BaseCommunityInput();
            // Keeps the text after the first "/", so "CommunityDocuments/123" becomes "123". An id
            // without "/" gives IndexOf -1, so it is sent whole.
            input.Id = community.Id.Substring(community.Id.IndexOf("/")+1);
            input.RavenId = community.Id;
            input.Username = Settings.UserName;
            input.Slug = community.Slug;

            ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ShowPopup(progressLoadingView, true);
            // The popup is closed on the current page after the call, which may not be the page
            // that opened it.
            result = await cs.FollowCommunity(input);
            ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ClosePopup();
            // The result is compared with "success" in any case, and any other result text is
            // shown to the user as is.
            if (result.ToLower().Equals("success"))
            {
                await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", CustomStrings.CommunityFollowMessage + community.Name, "OK");
                // Only the local model is marked as followed, so bound views can update without a
                // reload.
                community.IsFollowerForAppOnly = true;
            }
            else
            {
                await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", result, "OK");
            }
        }

        /// <summary>
        /// Sets the shared current community settings before the push, so AboutCommunityPage reads
        /// this community and not the previous one.
        /// </summary>
        private async void ViewCommunity(MyPinnedCommunityDetailForApp community)
        {
            // The stored id gets the "CommunityDocuments" collection name, and the next line
            // stores the stripped form.
            Settings.CurrentCommunityId = community.Id.AddCollectionName("CommunityDocuments");
            Settings.CurrentCommunityIdWithoutCollection = community.Id.StripCollectionName();
            Settings.CurrentCommunityName = community.Name;
            await Application.Current.MainPage.Navigation.PushAsync(new AboutCommunityPage(true,null,"","",false));
        }

        /// <summary>
        /// Unfollows after the user confirms; answering NO makes no request.
        /// </summary>
        private async void UnfollowCommunity(MyPinnedCommunityDetailForApp community)
        {
            if (await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Alert", "Are you sure you want to stop following this community?", "YES", "NO"))
            {
                string result = "";
                BaseCommunityInput input = new BaseCommunityInput();
                // The id is trimmed after the first "/" the same way as in FollowCommunity.
                input.Id = community.Id.Substring(community.Id.IndexOf("/") + 1); 
                input.RavenId = community.Id;
                input.Username = Settings.UserName;
                input.Slug = community.Slug;
                ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ShowPopup(progressLoadingView, true);
                result = await cs.UnfollowCommunity(input);
                ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ClosePopup();
                if (result.ToLower().Equals("success"))
                {
                    // Unlike follow and leave, success here changes no flag on the local model.
                    await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", CustomStrings.CommunityUnFollowMessage + community.Name, "OK");
                }
                else
                {
                    await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", result, "OK");
                }
            }
        }

        /// <summary>
        /// Leaves the community after the user confirms, sending the trimmed id, slug and user name
        /// as separate arguments.
        /// </summary>
        private async void LeaveCommunity(MyPinnedCommunityDetailForApp community)
        {
            if (await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Alert", "Are you sure you want to leave this community?", "YES", "NO"))
            {
                string result = "";

                ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ShowPopup(progressLoadingView, true);
                result = await cs.LeaveCommunity(community.Id.Substring(community.Id.IndexOf("/") + 1), community.Slug, Settings.UserName);
                ((CustomContentPage)(Application.Current.MainPage as NavigationPage).CurrentPage).ClosePopup();

                if(result.ToLower().Equals("success"))
                {
                    await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", CustomStrings.CommunityLeaveMessage, "OK");
                    // On success only the local member flag is cleared; any other result text is
                    // shown unchanged.
                    community.IsMemberForAppOnly = false;
                }else
                {
                    await (Application.Current.MainPage as NavigationPage).CurrentPage.DisplayAlert("Information", result, "OK");
                }
            }
        }
    }
}
