/*
 * Each change of ItemsSource, ItemTemplate or ColumnCount calls Populate, which clears the grid
 * and rebuilds every child. Items are laid out in rows of ColumnCount equal star-width columns.
 */
using System.Collections;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Grid of views made from ItemTemplate, ColumnCount to a row, one per item of ItemsSource with
    /// the item as BindingContext. The grid is rebuilt whenever one of the three is set.
    /// </summary>
    public class CustomRepeaterView : Grid
    {
        /// <summary>
        /// The handler fires only when a different value is set. Adding to or removing from the
        /// same collection triggers no rebuild, because collection changes are not observed.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CustomRepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRepeaterView)bindable).Populate());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CustomRepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRepeaterView)bindable).Populate());

        public static readonly BindableProperty ColumnCountProperty =
            BindableProperty.Create(nameof(ColumnCount), typeof(int), typeof(CustomRepeaterView), 1,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomRepeaterView)bindable).Populate());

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

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        void Populate()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            // A ColumnCount of zero or less is treated as one column, which also keeps the
            // division and remainder below away from zero.
            var columns = ColumnCount > 0 ? ColumnCount : 1;
            for (var column = 0; column < columns; column++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            // The columns are defined even when there is nothing to show; a null source or
            // template leaves the grid empty.
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            var index = 0;
            foreach (var item in ItemsSource)
            {
                // The template must create a View; a template that yields a cell fails this cast.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                // Items fill left to right, then downward. With 3 columns, item index 4 lands in
                // column 1 (4 % 3) of row 1 (4 / 3).
                Children.Add(view, index % columns, index / columns);
                index++;
            }
        }
    }
}
