// Stand-in for CarouselView.FormsPlugin's PositionSelectedEventArgs: the position a swipe settled on.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }
}
