namespace RenraRix.Common
{
    /// <summary>
    /// The roles a user picks while onboarding.
    /// </summary>
    public enum OnBoardingUserRole
    {
        Athlete,
        COACH,
        Coach,
        Guardian,
        KID,
        PARENT,
        Parent,
        Participant,
        Player,
        Supporter,
        TeamManager,
        Volunteer
    }
}
