/*
 * Class with no members, so it carries no data when serialized.
 */
namespace RenraRix.Common
{
    public class GroupPlayDates
    {
    }
}
