namespace RenraRix.Common
{
    /// <summary>
    /// Gender picked on the onboarding "about you" page; its name is stored on the participant.
    /// </summary>
    public enum OnBoardingGender
    {
        Female,
        Male
    }
}
