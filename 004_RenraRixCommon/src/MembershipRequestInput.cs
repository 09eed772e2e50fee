/*
 * Names a user and a community by its id, slug and code, plus an app flag.
 */
namespace RenraRix.Common
{
    public class MembershipRequestInput
    {
        public string UserName { get; set; }

        public string CommunityId { get; set; }

        public string Slug { get; set; }

        public string CommunityCode { get; set; }

        public string AppFlag { get; set; }
    }
}
