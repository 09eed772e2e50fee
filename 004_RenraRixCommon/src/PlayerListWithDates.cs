/*
 * An empty class with no members, so instances carry no data.
 */
namespace RenraRix.Common
{
    public class PlayerListWithDates
    {
    }
}
