/*
 * Two wrappers around TeamListPartialView, one under its type name and one under Result.
 */
namespace RenraRix.Common
{
    public class TeamListPartialViewObj
    {
        public TeamListPartialView TeamListPartialView { get; set; }
    }
    public class TeamListPartialViewResultObj
    {
        public TeamListPartialView Result { get; set; }
    }
}
