/*
 * Prism navigation parameters that store the navigation mode under a reserved key when
 * constructed, and expose the base collection's add and lookup through Prism's internal interface.
 */
using Prism.Navigation;
namespace RenraRix.Navigation
{
    public class SynorexNavigationParameters: NavigationParameters, INavigationParametersInternal
    {
        public SynorexNavigationParameters(NavigationMode navigationMode) => Add("__NavigationMode", navigationMode);

        /// <summary>
        /// These explicit members call the public base methods and are reachable only through an
        /// INavigationParametersInternal reference.
        /// </summary>
        void INavigationParametersInternal.Add(string key, object value) => this.Add(key, value);

        bool INavigationParametersInternal.ContainsKey(string key) => this.ContainsKey(key);

        T INavigationParametersInternal.GetValue<T>(string key) => this.GetValue<T>(key);

    }
}
