using System;
using RenraRix.Common;
using Xamarin.Forms;

namespace RenraRix.Controls {
    /// <summary>
    /// A ScrollView that stores a ScrollChanged flag and reports each assignment through
    /// ScrollEnded, carrying the assigned value.
    /// </summary>
    public class MyScrollViewOrientation : ScrollView {
        ///<summary>
        ///Event to track scroll action.
        ///</summary>
        public event EventHandler<bool> ScrollEnded;

        bool _scrollChanged = false;
        public bool ScrollChanged {
            get {
                return _scrollChanged;
            }
            set {
                _scrollChanged = value;
                // Fires after the field is updated, so handlers that read ScrollChanged see the
                // new value. It fires even if the value is unchanged.
                ScrollEnded?.Invoke(this, value);
            }
        }
    }
}
