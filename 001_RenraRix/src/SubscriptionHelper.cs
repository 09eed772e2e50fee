using System.Linq;
using RenraRix.Helpers;

namespace RenraRix
{
    /// <summary>
    /// Checks for the features that need a subscription. They read what the backend sent with the
    /// login result (kept in Settings.CurrentUser): the user's own subscription, the ids of the
    /// user's communities that hold one, and whether team score entry is free for the user.
    /// Without a login result every check fails.
    /// </summary>
    public static class SubscriptionHelper
    {
        /// <summary>
        /// True when the user has a subscription or the current community has one.
        /// </summary>
        public static bool IsUserOrCommunitySubscriptionEnabled
        {
            get
            {
                var user = Settings.CurrentUser;
                if (user == null)
                {
                    return false;
                }
                return user.HasUpgradedFeature
                    || (user.UpgradedCommunityIds != null && user.UpgradedCommunityIds.Any(id => id.StripCollectionName() == Settings.CurrentCommunityIdWithoutCollection));
            }
        }

        /// <summary>
        /// True for a team match when the backend lets the user enter team scores without a
        /// subscription.
        /// </summary>
        public static bool IsEnableFreeTeamScoreEntry(bool isTeam)
        {
            return isTeam && Settings.CurrentUser != null && Settings.CurrentUser.EnableFreeTeamScoreEntry;
        }
    }
}
