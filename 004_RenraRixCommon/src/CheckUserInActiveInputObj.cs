/*
 * Wraps one CheckUserInActiveInput under a property of the same name.
 */
namespace RenraRix.Common
{
    public class CheckUserInActiveInputObj
    {
        public CheckUserInActiveInput CheckUserInActiveInput { get; set; }
    }
}
