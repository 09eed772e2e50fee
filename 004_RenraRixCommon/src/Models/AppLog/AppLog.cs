using System;

namespace RenraRix.Common.Models.AppLog
{
    /// <summary>
    /// An error report the app sends to the support mailbox (SynorexLogService).
    /// </summary>
    public class AppLog
    {
        public ErrorType ErrorType { get; set; }
        public string AppName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string CommunityId { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
        public Exception Exception { get; set; }
        public string Details { get; set; }
        public DeviceInfo DeviceDetails { get; set; }
    }
}
