using System;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Horizontal scroll view of page-wide panels. SelectedIndex is the panel in view; when a swipe
    /// comes to rest on another panel, SelectedIndex follows and OnSwipe reports the new index.
    /// Pages that change SelectedIndex scroll to the panel themselves.
    /// </summary>
    public class CarouselLayout : ScrollView
    {
        public EventHandler<int> OnSwipe;

        public int SelectedIndex { get; set; }

        public CarouselLayout()
        {
            Scrolled += (sender, e) =>
            {
                if (Width <= 0)
                {
                    return;
                }
                var index = (int)Math.Round(ScrollX / Width);
                if (index != SelectedIndex && Math.Abs(ScrollX - index * Width) < 1)
                {
                    SelectedIndex = index;
                    OnSwipe?.Invoke(this, index);
                }
            };
        }
    }
}
