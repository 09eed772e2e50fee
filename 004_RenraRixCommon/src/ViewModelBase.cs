/*
 * Base for view models that raise INotifyPropertyChanged. Properties call SetProperty, which
 * stores a new value and raises PropertyChanged only when the value differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenraRix.Common
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(
           ref T storage,
           T value,
           [CallerMemberName] string propertyName = null)
        {
            // Static object.Equals handles nulls, so setting null over null returns false and
            // raises no event.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copies the handler to a local first, so an unsubscribe between the check and the
            // call cannot cause a null reference.
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
