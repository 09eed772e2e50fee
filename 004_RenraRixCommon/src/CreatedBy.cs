/*
 * Has no members; an instance serializes as an empty JSON object.
 */
namespace RenraRix.Common
{
    public class CreatedBy
    {
    }
}
