/*
 * One metric's last sync time; a date missing from JSON stays DateTime.MinValue.
 */
using System;

namespace RenraRix.Common.Models.AppleHealthTracker
{
    public class AppleHealthSyncDetail
    {
        public DateTime LastSyncDate { get; set; }
    }
}
