/*
 * Groups mobile user details with a list of licence cards and two string fields as one data
 * container.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class UserDetailsV1
    {
        public string LicenceCardString { get; set; }
        public UserDetailsInput_Mobile UserDetails { get; set; }
        public List<LicenseCardView.MemberLicenseCardView> UserLicenceCards { get; set; }
        public string AccountString { get; set; }
    }
}
