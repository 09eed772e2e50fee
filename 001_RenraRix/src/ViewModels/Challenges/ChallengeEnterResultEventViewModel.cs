/*
 * Exposes the fields of a ChallengeEventsModel as read-only bindable properties for an event item.
 * It adds a frame border thickness and background color that the view can change without touching
 * the model. ChallengeEnterResultEventViewModelObject pairs a collection of these items with an
 * optional ChallengeEvent filter type.
 */
using System;
using System.Collections.ObjectModel;
using RenraRix.Api.Models.Challenges;
using Prism.Mvvm;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Challenges {
    public partial class ChallengeEnterResultEventViewModel : BindableBase {
        /// <summary>
        /// Every pass-through property dereferences this model, so it must not be null.
        /// </summary>
        public ChallengeEventsModel _ChallengeEventsModel;
        private double _frameBorderThickness;
        private Color _frameBGColor;

        public ChallengeEnterResultEventViewModel(ChallengeEventsModel challengeEventsModel) {
            // Set on the backing field, so construction raises no change notification. The
            // background starts white and the border thickness starts at 0.
            _frameBGColor = Color.White;
            _ChallengeEventsModel = challengeEventsModel;
        }

        public string EventMonth => _ChallengeEventsModel.EventMonth;

        public string EventDay => _ChallengeEventsModel.EventDay;
        public string EventDate => _ChallengeEventsModel.EventDate;
        public bool IsPastEventStk => _ChallengeEventsModel.IsPastEvent;
        public string GPId => _ChallengeEventsModel.GPId;
        public bool IsJoinBtn => _ChallengeEventsModel.IsJoinBtn;
        public SignUpStatus Status => _ChallengeEventsModel.Status;
        public DateTime Date => _ChallengeEventsModel.Date;
        public string GroupPlayTime => _ChallengeEventsModel.GroupPlayTime;
        public bool IsOverall => _ChallengeEventsModel.IsOverall;
        public double FrameBorderThickness { get => _frameBorderThickness; set => SetProperty(ref _frameBorderThickness, value); }
        public Color FrameBGColor { get => _frameBGColor; set => SetProperty(ref _frameBGColor, value); }
    }

    public class ChallengeEnterResultEventViewModelObject {
        public ObservableCollection<ChallengeEnterResultEventViewModel> Data { get; set; }
        public ChallengeEvent? FilterType { get; set; }
    }
}
