/*
 * Holds one selectable entry with text, a value, a photo and selection visuals, and raises
 * PropertyChanged for the selection image, its tint and IsSelected so that bound views can
 * refresh.
 */
using System.ComponentModel;

using Xamarin.Forms;

using Device = Xamarin.Forms.Device;


namespace RenraRix
{
    public partial class WrappedSelectItem : INotifyPropertyChanged
    {
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public ImageSource ProfilePhoto { get; set; }
        /// <summary>
        /// Starts with an empty handler so the setters below can raise it without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };


        /// <summary>
        /// Backing store for SelectedImageName; writing it directly raises no change event.
        /// </summary>
        public ImageSource selectedimagesource { get; set; }
        public ImageSource SelectedImageName
        {
            get
            {
                return selectedimagesource;
            }
            set
            {
                selectedimagesource = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedImageName)));
            }
        }

        Color _SelectedImageTintColor;
        public Color SelectedImageTintColor
        {
            get
            {
                return _SelectedImageTintColor;
            }
            set
            {
                _SelectedImageTintColor = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedImageTintColor)));
            }
        }

        /// <summary>
        /// Shares storage with Selected; only writes through IsSelected notify bindings.
        /// </summary>
        public bool IsSelected { get => Selected;
            set
            {
                Selected = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }


    }
}
