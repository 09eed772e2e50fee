/*
 * Wraps one searchInput in a property that has the same name.
 */
namespace RenraRix.Common
{
    public class searchInputObj
    {
        public searchInput searchInput { get; set; }
    }
}
