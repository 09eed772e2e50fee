/*
 * Keeps the challenge list page's selected tab index as a bindable property and supplies the
 * shared row builder that the tab view models call from OnNavigatedTo. CreateChallengeItems walks
 * the challenges once and decides for each one whether the community's plan unlocks it. It then
 * copies the display fields and a favourite toggle input into a new SignUpNewSubView. The
 * favourite input reads Settings at build time, so rows carry the community and user that were
 * current when the list was built.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.Users;
using RenraRix.Helpers;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// Holds the selected tab of the challenge list page. The three tab view models build their rows
    /// with CreateChallengeItems.
    /// </summary>
    public class ChallengeListPageViewModel : BindableBase
    {
        private int _selectedTabIndex;

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            // SetProperty stores the value and raises PropertyChanged only when it differs from
            // the current one.
            set => SetProperty(ref _selectedTabIndex, value);
        }

        /// <summary>
        /// One row per challenge, as the community page lists them. A challenge opens only when the
        /// community's plan covers its kind (evidence based or activity tracker) or lists it as a
        /// free instance; otherwise a tap shows the upgrade lock.
        /// </summary>
        public static ObservableCollection<SignUpNewSubView> CreateChallengeItems(IEnumerable<PartialChallengeModel> challenges, ChallengeSubscriptionValues subscriptionValues)
        {
            var items = new ObservableCollection<SignUpNewSubView>();
            // A null list yields an empty collection rather than null, so callers can read Count
            // directly.
            if (challenges == null)
            {
                return items;
            }
            foreach (var challenge in challenges)
            {
                // Rows start locked, and with null subscription values every row stays locked.
                bool canNotOpenItem = true;
                if (subscriptionValues.IsNotNull())
                {
                    // Because && binds tighter than ||, each kind is checked only against its own
                    // flag and free list, with ids compared after StripCollectionName. Example: an
                    // evidence based challenge whose stripped id sits only in
                    // FreeInstanceIdsActivityTracker stays locked unless HasUpgradedEvidenceBased
                    // is true.
                    if (challenge.ChallengeType != ChallengeType.ActivityTracker &&
                        (subscriptionValues.HasUpgradedEvidenceBased || (subscriptionValues.FreeInstanceIdsEvidenceBased.IsNotNull() && subscriptionValues.FreeInstanceIdsEvidenceBased.Contains(challenge.Id.StripCollectionName())))
                        ||
                        challenge.ChallengeType == ChallengeType.ActivityTracker &&
                        (subscriptionValues.HasUpgradedActivityTracker || (subscriptionValues.FreeInstanceIdsActivityTracker.IsNotNull() && subscriptionValues.FreeInstanceIdsActivityTracker.Contains(challenge.Id.StripCollectionName()))))
                    {
                        canNotOpenItem = false;
                    }
                }

                // The favourite input sends the stripped community id but the challenge id as
                // received.
                items.Add(new SignUpNewSubView
                {
                    ChallengeModel = challenge,
                    Title = challenge.Name,
                    AttendingCount = challenge.AttendingCount,
                    RemainingSport = challenge.RemainingSpot,
                    Price = challenge.Price,
                    DeadLineTime = challenge.Deadline,
                    BackgroundImagesource = challenge.HeaderImageUrl,
                    Date = challenge.Date,
                    Time = challenge.Time,
                    GroupPlayDate = challenge.GroupPlayDate,
                    CurrencySymbol = challenge.CurrencySymbol,
                    CanNotOpenItem = canNotOpenItem,
                    ManuallyFavoriteInput = new ManuallyFavoriteInput
                    {
                        CommunityId = Settings.CurrentCommunityId.StripCollectionName(),
                        ActivityId = challenge.Id,
                        UserName = Settings.UserName,
                        ActivityType = ActivityType.Challenge,
                        IsFav = challenge.IsFavorite
                    }
                });
            }
            // Each call returns a new collection, which the tab assigns in place of its old one.
            return items;
        }
    }
}
