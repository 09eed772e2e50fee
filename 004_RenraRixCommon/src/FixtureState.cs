/*
 * Names fixture states. None is 0, so an unset FixtureState reads as None.
 */
namespace RenraRix.Common
{
    public enum FixtureState
    {
        None,
        Accepted,
        AwaitingApproval,
        ChangeRequestAccepted,
        ChangeRequestRejected,
        Current,
        FixtureMatch,
        Pending,
        Rejected,
        Valid
    }
}
