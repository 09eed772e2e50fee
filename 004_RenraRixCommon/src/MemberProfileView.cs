/*
 * Profile of one member as GetMemberDetail reads it: photo, team, merchant id, social links, bio
 * and the messaging flag, then three titled groups of fields (basic, licence card and linked
 * data), each an ordered list of key-value pairs that the viewer is shown.
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A member's profile: photo, links and the fields the viewer may see.
    /// </summary>
    public class MemberProfileView : BaseCommunityView
    {
        /// <summary>
        /// Starts all three field lists empty, so a view built here, such as the one
        /// GetMemberDetail returns on failure, has no null lists.
        /// </summary>
        public MemberProfileView()
        {
            BasicFields = new List<KeyValuePair<string, string>>();
            LicenseCardFields = new List<KeyValuePair<string, string>>();
            LinkedDataFields = new List<KeyValuePair<string, string>>();
        }

        public Photo ProfilePhoto { get; set; }

        public string TeamName { get; set; }

        public string MerchantId { get; set; }

        public string Facebook { get; set; }

        public string Twitter { get; set; }

        public string Instagram { get; set; }

        public string Linkedin { get; set; }

        public string Youtube { get; set; }

        public string Bio { get; set; }

        public bool EnablePrivateMessaging { get; set; }

        /// <summary>
        /// Each title heads the field list that follows it, so the two are filled together.
        /// </summary>
        public string BasicInfoTitle { get; set; }

        public List<KeyValuePair<string, string>> BasicFields { get; set; }

        public string LicenseCardTitle { get; set; }

        public List<KeyValuePair<string, string>> LicenseCardFields { get; set; }

        public string LinkDataTitle { get; set; }

        public List<KeyValuePair<string, string>> LinkedDataFields { get; set; }
    }
}
