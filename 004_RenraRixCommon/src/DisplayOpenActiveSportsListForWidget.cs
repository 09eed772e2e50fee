/*
 * Declares a class that holds no members and no data.
 */
namespace RenraRix.Common
{
    public class DisplayOpenActiveSportsListForWidget
    {
    }
}
