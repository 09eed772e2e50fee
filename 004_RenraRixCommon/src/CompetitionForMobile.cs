using System;

namespace RenraRix.Common
{
    /// <summary>
    /// A competition of an event as its card shows it: date, entry deadlines and prices (early,
    /// normal, late) and whether the user can enter.
    /// </summary>
    public class CompetitionForMobile
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool IsHidden { get; set; }
        public DateTime? CompetitionDate { get; set; }
        public bool CanJoin { get; set; }
        public string EntryDeadline { get; set; }
        public double? EntryPrice { get; set; }
        public DateTime? EarlyEntryDeadline { get; set; }
        public double? EarlyEntryPrice { get; set; }
        public DateTime? LateEntryDeadline { get; set; }
        public double? LateEntryPrice { get; set; }
        public DateTime? TeamJoinDeadline { get; set; }
    }
}
