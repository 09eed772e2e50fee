using System.Collections.ObjectModel;

namespace RenraRix.Common
{
    /// <summary>
    /// What the onboarding steps have gathered so far (App.OnBoardingDetails): the user's role,
    /// whether a parent or guardian signs up participants, and the participants added.
    /// </summary>
    public class OnBoardingDetailsModel
    {
        public OnBoardingUserRole UserRole { get; set; }
        public bool IsManager { get; set; }
        public bool IsAddedByParentOrGuardian { get; set; }
        public ObservableCollection<ParticipantModel> ParticipantList { get; set; }
    }
}
