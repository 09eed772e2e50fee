/*
 * How much of the enter-results view is shown: hidden, minimal, full.
 */
namespace RenraRix.Views.Challenges
{
    public enum ChallengeEnterResultsViewState
    {
        Hidden,
        Minimal,
        Full
    }
}
