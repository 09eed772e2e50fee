/*
 * Wraps the returned CheckUserInActiveInput under the property named Result.
 */
namespace RenraRix.Common
{
    public class CheckUserInActiveInputResultObj
    {
        public CheckUserInActiveInput Result { get; set; }
    }
}
