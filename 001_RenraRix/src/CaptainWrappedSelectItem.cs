using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// A member row of the team, team-sheet, signup and captain/supporter lists (RoleCellView,
    /// CaptainRoleCellView). The radio image shows the row's selection: the captain or supporter
    /// mark while the row is such a picker, otherwise Selected. Tapping the radio of an editable
    /// row toggles Selected and tells the page by the "isCheckboxSelected" message; tapping the
    /// name or photo opens the member's details when MemberDetailTapGesture is set.
    /// </summary>
    public class CaptainWrappedSelectItem : INotifyPropertyChanged
    {
        bool selected, isCaptainPicker, selectedForCaptain, isSupporterPicker, selectedForSupporter;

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

        public bool Selected
        {
            get => selected;
            set { selected = value; SelectionChanged(); }
        }

        public bool IsCaptainPicker
        {
            get => isCaptainPicker;
            set { isCaptainPicker = value; SelectionChanged(); }
        }

        public bool SelectedForCaptain
        {
            get => selectedForCaptain;
            set { selectedForCaptain = value; SelectionChanged(); }
        }

        public bool IsSupporterPicker
        {
            get => isSupporterPicker;
            set { isSupporterPicker = value; SelectionChanged(); }
        }

        public bool SelectedForSupporter
        {
            get => selectedForSupporter;
            set { selectedForSupporter = value; SelectionChanged(); }
        }

        public ImageSource SelectedImageSource =>
            (IsCaptainPicker ? SelectedForCaptain : IsSupporterPicker ? SelectedForSupporter : Selected)
                ? CustomImages.SelectedImageSource : CustomImages.RadioUncheckImageSource;

        public ICommand CheckBoxTapped => new Command(() =>
        {
            if (CanEdit)
            {
                Selected = !Selected;
                MessagingCenter.Send<object, bool>(this, "isCheckboxSelected", Selected);
            }
        });

        public ICommand MemberNameTapped => new Command(() =>
        {
            if (MemberDetailTapGesture)
            {
                new MemberDetailSubView().LoadDetail(Value, null, TeamId);
            }
        });

        void SelectionChanged()
        {
            PropertyChanged(this, new PropertyChangedEventArgs(nameof(SelectedImageSource)));
        }
    }
}
