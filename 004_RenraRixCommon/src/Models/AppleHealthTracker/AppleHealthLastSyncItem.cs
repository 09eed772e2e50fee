using System;

namespace RenraRix.Common.Models.AppleHealthTracker
{
    public class AppleHealthLastSyncItem
    {
        public DateTime LastSyncDate { get; set; }
    }
}
