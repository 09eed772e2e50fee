// Stand-in for CarouselView.FormsPlugin's ScrolledEventArgs: how far, in percent, and which way a swipe has moved.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class ScrolledEventArgs : EventArgs
    {
        public double NewValue { get; set; }

        public ScrollDirection Direction { get; set; }
    }
}
