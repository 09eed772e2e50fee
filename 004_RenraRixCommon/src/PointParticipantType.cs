/*
 * An enum with no named members; it gets values only from its default or a cast.
 */
namespace RenraRix.Common
{
    public enum PointParticipantType
    {
    }
}
