/*
 * Provides, from XAML, a constructed generic collection type rather than an instance: either
 * List<T> or ObservableCollection<T>, with T found from the InstanceType name. The constructor
 * defaults to ObservableCollection of string. ProvideValue picks the open generic type, and
 * ResolveType supplies its single type argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    [ContentProperty("InstanceType")]
    public class CollectionTypeExtension : IMarkupExtension
    {
        public CollectionTypes Collection { get; set; }
        public string InstanceType { get; set; }

        public CollectionTypeExtension()
        {
            Collection = CollectionTypes.ObservableCollection;
            InstanceType = "string";
        }

        public object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // Any Collection value other than GenericList falls back to ObservableCollection<>.
            var typetoShow = Collection == CollectionTypes.GenericList ? typeof(List<>) : typeof(ObservableCollection<>);
            return typetoShow.MakeGenericType(new Type[] { ResolveType(this.InstanceType, serviceProvider) });
        }

        private static Type ResolveType(string name, System.IServiceProvider serviceProvider)
        {
            // Tries the name as written first, then with a System. prefix and case ignored, so
            // "string" finds System.String. The XAML type resolver is consulted only when both
            // attempts fail, and it may still leave type null.
            var type = Type.GetType(name) ?? Type.GetType("System." + name, false, true);
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            if (type == null && resolver != null)
                resolver.TryResolve(name, out type);
            return type;
        }
    }
}
