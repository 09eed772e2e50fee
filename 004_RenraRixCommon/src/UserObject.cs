/*
 * Carries only a UserName string, with no other data or logic.
 */
namespace RenraRix.Common
{
    public class UserObject
    {
        public string UserName { get; set; }
    }
}
