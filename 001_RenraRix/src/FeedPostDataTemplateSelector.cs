/*
 * Chooses the cell template for each feed post in a list: advertisement posts get the ad cell, and
 * every other post gets the common cell. An item that fails during selection also gets the common
 * cell. Before choosing, it stamps each of the post's feed actions with the post's type, feed id
 * and document id. For a fixed set of post types it also copies the post's content, so each time a
 * post is bound its actions carry the same values as the post. Both templates are built once in
 * the constructor and reused for every item.
 */
using System;
using System.Linq;
using RenraRix.Views.Activities.FeedPost.ViewCells;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// The two public template fields are what selection returns, so assigning either one from
    /// outside changes the template used for later items.
    /// </summary>
    public class
        FeedPostDataTemplateSelector : DataTemplateSelector //This class is used for selecting the right datatemplate
    {
        //Templates to select
        public DataTemplate feedPostCommonViewCell;
        public DataTemplate feedPostAd;

        /// <summary>
        /// Building both templates here means a selection never creates a template; each item gets
        /// one of these two shared instances.
        /// </summary>
        public FeedPostDataTemplateSelector()
        {
            //Instantiate Templates
            feedPostCommonViewCell = new DataTemplate(typeof(FeedPostCommonViewCell));
            feedPostAd = new DataTemplate(typeof(FeedPostAdViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item,
            BindableObject container) //Select the template and return it
        {
            try
            {
                // An item that is not a PostDocument becomes null here, and the member access on
                // the next line then throws; the catch below turns that into the common cell.
                var postItem = item as PostDocument;
                if (postItem.FeedActions.IsNotNullAndEmpty())
                {
                    // All is used only as a loop. The lambda always returns true, so All never
                    // stops early and every action is visited; its bool result is discarded.
                    postItem.FeedActions.All(arg =>
                    {
                        arg.PostType = postItem.PostType;
                        // A post without its own FeedId falls back to its Id; for example FeedId
                        // null and Id "p1" gives the action FeedId "p1".
                        arg.FeedId = postItem.FeedId == null ? postItem.Id : postItem.FeedId;
                        arg.PostDocumentId = postItem.Id;
                        // The whole chain of || tests is the condition of the ?: because ?: binds
                        // looser than ||, and the last test reads (PostType ==
                        // ticketBookingSportsPostCard) == true. An action gets the post's Content
                        // only when the type is one of the listed kinds. For example, a groupPlay
                        // post passes its content on, while an advertisement post sets its
                        // actions' Content to null.
                        arg.Content = postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.groupPlay ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.banner ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.eventFixture ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.staffMembership ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.game ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.trip ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.eventNonFixture ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.event_ ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.storeSale ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.storeAddOn ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.documentForAcknowledgment ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.surveyForCompletion ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipPurchase ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.fixture ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipInvite ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.ticketBooking ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType
                                          .standardMembershipRenewalReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType
                                          .manualMembershipRenewalReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType
                                          .autoMembershipRenewalReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipDeclineReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipCancellationReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipRenewalSuccess ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipRenewalFailed ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.standardMembershipRenewed ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.autoMembershipRenewed ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.manualMembershipTerminated ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.autoMembershipTerminated ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipExpiryReminder ||
                                      postItem.PostType ==
                                      RenraRix.Common.Models.FeedPost.PostType.membershipExpired ||
                                      postItem.PostType == RenraRix.Common.Models.FeedPost.PostType
                                          .ticketBookingSportsPostCard ==
                                      true
                                          ? postItem.Content
                                          : null;

                        return true;
                    });
                }

                // The template is chosen only after the actions are stamped, so an advertisement
                // post's actions are updated as well.
                if (postItem.PostType == RenraRix.Common.Models.FeedPost.PostType.advertisement)
                {
                    return feedPostAd;
                }

                return feedPostCommonViewCell;
            }
            catch (Exception e)
            {
                // Any failure is logged and the common cell is returned, so the list still
                // receives a template instead of the exception.
                ExceptionHelper.CommanException(e);
                return feedPostCommonViewCell;
            }
        }
    }
}
