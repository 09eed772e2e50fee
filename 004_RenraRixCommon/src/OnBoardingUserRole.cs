namespace RenraRix.Common
{
    /// <summary>
    /// The role chosen in the onboarding wizard. The upper-case names are the ones the participant
    /// details page tests when it decides which lists to send.
    /// </summary>
    public enum OnBoardingUserRole
    {
        Participant,
        Supporter,
        Volunteer,
        TeamManager,
        Player,
        Athlete,
        Coach,
        Parent,
        Guardian,
        KID,
        PARENT,
        COACH
    }
}
