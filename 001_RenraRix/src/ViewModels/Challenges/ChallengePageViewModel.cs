using System.Collections.Generic;
using Prism.Mvvm;

namespace RenraRix.ViewModels.Challenges
{
    /// <summary>
    /// State of the challenge page's tab strip and header filter. The leaderboard tab sends a filled
    /// copy with "ChallengeDetailLoad" once the challenge is loaded, and the page copies its values.
    /// </summary>
    public class ChallengePageViewModel : BindableBase
    {
        private int _selectedTabIndex;
        private bool _showMilestone;
        private bool _showResultTab;
        private bool _canApproveResults;
        private bool _isWhichViewpickerVisible;
        private bool _pickerVisible = true;

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }

        public bool ShowMilestone
        {
            get => _showMilestone;
            set => SetProperty(ref _showMilestone, value);
        }

        public bool ShowResultTab
        {
            get => _showResultTab;
            set => SetProperty(ref _showResultTab, value);
        }

        public bool CanApproveResults
        {
            get => _canApproveResults;
            set => SetProperty(ref _canApproveResults, value);
        }

        /// <summary>
        /// True when the leaderboard offers more than one view (all entrants or only the user's
        /// school).
        /// </summary>
        public bool IsWhichViewpickerVisible
        {
            get => _isWhichViewpickerVisible;
            set
            {
                if (SetProperty(ref _isWhichViewpickerVisible, value))
                {
                    RaisePropertyChanged(nameof(ShowPicker));
                }
            }
        }

        /// <summary>
        /// True while the leaderboard tab is selected.
        /// </summary>
        public bool PickerVisible
        {
            get => _pickerVisible;
            set
            {
                if (SetProperty(ref _pickerVisible, value))
                {
                    RaisePropertyChanged(nameof(ShowPicker));
                }
            }
        }

        /// <summary>
        /// The header's filter button shows only on the leaderboard tab of a challenge with a view
        /// choice.
        /// </summary>
        public bool ShowPicker => IsWhichViewpickerVisible && PickerVisible;

        public List<MilestoneViewModel> Milestones { get; set; }
    }
}
