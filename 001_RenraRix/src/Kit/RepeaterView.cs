/*
 * Builds one child view per item by running ItemTemplate and binding the view to its item.
 * Assigning either bindable property calls Populate, which throws away the old children. Changes
 * made inside the collection are not watched; only assigning a new ItemsSource or ItemTemplate
 * rebuilds the stack.
 */
using System.Collections;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Stack of views made from ItemTemplate, one per item of ItemsSource, each with its item as
    /// BindingContext. The views are rebuilt whenever ItemsSource or ItemTemplate is set.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        /// <summary>
        /// The propertyChanged callback runs Populate for each new value, including when the value
        /// is set to null.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView)bindable).Populate());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView)bindable).Populate());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        void Populate()
        {
            // The stack is cleared before the null check, so setting either property to null
            // leaves it empty instead of showing the old rows.
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // The template's root must be a View, or this cast throws. A new view is created
                // per item, so items never share a view.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
