// Stand-in for Prism's Prism.Navigation.NavigationParametersExtensions: reads the navigation mode stored under "__NavigationMode".
using System;

namespace Prism.Navigation
{
    public static class NavigationParametersExtensions
    {
        private const string NavigationModeKey = "__NavigationMode";

        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters is INavigationParametersInternal internalParameters && internalParameters.ContainsKey(NavigationModeKey))
            {
                return internalParameters.GetValue<NavigationMode>(NavigationModeKey);
            }
            throw new ArgumentNullException(NavigationModeKey, "No navigation mode is set on these parameters.");
        }
    }
}
