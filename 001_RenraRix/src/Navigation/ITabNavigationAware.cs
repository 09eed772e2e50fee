/*
 * Contract for pages notified when their tab becomes selected.
 */
namespace RenraRix.Navigation
{
    public interface ITabNavigationAware
    {
        void OnTabSelected();
    }
}
