using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A borough row of the onboarding list (key and value as the server sends them). Selecting it
    /// shows the check image and the theme colour; the row raises SelectBoroughCommand with itself.
    /// </summary>
    public class BoroughMultiSelectList : INotifyPropertyChanged
    {
        bool isSelected;

        public string key { get; set; }
        public string value { get; set; }
        public ICommand SelectBoroughCommand { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedImageName));
                OnPropertyChanged(nameof(SelectedTextColor));
            }
        }

        public string SelectedImageName
        {
            get { return IsSelected ? (string)CustomImages.InactiveWizardImageSource : null; }
        }

        public Color SelectedTextColor
        {
            get { return IsSelected ? CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex) : CustomColors.CustomLabelColor; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
