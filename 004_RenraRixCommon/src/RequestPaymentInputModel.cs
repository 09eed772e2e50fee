using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// A merchant's request for payment from the members in nameList, for an activity (InnerId /
    /// InnerName, FixtureId, DateTimeString). Property names, including lowercase nameList, are the
    /// JSON keys.
    /// </summary>
    public class RequestPaymentInputModel
    {
        public string CurrentUser { get; set; }

        public string RavenId { get; set; }

        public List<string> nameList { get; set; }

        public string MerchantId { get; set; }

        public double RequestAmount { get; set; }

        public string RequestComment { get; set; }

        public ActivityType ActivityType { get; set; }

        public string DateTimeString { get; set; }

        public string FixtureId { get; set; }

        public string InnerName { get; set; }

        public string InnerId { get; set; }
    }
}
