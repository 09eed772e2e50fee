using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RenraRix.Common
{
    /// <summary>
    /// One participant being added in the onboarding wizard: what each step asks for, kept until
    /// the details page saves it; ParticipantUserId is the id the server returns for it.
    /// </summary>
    public class ParticipantModel
    {
        public int ParticipantId { get; set; }
        public string ParticipantUserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string PhoneNumber { get; set; }
        public string Borough { get; set; }
        public string BoroughForManager { get; set; }
        public ObservableCollection<BoroughMultiSelectList> SelectedBorough { get; set; }
        public string School { get; set; }
        public List<SportsModel> SelectedSports { get; set; }
        public bool IsAllowEmails { get; set; }
        public bool IsAllowNotifications { get; set; }
        public bool IsRemove { get; set; }
        public ICommand RemoveParticipantCommand { get; set; }
    }
}
