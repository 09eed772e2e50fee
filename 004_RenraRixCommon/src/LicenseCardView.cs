/*
 * Nests the licence card reply types: LicenseCardsView, which GetLicenseCardDetails reads from the
 * reply, holds member cards and a Message, and each card lists its fields as ordered key-value
 * pairs.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class LicenseCardView
    {
        public class MemberLicenseCardView
        {
            public string Name { get; set; }
            public string CommunityLogoUrl { get; set; }
            public Photo ProfilePhoto { get; set; }
            public List<KeyValuePair<string, string>> Fields { get; set; }
        }

        public class LicenseCardsView
        {
            public List<MemberLicenseCardView> MemberLicenseCards { get; set; }
            public string Message { get; set; }
        }
    }
}
