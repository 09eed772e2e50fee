// Stand-in for Prism's Prism.Navigation.INavigationParametersInternal: the framework's access to internal keys such as "__NavigationMode".
namespace Prism.Navigation
{
    public interface INavigationParametersInternal
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }
}
