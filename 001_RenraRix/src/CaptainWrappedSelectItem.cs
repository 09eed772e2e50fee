using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A member row of the squad, team sheet, signup and captain/supporter lists, shaped for
    /// RoleCellView and CaptainRoleCellView. Selected and SelectedImageSource move together (the
    /// lists count selections by the image); in the captain or supporter picker the picker's own
    /// flag drives them.
    /// </summary>
    public class CaptainWrappedSelectItem : INotifyPropertyChanged
    {
        bool selected;
        bool selectedForCaptain;
        bool selectedForSupporter;
        ImageSource selectedImageSource = CustomImages.RadioUncheckImageSource;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public string Text { get; set; }
        public string Value { get; set; }
        public string EmailId { get; set; }
        public string TeamId { get; set; }
        public string CategoryId { get; set; }
        public ImageSource ProfilePhoto { get; set; }
        public bool CanEdit { get; set; }
        public bool ShowCheckBox { get; set; }
        public bool GeneralTapGesture { get; set; }
        public bool MemberDetailTapGesture { get; set; }
        public bool IsCaptainPicker { get; set; }
        public bool IsSupporterPicker { get; set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                SelectedImageSource = value ? CustomImages.SelectedImageSource : CustomImages.RadioUncheckImageSource;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }

        public bool SelectedForCaptain
        {
            get { return selectedForCaptain; }
            set
            {
                selectedForCaptain = value;
                Selected = value;
            }
        }

        public bool SelectedForSupporter
        {
            get { return selectedForSupporter; }
            set
            {
                selectedForSupporter = value;
                Selected = value;
            }
        }

        public ImageSource SelectedImageSource
        {
            get { return selectedImageSource; }
            set
            {
                selectedImageSource = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedImageSource)));
            }
        }

        /// <summary>
        /// Tapping the photo or name opens the member's details where the list allows it.
        /// </summary>
        public ICommand MemberNameTapped => new Command(() =>
        {
            if (MemberDetailTapGesture && GeneralTapGesture)
            {
                new MemberDetailSubView().LoadDetail(Value);
            }
        });

        /// <summary>
        /// Tapping the radio toggles the row where it may be edited and tells the page through
        /// "isCheckboxSelected".
        /// </summary>
        public ICommand CheckBoxTapped => new Command(() =>
        {
            if (ShowCheckBox && GeneralTapGesture)
            {
                Selected = !Selected;
                MessagingCenter.Send<object, bool>(this, "isCheckboxSelected", Selected);
            }
        });
    }
}
