/*
 * Three flags for the user's tie to a community: member, follower and requester.
 */
namespace RenraRix.Common
{
    public class MemberOrFollowerOfCommunity
    {
        public bool IsMember { get; set; }

        public bool IsFollower { get; set; }

        public bool IsRequester { get; set; }
    }
}
