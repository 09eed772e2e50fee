/*
 * Has no members and carries no data; it serializes as an empty object.
 */
namespace RenraRix.Common
{
    public class CustomFinderResult
    {
    }
}
