/*
 * Builds the pinned-communities strip of the community detail page and handles taps on its cells.
 * LoadPinCommunity adds a header and the horizontal row of cells from AddCategoryCommunityUI to
 * stkFeature, and each cell keeps its community's identifying fields as a '|' string in its
 * ClassId. The tap handler rebuilds a community from that string and asks CommunityServices about
 * the user's membership. It then either opens the community or fills utilityPopup through
 * BindUtility and shows it. The same string is copied onto utilityPopup.ClassId, so
 * Popup_ItemSlected can rebuild the community and act on the chosen item title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.Helpers;
using RenraRix.Services;
using RenraRix.ViewModels.Community;
using RenraRix.Views.Challenges;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public partial class CommunityDetailPage : ViewModels.CustomContentPage
    {
        /// <summary>
        /// Returns a horizontally scrolling row with one cell per community. Each cell has a round
        /// avatar above a name of up to two lines, and every cell gets the same CommunityCatTGR
        /// recognizer. On a null or empty list the row comes back empty.
        /// </summary>
        private ScrollView AddCategoryCommunityUI(List<MyPinnedCommunityDetailForApp> communities)
        {
            StackLayout stkListingCells = new StackLayout() { Padding = new Thickness(0), Spacing = 0, Orientation = StackOrientation.Horizontal };
            ScrollView svListinCellsScroll = new ScrollView
            {
                Padding = new Thickness(10, 5, 10, 5),
                Content = stkListingCells,
                Orientation = ScrollOrientation.Horizontal
            };
            // If any community throws while its cell is built, the loop stops there. The scroll
            // view is still returned, holding only the cells added before the failure.
            try
            {
                if (communities.IsNotNullAndEmpty())
                {
                    foreach (var data in communities)
                    {
                        // With no banner colour the avatar frame stays white; otherwise the hex
                        // string from the model sets it.
                        var pinnedCommunityBGColor = Color.White;
                        if (data.CommunityBannerBackGroundColor.IsNotNullAndEmpty())
                        {
                            pinnedCommunityBGColor = Color.FromHex(data.CommunityBannerBackGroundColor);
                        }
                        // The ClassId packs Id, Name, Slug, CommunityCode and EnableFollow joined by
                        // '|'; both tap handlers split it back by position, so a '|' inside any of
                        // these values shifts the fields and the rebuilt community carries wrong data.
                        StackLayout stkData = new StackLayout() { Padding = new Thickness(0), Spacing = 0, ClassId = $"{data.Id}|{data.Name}|{data.Slug}|{data.CommunityCode}|{data.EnableFollow}" };
                        // The fixed width of 140 together with tail truncation gives every cell
                        // the same width, whatever the length of the name.
                        MyLabel lblTitle = new MyLabel { Style = CustomStyles.AppNavMyLabelStyle, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center , TextColor =Color.Black };
                        lblTitle.Text = data.Name;
                        lblTitle.FontSize = CustomFonts.H4;
                        lblTitle.MinimumWidthRequest = 140;
                        lblTitle.WidthRequest = 140;
                        lblTitle.LineBreakMode = LineBreakMode.TailTruncation;
                        lblTitle.MaxLines = 2;
                        StackLayout stkTitle = new StackLayout() { Padding = new Thickness(0), Spacing = 0, HorizontalOptions = LayoutOptions.Center };
                        stkTitle.Children.Add(lblTitle);

                        StackLayout stkTitleMain = new StackLayout() { Padding = new Thickness(0), Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.Fill };
                        stkTitleMain.Children.Add(stkTitle);

                        var stkCommunity = new RoundCommunityCellView();
                        // A missing avatar URL is replaced by a general one built from three
                        // ServiceHelper parts. The value is written back onto the model, so later
                        // readers of this object see the default rather than an empty value.
                        if (data.CommunityAvtarImageUrl.IsNullOrEmpty())
                        {
                            data.CommunityAvtarImageUrl = $"{ServiceHelper.BannerUrl}{ServiceHelper.CommunityGeneralUrl}{ServiceHelper.SmallAvtarName}";
                        }
                        // new Uri throws on a malformed address, which ends the loop through the
                        // outer catch.
                        stkCommunity.IconImage.Source = ImageSource.FromUri(new Uri(data.CommunityAvtarImageUrl));
                        stkCommunity.frmAvatar.BackgroundColor = pinnedCommunityBGColor;

                        ContentView ctvIconImage = new ContentView()
                        {
                            Content = stkCommunity,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };

                        stkData.Children.Add(ctvIconImage);
                        stkData.Children.Add(stkTitleMain);

                        stkData.GestureRecognizers.Add(CommunityCatTGR);
                        stkListingCells.Children.Add(stkData);
                    }
                }
            }
            catch (Exception ex)
            { }
            return svListinCellsScroll;
        }

        /// <summary>
        /// All cells share one recognizer, so the tapped cell arrives as sender, and its ClassId is
        /// the only thing that identifies the community.
        /// </summary>
        private async void CommunityCatTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                var sendr = sender as StackLayout;
                var arrValue = sendr.ClassId.Split('|');
                // The string is copied onto utilityPopup here so that Popup_ItemSlected can
                // rebuild the same community once an item is chosen.
                utilityPopup.ClassId = sendr.ClassId;
                MyPinnedCommunityDetailForApp community;
                try
                {
                    // A ClassId with fewer than five fields makes the indexing throw, and the tap
                    // is then ignored without a message.
                    community = new MyPinnedCommunityDetailForApp()
                    {
                        Id = arrValue[0],
                        Name = arrValue[1],
                        Slug = arrValue[2],
                        CommunityCode = arrValue[3],
                        EnableFollow = bool.Parse(arrValue[4])
                    };
                }
                catch (Exception ex)
                {
                    return;
                }
                if (community.IsNull())
                {
                    return;
                }
                // The progress popup covers the membership lookup and is closed as soon as the
                // await returns.
                ShowPopup(progressLoadingView);
                var memberOrFollower = await CommunityServices.IsUserMemberOrFollowerOfCommunity(Settings.UserName, community.Id);
                ClosePopup();
                if (memberOrFollower.IsNotNull())
                {
                    community.IsMemberForAppOnly = memberOrFollower.IsMember;
                    // Membership wins over following. A user who is both member and follower is
                    // recorded as a member with IsFollowerForAppOnly false.
                    community.IsFollowerForAppOnly = !memberOrFollower.IsMember && memberOrFollower.IsFollower;
                }

                // Members skip the action popup and go straight to the community; followers and
                // everyone else, including when the lookup returned null, get the popup.
                if (community.IsMemberForAppOnly.HasValue && community.IsMemberForAppOnly.Value)
                {
                    ViewModels.Community.CommunityDetailPageViewModel.GoToLinkedDataSetPage(null, community);
                    return;
                }
                try
                {
                    // Requester status counts only when the lookup returned a result; a null
                    // result binds the popup as for a plain non-member.
                    BindUtility(community.IsMemberForAppOnly.HasValue && community.IsMemberForAppOnly.Value, community.IsFollowerForAppOnly.HasValue && community.IsFollowerForAppOnly.Value, community, memberOrFollower.IsNotNull() && memberOrFollower.IsRequester);

                    ((ViewModels.CustomContentPage)(((NavigationPage)App.Current.MainPage).CurrentPage)).ShowPopup(utilityPopup, 0, 0, true);
                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Builds the action list from the three flags and EnableFollow, then binds it to
        /// utilityPopup under the title "Actions". For example, a non-follower who is no requester,
        /// with following enabled, gets View, Join, Follow. A follower who is a requester gets
        /// Awaiting Approval, Unfollow.
        /// </summary>
        private void BindUtility(bool _IsMember, bool _IsFollower, MyPinnedCommunityDetailForApp community, bool _IsRequester)
        {
            try
            {
                List<UtilityPopupViewModel> datalist = new List<UtilityPopupViewModel>();


                if (_IsMember)
                {
                    // A member sees only Leave; join and follow options are never offered
                    // alongside it.
                    datalist.Add(new UtilityPopupViewModel { ItemTitle = "Leave", ItemIcon = CustomImages.LeaveImageSource }); ;
                }
                else
                {
                    if (_IsFollower == false)
                    {
                        // View is left out for followers.
                        datalist.Add(new UtilityPopupViewModel { ItemTitle = "View", ItemIcon = CustomImages.LeagueImageSource });
                    }

                    if (_IsRequester)
                    {
                        datalist.Add(new UtilityPopupViewModel { ItemTitle = "Awaiting Approval", ItemIcon = CustomImages.JoinImageSource });
                    }
                    else
                    {
                        datalist.Add(new UtilityPopupViewModel { ItemTitle = "Join", ItemIcon = CustomImages.JoinImageSource });
                    }
                    // Follow and Unfollow appear only when the community enables following.
                    if (community.EnableFollow)
                    {
                        if (_IsFollower)
                        {
                            datalist.Add(new UtilityPopupViewModel { ItemTitle = "Unfollow", ItemIcon = "unfollow.png" });
                        }
                        else
                        {
                            datalist.Add(new UtilityPopupViewModel { ItemTitle = "Follow", ItemIcon = CustomImages.FollowImageSource });
                        }
                    }
                }

                utilityPopup.BindTitle("Actions");
                utilityPopup.DataBindings = datalist;
                utilityPopup.Bind();
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }

        /// <summary>
        /// The sender is taken to be a UtilityPopup whose ClassId holds the five-field string set
        /// by the tap handler. The string e must match one of the item titles from BindUtility
        /// exactly, or no case runs.
        /// </summary>
        async void Popup_ItemSlected(object sender, string e)
        {
            try
            {
               var popup= (sender as UtilityPopup);
                string[] arrValue = popup.ClassId.Split('|');

                MyPinnedCommunityDetailForApp community = null;
                try
                {
                    community = new MyPinnedCommunityDetailForApp()
                    {
                        Id = arrValue[0],
                        Name = arrValue[1],
                        Slug = arrValue[2],
                        CommunityCode = arrValue[3],
                        EnableFollow = bool.Parse(arrValue[4])
                    };
                }
                catch (Exception ex)
                {
                    return;
                }
                if (community.IsNull())
                {
                    return;
                }
               ((ViewModels.CustomContentPage)(((NavigationPage)App.Current.MainPage).CurrentPage)).ClosePopup();

                switch (e)
                {
                    case "Join":
                        // Only the Join call is awaited, and it receives the community Id after
                        // StripCollectionName.
                        await ViewModels.Community.CommunityDetailPageViewModel.JoinCommunity(community.Id.StripCollectionName());
                        break;
                    case "Follow":
                        FollowCommunity(community);
                        break;
                    case "Leave":
                        LeaveCommunity(community);
                        break;
                    case "Unfollow":
                        UnfollowCommunity(community);
                        break;
                    case "View":
                        ViewCommunity(community);
                        break;
                    case "Awaiting Approval":
                        // Awaiting Approval changes nothing; it only shows the standard message.
                        await DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds the pinned section only when there are communities and responce already holds
        /// categories; otherwise nothing is added.
        /// </summary>
        private void LoadPinCommunity(List<MyPinnedCommunityDetailForApp> myCommunityDetailForApps)
        {
            try
            {
                if (myCommunityDetailForApps.IsNotNullAndEmpty() && responce.CommunityCategories.IsNotNullAndEmpty())
                {
                    // SingleOrDefault throws if more than one category has the Id "pinned". The
                    // catch then ends the method with nothing added.
                    var pinnedcat = responce.CommunityCategories.SingleOrDefault(x => x.Id == "pinned");
                    // Without a pinned category the header falls back to "My Shortcuts" and the
                    // list's own count. For example, three communities give "3 Communities".
                    MyLabel lblCommunityCount = new MyLabel
                    {
                        Text = pinnedcat.IsNotNull() ? pinnedcat.Name : "My Shortcuts",
                        Style = CustomStyles.NetworkCategoryLabelStyle,
                    };
                    MyLabel lblMemberCount = new MyLabel
                    {
                        Style = CustomStyles.AppNavMyLabelStyle,
                        Text = pinnedcat.IsNotNull() ? pinnedcat.CommunitiesCount.ToString() + " Communities" : myCommunityDetailForApps.Count.ToString() + " Communities"
                    };

                    StackLayout stkLeftHeader = new StackLayout() { Padding = new Thickness(0), Spacing = 0, Margin = new Thickness(20, 10, 0, 10) };
                    stkLeftHeader.Children.Add(lblCommunityCount);
                    stkLeftHeader.Children.Add(lblMemberCount);

                    var stkCommunityListHeader = new StackLayout
                    {
                        Padding = new Thickness(0),
                        Spacing = 0,
                        Children =
                        {
                            stkLeftHeader
                        }
                    };
                    // The row is appended to the shared stkCommunitysList, and
                    // stkCommunitysListScrollView is replaced by a new horizontal ScrollView that
                    // wraps that list.
                    stkCommunitysList.Children.Add(AddCategoryCommunityUI(myCommunityDetailForApps));
                    stkCommunitysListScrollView = new ScrollView
                    {
                        Content = stkCommunitysList,
                        Orientation = ScrollOrientation.Horizontal
                    };
                    StackLayout stkCommunityCatLayout = new StackLayout
                    {

                        Padding = new Thickness(0),
                        Spacing = 0,
                        BackgroundColor = CustomColors.CustomLightSkinColor,
                        Children =
                        {
                            stkCommunityListHeader,
                            stkCommunitysListScrollView
                        }
                    };


                    // The finished section, with its header above the scrolling row, goes at the
                    // end of stkFeature.
                    stkFeature.Children.Add(stkCommunityCatLayout);
                    stkFeature.Spacing = 0;
                }
            }
            catch (Exception ec)
            {
            }
        }

        /// <summary>
        /// Joins nine fields with '|': Id, CanOpenItem, LeaderboardType, Name, ActivityState,
        /// GroupPlayManagerId, IsSharedMembership, NetworkId and isFav. The item must be a
        /// NetworkMembershipDetail; otherwise the as-cast yields null and reading its members
        /// throws. The booleans are written as "True" or "False".
        /// </summary>
        private string GenerateIdForGrid(string CanOpenItem, FeatureSubItem item, bool isFav)
        {
            return item.Id + "|" + CanOpenItem + "|" + item.LeaderboardType + "|" + item.Name + "|" + item.ActivityState.ToString()
            + "|" + item.GroupPlayManagerId + "|" + (item as NetworkMembershipDetail).IsSharedMembership.ToString() + "|" +
            (item as NetworkMembershipDetail).NetworkId + "|" + isFav.ToString();

        }

        private void Content_SizeChanged(object sender, EventArgs e)
        {
            // Passes the page content's current width to the banner each time the size changes.
            networkBanner.updateSize(this.Content.Width);
        }

        private async void Challenges_Tapped(object s, EventArgs e)
        {
            // The community id is stripped of its collection name before it is handed to the
            // challenge list, which is pushed onto the main page's navigation stack.
            var commId = communityId.StripCollectionName();
            await Application.Current.MainPage.Navigation.PushAsync(new ChallengeListPage(commId));

        }
    }
}
