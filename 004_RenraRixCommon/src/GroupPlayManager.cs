/*
 * Holds a list of GroupPlay sessions together with shared settings: selected groups, reminders,
 * payment options, default scheduling values, qualifications and who can sign up teams. None of
 * its lists are initialised, so SelectedGroups, GroupPlays and the others are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace RenraRix.Common
{
    public class GroupPlayManager
    {
		public string Name { get; set; }
		public string Id { get; set; }
		public string Description { get; set; }
		public bool AutoAvailable { get; set; }
		public bool EnableJoin { get; set; }
		public bool IsActive { get; set; }
		public List<string> SelectedGroups { get; set; }
		public string Category { get; set; }

		/// <summary>
		/// Each reminder is an optional number paired with its own type string.
		/// </summary>
		public int? AvailabilityReminder { get; set; }
		public string AvailabilityReminderType { get; set; }
		public int? PlayReminder { get; set; }
		public string PlayReminderType { get; set; }

		public List<GroupPlay> GroupPlays { get; set; }

		public bool Notify { get; set; }
		/// <summary>
		/// PublishPublically is a nullable bool, while PublishPrivately is a plain bool that
		/// defaults to false.
		/// </summary>
		public bool? PublishPublically { get; set; }
		public bool? EnablePayGate { get; set; }
		public double? Amount { get; set; }
		public string PaymentRecipient { get; set; }
		public string PaymentRecipientId { get; set; }
		public DateTime? ModifiedDateTime { get; set; }
		public RenraRixAttachment Attachment { get; set; }

		public string DefaultLocation { get; set; }
		/// <summary>
		/// Day and time of day are stored apart: GroupPlayDate and GroupPlayClosingDate hold dates,
		/// and the TimeSpan fields hold the start, closing and end times.
		/// </summary>
		public DateTime? GroupPlayDate { get; set; }
		public TimeSpan? GroupPlayTime { get; set; }
		
		public int MaxPlayers { get; set; }
		public DateTime? GroupPlayClosingDate { get; set; }
		public TimeSpan? GroupPlayClosingTime { get; set; }
		public TimeSpan? GroupPlayEndTime { get; set; }
		public GpType GpType{ get; set; }
		public String Classification { get; set; }
		/// <summary>
		/// Each qualification entry is an id with an optional expiry date.
		/// </summary>
		public List<GrupPlayManagerQualificationInput> SelectedQualifications { get; set; }
		public List<string> SelectedVolunteeringTypes { get; set; }
		public List<string> SelectedProducts { get; set; }
		public bool PublishPrivately { get; set; }
        public string GroupId { get; set; }
        public FixturePermissionRoles WhoCanSignupTeams { get; set; }
    }

	public class GrupPlayManagerQualificationInput
	{
		public string Id { get; set; }
		public DateTime? ExpiryDate { get; set; }
	}
}
