/*
 * OnPlatformList<T> is an ObservableCollection that mirrors whichever of its three per-platform
 * lists matches the running platform, so one instance can be bound while items go into the iOS,
 * Android or WinPhone lists. The constructor hooks OnInitialize to all three lists. The first
 * change to the matching list calls Setup, which copies that list's items and subscribes to follow
 * it; OnInitialize is then unhooked from all three. The file also defines DownloadEventArgs,
 * holding a FileSaved flag, and ImageSourceConverter, which turns a string into a file or URI
 * ImageSource.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace RenraRix
{
    public class OnPlatformList<T> : ObservableCollection<T>
    {
        private ObservableCollection<T> _realData;

        public OnPlatformList()
        {
            iOS = new ObservableCollection<T>();
            Android = new ObservableCollection<T>();
            WinPhone = new ObservableCollection<T>();

            iOS.CollectionChanged += OnInitialize;
            Android.CollectionChanged += OnInitialize;
            WinPhone.CollectionChanged += OnInitialize;
        }

        public ObservableCollection<T> iOS { get; private set; }
        public ObservableCollection<T> Android { get; private set; }
        public ObservableCollection<T> WinPhone { get; private set; }

        /// <summary>
        /// Changes to another platform's list are ignored and leave all handlers attached. Example
        /// on Android: adding to iOS does nothing. The first add to Android runs Setup, which
        /// copies that item too, since the list already holds it when the event fires.
        /// </summary>
        void OnInitialize(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool shouldRemoveHandler = false;

            if (Device.RuntimePlatform == Device.iOS && sender == iOS)
            {
                Setup(iOS);
                shouldRemoveHandler = true;
            }

            if (Device.RuntimePlatform == Device.Android && sender == Android)
            {
                Setup(Android);
                shouldRemoveHandler = true;
            }

            // The WinPhone list is the one used when the runtime platform is UWP.
            if (Device.RuntimePlatform == Device.UWP && sender == WinPhone)
            {
                Setup(WinPhone);
                shouldRemoveHandler = true;
            }
            

            // Unhooking keeps later changes from calling Setup again and attaching a second
            // mirroring handler.
            if (shouldRemoveHandler)
            {
                iOS.CollectionChanged -= OnInitialize;
                Android.CollectionChanged -= OnInitialize;
                WinPhone.CollectionChanged -= OnInitialize;
            }
        }

        void Setup(ObservableCollection<T> data)
        {
            _realData = data;

            foreach (T item in data)
                Add(item);

            // This handler is attached while the triggering event is being raised, so it does not
            // see that event, and the item is not added twice.
            data.CollectionChanged += (sender, e) =>
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (T t in e.NewItems)
                            Add(t);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (T t in e.OldItems)
                            Remove(t);
                        break;
                    // Replace, Move and Reset land here. The mirror is cleared and refilled from
                    // _realData in full.
                    default:
                        Clear();
                        foreach (T t in _realData)
                            Add(t);
                        break;
                }
            };
        }
    }


    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;
        public DownloadEventArgs(bool fileSaved)
        {
            this.FileSaved = fileSaved;
        }
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(System.Globalization.CultureInfo culture, object value)
        {
            if (value == null)
                return null;

            string url = value as string;
            if (url != null)
            {
                Uri uri;
                // Strings that parse as absolute URIs with a scheme other than file become URI
                // sources. Relative paths, unparseable text and file: URIs are passed unchanged to
                // FromFile. Example: "icon.png" goes to FromFile, and an absolute http address
                // goes to FromUri.
                return !(Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Scheme != "file") ? ImageSource.FromFile(url) : ImageSource.FromUri(uri);
            }

            // Only non-string values reach this line, and they throw.
            throw new InvalidOperationException(string.Format("Cannot convert \"{0}\" into {1}", value, typeof(ImageSource)));
        }
    }
}
