/*
 * Input for joining a group play manager. It names the manager, the groups, the user and the
 * payment options. A separate PaymentDetails class holds merchant, amount, key and card fields.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class JoinGroupPlayManagerInputModel
    {
        public string GroupPlayManagerId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Groups is a single string, while MyGroups is a list, and the two are carried side by
        /// side.
        /// </summary>
        public string Groups { get; set; }
        public List<string> MyGroups { get; set; }
        public bool AutoAvailable { get; set; }
        public bool AlreadyJoined { get; set; }
        public string UserName { get; set; }
		public string RavenId { get; set; }
		public string sessionid { get; set; }
		public string GroupId { get; set; }
		public bool EnablePayGate { get; set; }
		public PaymentDetailsForPaymentModel PaymentDetails { get; set; }


		/// <summary>
		/// Only MyGroups is created empty, so PaymentDetails stays null until assigned.
		/// </summary>
		public JoinGroupPlayManagerInputModel()
        {
            MyGroups = new List<string>();
        }
   }

    /// <summary>
    /// Payment record with merchant id, amount, comment, publishable key and card number, expiry
    /// and CVC, all as plain settable properties.
    /// </summary>
    public class PaymentDetails
    {
        public String MerchantId { get; set; }
        public Double Amount { get; set; }
        public String Comments { get; set; }
		public String StripePublishableKey { get; set; }
		public String CCNUmber { get; set; }
		public String ExpirationMonth { get; set; }
		public String ExpirationYear { get; set; }
		public String CVC { get; set; }


	}
}
