/*
 * One page of signup items with its title, dates, totals, page size and per-category counts.
 * SignupItem extends NetworkMembershipDetail with the listing fields for one group play.
 * CategoryWiseCount holds a per-category total and a page counter that starts at 1.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class SignupList
    {
        public string Title { get; set; }
        public List<string> ListofDates { get; set; }
        public List<SignupItem> SignupItems { get; set; }
        /// <summary>
        /// TotalItems and PageSize are stored apart from SignupItems, and nothing here keeps
        /// SignupItems.Count equal to TotalItems.
        /// </summary>
        public int TotalItems { get; set; }
        public bool HasUpgradedFeature { get; set; }
        public List<string> FreeInstanceIds { get; set; }
        public int PageSize { get; set; }

        public List<CategoryWiseCount> CategoryWiseCountList { get; set; }

        /// <summary>
        /// Only SignupItems and CategoryWiseCountList start empty. ListofDates and FreeInstanceIds
        /// stay null until assigned.
        /// </summary>
        public SignupList()
        {
            SignupItems = new List<SignupItem>();
            CategoryWiseCountList = new List<CategoryWiseCount>();
        }
    }

    public class SignupItem : Models.GroupPlay.NetworkMembershipDetail
    {
        public string GroupPlayManagerId { get; set; }
        public string GroupPlayId { get; set; }
        public string Name { get; set; }
        public string Date { get; set; }
        public string GroupPlayDate { get; set; }
        public string Deadline { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Price is a double, while AttendingCount, RemainingSpot and Distance are strings, not
        /// numbers.
        /// </summary>
        public double Price { get; set; }
        public string ImageUrl { get; set; }
        public string Category { get; set; }
        public string AttendingCount { get; set; }
        public string RemainingSpot { get; set; }
        public string Distance { get; set; }
        public string CurrencySymbol { get; set; }
        public bool IsActive { get; set; }
        public string CommunityLogo { get; set; }
        public string CommunityId { get; set; }
        public string Time { get; set; }
        public string EndTime { get; set; }
        public bool IsFavourite { get; set; }
        public string QrCode { get; set; }
        public ActivityType ActivityType { get; set; }

    }

    public class CategoryWiseCount
    {
        public string CategoryName { get; set; }
        public int TotalCount { get; set; }

        /// <summary>
        /// Initialised to 1 on each new instance, so a count that is never set reads 1, not 0.
        /// </summary>
        public int catpageCount { get; set; } = 1;
    }
}
