using System.Collections.ObjectModel;

namespace RenraRix.Common
{
    /// <summary>
    /// What the onboarding wizard has gathered so far; App holds one instance for the whole wizard.
    /// </summary>
    public class OnBoardingDetailsModel
    {
        public OnBoardingUserRole UserRole { get; set; }
        public bool IsManager { get; set; }
        public bool IsAddedByParentOrGuardian { get; set; }
        public ObservableCollection<ParticipantModel> ParticipantList { get; set; }
    }
}
