// Stand-in for Prism's Prism.Navigation.INavigationParameters: the parameters a view model reads on navigation.
namespace Prism.Navigation
{
    public interface INavigationParameters
    {
        T GetValue<T>(string key);
    }
}
