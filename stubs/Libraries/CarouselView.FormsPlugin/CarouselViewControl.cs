// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: shows the item at the current position through the item template.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null, propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).ShowCurrentItem());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null, propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).ShowCurrentItem());
        /// <summary>
        /// Orientation is only stored here and nothing reads it, while the plugin scrolls along it.
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).MoveTo((int)newValue));

        // Raised when the carousel settles on another item; a swipe sets Position.
        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        // Raised while a swipe is under way; a headless carousel has no drag, so it stays silent.
        public event EventHandler<ScrolledEventArgs> Scrolled;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public CarouselViewOrientation Orientation
        {
            get => (CarouselViewOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        private void MoveTo(int position)
        {
            ShowCurrentItem();
            PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = position });
        }

        // The carousel opens on its first item and shows the item at Position.
        private void ShowCurrentItem()
        {
            // Only this one item's view is built, anew on each change, while the plugin lays out
            // the items for swiping between them.
            object item = ItemsSource?.Cast<object>().ElementAtOrDefault(Position);
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            DataTemplate template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            Content = view;
        }
    }
}
