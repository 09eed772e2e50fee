/*
 * Flat input model for creating a JustPlay arrangement. It holds community, group, player
 * criteria, schedule and place, with no defaults or checks of its own.
 */
using System;

namespace RenraRix.Common
{
    public class AddJustPlayArrangementInput
    {
        public string CommunityId { get; set; }
        public string Standard { get; set; }
        public string Group { get; set; }
        public string GroupName { get; set; }
        public string Gender { get; set; }
        public string Age { get; set; }
        public string SinglesOrDoubles { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Date is nullable and stays null when unset, not a default date. Time is a separate
        /// free-text string, and NumberOfPeople is also nullable.
        /// </summary>
        public DateTime? Date { get; set; }
        public string Time { get; set; }
        public string Location { get; set; }
        public string LocationNonMap { get; set; }
        public int? NumberOfPeople { get; set; }
        public bool HasPerferenceLists { get; set; }
    }
}
