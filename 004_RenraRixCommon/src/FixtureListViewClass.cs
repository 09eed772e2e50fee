/*
 * Wraps a single FixtureListView in one property of the same name.
 */
namespace RenraRix.Common
{
    public class FixtureListViewClass
    {
        public FixtureListView FixtureListView { get; set; }
    }
}
