/*
 * View model lifecycle contract: Init with arguments, appearing, disappearing, change
 * notification.
 */
using System.ComponentModel;

namespace RenraRix.ViewModels
{
    public interface IViewModel: INotifyPropertyChanged
    {
        void Init(object args);
        void OnAppearing();
        void OnDisappearing();
    }
}
