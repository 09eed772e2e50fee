
namespace RenraRix.Common
{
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
