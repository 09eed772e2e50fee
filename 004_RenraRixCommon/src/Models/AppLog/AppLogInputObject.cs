/*
 * Wraps one AppLog, so serialized it nests the report under an AppLog key.
 */
namespace RenraRix.Common.Models.AppLog
{
    public class AppLogInputObject
    {
        public AppLog AppLog { get; set; }
    }
}
