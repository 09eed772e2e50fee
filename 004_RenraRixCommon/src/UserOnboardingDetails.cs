using System.Collections.Generic;

namespace RenraRix.Common
{
    /// <summary>
    /// What the onboarding wizard saves: the user's own details, or (IsChildUser) a child added
    /// under the user as NewParticipant, with the chosen sports communities, boroughs and school.
    /// </summary>
    public class UserOnboardingDetails
    {
        public string UserName { get; set; }
        public string AppName { get; set; }
        public bool IsChildUser { get; set; }
        public ChildParticipant NewParticipant { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public OnBoardingUserRole Role { get; set; }
        public string Gender { get; set; }
        public string DateOfBirth { get; set; }
        public string PhoneNumber { get; set; }
        public string PostCode { get; set; }
        public string SchoolName { get; set; }
        public List<string> Communities { get; set; }
        public List<string> CommunityNames { get; set; }
        public List<string> Boroughs { get; set; }
        public List<string> BoroughNames { get; set; }
        public bool AcceptEmails { get; set; }
        public bool AcceptNotifications { get; set; }
    }
}
