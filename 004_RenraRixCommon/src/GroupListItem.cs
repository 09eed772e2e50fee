/*
 * Summary row for one group in a list. It holds the member count, a membership flag, member lists
 * for payment requests and messages, and settings for automatic groups.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GroupListItem
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string GroupDescription { get; set; }
        public bool AdminOnly { get; set; }
        public int MemberCount { get; set; }
        public bool IsMember { get; set; }
        public bool NewsContribute { get; set; }
        /// <summary>
        /// Both member lists use PaymentRequestMember and are not initialised, so either may be
        /// null.
        /// </summary>
        public List<PaymentRequestMember> PaymentRequestMembers { get; set; }
        public List<PaymentRequestMember> SendMessageMembers { get; set; }
        public CreatedBy CreatedBy { get; set; }

        public bool AutoGroup { get; set; }
        /// <summary>
        /// The age limits are plain ints, so an unset limit reads as zero.
        /// </summary>
        public int LowerAgeLimit { get; set; }
        public int UpperAgeLimit { get; set; }
        public string Gender { get; set; }
        public bool SmartGroup { get; set; }

    }
}
