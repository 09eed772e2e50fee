/*
 * Declares no members, so an instance carries no data at all.
 */
namespace RenraRix.Common
{
    public class MyPlaybookingsModel
    {
    }
}
