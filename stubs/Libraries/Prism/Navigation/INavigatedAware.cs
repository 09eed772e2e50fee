// Stand-in for Prism's Prism.Navigation.INavigatedAware: a view model told when its view is navigated to or from.
namespace Prism.Navigation
{
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }
}
