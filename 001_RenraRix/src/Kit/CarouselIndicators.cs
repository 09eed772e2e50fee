/*
 * Dims every dot except the one whose index equals Position, which stays fully opaque.
 * Highlighting reruns when Position changes or a dot is added.
 */
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Row of page dots (its children); the child at Position is shown fully, the others dimmed.
    /// </summary>
    public class CarouselIndicators : StackLayout
    {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicators), 0,
                propertyChanged: (bindable, oldValue, newValue) => ((CarouselIndicators)bindable).Highlight());

        public CarouselIndicators()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
            // New dots are styled at once; a Position past the last child leaves every dot at 0.4.
            ChildAdded += (sender, e) => Highlight();
        }

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        void Highlight()
        {
            for (var index = 0; index < Children.Count; index++)
            {
                Children[index].Opacity = index == Position ? 1 : 0.4;
            }
        }
    }
}
