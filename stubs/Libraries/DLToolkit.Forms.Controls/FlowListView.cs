// Stand-in for DLToolkit.Forms.Controls' FlowListView: a ListView filled from FlowItemsSource, one item a row.
using System;
using System.Collections;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null, propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).ItemsSource = (IList)newValue);

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        // Raised with the tapped item itself.
        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView()
        {
            ItemTapped += (sender, e) => FlowItemTapped?.Invoke(this, e);
        }
    }
}
