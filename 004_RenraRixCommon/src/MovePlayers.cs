/*
 * Request to move players of one group play according to ActionType. It names the session, the
 * manager and the affected player lists, along with the payment, refund, pairing and ladder
 * settings.
 */
using System;
using System.Collections.Generic;
using static RenraRix.Common.RefundPaymentUtility;

namespace RenraRix.Common
{
    public class MovePlayers
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string GroupPlayManagerId { get; set; }
        public List<string> AvailablePlayers { get; set; }
        /// <summary>
        /// ActionType and Category are free strings, and GroupPlayDateTime is held as a string
        /// rather than a DateTime.
        /// </summary>
        public string ActionType { get; set; }
        public string GroupPlayId { get; set; }
        public string GroupPlayDateTime { get; set; }
        public string Category { get; set; }
        public List<string> AttendedPlayers { get; set; }
        public List<string> PassedPlayers { get; set; }

        /// <summary>
        /// Unlike the members around it, this is a public field rather than a property, and it is
        /// set to true on each new instance.
        /// </summary>
        public bool MakeRefundOnRemove = true; //Set this to true to issue refund on remove, change it to false to stop refunds
		public string GroupPlayManagerName { get; set; }
		public bool EnablePayGate { get; set; }
        public PaymentDetailsForPaymentModel PaymentDetails { get; set; }
        public GpType GpType { get; set; }
        public Pair DoublesPair { get; set; }
		/// <summary>
		/// PaymentMembersCount is held as a string. SignupAmount is nullable, so an unset amount is
		/// null, not zero.
		/// </summary>
		public string PaymentMembersCount { get; set; }
		public double? SignupAmount { get; set; }
		public bool EnableOfflinePayments { get; set; }
        public string Tracker { get; set; }
        public bool IsLadderSignup { get; set; }
        public ActivityType ActivityType { get; set; }
		/// <summary>
		/// Creates AvailablePlayers empty and a fresh PaymentDetails. AttendedPlayers,
		/// PassedPlayers and DoublesPair stay null until assigned.
		/// </summary>
		public MovePlayers()
        {
            AvailablePlayers = new List<string>();
            PaymentDetails = new PaymentDetailsForPaymentModel();
        }
    }

    /// <summary>
    /// A pair with an id and its member ids, used for DoublesPair. Members is not initialised.
    /// </summary>
    public class Pair
    {
        public string Id { get; set; }
        public List<String> Members { get; set; }
    }
}
