/*
 * Declares no members, so it serialises as an empty JSON object.
 */
namespace RenraRix.Common
{
    public class UserDataField
    {
    }
}
