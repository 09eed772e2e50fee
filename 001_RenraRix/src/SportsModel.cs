/*
 * Holds one sport shown as a tile and turns its selection into display values. Setting IsSelected
 * raises change notices for the three derived properties, so a bound view redraws its visibility
 * and both colors together.
 */
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A sport tile of the onboarding sports page, shaped for SportsViewCell; selecting it shows
    /// the check mark and the lime border.
    /// </summary>
    public class SportsModel : INotifyPropertyChanged
    {
        bool isSelected;

        public string Id { get; set; }
        public string Name { get; set; }
        public string AvtarImageUrl { get; set; }
        public ICommand SelectSportsCommand { get; set; }

        /// <summary>
        /// Starting with an empty delegate lets the setter raise the event without a null check
        /// when no view is bound.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Notices go out on every set, even when the value is unchanged, and none is
                // raised for IsSelected itself.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IsSelectedViewVisible)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedViewBgColor)));
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedViewBorderColor)));
            }
        }

        public bool IsSelectedViewVisible => isSelected;

        public Color SelectedViewBgColor => isSelected ? CustomColors.CustomLimeHex : Color.Silver;

        public Color SelectedViewBorderColor => isSelected ? CustomColors.CustomLimeHex : Color.Transparent;
    }
}
