namespace RenraRix.Common
{
    /// <summary>
    /// A child that a parent or guardian adds while onboarding.
    /// </summary>
    public class ChildParticipant
    {
        public string FirstName { get; set; }
        public string SecondName { get; set; }
    }
}
