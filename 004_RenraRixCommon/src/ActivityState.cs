/*
 * Lists activity states; the values follow declaration order, Active being 0.
 */
namespace RenraRix.Common
{
    public enum ActivityState
    {
        Active,
        Cancelled,
        Main_Event,
        NotStarted,
        On_Going
    }
}
