// Stand-in for Prism's Prism.Navigation.INavigationAware: the navigation callbacks a view model takes part in.
namespace Prism.Navigation
{
    public interface INavigationAware : INavigatedAware
    {
    }
}
