using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A membership product as the membership list shows it, with the member's state for it
    /// (MembershipStatus) and its requirements (CardItems, as HTML lines).
    /// </summary>
    public class DisplayMembershipList
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public double Cost { get; set; }
        public string ImageUrl { get; set; }
        public string Venue { get; set; }
        public string GroupPlayManagerId { get; set; }
        public string NetworkCommunityId { get; set; }
        public ActivityType ActivityType { get; set; }
        public bool IsFavourite { get; set; }
        public MembershipCardStatus MembershipStatus { get; set; }
        public List<string> CardItems { get; set; }
    }
}
