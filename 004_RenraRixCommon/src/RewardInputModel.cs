/*
 * View data for rewards. RewardsView holds the community and network reward lists, a reward picked
 * for input, and the current member's reward statements. CurrentMemberRewardsView lists
 * RewardDataView entries for one member. Both types page their data with a PageNumber that reads 1
 * while unset. The file also defines the shared row types SelectListItem, SelectListItemWithDate
 * and MemberDetails, which other views in the program use for pick lists.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class RewardsView : BaseCommunityView
    {
        /// <summary>
        /// Backing store for PageNumber; 0 means not set.
        /// </summary>
        private int _pageNumber;

        /// <summary>
        /// The three lists start empty. RewardInput and both CurrentMemberRewardsView properties
        /// stay null until assigned.
        /// </summary>
        public RewardsView()
        {
            RewardsList = new List<Rewards>();
            RewardsConfigList = new List<SelectListItem>();
            NetworkRewardsList = new List<Rewards>();
        }

        public bool IsRewardsEnable { get; set; }
        public List<Rewards> RewardsList { get; set; }

        public List<Rewards> NetworkRewardsList { get; set; }
        public List<SelectListItem> RewardsConfigList { get; set; }
        public Rewards RewardInput { get; set; }
        public CurrentMemberRewardsView CurrentMemberCommunityRewards { get; set; }
        public CurrentMemberRewardsView CurrentMemberNetworkRewards { get; set; }
        public bool IsChildCommunity { get; set; }
        public string CommunityName { get; set; }

        public bool IsRewardsFeatureEnable { get; set; }
        public bool IsFromApp { get; set; }
        public bool IsRedeemed { get; set; }
        public string RewardId { get; set; }
        public int UserPoints { get; set; }
          /// <summary>
          /// A const, so its value is compiled into every assembly that uses it; changing it means
          /// rebuilding those assemblies.
          /// </summary>
          public const string RedeemActionString = "REDEEM";

        public string ErrorMessage { get; set; }
        public string StatementMessage { get; set; }

        public string AllRewardMessage { get; set; }

        public string RedeemMessage { get; set; }

        /// <summary>
        /// Maps an unset value of 0 to page 1: a new view reads 1, setting 3 reads 3, and setting 0
        /// reads 1 again. Any other value, including a negative one, is returned unchanged.
        /// </summary>
        public int PageNumber
        {
            get
            {
                if (_pageNumber == 0)
                {
                    return 1;
                }
                else
                {
                    return _pageNumber;
                }
            }

            set => _pageNumber = value;
        }

        public int TotalPages { get; set; }
    }

    public class Rewards
    {
        public string RewardId { get; set; }

        public string Title { get; set; }

        public Photo Image { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        public int Points { get; set; }
    }

    public class CurrentMemberRewardsView
    {
        /// <summary>
        /// Backing store for PageNumber; the getter turns 0 into 1 in the same way as in
        /// RewardsView.
        /// </summary>
        private int _pageNumber;
        public string Id { get; set; }

        public string CommunityId { get; set; }

        public bool IsNetworkAdmin { get; set; }
        public string UserId { get; set; }
        public int RewardPoints { get; set; }

        public int TotalRewardPoints { get; set; }

        public List<RewardDataView> Rewards { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Rewards starts empty, so a member with no entries enumerates as empty rather than null.
        /// </summary>
        public CurrentMemberRewardsView()
        {
            this.Rewards = new List<RewardDataView>();
        }

        public int PageNumber
        {
            get
            {
                if (_pageNumber == 0)
                {
                    return 1;
                }
                else
                {
                    return _pageNumber;
                }
            }

            set => _pageNumber = value;
        }

        public int TotalPages { get; set; }
    }

    public class RewardDataView
    {
        public string ActivityId { get; set; }
        public string ActivityName { get; set; }
        public string DateInCultureInfo { get; set; }
        public string Context { get; set; }
        public string Action { get; set; }
        public int Points { get; set; }

        public bool IsActivityRedeem { get; set; }

        public string Label { get; set; }

    }

    /// <summary>
    /// Generic option row for pick lists, used by fixture, signup-sheet and team views.
    /// </summary>
    public class SelectListItem
    {
        public bool Selected { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }

        public bool IsFavourite { get; set; }
    }

    public class SelectListItemWithDate
    {
        public bool Selected { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// DateTime is a value type, so Date reads DateTime.MinValue when it is not set.
        /// </summary>
        public DateTime Date { get; set; }
    }

    public class MemberDetails
    {
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public Photo ProfilePhoto { get; set; }

        public string UserId { get; set; }
    }
}
