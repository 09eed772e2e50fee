using System;
using Xamarin.Forms;
using RenraRix.Common;

namespace RenraRix.Controls
{
    /// <summary>
    /// A ScrollView exposing a ScrollChanged flag. Each assignment raises ScrollEnded with the new
    /// value.
    /// </summary>
    public class ScrollviewWithOffset : ScrollView
	{
        public event EventHandler<bool> ScrollEnded;

        bool _scrollChanged = false;
        public bool ScrollChanged
        {
            get
            {
                return _scrollChanged;
            }
            set
            {
                _scrollChanged = value;
                // Invoked after storing the value and on every set, including repeats of the same
                // value.
                ScrollEnded?.Invoke(this, value);
            }
        }
	}
}
