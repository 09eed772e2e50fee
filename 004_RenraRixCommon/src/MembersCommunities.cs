using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// An existing account that matches the member being added, with its communities.
    /// </summary>
    public class MembersCommunities
    {
        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public MemberManage AccountType { get; set; }

        public List<NameIdPair> UserCommunities { get; set; }
    }
}
