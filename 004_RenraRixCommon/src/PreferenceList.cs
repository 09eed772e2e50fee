/*
 * One entry in a preference list, with its Order, member, reminder date and notified flag.
 * Attending is a nullable bool, so it has three states.
 */
using System;

namespace RenraRix.Common
{
    public class PreferenceList
    {
        public int Order { get; set; }
        public string MemberId { get; set; }
        public DateTime ReminderDate { get; set; }
        public bool Notified { get; set; }
        public bool? Attending { get; set; }
        public string Name { get; set; }
    }
}
