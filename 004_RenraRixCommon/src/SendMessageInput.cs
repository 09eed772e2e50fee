using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A message to members of a community: nameList holds the recipients' member ids.
    /// </summary>
    public class SendMessageInput
    {
        public string UserName { get; set; }

        public string CommunityRavenId { get; set; }

        public string communityName { get; set; }

        public string activity { get; set; }

        public string subject { get; set; }

        public string body { get; set; }

        public List<string> nameList { get; set; }

        public string sport { get; set; }

        public string teamname { get; set; }
    }

    /// <summary>
    /// A recipient picked for a message: Key is the member id that goes into nameList, Value the
    /// name shown. (Kept in this file: a member.cs would clash with Member.cs on case-blind disks.)
    /// </summary>
    public class member
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Member entry used when building a payment request, including team context.
    /// </summary>
    public class PaymentRequestMember
    {
        public string MemberId { get; set; }

        public string MemberName { get; set; }

        public string MemberEmailAddress { get; set; }

        public bool HasTeamCaptain { get; set; }

        public string TeamName { get; set; }

    }

    /// <summary>
    /// Member entry used as a message recipient; State carries the membership state of that member.
    /// </summary>
    public class SendMessageMember
    {
        public string MemberId { get; set; }

        public string MemberName { get; set; }

        public string MemberEmailAddress { get; set; }

        public bool HasTeamCaptain { get; set; }

        public string TeamName { get; set; }

        public MemberState State { get; set; }


    }
}
