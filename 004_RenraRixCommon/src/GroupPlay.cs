/*
 * Describes one scheduled group play session: its times, place, repeat settings, coach, player
 * status lists, chat and payment options. The constructor creates the player lists, the chat list
 * and the PlayerDateChanged list empty, so callers can add to them at once. Each PlayerDateChanged
 * entry pairs an Id with a DateChanged timestamp.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GroupPlay
    {
		public string Id { get; set; }
		/// <summary>
		/// DateAndTime and FinishDateTime are non-nullable, so an unset value reads as
		/// DateTime.MinValue.
		/// </summary>
		public DateTime DateAndTime { get; set; }
		public DateTime FinishDateTime { get; set; }
		public string Description { get; set; }
		public string Location { get; set; }
		public string Url { get; set; }
		public RenraRixAttachment Attachment { get; set; }

		public int MaxPlayers { get; set; }
		/// <summary>
		/// RepeatSchedule is a free-form string. Indefinite is a separate flag beside the nullable
		/// RepeatUntil.
		/// </summary>
		public string RepeatSchedule { get; set; }
		public DateTime? RepeatUntil { get; set; }
		public bool Indefinite { get; set; }
		public bool SequenceStart { get; set; }
		public string RepeatId { get; set; }

		public string AssignedCoach { get; set; }
		public string AssignedCoachId { get; set; }

		/// <summary>
		/// The player lists hold plain string ids, and nothing in this type stops one id appearing
		/// in more than one list.
		/// </summary>
		public List<string> AvailablePlayers { get; set; }

		public List<string> NotAvailablePlayers { get; set; }
		public List<string> ReservedPlayers { get; set; }
		public List<string> AttendedPlayers { get; set; }
		public List<PlayerDateChanged> PlayerDateChanged { get; set; }
		public string Postcode { get; set; }
		public List<ChatItem> Chats { get; set; }
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }

		/// <summary>
		/// EnablePayGate is a nullable bool, so null, false and true are three distinct states.
		/// Amount and PrePayDiscount are nullable doubles that stay null when unset.
		/// </summary>
		public bool? EnablePayGate { get; set; }
		public double? Amount { get; set; }
        public String PaymentRecipient { get; set; }
        public String PaymentRecipientId { get; set; }
		public DateTime? ModifiedDateTime { get; set; }
		public DateTime? GroupPlayClosingDate { get; set; }
		public bool IsPrePay { get; set; }
		public double? PrePayDiscount { get; set; }
        public string CommunityId { get; set; }
		public string GroupPlayManagerId { get; set; }
		public bool CanEditStatus { get; set; }
		public List<string> PassedPlayers { get; set; }
		public List<DisplayPair> AvailablePlayersPair { get; set; }

		/// <summary>
		/// Creates seven lists empty. AvailablePlayersPair, Attachment and the nullable fields stay
		/// null.
		/// </summary>
		public GroupPlay()
		{
			AvailablePlayers = new List<string>();
			NotAvailablePlayers = new List<string>();
			ReservedPlayers = new List<string>();
			AttendedPlayers = new List<string>();
			PassedPlayers = new List<string>();
			Chats = new List<ChatItem>();
			// The property shares its name with the PlayerDateChanged type, and this. marks the
			// property as the target of the assignment.
			this.PlayerDateChanged = new List<PlayerDateChanged>();

		}
    }

	/// <summary>
	/// One Id paired with a DateChanged timestamp, stored in GroupPlay.PlayerDateChanged.
	/// </summary>
	public class PlayerDateChanged
	{
		public string Id { get; set; }
		public DateTime DateChanged { get; set; }
	}
}
