/*
 * Sends a join request for a community and routes the user by the reply: an awaiting-approval
 * alert, the community itself, or the community's linked data set. GoToLinkedDataSetPage is also a
 * shared way into a community: followers of a pinned community go straight in, and others first
 * have their linked data fetched and are sent to LinkedDataViewPage when it has fields. Both
 * methods cover their service calls with a loading popup on the page on top of the navigation
 * stack and close it before any alert or navigation.
 */
using System;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Community
{
    /// <summary>
    /// Joining a community and opening one through its linked data set, for the community lists,
    /// the search and the community pages.
    /// </summary>
    public static class CommunityDetailPageViewModel
    {
        /// <summary>
        /// Asks to join the community. A community that approves requests shows the awaiting
        /// message; otherwise the community opens. "LinkedDataPopup" sends the user to the linked
        /// data set first.
        /// </summary>
        public static async Task JoinCommunity(string communityId)
        {
            MembershipRequestInput inputModel = new MembershipRequestInput()
            {
                UserName = Settings.UserName,
                CommunityId = communityId,
                AppFlag = ServiceHelper.AppName
            };
            MemberServices MS = new MemberServices();
            // The loading popup is shown on the page on top of the stack and closed right after
            // the reply, so it is gone before the alert or the next page appears.
            var CurrentNavigationPage = (Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
            CurrentNavigationPage.ShowPopup(new LoadingView("Loading"), true);
            MembershipRequestOutput outputModel = await MS.RequestMembership(inputModel);
            CurrentNavigationPage.ClosePopup();
            // The message is compared lower-cased, so "Success" or "SUCCESS" also count as
            // success.
            if (outputModel != null && outputModel.Message.ToLower().Equals("success"))
            {
                // Set before the branch below, so it is raised whether the community awaits
                // approval or opens.
                MethodExtensions.RefreshMyCommunities = true;
                if (outputModel.IsRequester)
                {
                    await CurrentNavigationPage.DisplayAlert("Information", MethodExtensions.AwaitingApprovalMessage, "OK");
                    return;
                }
                await MethodExtensions.OpenCommunityDetailPage(communityId);
                return;
            }
            else if (outputModel.IsNotNull() && outputModel.Message == "LinkedDataPopup")
            {
                // Passing IsFromJoinCommunity as true makes an empty linked data reply show an
                // error instead of opening the community. The call is not awaited, as the method
                // is async void, so JoinCommunity returns before that navigation finishes.
                GoToLinkedDataSetPage(new MyCommunityDetailForApp() { Id = communityId }, null, true);
                return;
            }

            await MethodExtensions.ErrorMessage(null, outputModel?.Message);
        }

        /// <summary>
        /// Opens the community, or first its linked data set when the community returns fields to
        /// fill. Followers go straight to the community.
        /// </summary>
        public static async void GoToLinkedDataSetPage(MyCommunityDetailForApp MyCommunity, MyPinnedCommunityDetailForApp pinnedCommunity = null, bool IsFromJoinCommunity = false, bool IsFromMyPlay = false)
        {
            try
            {
                // Cleared first so a follower flag from an earlier call never carries over; only a
                // pinned community can set it again below.
                Settings.IsCommunityFollower = false;
                if (MyCommunity.IsNull() && pinnedCommunity.IsNotNull())
                {
                    // A pinned community is copied into a MyCommunityDetailForApp so the rest of
                    // the method works from one object.
                    MyCommunity = new MyCommunityDetailForApp();
                    MyCommunity.Id = pinnedCommunity.Id;
                    MyCommunity.CommunityCode = pinnedCommunity.CommunityCode;
                    MyCommunity.Name = pinnedCommunity.Name;
                    Settings.IsCommunityFollower = pinnedCommunity.IsFollowerForAppOnly.HasValue ? pinnedCommunity.IsFollowerForAppOnly.Value : false;
                }
                if (Settings.IsCommunityFollower)
                {
                    await MethodExtensions.OpenCommunityDetailPage(MyCommunity.Id, MyCommunity.Name, "", "", "", IsFromMyPlay);
                    return;
                }

                LinkedDataPartialView inputModel = new LinkedDataPartialView()
                {
                    Username = Settings.UserName,
                    CommunityCode = MyCommunity.CommunityCode,
                    CurrentViewString = "CommunityDashboardView",
                    IsModal = true,
                    CommunityId = MyCommunity.Id.StripCollectionName()
                };
                UserServices US = new UserServices();
                var CurrentNavigationPage = (Application.Current.MainPage as NavigationPage).CurrentPage as CustomContentPage;
                CurrentNavigationPage.ShowPopup(new LoadingView("Loading"), true);
                inputModel = await US.GetLinkedDatabyCommunityCode(inputModel);
                CurrentNavigationPage.ClosePopup();
                if (inputModel != null && inputModel.UserDataForMobile != null && inputModel.UserDataForMobile.Count > 0)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new LinkedDataViewPage(MyCommunity.Id.StripCollectionName(), MyCommunity.CommunityCode, inputModel, null, false, IsFromJoinCommunity));
                }
                else if (IsFromJoinCommunity)
                {
                    await MethodExtensions.ErrorMessage(null);
                }
                else
                {
                    await MethodExtensions.OpenCommunityDetailPage(MyCommunity.Id, MyCommunity.Name, "", "", "", IsFromMyPlay);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
