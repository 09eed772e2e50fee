/*
 * Adds a typed GetValue extension that casts a bindable property's stored value to T.
 */
using System.Dynamic;
using Xamarin.Forms;

namespace RenraRix
{
    public static class BindableObjectExtensions
    {
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T)bindableObject.GetValue(property);
        }
    }
}
