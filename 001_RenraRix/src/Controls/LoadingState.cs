/*
 * Marks whether a list is idle, refreshing, or loading more items.
 */
namespace RenraRix.Controls
{
    public enum LoadingState
    {
        None,
        Refreshing,
        LoadingMoreItems,
    }
}
