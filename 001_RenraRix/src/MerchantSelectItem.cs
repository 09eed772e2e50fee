/*
 * A selectable merchant entry with text, value, balance and a sign-up flag; IsSelected wraps
 * Selected and raises PropertyChanged, while writing Selected directly changes the flag without
 * notice.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace RenraRix
{
    public class MerchantSelectItem : INotifyPropertyChanged
    {
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public string Balance { get; set; }
        public bool MermberIsSignedUp { get; set; }
        public bool IsSelected
        {
            get
            {
                return Selected;
            }
            set
            {
                Selected = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        /// <summary>
        /// The empty default handler lets the IsSelected setter invoke the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
    }
}
