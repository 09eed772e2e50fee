/*
 * Wraps the short team list request under a property of its type name.
 */
namespace RenraRix.Common
{
    public class TeamListWithShortDetailsInputObj
    {
        public TeamListWithShortDetailsInput TeamListWithShortDetailsInput { get; set; }
    }
}
