using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// One membership product with the member's membership of it and its history, the counts the
    /// admin sees and the member's favourite mark.
    /// </summary>
    public class DisplayMembershipProduct
    {
        public string Id { get; set; }
        public string CommunityId { get; set; }
        public string SubCommunityName { get; set; }
        public bool IsUserAdministrator { get; set; }
        public bool IsFavourite { get; set; }
        public string BookingUrl { get; set; }
        public bool HasSpaces { get; set; }
        public double? EstimatedProRataPrice { get; set; }
        public string RenewalDate { get; set; }
        public int ActiveUserMembershipCount { get; set; }
        public int AwaitingApprovalUserMembershipCount { get; set; }
        public MembershipProductDetail MembershipProduct { get; set; }
        public UserMembership UserMembership { get; set; }
        public MembershipStatusSafe? UserMembershipStatusSafe { get; set; }
        public List<MembershipActionLog> MembershipActionLogs { get; set; }
    }
}
