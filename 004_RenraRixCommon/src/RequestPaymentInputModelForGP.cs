/*
 * Input for requesting payment from players of a group play. RequestPaymentUtility checks it in
 * order: a null nameList, then a null or empty MerchantId, then a RequestAmount of exactly zero.
 * It returns the first message hit, or "Success".
 */
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class RequestPaymentInputModelForGP
    {
        public RequestPaymentInputModelForGP()
        {

        }
        public string CurrentUser { get; set; }
        public string RavenId { get; set; }
        /// <summary>
        /// An empty but non-null nameList passes the validation check.
        /// </summary>
        public IList<string> nameList { get; set; }
        public string MerchantId { get; set; }
        public double RequestAmount { get; set; }
        public string RequestComment { get; set; }

        public string GroupPlayManagerId { get; set; }
        public string GroupPlayId { get; set; }
        public string GroupPlayManagerName { get; set; }
        public string groupplaydatetime { get; set; }

    }
}
