/*
 * Only Membership is named, with value 0, the default of AppLog.ErrorType.
 */
namespace RenraRix.Common.Models.AppLog
{
    public enum ErrorType
    {
        Membership
    }
}
