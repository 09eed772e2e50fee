/*
 * Defines an attached NotchedPadding property for pages. Setting it runs a change callback that
 * gives the page a fixed padding of 30 top and 40 bottom. This happens only on iOS, and only when
 * the IDevice dependency service reports a notch.
 */
using RenraRix.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix.Views
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public static class NotchHelper
    {
        /// <summary>
        /// The default is an empty Thickness, and changes are routed to OnNotchedPaddingChanged.
        /// </summary>
        public static readonly BindableProperty NotchedPaddingProperty =
      BindableProperty.CreateAttached("NotchedPadding", typeof(Thickness), typeof(NotchHelper), new Thickness(),
                                      BindingMode.TwoWay, null, OnNotchedPaddingChanged);

        public static Thickness GetNotchedPadding(BindableObject page)
        {
            return (Thickness)page.GetValue(NotchedPaddingProperty);
        }

        public static void SetNotchedPadding(BindableObject page, Thickness value)
        {
            page.SetValue(NotchedPaddingProperty, value);
        }

        /// <summary>
        /// BindableProperty raises this only when the new value differs from the old one, so
        /// setting an empty Thickness again does nothing. Targets that are not a Page are ignored.
        /// The padding applied does not depend on the value that was set.
        /// </summary>
        static void OnNotchedPaddingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = bindable as Page;
            if (page == null)
                return;
            var size = (Thickness)newValue;

            if (DeviceInfo.Platform == DevicePlatform.iOS && DependencyService.Get<IDevice>().deviceHasNotch())
            {
                page.Padding = new Thickness(0, 30, 0, 40);
            }
        }
    }
}
