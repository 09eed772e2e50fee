/*
 * Handles the taps on the community detail page and builds some of its dynamic parts. Feature
 * tiles, see-more labels and team rows each lead to their own page, sponsor ad tiles are filled
 * in, and community categories are shown as rows that expand. Each control carries its data in
 * StyleId and ClassId: StyleId names the activity type, and ClassId holds either a pipe-separated
 * record or a link. Several handlers read the page's shared responce field for the network code or
 * the admin flag, and they share the progressLoadingView popup through ShowPopup and ClosePopup.
 * SetAdImages has to run before AdClickTRG_Tapped can find a link, since that handler reads what
 * SetAdImages stored.
 */
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Finder;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Linq;
using Xamarin.Forms;
using FFImageLoading.Forms;
using RenraRix.ViewModels;
using RenraRix.Views.Activities.Membership;
using RenraRix.Views.Activities.Leaderboards;
using RenraRix.Views.ActivityFinder;
using RenraRix.Views.Activities.Events;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        /// <summary>
        /// The tile's StyleId picks the activity type, and its ClassId is a pipe-separated record:
        /// 0 feature id, 1 active flag, 2 resource type, 3 name, 4 status, 5 group id, 6 community
        /// flag, 7 sub-community id, 8 mobile-supported category flag. For example,
        /// "12|yes|MultipleRows|Name|Active|g1|False||true" splits into nine parts.
        /// </summary>
        async void FeatureItemTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Grid obj = sender as Grid;

                var data = obj.ClassId.Split('|');

                var featureId = data[0];
                var isActive = data[1];
                var resourceType = data[2];
                // Status and group id are read only when the split's count passes these checks;
                // otherwise each is empty. An empty status never equals Active, so that case takes
                // the group-page branch.
                var status = data.Count() >= 4 ? data[4] : string.Empty;
                var groupId = data.Count() >= 5 ? data[5] : string.Empty;
                // Segment 8 is read without a length check, so the ClassId must have at least nine
                // segments; a shorter one throws here and ends in the catch.
                var isCommunityMobileSupporttedCategory = data[8].ToBool();

                // Just Play
                if (obj.StyleId == ActivityType.Play.ToString())
                {
                    await Navigation.PushAsync(new JustPlayInfo(featureId));
                }
                // Tournament
                else if (obj.StyleId == ActivityType.Tournament.ToString())
                {
                    // Tournament, ladder and league all follow this pattern. A flag other than
                    // "yes" shows the subscription lock alert. An Active status opens the display
                    // page. Any other status opens the group-play page, but only when a group id
                    // is present.
                    if (isActive == "yes")
                    {
                        if (status == ActivityState.Active.ToString())
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new TournamentDisplay(featureId, null, isCommunityMobileSupporttedCategory));
                        }
                        else
                        {
                            if (groupId.IsNotNullAndEmpty()) await groupId.OpenGroupPlayDetailPage();
                        }
                    }
                    else
                    {
                        // The alert is raised on the current page of the main NavigationPage. This
                        // needs MainPage to be a NavigationPage whose current page is a
                        // CustomContentPage; otherwise the cast throws into the catch.
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }

                }
                else if (obj.StyleId == ActivityType.Ladder.ToString())
                {
                    if (isActive == "yes")
                    {
                        if (status == ActivityState.Active.ToString())
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new PlayerLadderDisplay(featureId, null, null, isCommunityMobileSupporttedCategory));
                        }
                        else
                        {
                            if (groupId.IsNotNullAndEmpty()) await groupId.OpenGroupPlayDetailPage();
                        }

                    }
                    else
                    {
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }

                }
                else if (obj.StyleId == ActivityType.League.ToString())
                {
                    if (isActive == "yes")
                    {
                        if (status == ActivityState.Active.ToString())
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new PlayerLeagueDisplay(featureId, isCommunityMobileSupporttedCategory));
                        }
                        else
                        {
                            if (groupId.IsNotNullAndEmpty()) await groupId.OpenGroupPlayDetailPage();
                        }
                    }
                    else
                    {
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }

                }
                else if (obj.StyleId == ActivityType.Leaderboard.ToString())
                {
                    // Leaderboards ignore status: the resource type alone chooses the page, and
                    // "MultipleRows" leads to the multi-target result.
                    if (isActive == "yes")
                    {
                        if (resourceType.Equals("MultipleRows"))
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new LeaderboardMultiTargetResult(featureId, obj.StyleId, isCommunityMobileSupporttedCategory));
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new LeaderboardSingleRowResult(featureId, obj.StyleId, isCommunityMobileSupporttedCategory));
                        }
                    }
                    else
                    {
                        await ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert(ApplicationConfiguration.SubscriptionLockTitleApp, ApplicationConfiguration.SubscriptionLockDescriptionApp, "Ok");
                    }

                }
                else if (obj.StyleId == ActivityType.MembershipDue.ToString())
                {
                    // Boolean.Parse accepts only "True" or "False", ignoring case and surrounding
                    // whitespace; any other text throws into the catch.
                    var isCommunity = (Boolean.Parse(data[6]));
                    if (isCommunity)
                    {
                        // For a community record, SetSubCommunity runs before the group page opens
                        // with the sub-community id from segment 7. Here the feature id itself
                        // serves as the group id.
                        MethodExtensions.SetSubCommunity();
                        var subCommunityId = data[7];
                        await featureId.OpenGroupPlayDetailPage(communityId: subCommunityId);
                    }
                    else
                    {
                       await featureId.OpenGroupPlayDetailPage();
                    }
                    
                     
                }
                else if(obj.StyleId == ActivityType.Membership.ToString())
                {
                    // The network code comes from the page's responce field, so that field must be
                    // loaded before this branch runs.
                    await Application.Current.MainPage.Navigation.PushAsync(new MembershipDetailPage(featureId, responce.NetworkCode));
                }
                else if(obj.StyleId == ActivityType.Events.ToString())
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new EventsDisplayPage(featureId, 0, false, isCommunityMobileSupporttedCategory));
                }
                else if (obj.StyleId == ActivityType.EventContainer.ToString())
                {
                    // The URL is built from the server URL, the community slug, the id and the
                    // feature id. For example, slug "abc", id "42" and feature "7" give ServerUrl
                    // + "abc/42/event-displaycontainer?innerId=7".
                    await Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.ActivityFinder.SynorexFinderAutoLoginWebViewPage(ServiceHelper.ServerUrl + Helpers.Settings.CurrentCommunitySlug + "/" + Helpers.Settings.CurrentCommunityIdWithoutCollection + "/event-displaycontainer?innerId=" + featureId, "", false, false, default(FinderWebViewEntryPoint), true, App.IsFromApp));
                }
                else if (obj.StyleId == ActivityType.PointsCompetition.ToString())
                {
                    // A points competition passes its name from segment 3 and its feature id as
                    // the value of a list item.
                    SelectListItem model = new SelectListItem();
                    model.Text = data[3];
                    model.Value = featureId;
                    await Application.Current.MainPage.Navigation.PushAsync(new PointsTableDisplayPage(model,true));
                }

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// The team id sits in the row's ClassId. Details with fixture dates are fetched for the
        /// signed-in user, and the team hub opens only when the service returns a result.
        /// </summary>
        async void TeamTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                StackLayout obj = sender as StackLayout;
                if (obj.IsNotNull())
                {

                    FilterTeamListInputForSingleTeam info = new FilterTeamListInputForSingleTeam();
                    info.TeamId = obj.ClassId;
                    info.Username = Helpers.Settings.UserName;
                    // The finally block closes this popup on every exit: after success, after the
                    // early return on a null response, after an exception, and also when the
                    // sender is not a StackLayout.
                    ShowPopup(progressLoadingView);
                    var responce = await TeamServices.GetTeamDetailWithFixtureDates(info);
                    if (responce.IsNull())
                    {
                        return;
                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new TeamHubPage(responce, false));
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
            finally { ClosePopup(); }
        }

        void RewardTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The push is not awaited, so this try only catches exceptions raised while the
                // page is built or the push starts. The other non-async handlers here behave the
                // same way.
                Application.Current.MainPage.Navigation.PushAsync(new RewardsListPage(true));
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        void SeeAllActivityTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                MyLabel obj = sender as MyLabel;
                // A missing or non-MyLabel sender falls back to the "Signups" list, so the handler
                // also works when the sender is not a label.
                if (obj.IsNull()) obj = new MyLabel { ClassId = "Signups" };
                Application.Current.MainPage.Navigation.PushAsync(new SignupListPage(obj.ClassId));

            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        void SeeAllTeamTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new NewTeamListPage(false));
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }
        void SeeFixtireTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new AllFixtureList());
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// The label's StyleId picks which list page opens; a StyleId that matches no branch does
        /// nothing.
        /// </summary>
        void SeeMoreTGR_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                Label obj = sender as Label;

                if (obj.StyleId == ActivityType.Play.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new JustPlayList());
                }
                else if (obj.StyleId == ActivityType.Tournament.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new TournamentList());
                }
                else if (obj.StyleId == ActivityType.Signup.ToString())
                {
                    // Signup and Course pass the label's own ClassId to SignupListPage, while
                    // Courses and Volunteering pass fixed names.
                    Application.Current.MainPage.Navigation.PushAsync(new SignupListPage(obj.ClassId));
                }
                else if (obj.StyleId == ActivityType.Ladder.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new LadderList());
                }
                else if (obj.StyleId == ActivityType.League.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new PlayerLeagueList());
                }
                else if (obj.StyleId == ActivityType.Leaderboard.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new LeaderboardsList());
                }
                else if (obj.StyleId == ActivityType.NewLeaderboard.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new NewLeaderboardsList(false));
                }
                else if (obj.StyleId == ActivityType.Course.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new SignupListPage(obj.ClassId));

                }
                else if (obj.StyleId == ActivityType.Courses.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Courses"));
                }
                else if (obj.StyleId == ActivityType.Volunteering.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new SignupListPage("Volunteering"));
                }
                else if (obj.StyleId == ActivityType.MembershipDue.ToString()
                     || obj.StyleId == ActivityType.Membership.ToString())
                {
                    // Both membership types open the same list, using the network code from the
                    // page's responce field.
                    Application.Current.MainPage.Navigation.PushAsync(new MembershipListPage(responce.NetworkCode, true));
                }
                else if (obj.StyleId == ActivityType.Events.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new EventsListPage());
                }
                else if (obj.StyleId == ActivityType.EventContainer.ToString())
                {
                  Application.Current.MainPage.Navigation.PushAsync(new RenraRix.Views.Activities.Events.EventContainerListPage(false));
                }
                else if(obj.StyleId == ActivityType.PointsCompetition.ToString())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new PointsTableListPage());
                }
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }
        }

        /// <summary>
        /// The method fills up to two ad tiles from the sponsor list and shows the tile grid once a
        /// tile has been added. Each tile frame keeps its sponsor link in ClassId, where
        /// AdClickTRG_Tapped reads it.
        /// </summary>
        private void SetAdImages(DisplaySponsor model)
        {
            try
            {
                // Nothing is shown for a null model, an empty sponsor list, or when the loaded
                // network data marks the user as a network admin.
                if (model.IsNull() || model.Sponsors.IsNullOrEmpty() || responce.IsNetworkAdmin) return;

                // In full-tile mode only the first sponsor is used, and its frame spans both grid
                // columns.
                if (model.IsFullTileActive)
                {
                    if (model.Sponsors[0].App.IsNotNull() && model.Sponsors[0].App.Url.IsNotNullOrEmpty())
                    {
                        // new Uri throws for a relative or malformed URL. That exception goes to
                        // the catch, and any tiles not yet added stay out.
                        AdTileFullImage.Source = ImageSource.FromUri(new Uri(model.Sponsors[0].App.Url));
                        AdTileFullImageFrm.ClassId = model.Sponsors[0].Link;
                        AdTileGrid.Children.Add(AdTileFullImageFrm, 0, 0);
                        Grid.SetColumnSpan(AdTileFullImageFrm, 2);
                        AdTileGrid.IsVisible = true;
                    }
                }
                else
                {
                    if (model.Sponsors[0].App.IsNotNull() && model.Sponsors[0].App.Url.IsNotNullOrEmpty())
                    {
                        AdTile1Image.Source = ImageSource.FromUri(new Uri(model.Sponsors[0].App.Url));
                        AdTile1ImageFrm.ClassId = model.Sponsors[0].Link;
                        AdTileGrid.Children.Add(AdTile1ImageFrm, 0, 0);
                        AdTileGrid.IsVisible = true;
                    }
                    // The second tile needs at least two sponsors. With one sponsor, only tile 1
                    // is placed, in column 0.
                    if (model.Sponsors.Count > 1 && model.Sponsors[1].App.IsNotNull() && model.Sponsors[1].App.Url.IsNotNullOrEmpty())
                    {
                        AdTile2Image.Source = ImageSource.FromUri(new Uri(model.Sponsors[1].App.Url));
                        AdTile2ImageFrm.ClassId = model.Sponsors[1].Link;
                        AdTileGrid.Children.Add(AdTile2ImageFrm, 1, 0);
                        AdTileGrid.IsVisible = true;
                    }
                }

            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// The link opens only when the frame's ClassId is non-empty, which happens when
        /// SetAdImages gave that sponsor a link.
        /// </summary>
        void AdClickTRG_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                CustomFrame obj = sender as CustomFrame;
                if (obj.ClassId.IsNotNullOrEmpty())
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(obj.ClassId, false));
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// One collapsible block is built per category: a header row with the name, the count and
        /// an arrow, and a hidden list below it. The block is appended to stkFeature, so each call
        /// adds one more category.
        /// </summary>
        private void LoadCommunity(CommunityCategorySettings communityWithFeatureDetails)
        {
            try
            {
                MyLabel lblCommunityCategoryName = new MyLabel
                {
                    Text = communityWithFeatureDetails.Name,
                    Style = CustomStyles.NetworkCategoryLabelStyle
                };

                MyLabel lblCommunityCategoryNumber = new MyLabel
                {
                    Style = CustomStyles.AppNavMyLabelStyle,
                    Text = $"{communityWithFeatureDetails.CommunitiesCount} Communities"
                };

                StackLayout stkCommunityCategory = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Margin = new Thickness(20, 10, 0, 10),
                    Children = { lblCommunityCategoryName, lblCommunityCategoryNumber }
                };

                MyImage imgCommunityCategoryRightArrow = new MyImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Source = "right_arrow.png",
                    TintColor = Color.Black,
                    HeightRequest = 10,
                    WidthRequest = 10,
                    Margin = new Thickness(0, 0, 15, 0)
                };

                // Column 0 sizes itself to the text, and column 1 takes the rest of the width for
                // the arrow. The ClassId packs the category id and the network code, for example
                // "c5|N1", which the tap handler splits again.
                Grid grdStkCommunityCategory = new Grid
                {
                    ColumnSpacing = 10,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions = {
                       new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },

                    BackgroundColor = Color.White,
                    ClassId = communityWithFeatureDetails.Id + "|" + responce.NetworkCode,
                    RowSpacing = 0,
                    Children = {
                        {stkCommunityCategory,0,0 },
                        {imgCommunityCategoryRightArrow,1,0 }
                }
                };


                // The list starts hidden and empty, and it is filled only the first time the
                // category is expanded.
                StackLayout stkCommunityMain = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    IsVisible = false,
                };

                TapGestureRecognizer grdCommunityCategoryClicked = new TapGestureRecognizer();
                grdStkCommunityCategory.GestureRecognizers.Add(grdCommunityCategoryClicked);

                // Each tap toggles the list. Expanding shows it and turns the arrow 90 degrees;
                // collapsing hides it and sets the rotation back to 0.
                grdCommunityCategoryClicked.Tapped += async (sender, e) =>
                {
                    try
                    {
                        if (!stkCommunityMain.IsVisible)
                        {
                            stkCommunityMain.IsVisible = true;
                            imgCommunityCategoryRightArrow.Rotation = 90;

                            // Loaded communities are kept and reused on later expansions. If the
                            // fetch returns nothing, the list keeps zero children, so the next
                            // expansion fetches again.
                            if (stkCommunityMain.Children.Count == 0)
                            {
                                // The sender is the header grid, so its ClassId gives the category
                                // id in part 0 and the network code in part 1.
                                var selectedItems = (sender as Grid).ClassId.Split('|');
                                var info = new CommunityListInputForApp
                                {
                                    Id = communityId,
                                    CategoryId = selectedItems[0],
                                    Username = Helpers.Settings.UserName,
                                    AppName = ServiceHelper.AppName,
                                    NetworkCode = selectedItems[1]
                                };
                                // The popup is closed straight after the await. If the call
                                // throws, the catch below closes it.
                                ShowPopup(progressLoadingView);
                                // This local responce hides the page's responce field within this
                                // block.
                                var responce = await cs.GetCommunitiesByCategory(info);
                                ClosePopup();
                                if (responce.IsNotNullAndEmpty())
                                    stkCommunityMain.Children.Add(AddCategoryCommunityUI(responce));
                            }
                        }
                        else
                        {
                            if (stkCommunityMain.IsVisible)
                            {
                                stkCommunityMain.IsVisible = false;
                                imgCommunityCategoryRightArrow.Rotation = 0;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Closing here covers a failure between ShowPopup and ClosePopup, so the
                        // loading popup does not stay open.
                        ClosePopup();
                        ex.CommanException();
                    }

                };

                StackLayout stk = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children = { grdStkCommunityCategory, stkCommunityMain }
                };
                stkFeature.Children.Add(stk);
            }
            catch (Exception ex)
            {
                ex.CommanException();
            }

        }
    }
}
